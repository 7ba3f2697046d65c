/*
 * The dungeon info panel. Create builds it in the dungeon_select_info group on the overlay layer.
 * Setup fills the feature text, then adds a content list: a heading, devil icons or a placeholder,
 * then another heading with magatama series rows or a placeholder. Taps on the background wall
 * raise onBack, and devil taps raise onClickDevil. Close plays the out animation, and onClosed
 * fires only when the animation sends its event, so the owner leaves the scene after the panel has
 * animated out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Dungeon;
using Peltevex.Http.Magatama;
using Peltevex.Utility.MVC;

namespace Peltevex.Scenes.DungeonSelect.Info
{
    /// <summary>
    /// ビュー
    /// </summary>
    public class View : Utility.MVC.View
    {
        /// <summary>
        /// バック時のイベント
        /// </summary>
        public Action onBack;
        /// <summary>
        /// 閉じたときのイベント
        /// </summary>
        public Action onClosed;
        /// <summary>
        /// 魔降確認画面を開く処理先
        /// </summary>
        public Action<Http.Devil.SCDevil> onClickDevil;

        /// <summary>
        /// アニメータ
        /// </summary>
        [SerializeField]
        private Animator anim;
        /// <summary>
        /// アニメーションイベント受信
        /// </summary>
        [SerializeField]
        private Common.Animation.EventReceiver evtAnim;

        /// <summary>
        /// 特徴
        /// </summary>
        [SerializeField]
        private Text txtFeature;
        /// <summary>
        /// 詳細行を出すルート
        /// </summary>
        [SerializeField]
        private Transform trsContentRoot;

        /// <summary>
        /// 壁
        /// </summary>
        [SerializeField]
        private Wall wall;

        /// <summary>
        /// 生成
        /// </summary>
        public static View Create(SCInfo info)
        {
            View view = Sys.UI.Manager.Create<View>(
                "Prefabs/DungeonSelect/Info/info_ui",
                group:"dungeon_select_info",
                layer:TALVORA.uGUI.Layer.Overlay);
            view.Setup(info);
            return view;
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void Close()
        {
            OnClose();
        }

        /// <summary>
        /// 生成
        /// </summary>
        private void Setup(SCInfo info)
        {
            txtFeature.text = info.desc;

            TextLineView.Create(TALVORA.Text.Manager.GetText("quest_drop_rare_devil"), trsContentRoot);
            // A null or empty devil list both produce the no-drops placeholder.
            if (info.devils == null || info.devils.Length == 0)
            {
                EmptyLineView.Create(trsContentRoot);
            }
            else
            {
                DevilLineView view = DevilLineView.Create(info.devils, trsContentRoot);
                // The wrapper reads onClickDevil at click time, so clearing or replacing it later
                // takes effect without rebuilding the rows.
                view.onClickDevil = (Http.Devil.SCDevil devil) =>
                {
                    if (onClickDevil != null)
                    {
                        onClickDevil(devil);
                    }
                };
            }
            TextLineView.Create(TALVORA.Text.Manager.GetText("quest_drop_magatama"), trsContentRoot);
            // A null or empty series list likewise produces the placeholder, and otherwise there
            // is one row per series id in order.
            if (info.series_id == null || info.series_id.Length == 0)
            {
                EmptyLineView.Create(trsContentRoot);
            }
            else
            {
                foreach (int id in info.series_id)
                {
                    var item = MagaSeriesView.Create(id, trsContentRoot);
                }
            }

            txtFeature.text = info.desc;

            // The wall forwards to onBack, which the owner hooks to closing the panel.
            wall.onClick = () =>
            {
                if (onBack != null)
                {
                    onBack();
                }
            };
            // 登場アニメ
            anim.SetTrigger("entry");
        }

        /// <summary>
        /// 閉じる遷移
        /// </summary>
        private void OnClose()
        {
            anim.SetTrigger("out");
            // Any value the animation event passes in d triggers onClosed.
            evtAnim.onEvent = (int d) =>
            {
                if (onClosed != null)
                {
                    onClosed();
                }
            };
        }

    }
}
