/*
 * Spawns the dungeon-select background prefab under the given parent in this scene's UI group.
 * Creation also runs Setup, which asks the image loader to fill the raw image from the prefab's
 * serialized file name.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.Dungeon;
using Peltevex.Http.Dungeon;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.DungeonSelect
{
	/// <summary>
	/// ダンジョン背景アイテム
	/// </summary>
	public class BGItemView : MonoBehaviour
	{
        /// <summary>
        /// 背景画像
        /// </summary>
        [SerializeField]
        private RawImage rimg;

        /// <summary>
        /// 背景ファイル名
        /// </summary>
        [SerializeField]
        private string bg_filename = string.Empty;

		/// <summary>
		/// 生成
		/// </summary>
		public static BGItemView Create(Transform root)
		{
			BGItemView view = Manager.Create<BGItemView>(
				"Prefabs/DungeonSelect/dungeon_select_bg_item",
				root,
				Scene.Name,
				layer: TALVORA.uGUI.Layer.UI);
			// Setup runs before the view is returned, so the image request is already sent when
			// the caller gets the view.
			view.Setup();
			return view;
		}

        /// <summary>
        /// セットアップ
        /// </summary>
        public void Setup()
        {
            // Uses whichever file name the prefab serialized; nothing here checks it.
            ImageLoader.Request(rimg,bg_filename);
        }
	}
}
