/*
 * Creates one text row in the info panel from its prefab and shows the given string; the info view
 * uses it for the devil and magatama headings.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.DungeonSelect.Info
{
    /// <summary>
    /// テキスト１行
    /// </summary>
    public class TextLineView : MonoBehaviour
    {

        /// <summary>
        /// テキスト１行
        /// </summary>
        [SerializeField]
        private Text textLine;

        /// <summary>
        /// 生成
        /// </summary>
        public static TextLineView Create(string str, Transform root)
        {
            TextLineView view = Manager.Create<TextLineView>(
                "Prefabs/DungeonSelect/Info/dungeon_select_info_item_line",
                root);
            view.Setup(str);
            return view;
        }

        /// <summary>
        /// 生成
        /// </summary>
        private void Setup(string str)
        {
            // The string is shown as given, with no lookup or formatting.
            textLine.text = str;
        }
    }
}
