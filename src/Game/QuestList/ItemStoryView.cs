/*
 * Create instantiates the continue marker prefab under the given root and returns it; nothing else
 * is defined.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.QuestList {

	/// <summary>物語クエストのクエストを継続するアイテム</summary>
	public class ItemStoryView : MonoBehaviour {

		public static ItemStoryView Create(Transform root) {
			var view = Sys.UI.Manager.Create<ItemStoryView>("Prefabs/Map/icon_next", root);
			return view;
		}
	}
}
