/*
 * Shows one devil icon by id. Setup looks the devil up in Context, copies it into an SCDevil and
 * creates an icon under trsRoot. It routes both tap and long press to OnClick, which passes the
 * devil to onClickDevil when that is set.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Http.Devil;
using Peltevex.Sys.UI;
using Peltevex.Game.Devil;
using Peltevex.Common;

namespace Peltevex.Scenes.Drop
{
	/// <summary>
	/// デビル表示View
	/// </summary>
	public class DevilView : MonoBehaviour
	{
		/// <summary>
		/// onClickDevil
		/// デビルがクリックされた時のdelegate
		/// </summary>
		public System.Action<SCDevil> onClickDevil;

		/// <summary>
		/// 生成.
		/// </summary>
		/// <returns>The create.</returns>
		public static DevilView Create(int devil_id, Transform root)
		{
			var view = Peltevex.Sys.UI.Manager.Create<DevilView> ("Prefabs/Map/DropItem/drop_item_devil_item", root, layer:TALVORA.uGUI.Layer.UI);
			view.Setup (devil_id);
			return view;
		}

		/// <summary>
		/// Setup.
		/// </summary>
		private void Setup(int devil_id)
		{
			// デビルのアイコンを生成
			var _dev = Context.FindDevil (devil_id);
			// An unknown id leaves the item with no icon and no click handling.
			if (_dev == null) {
				return;
			}
			var sDev = new SCDevil();
			sDev.createFrom (_dev);
			var iconView = IconSView.Create (sDev, this.trsRoot);
			iconView.onClick = OnClick;
			iconView.onLongPress = OnClick;
		}

		/// <summary>
		/// Raises the click event
		/// </summary>
		private void OnClick(SCDevil devil)
		{
			// Without a handler assigned, taps are ignored.
			if (this.onClickDevil != null) {
				this.onClickDevil (devil);
			}
		}

		[SerializeField] private Transform trsRoot;		// デビル格納場所
	}
}
