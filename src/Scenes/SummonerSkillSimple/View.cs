/*
 * Builds the skill detail dialog: Create loads the prefab on the overlay layer in the
 * "summoner_skill_simple" group, which Scene clears on forced destroy, fills it from the skill and
 * plays the open sound. Closing takes two steps: a wall tap or Close plays the close sound and the
 * "out" trigger, and onClosed fires only when the event receiver raises an event, of any id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.Animation;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.SummonerSkillSimple {
    public class View : Utility.MVC.View {
        #region Variable
        public Action onClosed;

        [SerializeField] Wall wall              = null;
        [SerializeField] Image imgBackup        = null;
        [SerializeField] Image imgSummoner      = null;
        [SerializeField] Image imgSummonerAwaken= null;
        [SerializeField] Text txtSkillTitle     = null;
        [SerializeField] Text txtLoading        = null;
        [SerializeField] Text txtName           = null;
        [SerializeField] TextHyphenation txtDesc = null;
        [SerializeField] Animator animator      = null;
        [SerializeField] EventReceiver receiver = null;
        #endregion //Variable

        #region Main
        public static View Create(Http.SummonerSkill.SCSummonerSkillLineup smnLineup, Http.SummonerSkill.SCBD skill) {
            var view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/SummonerSkillSimple/summoner_skill_simple", null, "summoner_skill_simple", null, TALVORA.uGUI.Layer.Overlay, true);

            view.Setup(smnLineup,skill);

            Peltevex.Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SYS_DLG_OPEN);

            return view;
        }
        public void Close() {
            OnClose();
        }

        #endregion

        #region Private
        void Setup(Http.SummonerSkill.SCSummonerSkillLineup smnLineup, Http.SummonerSkill.SCBD skill) {
            // Icon type 2 shows the backup icon with the backup title; 1 shows the awakened icon,
            // and 0 or any other value the summoner icon, both with the normal skill title.
            switch (skill.icon_type) {
                case 2: {
                    imgBackup.gameObject.SetActive(true);
                    imgSummoner.gameObject.SetActive(false);
                    imgSummonerAwaken.gameObject.SetActive(false);
                    txtSkillTitle.text = TALVORA.Text.Manager.GetText("summoner_simple_backup_skill");
                    break;
                }
                case 1: {
                    imgBackup.gameObject.SetActive(false);
                    imgSummoner.gameObject.SetActive(false);
                    imgSummonerAwaken.gameObject.SetActive(true);
                    txtSkillTitle.text = TALVORA.Text.Manager.GetText("summoner_simple_skill");
                    break;
                }
                default: {
                    imgBackup.gameObject.SetActive(false);
                    imgSummoner.gameObject.SetActive(true);
                    imgSummonerAwaken.gameObject.SetActive(false);
                    txtSkillTitle.text = TALVORA.Text.Manager.GetText("summoner_simple_skill");
                    break;
                }
            }

            txtLoading.text = TALVORA.Text.Manager.GetText("summoner_simple_loading");

            txtName.text = skill.name;
            // The description goes through the hyphenation component's Text property rather than a
            // plain Text.
            txtDesc.Text = skill.desc;
            
            wall.onClick = () => {
                OnClose();
            };

            receiver.onEvent = (id) => {
                if (onClosed != null) {
                    onClosed();
                }
            };
            // Started last, after all text and callbacks are set.
            animator.SetTrigger("entry");
        }
        void OnClose() {
            Peltevex.Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SYS_DLG_CLOSE);
            animator.SetTrigger("out");
        }

        #endregion //Private

    }
}
