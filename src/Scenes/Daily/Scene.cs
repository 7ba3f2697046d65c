/*
 * Daily scene that fetches the daily shop data and then chains its two sub-scenes. OnInitScene
 * starts the request under a progress id. The reply fills the model and picks the Prize state when
 * a prize is waiting, or Shop otherwise; a null reply returns to the title. Each OnStartControl
 * adds the sub-scene for the current state, and each ReceiveResult advances the state, from Prize
 * to Shop and from Shop to End. As a result, returning from the shop makes the next OnStartControl
 * leave this scene.
 */
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Game;
using Peltevex.Scenes.Daily.Prize;
using Peltevex.Scenes.Daily.Shop;
using Peltevex.Sys.Scene;
using Peltevex.Sys.UI;


namespace Peltevex.Scenes.Daily
{
    public class Scene : Base
    {
        private Control control_;
        private Model model_;

        /// <summary>
        /// Created with the scene and reused for the request.
        /// </summary>
        private Connect connect = new Connect();

        private Result result_;

        #region SceneControl
        /// <summary>
        /// Value from calcHash("connect") that identifies the request's progress entry, which is
        /// added before the request and marked done in its callback.
        /// </summary>
        private readonly uint ProgressID_Connect = calcHash("connect");
        #endregion

        #region Callback
        public override void OnInitScene()
        {
            control_.OnInit();

            // Sent during init; the progress entry added in Connect stays open until the reply
            // arrives.
            this.Connect();
        }

        public override void OnStartScene()
        {
            Sys.Sound.BGM.Player.DownloadAndPlay("bgm_facility");

            control_.OnStart();
        }

        public override void OnStartControl()
        {
            control_.StartControl();

            // Chooses by the state set by the reply or by the last sub-scene result; None adds
            // nothing.
            if (this.model_.state == Model.State.Prize)
            {
                this.OnAddScene("Daily.Prize"
                    , new Prize.Argument(this.model_.prizes, this.model_.get_prize_idx));
            }
            else if (model_.state == Model.State.Shop)
            {
                this.OnAddScene("Daily.Shop"
                    , new Shop.Argument(
                        this.model_.items,
                        this.model_.update_price,
                        this.model_.update_ts,
                        this.model_.facility,
                        this.model_.igt));
            }
            else if (model_.state == Model.State.End)
            {
                // The shop has finished, so this scene itself goes back.
                this.OnBackScene();
            }
        }

        public override void OnStopControl()
        {
            control_.StopControl();
        }

        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            TALVORA.uGUI.Manager.ClearGroup("daily");
        }
        public override void OnBackScene()
        {
            base.OnBackScene();
        }

        #endregion

        #region SceneControl

        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId))
            {
                // Returns result_ to the scene below.
                Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, object arg)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }
        #endregion

        #region Receive

        /// <summary>
        /// Returning from the prize scene clears the prize data so that no prize is left pending,
        /// and moves the state to Shop.
        /// </summary>
        private void ReceiveResult(string prevSceneId, string resultSceneId, Prize.Result res)
        {
            model_.prizes = null;
            model_.get_prize_idx = -1;

            model_.state = Model.State.Shop;
        }

        /// <summary>
        /// Returning from the shop ends the flow; the next OnStartControl then goes back.
        /// </summary>
        private void ReceiveResult(string prevSceneId, string resultSceneId, Shop.Result res)
        {
            model_.state = Model.State.End;
        }
        #endregion

        #region Local
        private void Connect()
        {
            this.addProgress(ProgressID_Connect);

            this.connect.RequestDailyShop((_res) =>
            {
                if (_res != null)
                {
                    model_.get_prize_idx = _res.get_prize_idx;
                    model_.items = _res.items;
                    model_.prizes = _res.prizes;
                    model_.update_price = _res.update_price;
                    model_.update_ts = _res.update_ts;
                    model_.facility = _res.facility;
                    model_.igt = _res.igt;

                    // Example: a get_prize_idx of -1 or an empty prize list means no prize is
                    // waiting, so the roulette is skipped.
                    if (model_.prizes == null || model_.prizes.Length <= 0 || model_.get_prize_idx < 0) ///  Prize処理済みの状態でPrize.Sceneからこのシーンに戻ってきた時
                    { /// Shopまで飛ばす
                        model_.state = Model.State.Shop;
                    } else
                    { /// まずプレゼント
                        model_.state = Model.State.Prize;
                    }

                    /// ResourceView更新
                    Game.PlayerInfo.Model.SetResource(_res.resource);

                }
                else
                {
                    // A null reply, including one that is not a DailyShopResponse, sends the
                    // player back to the title.
                    Static.ReturnTitle();
                }

                // Marked done on both branches, so the progress entry is released whatever the
                // reply.
                this.setDoneProgress(ProgressID_Connect);
            });
        }
        #endregion
    }
}
