/*
 * Event carrying a reference to one ModelGroup.
 */
namespace Peltevex.Scenes.Battle
{
	internal class EventShowSummonerSimple : EventBase
	{
		public ModelGroup group;
	}
}
