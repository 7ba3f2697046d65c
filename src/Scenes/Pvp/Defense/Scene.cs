/*
 * Runs the PvP defense party scene. Lifecycle calls are forwarded to the Control, and
 * ReceiveArgument fills the Model with the parties, summoners, starting party and tutorial info.
 * Picks from the devil select and summoner list scenes arrive through the ReceiveResult overloads.
 * They are applied only when their edit count equals the model's current EditCount, so a result
 * made from an outdated snapshot is dropped. Leaving through OnBackScene first hands off to
 * SetDefenseParty, and the Result, carrying the caller's type and scroll position, is returned
 * only from its callback.
 */
using Peltevex.Common.Scene;
using Peltevex.Scenes.Pvp.Defense;
using Peltevex.Sys.Scene;
using TALVORA.uGUI;
using Peltevex.Game.Chat;

namespace Peltevex.Scenes.Pvp.Defense
{
    /// <summary>
    /// 防衛デッキ選択確認の返り値情報クラス.
    /// </summary>
    public class Result
    {
        /// <summary>
        /// シーン遷移への引数.
        /// </summary>
        public int type = 0;
        /// <summary>
        /// 画面移行戻りをした場合の、スクロールバーの位置
        /// </summary>
        public float normalizePos = -1f;
    }

    /// <summary>
    /// 防衛デッキ選択確認シーンクラス.
    /// </summary>
    public class Scene : Base
    {
        /// <summary>
        /// コントロールクラス.
        /// </summary>
        private Control control_;

        /// <summary>
        /// モデルクラス.
        /// </summary>
        private Model model_;

        /// <summary>
        /// 返り値情報.
        /// </summary>
        private Result result_;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public Scene() : base()
        {

        }

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public override void OnInitScene()
        {
            control_.OnInit();
        }

        /// <summary>
        /// 開始処理.
        /// </summary>
        public override void OnStartScene()
        {
            Sys.Sound.BGM.Player.DownloadAndPlay("bgm_drama_danger");
            control_.OnStart();
        }

        /// <summary>
        /// 操作開始.
        /// </summary>
        public override void OnStartControl()
        {
            // Back input is allowed only while controls are active; OnStopControl turns it off
            // again.
            enableBack = true;
            control_.StartControl();
        }

        /// <summary>
        /// 操作停止.
        /// </summary>
        public override void OnStopControl()
        {
            enableBack = false;
            control_.StopControl();
        }

        /// <summary>
        /// 終了処理.
        /// </summary>
        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        /// <summary>
        /// シーン破棄通知.
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            TALVORA.uGUI.Manager.ClearGroup("defense");
            TALVORA.uGUI.Manager.ClearGroup("bg_party");
            Game.Chat.Control.Close();
        }

        /// <summary>
        /// 戻る.
        /// </summary>
        public override void OnBackScene()
        {
            // Manager.Back runs only when SetDefenseParty invokes this callback, so the scene
            // stays open until then.
            control_.SetDefenseParty(() =>
            {
                // Without an argument, result_ keeps its current type and normalizePos.
                if (model_.arg != null)
                {
                    result_.type = model_.arg.type;
                    result_.normalizePos = model_.arg.normalizePos;
                }

                Sys.Scene.Manager.Back(result_);
            });

        }

        /// <summary>
        /// With no scene id, this returns straight to the caller like OnBackScene but skips
        /// SetDefenseParty. With an id, it changes to that scene.
        /// </summary>
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId))
            {
                if (model_.arg != null)
                {
                    result_.type = model_.arg.type;
                    result_.normalizePos = model_.arg.normalizePos;
                }
                Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        /// <summary>
        /// 別のシーンを追加で表示する.
        /// </summary>
        /// <param name="sceneId">シーンID.</param>
        /// <param name="arg">引数情報.</param>
        public void OnAddScene(string sceneId, object arg)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        /// <summary>
        /// 引数情報を受け取る.
        /// </summary>
        /// <param name="prevSceneId">前のシーンID.</param>
        /// <param name="arg">引数情報.</param>
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            // Initialize loads the parties and summoners that Update and IsEditParty read.
            // OriginalParty then stores the starting summoner and slots for later comparison.
            model_.Initialize(arg.parties, arg.summoners);
            model_.OriginalParty(arg.org_summoner_uniq, arg.org_devils);
            model_.igt = arg.igt;
            model_.arg = arg;
        }

        /// <summary>
        /// 結果を受け取る.
        /// </summary>
        /// <param name="prevSceneId">前のシーンID.</param>
        /// <param name="resultSceneId">遷移先のシーンID.</param>
        /// <param name="res">遷移先からの返り値情報.</param>
        private void ReceiveResult(string prevSceneId, string resultSceneId, DefenseDevilSelect.Result res)
        {
            // A result whose editCount differs from the current count was made from an older party
            // state and is ignored.
            if (model_.EditCount == res.editCount)
            {
                // A devil_uniq of 0, as sent by the select scene's back button, leaves the slot
                // unchanged inside Model.Update.
                model_.Update(res.idx, res.devil_uniq);
            }
        }

        /// <summary>
        /// 結果を受け取る.
        /// </summary>
        /// <param name="prevSceneId">前のシーンID.</param>
        /// <param name="resultSceneId">遷移先のシーンID.</param>
        /// <param name="res">遷移先からの返り値情報.</param>
        private void ReceiveResult(string prevSceneId, string resultSceneId, DefenseSummonerList.Result res)
        {
            if (model_.EditCount == res.editCount)
            {
                model_.Update(res.summoner_uniq);
				// Tutorial info already present from the argument is kept; the result's igt is
				// used only when none was set.
				if (model_.igt == null) {
                    model_.igt = res.igt;
                }
				model_.isResultSetSummoner = true; // チュートリアル用のフラグ
            }
        }
    }
}
