/*
 * Drives the summoner party info dialog for its scene. OnStart builds the view once from the
 * model's summoner. StartControl then hooks the view's close and skill events to scene
 * transitions, and StopControl unhooks them, so StartControl must follow OnStart and each start
 * pairs with a stop.
 */
namespace Peltevex.Scenes.BattlePartyInfo
{
    using UnityEngine;
    using Game;
    using TALVORA.uGUI;

    /// <summary>
    /// 操作コントローラー.
    /// </summary>
    public class Control : MonoBehaviour
    {
        private Scene scene_ = null;
        private Model model_ = null;
        private View view_ = null;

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
            // The null check stops the view from being rebuilt when OnStart runs again, and
            // model_.summoner must already be set by then.
            if (this.view_ == null)
            {
                this.view_ = View.Create(this.model_.summoner);
            }
        }

        /// <summary>
        /// 操作の開始時の処理.
        /// </summary>
        public void StartControl()
        {
            this.view_.onClosed = () =>
            {
                this.scene_.OnNextScene();
            };

            this.view_.onClickDevilSkill = (_sbd) =>
                {
                };

            this.view_.onClickSummonerSkill = (_sbd) =>
                {
                    // Tapping a summoner skill stacks the skill detail scene over this one,
                    // passing the summoner's lineup together with the tapped skill.
                    this.scene_.OnAddScene(
                        "SummonerSkillSimple",
                        new Peltevex.Scenes.SummonerSkillSimple.Argument(
                            this.model_.summoner.lineup,
                            _sbd));
                };
        }

        /// <summary>
        /// 操作の終了時の処理.
        /// </summary>
        public void StopControl()
        {
            this.view_.onClosed = null;
            this.view_.onClickDevilSkill = null;
            this.view_.onClickSummonerSkill = null;
        }

        /// <summary>
        /// 終了時の処理.
        /// </summary>
        public void OnEnd()
        {
        }

        /// <summary>
        /// 戻ったときの処理.
        /// </summary>
        public void OnBack()
        {
            // Returning here closes the dialog with index -1 rather than changing scene directly.
            this.view_.Close(-1);
        }
    }
}
