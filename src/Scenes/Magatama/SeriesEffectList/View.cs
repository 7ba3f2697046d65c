/*
 * Shows the magatama series effect list. Create builds the prefab in the magatama_series_effect
 * group, and Setup adds the back button, the fixed texts and the rows, then plays the entry
 * animation. Restart only replays that animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Common.UI;
using Peltevex.Utility.MVC;
using Peltevex.Http.Magatama;
using Peltevex.Common;

using TALVORA.Text;

namespace Peltevex.Scenes.Magatama.SeriesEffectList
{
    public class View : Peltevex.Utility.MVC.View
    {
        [SerializeField]
        Animator anim;

        [SerializeField]
        Text title;

        [SerializeField]
        Text desc;

        [SerializeField]
        Text magatama;

        [SerializeField]
        ReuseScroll rscr;

        public Action onBack;

        #region Create
        public static View Create()
        {
            // 生成
            View view = Peltevex.Sys.UI.Manager.Create<View>(
                            "Prefabs/Magatama/magatama_set_dialog", null,
                            "magatama_series_effect", null, TALVORA.uGUI.Layer.UI, true);

            // 初期化など
            view.Setup ();

            return view;
        }
        #endregion Create

        public void Restart()
        {
            anim.SetTrigger("entry");
        }

        private void Setup()
        {
            var btnClose = ButtonBack.Create(transform);
            btnClose.onClick = () => {
                // Stops this view's coroutines before handing control back to the scene.
                StopAllCoroutines();
                if (null != onBack)
                    onBack();
            };

            // 文言セット
            title.text = TALVORA.Text.Manager.GetText ("magatama_series_eff_list_title");
            desc.text = TALVORA.Text.Manager.GetText ("magatama_series_eff_list_desc");
            magatama.text = TALVORA.Text.Manager.GetText ("magatama_info_title");

            // 行生成
            CreateLines ();

            // Animaton開始
            anim.SetTrigger ("entry");
        }

        private void CreateLines()
        {
            // Old rows are cleared so the scroll is rebuilt from current series data.
            rscr.Clear();

            // シリーズデータの取得
            SCBDMagatamaSeries[] maga_series = Context.GetMagatamaSeries();

            // Row idx shows maga_series[idx]; the scroll is sized to the array, so zero series
            // gives an empty list. The array is read once and captured, so later data changes need
            // CreateLines to run again.
            rscr.onStartItem = rscr.onUpdateItem = (int idx, GameObject go) =>
            {
                var item = go.GetComponent<SeriesEffectItemView>();
                item.Setup(maga_series[idx]);
            };

            rscr.Setup(maga_series.Length, 0);
        }
    }
}
