/*
 * Event carrying a bool callback, null by default, and an end position, zero by default.
 */
namespace Peltevex.Scenes.Battle
{
	internal class EventPressturnEffectPlay : EventBase
	{
		public System.Action<bool> finishFunc = null;
		public UnityEngine.Vector3 endPos = UnityEngine.Vector3.zero;
	}
}
