/*
 * Shows one devil skill as a small icon button. Create instantiates the prefab and runs Setup
 * once, which fills in the name and icon, toggles the learned marker and forwards click and long
 * press as the skill's slot index.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using Peltevex.Http.DevilSkill;
using System;

namespace Peltevex.Game.Pvp.DevilSmall
{
    public class DevilSkillSmallView : MonoBehaviour
    {
        public Action<int> onClick;
        public Action<int> onLongPress;


        [SerializeField] Text txtName;
        [SerializeField] RawImage rimgIcon;
        [SerializeField] Animator anim;
        [SerializeField] Transform trsLearnRoot;
        [SerializeField] Button btnSkill;
        [SerializeField] LongPressEvent evtSkill;

        public static DevilSkillSmallView Create(SCBD dbd, bool isLearn, int skillIndex,Transform parent)
        {
            DevilSkillSmallView view = Manager.Create<DevilSkillSmallView>("Prefabs/Pvp/devil_skill_simple_item", parent);
            view.Setup(dbd,isLearn,skillIndex);
            return view;
        }

        /// <summary>
        /// A null dbd leaves everything untouched, with no listeners and no entry animation; active
        /// skills use their own image, passive-only skills the shared "psv" icon, and with neither
        /// no image is requested.
        /// </summary>
        void Setup(SCBD dbd,bool isLearn,int skillIndex)
        {
            if (dbd != null)
            {
                if (txtName != null)
                {
                    txtName.text = dbd.name;
                }

                if (dbd.active != null)
                {
                    string iconFilePath = Static.GetImageFilePath(Static.Icon.Skill, dbd.img);
                    ImageLoader.Request(rimgIcon, iconFilePath);
                } 
                else if (dbd.passive != null)
                {
                    rimgIcon.gameObject.SetActive(true);
					string iconFilePath = Static.GetImageFilePath(Static.Icon.Skill, "psv");
					ImageLoader.Request(rimgIcon, iconFilePath);
                }

                if (trsLearnRoot)
                {
                    trsLearnRoot.gameObject.SetActive(isLearn);
                }


                // Listeners are added without clearing; Setup runs only from Create, so each
                // button gets one listener per instance.
                btnSkill.onClick.AddListener(() =>
                {
                    if(onClick!=null)
                    {
                        onClick(skillIndex);
                    }
                });

                evtSkill.onLongPress.AddListener(() =>
                {
                    if(onLongPress!=null)
                    {
                        onLongPress(skillIndex);
                    }
                });

                anim.SetTrigger("entry");
            }

        }

    }
}
