/*
 * Event data with an on/off flag, two layer masks and a hide-3D flag. It is built through
 * CreateEnable or CreateDisable.
 */
namespace Peltevex.Scenes.Battle
{
	public class EventChangeLightRedner : EventBase
	{
		public bool isEnable;
		public int layerMask3D;
		public int layerMask2D;
		public bool isHide3D = true;

		public static EventChangeLightRedner CreateEnable(string layerMask = "", bool isHide3D = true)
		{
			var ev = new EventChangeLightRedner();
			ev.isEnable = true;
			ev.isHide3D = isHide3D;
			// A non-empty single layer name is turned into a bit mask by LayerMask.GetMask.
			// CreateEnable never sets layerMask3D.
			if (layerMask.Length > 0)
			{
				ev.layerMask2D = UnityEngine.LayerMask.GetMask(layerMask);
			}
			return ev;
		}

		public static EventChangeLightRedner CreateDisable()
		{
			return new EventChangeLightRedner() { isEnable = false };
		}
	}
}
