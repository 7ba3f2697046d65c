/*
 * Binds one row of the skill list to a skill id: it looks the skill up, shows its name and the
 * icon for its icon type, and makes both a tap and a long press report the id through
 * onClickSkill. Icon type 0 shows the summoner icon, 1 the awakened icon on the awakened base, 2
 * the backup icon; image references left unset in the prefab are skipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Peltevex.Common;
using Peltevex.Common.Animation;
using Peltevex.Common.UI;
using Peltevex.Utility.MVC;
using Response = Peltevex.Http;

namespace Peltevex.Scenes.SummonerSimple {
    public class ItemSkillView : MonoBehaviour {
        #region Variable

        public Action<int> onClickSkill;
    
        [SerializeField] Text txtName = null;
        [SerializeField] LongPressEvent evt = null;
        [SerializeField] LongPressEvent evtAwaken = null;
        [SerializeField] Transform trsBaseCommon = null;
        [SerializeField] Image imgBackup = null;
        [SerializeField] Image imgSummoner = null;
        [SerializeField] Transform trsBaseAwaken = null;
        [SerializeField] Image imgAwaken = null;
        #endregion //Variable

        #region Main
        public void Setup(int skillID) {
            bool inf = true;
            bool isAwa = false;


            var smnSkil = Peltevex.Common.Context.FindSummonerSkill(skillID);
            if(smnSkil != null) {
                txtName.text = smnSkil.name;
                // Only type 1 counts as awakened; it selects the awakened base and the awakened
                // event target below.
                isAwa = (smnSkil.icon_type == 1) ? true : false;
                if (imgBackup != null) {
                    imgBackup.gameObject.SetActive((smnSkil.icon_type == 2));
                }
                if (imgSummoner != null) {
                    imgSummoner.gameObject.SetActive((smnSkil.icon_type == 0));
                }
                if (imgAwaken != null) {
                    imgAwaken.gameObject.SetActive((smnSkil.icon_type == 1));
                }
                if (trsBaseCommon != null) {
                    trsBaseCommon.gameObject.SetActive(!isAwa);
                }
                if (trsBaseAwaken != null) {
                    // inf is true, so this shows the awakened base exactly when isAwa is true.
                    trsBaseAwaken.gameObject.SetActive(isAwa == inf);
                }
            }


            // An unknown skill id leaves isAwa false, so the common event target is used.
            var target = isAwa ? evtAwaken : evt;
            if (target != null) {
                // Listeners are removed first so calling Setup again on the same row replaces the
                // handler instead of adding another.
                target.onClick.RemoveAllListeners();
                target.onClick.AddListener(() => {
                    if (onClickSkill != null) {
                        // onClickSkill is read at tap time, so it can be assigned after Setup.
                        onClickSkill(skillID);
                    }
                });
                target.onLongPress.RemoveAllListeners();
                target.onLongPress.AddListener(() => {
                    if (onClickSkill != null) {
                        onClickSkill(skillID);
                    }
                });
            }
          
        }
        #endregion //Main
    }
}
