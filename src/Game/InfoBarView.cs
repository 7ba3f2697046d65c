using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game
{
    /// <summary>
    /// インフォバービュー
    /// </summary>
    public class InfoBarView : MonoBehaviour
    {
        /// <summary>
        /// アニメーション
        /// </summary>
        [SerializeField]
        Animator anim = null;

        /// <summary>
        /// テキスト
        /// </summary>
        [SerializeField]
        Text text = null;

        /// <summary>
        /// ビュー作成
        /// </summary>
        /// <param name="str">表示文字列</param>
        /// <param name="root">親</param>
        /// <returns>インフォバービューコンポーネント</returns>
        public static InfoBarView Create(string str, Transform root)
        {
            InfoBarView comp = Sys.UI.Manager.Create<InfoBarView>("Prefabs/InfoBar/info_bar", root);
            comp.Setup(str);

            return comp;
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void Close()
        {
            // Close destroys the object at once and does not play an exit animation.
            Destroy(gameObject);
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="str">表示文字列</param>
        private void Setup(string str)
        {
            // Unlike the mission views, anim is not null-checked here. The prefab must have an
            // Animator assigned.
            text.text = str;
            anim.SetTrigger("entry");
        }
    }
}
