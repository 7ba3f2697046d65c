/*
 * Shows one summoner skill entry in a party page's skill list. Create loads the prefab and calls
 * Setup with a skill id. Setup looks up the summoner skill master data, shows the skill name,
 * picks the icon variant from icon_type and forwards button presses to onClickSummoner. An unknown
 * id leaves the prefab's defaults in place and registers no click handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UiEffect;
using Peltevex.Common;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.SummonerSkill;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using Peltevex.Http.Summoner;
using TALVORA.uGUI;

namespace Peltevex.Game.Edit
{
    public class SkillView : MonoBehaviour
    {

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public Action<Http.DevilSkill.SCBD> onClickDevil;
        public Action<Http.SummonerSkill.SCBD> onClickSummoner;

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public static SkillView Create(int skill, Transform root)
        {
            SkillView view = Manager.Create<SkillView>("Prefabs/Edit/edit_skill_item", root, "edit");
            view.Setup(skill);
            return view;
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void Setup(int skill)
        {
            var sbd = Context.FindSummonerSkill(skill);
            if (sbd != null)
            {
                // The listener is added without clearing; ItemView creates a new entry on every
                // refresh, so each entry it builds holds one listener.
                btn.onClick.AddListener(() =>
                {
                    if (onClickSummoner != null)
                        onClickSummoner(sbd);
                });

                txt.text = sbd.name;
                // icon_type 0 shows the summoner image, 1 shows the awaken image and enables the
                // base color blend, and 2 shows the backup image; any other value hides all three
                // images.
                bool _isAwaken = sbd.icon_type == 1;
                // Each image reference is null-checked, so a prefab can leave any of them
                // unassigned.
                if (imgBackup != null)
                    imgBackup.gameObject.SetActive(sbd.icon_type == 2);
                if (imgSummoner != null)
                    imgSummoner.gameObject.SetActive(sbd.icon_type == 0);
                if (imgAwaken != null)
                    imgAwaken.gameObject.SetActive(sbd.icon_type == 1);
                if (baseColor != null)
                    baseColor.enabled = _isAwaken;
            }
        }

        // ------------------------------------------------------------
        // private.
        // ------------------------------------------------------------
        [SerializeField] private Button btn;
        [SerializeField] private Text txt;
        [SerializeField] private Image imgSummoner;
        [SerializeField] private Image imgBackup;
        [SerializeField] private Image imgAwaken;
        [SerializeField] private BlendColor baseColor;
    }
}
