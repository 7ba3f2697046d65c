/*
 * Runs the skill ranking dialog. OnStart opens the main menu on the party tab and builds the view
 * once from the model's skills. StartControl maps closing to leaving the scene and a row tap to a
 * skill detail scene. OnBack closes the dialog with -1.
 */
using UnityEngine;
using Peltevex.Game.MainMenu;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Devil;
using Peltevex.Scenes.DevilSkillSimple;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.DevilReview.Skill {
    public class Control : MonoBehaviour {
        private Scene scene_;
        private Model model_;
        private View view_;

        #region System.Callback

        public void OnInit() {
        }

        public void OnStart() {
            Game.MainMenu.Control.Open(Game.MainMenu.Scene.Party);

            if (null == view_) {
                view_ = View.Create(model_.Skills);
            }
        }
            
        public void StartControl() {
            view_.onClosed = () => {
                scene_.OnNextScene();
            };

            view_.onClick = (SCSkillRank _skill) => {
                // The detail scene gets a new skill built from the row's id at level 1 and is
                // added on top of this scene.
                var skill = new SCSkill { id = _skill.id, lv = 1 };
                var arg = new DevilSkillSimple.Argument(skill, false);

                scene_.OnAddScene("DevilSkillSimple", arg);
            };
        }
            
        public void StopControl() {
            view_.onClosed = null;
            view_.onClick = null;
        }

        public void OnEnd() {
        }

        #endregion
        #region Public

        public void OnBack() {
            view_.Close(-1);
        }
            
        #endregion
    }
}
