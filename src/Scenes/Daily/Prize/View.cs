/*
 * Roulette view loaded into the "daily_prize" group. Setup creates one slot view and one prize
 * view for each prize, pairs each prize with a serialized slot, starts the entry animations, and
 * half a second later triggers the stop clip numbered by the winning index. Animation events drive
 * the rest: value 0 plays the winning slot's success animation, 1 reports the won prize through
 * onRouletteEnd, and 2 sets the skip flag. Skip jumps the stop state near its end, at most once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using TALVORA.uGUI;
using Peltevex.Http.Prize;
using Peltevex.Common.Animation;
using static Peltevex.Common.SE;


using Peltevex.Utility.MVC;

namespace Peltevex.Scenes.Daily.Prize
{
    public class View : Peltevex.Utility.MVC.View
    {
        /// <summary>ルーレット演出終了</summary>
        public Action<SCPrize> onRouletteEnd;

        #region UI
        /// <summary>スキップボタン</summary>
        [SerializeField]
        private Button btn;

        [SerializeField]
        private Prize[] prizes;

        [SerializeField]
        private Animator animBg;

        /// <summary>当該シーンのアニメーション</summary>
        [SerializeField]
        private Animator anim;

        /// <summary>アニメーションのEvent発火できるようにしておく</summary>
        [SerializeField]
        private EventReceiver evtReceiver;
        #endregion

        #region Field
        /// <summary>当选するItemの位置インデックス</summary>
        private int prizeIndex;

        /// <summary>生成表示してあるItemView一覧</summary>
        private ItemView[] itemViewArray;

        /// <summary>Itemスキップできるか否か</summary>
        private bool skip;
        #endregion

        #region Callback
        #endregion

        #region Original
        /// <summary>生成</summary>
        public static View Create(SCPrize[] prizes, int idx)
        {/// View保持用マネージャーから当该Viewをロード.
            var view = Sys.UI.Manager.Create<View>("Prefabs/Daily/Prize/daily_prize_ui", null, "daily_prize", null, Layer.UI,false);

            view.Setup(prizes, idx);

            return view;
        }

        /// <summary>スキップ処理</summary>
        public void Skip()
        {
            if (skip) return;

            // Example: winning index 3 gives the state "daily_roulette_turns_stop_03", because
            // {0:D2} pads the index to two digits.
            int state = Animator.StringToHash("daily_roulette_turns_stop_" + string.Format("{0:D2}", prizeIndex));

            // Starts that state at normalized time 0.95 on layer 0, so the roulette lands almost
            // at once.
            anim.Play(state, 0, 0.95f);

            this.skip = true;
        }
        #endregion

        #region Local

        /// <summary>Itemロード開始してセットアップ</summary>
        /// <param name="idx">当选Itemのインデックス</param>
        /// <param name="prizes">ルーレットに並べるItem一覧</param>
        private void Setup(SCPrize[] prizes, int idx)
        {
            this.prizeIndex = idx;
            
            /// Itemスキップボタン
            this.btn.onClick.AddListener(delegate () {

                this.Skip();

            });

            /// 表示するItemView一覧
            this.itemViewArray = new ItemView[prizes.Length];

            /// 景品ごとにItemを生成して描画する
            for (int i = 0; i < prizes.Length && (i < this.prizes.Length); i++)
            {
                this.itemViewArray[i] = ItemView.Create(this.prizes[i].baseRoot);

                var view = Game.Prize.View.Create(prizes[i],this.prizes[i].itemRoot);

                view.RaycastTarget = false;
            }

            /// AnimationEvent経由で当選演出
            this.evtReceiver.onEvent = delegate (int value) {

                if (value == 0)
                {
                    // Relies on the winning index being below both the prize count and the slot
                    // count.
                    itemViewArray[this.prizeIndex].Success();

                }
                else if (value == 1)
                {
                    // Reports the prize from the array passed to Setup, at the winning index.
                    if (this.onRouletteEnd != null) this.onRouletteEnd(prizes[this.prizeIndex]);
                }
                else if (value == 2)
                {
                    this.skip = true;
                }
            };

            /// アニメ再生開始等
            anim.SetTrigger("entry");

            this.animBg.SetTrigger("entry");

            /// A최초계산되는 수치는 하드웨어 차이로 첫 몇프레임의 회전속도가 과도하게 빨라지는 문제에 대한 보정용 


            this.Invoke("Stop", 0.5f);

        }

        /// <summary>
        /// Called by Invoke half a second after Setup; triggers "stop_" followed by the two-digit
        /// winning index, for example "stop_03".
        /// </summary>
        private void Stop()
        {
            this.anim.SetTrigger("stop_" + string.Format("{0:D2}", prizeIndex));
        }

        [Serializable]
        public class Prize
        {
            /// <summary>
            /// Parent for the slot's ItemView.
            /// </summary>
            public Transform baseRoot;

            /// <summary>
            /// Parent for the prize view shown in the slot.
            /// </summary>
            public Transform itemRoot;

        }
        #endregion
    }
}
