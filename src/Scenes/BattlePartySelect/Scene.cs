/*
 * Hosts the battle party selection screen as a scene and owns its model and result.
 * ReceiveArgument loads the incoming parties, summoners, limits and tutorial state into the model,
 * and lifecycle hooks are forwarded to the controller. Exits without a scene id pop back with the
 * result object, while a given id changes scene instead. Back is switched on when control starts
 * and off when it stops, and teardown removes the party background and clears the party UI group.
 */
namespace Peltevex.Scenes.BattlePartySelect
{
    using System.Collections.Generic;
    using TALVORA.uGUI;
    using Common.Scene;
    using Game;
    using Sys.Scene;

    /// <summary>
    /// パーティ選択のシーン.
    /// </summary>
    public class Scene : Base
    {
        /// <summary>
        /// パーティ.
        /// </summary>
        public enum PARTY
        {
            MAIN = 0,
            SUB = 1,
        }

        /// <summary>
        /// コントロール.
        /// </summary>
        private Control control_ = null;

        /// <summary>
        /// モデル.
        /// </summary>
        private Model model_ = null;

        /// <summary>
        /// 結果.
        /// </summary>
        private Result result_ = null;

        /// <summary>
        /// シーン初期化処理.
        /// </summary>
        public override void OnInitScene()
        {
            this.control_.OnInit();
        }

        /// <summary>
        /// シーン開始時の処理.
        /// </summary>
        public override void OnStartScene()
        {
            this.control_.OnStart();
        }

        /// <summary>
        /// シーン操作開始時の処理.
        /// </summary>
        public override void OnStartControl()
        {
            this.enableBack = true;
            this.control_.StartControl();
        }

        /// <summary>
        /// シーン操作終了時の処理.
        /// </summary>
        public override void OnStopControl()
        {
            this.enableBack = false;
            this.control_.StopControl();
        }

        /// <summary>
        /// シーン終了時の処理.
        /// </summary>
        public override void OnEndScene()
        {
            this.control_.OnEnd();
        }

        /// <summary>
        /// シーンが破棄されるときの処理.
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            // The background removed here is the one the controller creates on its first start.
            Game.Party.BG.Remove();

            TALVORA.uGUI.Manager.ClearGroup("party");
        }

        /// <summary>
        /// 他のシーンから戻ってきたときの処理.
        /// </summary>
        public override void OnBackScene()
        {
            // Backing out reports the current summoner as both previous and new, so the result
            // shows no change while still carrying the model's state.
            this.result_.prevSummoner = this.model_.summoner;
            this.result_.summoner = this.model_.summoner;
            this.result_.parties = this.model_.SCParties;
            this.result_.summoners = this.model_.SCSummoners;
            this.result_.selectIdx = this.model_.selectedIdx;
            this.result_.is_magatama_max = this.model_.IsMagatamaMax;
            this.result_.is_card_max = this.model_.IsCardMax;
            this.result_.limit_type = this.model_.LimitType;
            this.result_.limit_smn_ids = this.model_.LimitSummonerIds;

            Peltevex.Sys.Scene.Manager.Back(this.result_);
        }

        /// <summary>
        /// 次のシーンへ移行する.
        /// </summary>
        /// <param name="sceneId">シーンID.</param>
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId) == true)
            {
                // Unlike the info scene, this pops back with result_, which the controller fills
                // before calling here.
                Peltevex.Sys.Scene.Manager.Back(this.result_);
            }
            else
            {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        /// <summary>
        /// 前のシーンから受け取った引数の処理.
        /// </summary>
        /// <param name="prevSceneId">前のシーンのID.</param>
        /// <param name="arg">引数.</param>
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            // Initialize hands the base model fixed false values for the two expansion flags, so
            // InitializeLimit follows it to apply the argument's flags.
            this.model_.Initialize(arg.selectIdx, arg.summoner, arg.parties, arg.summoners, arg.limit_type, arg.limit_smn_ids);
            this.model_.InitializeLimit(arg.is_magatama_max, arg.is_card_max);

            // Tutorial state is stored directly on the model, and the controller checks it on its
            // first start to decide on the drama overlay.
            this.model_.progress = arg.progress;
            this.model_.igt = arg.igt;
        }
    }
}
