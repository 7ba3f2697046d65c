/*
 * Creates a one-line placeholder row in the info panel showing the localized no-drops text; the
 * info view adds it when a drop list is null or empty.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.DungeonSelect.Info
{
    /// <summary>
    /// 空行
    /// </summary>
    public class EmptyLineView : MonoBehaviour
    {

        /// <summary>
        /// テキスト１行
        /// </summary>
        [SerializeField]
        private Text textLine;

        /// <summary>
        /// 生成
        /// </summary>
        public static EmptyLineView Create(Transform root)
        {
            EmptyLineView view = Manager.Create<EmptyLineView>(
                "Prefabs/DungeonSelect/Info/dungeon_select_info_item_nothing",
                root);
            view.Setup();
            return view;
        }

        /// <summary>
        /// 生成
        /// </summary>
        private void Setup()
        {
            // The text is looked up once at creation and never changed afterwards.
            textLine.text = TALVORA.Text.Manager.GetText("quest_drop_nothing");
        }
    }
}
