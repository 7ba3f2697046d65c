/*
 * Builds a read-only view of a friend's party once, and sends taps on it to detail scenes added on
 * top. OnStart removes the main menu and creates the background, edit view, info text and back
 * button. StartControl binds the tap handlers and StopControl clears them. StartControl therefore
 * needs OnStart to have created the view and button first.
 */
namespace Peltevex.Scenes.Friend.Party
{
    using UnityEngine;

    /// <summary>
    /// フレンドのパーティ確認画面
    /// 見るだけで編集はできない。タップで詳細を開く
    /// </summary>
    public class Control : MonoBehaviour
    {
        private Scene scene_;
        private Model model_;

        private Peltevex.Game.Edit.View view_;
        private Peltevex.Common.UI.ButtonBack btnBack_;

        public void OnInit()
        {
        }

        public void OnStart()
        {
            // The main menu is removed on every OnStart, even when the view already exists.
            Peltevex.Game.MainMenu.Control.Remove();

            // Only the first OnStart builds the UI. Later calls reuse the existing view.
            if (this.view_ == null)
            {
                Peltevex.Game.Party.BG.Create();
                this.view_ = Peltevex.Game.Edit.View.Create(this.model_.Friend_party, 0, this.model_.user_name);
                Peltevex.Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("edit_msg"), "edit");
                // The back button is parented to the view's transform.
                this.btnBack_ = Peltevex.Common.UI.ButtonBack.Create(this.view_.transform);
            }
        }

        public void StartControl()
        {
            // Back goes through the scene's OnBackScene, which pops to the previous scene.
            this.btnBack_.onClick = () =>
            {
                this.scene_.OnBackScene();
            };

            // Tap and long press on the summoner open the same detail scene. A null summoner is
            // ignored.
            this.view_.onClickSummoner = (summoner) =>
            {
                if (summoner == null)
                {
                    return;
                }
                this.scene_.OnAddScene("SummonerSimple", new SummonerSimple.Argument(summoner, this.model_.user_name));
            };

            this.view_.onLongPressSummoner = (summoner) =>
            {
                if (summoner == null)
                {
                    return;
                }
                this.scene_.OnAddScene("SummonerSimple", new SummonerSimple.Argument(summoner, this.model_.user_name));
            };

            // Devil details are looked up by the friend's user_id plus the devil's uniq id. Null
            // slots are ignored; Model leaves them null when fewer than four devils arrive.
            this.view_.onClickDevil = (idx, devil) =>
            {
                if (devil == null)
                {
                    return;
                }
                this.scene_.OnAddScene("DevilSimple", new DevilSimple.Argument(this.model_.user_id, devil.uniq, false, false, true, true));
            };

            this.view_.onLongPressDevil = (devil, party) =>
            {
                if (devil == null)
                {
                    return;
                }
                this.scene_.OnAddScene("DevilSimple", new DevilSimple.Argument(this.model_.user_id, devil.uniq, false, false, true, true));
            };

            // Unlike the other handlers, this one has no null check and passes sbd straight
            // through.
            this.view_.onClickSummonerSkill = (summoner, sbd) =>
            {
                this.scene_.OnAddScene("SummonerSkillSimple", new Peltevex.Scenes.SummonerSkillSimple.Argument(sbd));
            };
        }

        /// <summary>
        /// Every handler bound in StartControl is cleared, so taps do nothing until StartControl
        /// runs again.
        /// </summary>
        public void StopControl()
        {
            this.btnBack_.onClick = null;
            this.view_.onClickSummoner = null;
            this.view_.onLongPressSummoner = null;
            this.view_.onClickDevil = null;
            this.view_.onLongPressDevil = null;
            this.view_.onClickSummonerSkill = null;
        }

        public void OnEnd()
        {
        }
    }
}
