/*
 * Shows a prize devil together with up to two of its learned skills. Setup looks up the devil's
 * base data, creates the devil icon, collects learned skills in slot order and places one in
 * trsSkill1[0] or the first two in trsSkill2[0] and trsSkill2[1]; further skills are not shown.
 * Skill clicks are mapped back to the prize devil's own skill entries by slot index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Sys.UI;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Prize;
using Peltevex.Game.Devil;

namespace Peltevex.Game.Pvp.DevilSmall
{
    public class DevilSmallView : MonoBehaviour
    {

        /// <summary>
        /// Keeps the slot index alongside the skill data so a click can find the devil's own skill
        /// entry at that slot.
        /// </summary>
        public class SkillPair
        {
            public Peltevex.Http.DevilSkill.SCBD scbd;
            public int index;

            public SkillPair(Peltevex.Http.DevilSkill.SCBD scbd,int index)
            {
                this.scbd = scbd;
                this.index = index;
            }
        }


        public Action<SCDevil> onClickDevil;
        public Action<SCSkill,bool> onClickSkill;


        [SerializeField] Transform[] trsSkill1;
        [SerializeField] Transform[] trsSkill2;
        [SerializeField] Transform devilIcon;

        public static DevilSmallView Create(SCPrizeEx prize, Transform parent)
        {
            DevilSmallView view = Manager.Create<DevilSmallView>("Prefabs/Pvp/devil_with_skill_item", parent);
            view.Setup(prize);
            return view;
        }

        /// <summary>
        /// Nothing is shown when the prize, its devil or the devil's base data is missing.
        /// </summary>
        void Setup(SCPrizeEx prize)
        {
            if(prize == null || prize.dvl == null)
            {
                return;
            }


            SCDevil devil = prize.dvl;
            Peltevex.Http.Devil.SCBD dbd = Context.FindDevil(devil.id);

            if(dbd==null)
            {
                return;
            }

            IconSBtnView iconView = IconSBtnView.Create(devil, devilIcon);
            iconView.onClick = (_devil) =>
            {
                if(onClickDevil!=null)
                {
                    onClickDevil(_devil);
                }
            };

            // A long press reports the devil through the same onClickDevil callback as a click.
            iconView.onLongPress = (_devil) =>
            {
                if (onClickDevil != null)
                {
                    onClickDevil(_devil);
                }
            };



            List<SkillPair> skillPairList = new List<SkillPair>();
            if (dbd.skl != null && dbd != null)
            {
                var skillCount = dbd.skl.Length;
                for (int i = 0; i < skillCount; ++i)
                {
                    var scbd = GetLearnSkill(devil, dbd, i);
                    if(scbd!=null)
                    {
                        skillPairList.Add(new SkillPair(scbd, i));
                    }
                }

            }



            // Example: slots 0 and 2 learned gives [(skill0, 0), (skill2, 2)] and the two-slot
            // layout; only slot 1 learned uses trsSkill1[0]; none learned shows only the devil
            // icon.
            if(skillPairList.Count==1)
            {
                SetSkillView(prize, skillPairList[0].scbd,true,skillPairList[0].index, trsSkill1[0]);

            }
            else if(skillPairList.Count>=2)
            {
                SetSkillView(prize, skillPairList[0].scbd, true, skillPairList[0].index, trsSkill2[0]);
                SetSkillView(prize, skillPairList[1].scbd, true, skillPairList[1].index, trsSkill2[1]);
            }


        }



        /// <summary>
        /// A slot counts when the base data marks it is_learn and the devil has a skill array; the
        /// skill ID at the same index of the devil's array is looked up, and a failed lookup drops
        /// the slot.
        /// </summary>
        Peltevex.Http.DevilSkill.SCBD GetLearnSkill(SCDevil devil,Peltevex.Http.Devil.SCBD dbd,int skillIndex)
        {
            var scSct = dbd.skl[skillIndex];
            if (scSct.is_learn && devil.skl != null)
            {
                var skillID = devil.skl[skillIndex].id;
                return Context.FindDevilSkill(skillID);
            }
            return null;
        }

        /// <summary>
        /// Click and long press both call onClickSkill with the devil's SCSkill at the slot index
        /// and false.
        /// </summary>
        void SetSkillView(SCPrizeEx prize, Peltevex.Http.DevilSkill.SCBD dbd,bool isLearn,int skillIndex, Transform parent)
        {
            var view =  DevilSkillSmallView.Create(dbd,isLearn,skillIndex,parent);
            view.onClick = (_skillIndex) =>
            {
                if (onClickSkill != null)
                {
                    onClickSkill(prize.dvl.skl[_skillIndex],false);
                }
            };
            view.onLongPress = (_skillIndex) =>
            {
                if(onClickSkill!=null)
                {
                    onClickSkill(prize.dvl.skl[_skillIndex],false);
                }
            };
        }

        
    }
}
