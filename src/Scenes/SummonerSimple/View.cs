/*
 * Builds the summoner detail dialog: Create loads the prefab on the overlay layer in the
 * "summoner_simple" group, which Scene clears on forced destroy, fills it from the summoner record
 * and plays the open sound. Closing takes two steps: a wall tap or Close plays the close sound and
 * the "out" trigger, and onClosed fires only when the event receiver raises its event. The skill
 * list is a reusable scroll whose rows forward taps, with the summoner, to onClickSkill.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.Animation;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.SummonerSimple {
    public class View : Utility.MVC.View {
        #region Variable
        public Action<Http.Summoner.SCSummoner, int> onClickSkill;
        public Action onClosed;

        [SerializeField] Wall wall = null;
        [SerializeField] Text txtName = null;
        [SerializeField] Text txtHN = null;
        [SerializeField] Text txtLevel = null;
        [SerializeField] GameObject go_smn_awk = null;
        [SerializeField] RawImage rimgIcon = null;
        [SerializeField] ReuseScroll rscr = null;
        [SerializeField] Animator animator = null;
        [SerializeField] EventReceiver receiver = null;
        #endregion //Variable

        #region Main
        public static View Create(Http.Summoner.SCSummoner summoner, string user_name) {
            var view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/SummonerSimple/summoner_simple", null, "summoner_simple", null, TALVORA.uGUI.Layer.Overlay, true);

            view.Setup(summoner, user_name);

            Peltevex.Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SYS_DLG_OPEN);

            return view;
        }
        public void Close() {
            OnClose();
        }
        #endregion

        #region Private
        void Setup(Http.Summoner.SCSummoner summoner, string user_name) {
            // Hooked up before the null check so an empty dialog can still finish closing; the
            // event id is ignored.
            receiver.onEvent = (id) => {
                if (onClosed != null) {
                    onClosed();
                }
            };

            // A null summoner leaves the prefab unset, and the back key closes it.
            if(summoner == null) {
                return;
            }

            // Name and image come from the master summoner found by id; level and the awakened
            // flag come from the record itself.
            var smn = Context.FindSummoner(summoner.id);
            txtName.text = smn.name;
            // A player summoner shows the given user name when one is passed; otherwise the
            // summoner's HN text is shown.
            if (smn.IsPlayer() && !string.IsNullOrEmpty(user_name)) {
                txtHN.text = user_name;
            }
            else {
                txtHN.text = smn.HN;
            }
            txtLevel.text = summoner.level.ToString();
            SetupSkill(summoner);

            string url = Peltevex.Common.Static.GetImageFilePath(Peltevex.Common.Static.Icon.SummonerBustup, smn.img);
            ImageLoader.Request(rimgIcon, url);

            wall.onClick = () => {
                OnClose();
            };

            go_smn_awk.SetActive(summoner.is_awaken);

            animator.SetTrigger("entry");
        }
        void SetupSkill(Http.Summoner.SCSummoner summoner) {
            // Cleared first so a summoner with no skills shows an empty list.
            rscr.Clear();

            if(summoner.skl == null) {
                return;
            }
            Action<int, GameObject> _setup = (idx, go) => {
                // Indexes past the skill array leave the row as it is.
                if (summoner.skl.Length <= idx) {
                    return;
                }
                var view = go.GetComponent<ItemSkillView>();
                view.Setup(summoner.skl[idx]);
                // Replaced on each bind, so a recycled row forwards the skill it now shows.
                view.onClickSkill = (skillID) => {
                    if (onClickSkill != null) {
                        onClickSkill(summoner, skillID);
                    }
                };
            };

            // Start and update share one binding, so rows reused for a new index are rebound.
            rscr.onStartItem = (idx, go) => {
                _setup(idx, go);
            };
            rscr.onUpdateItem = (idx, go) => {
                _setup(idx, go);
            };

            rscr.Setup(summoner.skl.Length, 0);
        }
        void OnClose() {
            Peltevex.Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SYS_DLG_CLOSE);
            animator.SetTrigger("out");
        }
        #endregion //Private

    }
}
