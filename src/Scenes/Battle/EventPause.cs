/*
 * GameManager.SetPause raises this with isPause true on pausing and false on resuming.
 */
namespace Peltevex.Scenes.Battle
{
	internal class EventPause : EventBase
	{
		public bool isPause;
	}
}
