/*
 * Runs the battle party selection screen. On the first start it builds the party view, background
 * and back button, and it may overlay a tutorial drama. After StartControl, picking a party that
 * passes the area limit and holds a different summoner fills the shared Result and pops back with
 * it. The back button and the tutorial tap each take their own route. StopControl clears the
 * handlers StartControl set, and the model must be ready before OnStart.
 */
namespace Peltevex.Scenes.BattlePartySelect
{
    using UnityEngine;
    using TALVORA.uGUI;
    using Common;
    using Game.MainMenu;
    using Game.Party;
    using Peltevex.Http.Party;
    using Peltevex.Sys.Scene;
    using Peltevex.Common.UI;
    using Sys.UI;

    /// <summary>
    /// 操作コントローラー.
    /// </summary>
    public class Control : MonoBehaviour
    {
        private Scene scene_ = null;
        private Model model_ = null;
        private Result result_ = null;
        private Scenes.Party.View view_ = null;
        private ButtonBack btnBack_ = null;

        /// <summary>
        /// 初期化時の処理.
        /// </summary>
        public void OnInit()
        {
        }

        /// <summary>
        /// 開始時の処理.
        /// </summary>
        public void OnStart()
        {
            // The main menu call runs on every start, unlike the view setup below it, which runs
            // only once.
            Game.MainMenu.Control.Open(Game.MainMenu.Scene.None);

            if (this.view_ == null)
            {
                BG.Create();

                this.view_ = Scenes.Party.View.Create(
                    this.model_.Parties,
                    null,
                    false,
                    this.model_.igt,
                    this.model_.LimitType,
                    this.model_.LimitSummonerIds);

                this.btnBack_ = ButtonBack.Create(this.view_.transform, null);

                // The drama overlay appears only for tutorial id 204 at progress "004", and its
                // tap handler forces a selection through OnTutorialTap.
                if (this.model_.igt != null && this.model_.igt.id == 204 && this.model_.progress == "004")
                {
                    Game.Drama.ViewOnDrama.Create(
                        this.model_.igt,
                        this.model_.progress,
                        null,
                        this.OnTutorialTap,
                        null,
                        false,
                        Layer.Overlay,
                        false);
                }
            }
        }

        /// <summary>
        /// 操作の開始時の処理.
        /// </summary>
        public void StartControl()
        {
            this.btnBack_.onClick = () =>
                {
                    // Back goes through the scene, which pops back with a result that reports an
                    // unchanged summoner.
                    this.scene_.OnBackScene();
                };

            this.view_.onClickParty = (idx) =>
                {
                    var sc_party = this.model_.SCParties[idx];

                    bool is_limit = false;
                    // is_limit starts true for type 2 and false for any other nonzero type, then
                    // flips if the party's summoner is listed. So type 2 with list {5} blocks
                    // every summoner except 5, and type 1 with list {5} blocks only summoner 5.
                    // Type 0 or a null list blocks nothing.
                    if (this.model_.LimitType != 0 && this.model_.LimitSummonerIds != null)
                    {
                        is_limit = (this.model_.LimitType == 2);

                        for (int i = 0; i < this.model_.LimitSummonerIds.Length; i++)
                        {
                            if (sc_party.summoner == this.model_.LimitSummonerIds[i])
                            {
                                is_limit = !is_limit;
                                break;
                            }
                        }
                    }

                    if (is_limit)
                    {
                        Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("party_limit_select"));
                        return;
                    }

                    // Picking a party whose summoner is already current does nothing, and the
                    // screen stays open.
                    if (this.model_.summoner != sc_party.summoner)
                    {
                        // The result copies the model's full state alongside the old and new
                        // summoner ids before popping back.
                        this.result_.prevSummoner = this.model_.summoner;
                        this.result_.summoner = sc_party.summoner;
                        this.result_.parties = this.model_.SCParties;
                        this.result_.summoners = this.model_.SCSummoners;
                        this.result_.selectIdx = this.model_.selectedIdx;
                        this.result_.is_magatama_max = this.model_.IsMagatamaMax;
                        this.result_.is_card_max = this.model_.IsCardMax;
                        this.result_.limit_type = this.model_.LimitType;
                        this.result_.limit_smn_ids = this.model_.LimitSummonerIds;

                        this.scene_.OnNextScene();
                    }

                };
        }

        /// <summary>
        /// 操作の終了時の処理.
        /// </summary>
        public void StopControl()
        {
            this.btnBack_.onClick = null;
            this.view_.onClickParty = null;
        }

        /// <summary>
        /// 終了時の処理.
        /// </summary>
        public void OnEnd()
        {
        }

        /// <summary>
        /// チュートリアル用
        /// </summary>
        private void OnTutorialTap(string tag)
        {
            //強制進行
            {
                // １列目の2番目のパーティ
                var sc_party = this.model_.SCParties[1];

                // The tutorial path skips the limit and same-summoner checks, always takes the
                // party at index 1, and is the only path here that sets progress, to "005".
                this.result_.prevSummoner = this.model_.summoner;
                this.result_.summoner = sc_party.summoner;
                this.result_.parties = this.model_.SCParties;
                this.result_.summoners = this.model_.SCSummoners;
                this.result_.selectIdx = this.model_.selectedIdx;
                this.result_.progress = "005";
                this.result_.is_magatama_max = this.model_.IsMagatamaMax;
                this.result_.is_card_max = this.model_.IsCardMax;
                this.result_.limit_type = this.model_.LimitType;
                this.result_.limit_smn_ids = this.model_.LimitSummonerIds;

                this.scene_.OnNextScene();
            }
        }
    }
}
