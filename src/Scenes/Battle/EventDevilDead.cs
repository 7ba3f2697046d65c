/*
 * Battle event carrying a ModelDevil and an isOnce flag.
 */
namespace Peltevex.Scenes.Battle
{
	internal class EventDevilDead : EventBase
	{
		public ModelDevil devil;
		public bool isOnce;
	}
}
