using System;
using Peltevex.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Dungeon.Floor
{
	/// <summary>
	/// Builds a small reward icon with a text label. It loads the icon image by file name and
	/// forwards click and long-press events from the LongPressEvent button to onClick and
	/// onLongPress.
	/// </summary>
	public class StaminaItemView : MonoBehaviour
	{
		public Action onClick	= null;
		public Action onLongPress	= null;

		[SerializeField]
		RawImage rimg;
		[SerializeField]
		Text	txt_num;
		[SerializeField]
		LongPressEvent btn;

		public static StaminaItemView Create(Transform root, string filename ,string txt)
		{
			// The view is created under this scene's name, Scene.Name.
			StaminaItemView view = Peltevex.Sys.UI.Manager.Create<StaminaItemView>(
				"Prefabs/Dungeon/Floor/dungeon_sp_item",
				root,Scene.Name
				);
			view.Setup(filename,txt);
			return view;
		}

		private void Setup(string filename , string txt)
		{
			// The image is requested as filename + ".png", so callers pass the name without the
			// extension.
			ImageLoader.Request(rimg, filename + ".png");
			txt_num.text = txt;
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener(() =>
			                         {
				                         if (onClick != null) onClick();
			                         });
			btn.onLongPress.RemoveAllListeners();
			btn.onLongPress.AddListener(() =>
			                            {
				                            if (onLongPress != null) onLongPress();
			                            });
		}
	}
}
