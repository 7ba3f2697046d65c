/*
 * Builds a result-screen title row: Create instantiates the prefab under the given parent and
 * group and sets the title text, and Entry and Out fire the Animator's "entry" and "out" triggers.
 */
using Peltevex.Sys.UI;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Result.Page
{
    /// <summary>
    /// リザルト表示用の行.
    /// </summary>
    public class RowTitleView : MonoBehaviour, IAnim
    {
        [SerializeField] private Animator anim = null;
        [SerializeField] private Text titleName = null;

        /// <summary>
        /// 生成する.
        /// </summary>
        /// <param name="title">タイトル文言.</param>
        public static RowTitleView Create(string title, Transform parent, string group)
        {
            var row = Sys.UI.Manager.Create<RowTitleView>("Prefabs/Result/result_row_title", parent, group, null, Layer.UI, false);

            row.Setup(title);
            return row;
        }

        /// <summary>
        /// アニメ開始.
        /// </summary>
        public void Entry()
        {
            // The trigger names must exist in the prefab's Animator controller for the animation
            // to play.
            this.anim.SetTrigger("entry");
        }

        /// <summary>
        /// アウトアニメ.
        /// </summary>
        public void Out()
        {
            this.anim.SetTrigger("out");
        }

        //========================================
        // PRIVATE METHODS

        private void Setup(string title)
        {
            this.titleName.text = title;
        }
    }
}
