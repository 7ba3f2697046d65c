/*
 * Dialog view for an opened dungeon. Create builds the open_ui prefab on the overlay layer in the
 * "open" group. Setup runs the base dialog setup without a title, then loads the dungeon symbol
 * into the image.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Peltevex.Scenes.Map.Open {

	public class View : Common.UI.Dialog.View {
		public Action<int> onClosed;
		[SerializeField] RawImage rimg;

		public static View Create( Http.Map.SCDungeon dungeon, string msg, Common.UI.Dialog.Button[] buttons ) {
			View view = Sys.UI.Manager.Create<View>( "Prefabs/Map/Open/open_ui", null, "open", null, TALVORA.uGUI.Layer.Overlay, true );

			view.Setup( dungeon, msg, buttons );

			return view;
		}

		void Setup( Http.Map.SCDungeon dungeon, string msg, Common.UI.Dialog.Button[] buttons ) {
			// The lambda reads onClosed at close time, so Control can assign or clear it after
			// Create.
			base.Setup( null, msg, (int i) => {if( onClosed != null ) onClosed( i );}, Common.UI.Dialog.Size.None, buttons );

			// 画像.
			string path = Common.Static.GetImageFilePath(Common.Static.Icon.DungeonSymbol, dungeon.img);

			Common.UI.ImageLoader.Request( rimg, path );
		}
	}
}
