/*
 * Creates the event logo prefab under a parent and asks the image loader to load the named image
 * into its raw image.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common;
using TALVORA.uGUI;

namespace Peltevex.Scenes.EventMission
{
	public class LogoView : MonoBehaviour
	{
		[SerializeField] private RawImage rimg = null;

		public static LogoView Create(string name, Transform parent)
		{
			LogoView logoV = Sys.UI.Manager.Create<LogoView>("Prefabs/EventMission/event_logo", parent);
			logoV.Setup(name);
			return logoV;
		}
		private void Setup(string name)
		{
			Common.UI.ImageLoader.Request(rimg, name);
		}
	}
}
