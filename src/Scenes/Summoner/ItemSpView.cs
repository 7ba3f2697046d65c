/*
 * Shows one summoner skill in the lineup. Create picks the awaken or normal prefab by the skill's
 * flag and calls Setup, which fills the texts from the skill table, wires the learn and skill
 * buttons, and plays the entry animation. The owner can later replay the item as learned with
 * LearnSkillEffect, toggle the learn button's tutorial tag, or hide the learn button group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Peltevex.Sys.UI;
using Peltevex.Sys.Sound;
using Peltevex.Sys;
using Peltevex.Http.SummonerSkill;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.Summoner
{
    public class ItemSpView : MonoBehaviour
    {
        /// <summary>
        /// Invoked from the learn button with the skill and this item, so the caller can later play
        /// the effect on this same item.
        /// </summary>
        public Action<SCSummonerSkillLineup, ItemSpView> onLearnSp;
        public Action onLearnSkillEffectFinish;
        public Action<SCSummonerSkillLineup> onSkillClick;

        [SerializeField] private Animator anim;
        [SerializeField] private Animator animLock;
        [SerializeField] private Text txtSkillName;
        [SerializeField] private Text txtSkillDetail;
        [SerializeField] private Image imgBackup;
        [SerializeField] private Image imgSummoner;
        [SerializeField] private Transform trsBtnLearnRoot;
        [SerializeField] private Button btnLearn;
        [SerializeField] private LongPressEvent btnSkill;
        [SerializeField] private Text txtNeedSp;
        [SerializeField] private GameObject goImgLock;
        /// <summary>
        /// Stored by Setup so that LearnSkillEffect can pick the same animation variant.
        /// </summary>
        private bool isDispNextSkill = false;

        public static ItemSpView Create(SCSummonerSkillLineup skill, Transform root, bool isDispNextSkill, bool isLearnSkill)
        {
            string path = skill.is_awaken ? "Prefabs/Summoner/item_awaken_sp" : "Prefabs/Summoner/item_sp";
            var obj = Peltevex.Sys.UI.Manager.Create<ItemSpView>(path, root);
            obj.Setup(skill, isDispNextSkill, isLearnSkill);

            return obj;
        }

        /// <summary>
        /// Plays the learned variant of the entry animation, which also swaps the detail text, and
        /// calls the callback about one second later.
        /// </summary>
        public void LearnSkillEffect(Action onLearnSkillEffectFinish_)
        {
            onLearnSkillEffectFinish = onLearnSkillEffectFinish_;
            PlayAnim(true, false, isDispNextSkill);
            StartCoroutine(LearnSkillEffectWait(onLearnSkillEffectFinish_));
        }

        public void TutorialSet(bool isSet)
        {
            // The learn button is tagged "tutorial_tgt_node_0" while set and "Untagged" otherwise.
            btnLearn.tag = isSet ? "tutorial_tgt_node_0" : "Untagged";
        }

        public void SetVisibleButton(bool visible)
        {
            // Works only when the learn root has a CanvasGroup. Hiding sets alpha to 0 and stops
            // raycasts, so the button is both invisible and unclickable.
            var grp = trsBtnLearnRoot.GetComponent<CanvasGroup>();
            if (grp != null)
            {
                grp.blocksRaycasts = visible;
                grp.alpha = visible ? 1.0f : 0.0f;
            }
        }
        /// <summary>
        /// isLearnSkillEffect builds the item for the learn effect: the learn button is hidden and
        /// taps on the skill are not wired. If the skill table has no entry, the texts keep the
        /// prefab's values.
        /// </summary>
        private void Setup(SCSummonerSkillLineup skill, bool isDispNextSkill, bool isLearnSkillEffect)
        {
            bool isSuportChar = true;
            SCBD skl = Peltevex.Common.Context.FindSummonerSkill(skill.id);
            gameObject.SetActive(true);
            this.isDispNextSkill = isDispNextSkill;
            if (skl != null)
            {
                txtSkillName.text = skl.name;
                txtSkillDetail.text = skl.desc_s;
                txtNeedSp.text = skill.need_point.ToString();
            }

            if (imgBackup != null)
            {
                imgBackup.gameObject.SetActive(skill.is_support == isSuportChar);
            }

            if (imgSummoner != null)
            {
                imgSummoner.gameObject.SetActive(!skill.is_support);
            }

            // A learned skill has no learn button. For an unlearned skill, the button is wired but
            // disabled, with the lock image shown, while the skill is locked.
            if (skill.is_learned || isLearnSkillEffect)
            {
                btnLearn.gameObject.SetActive(false);
            }
            else
            {
                btnLearn.onClick.RemoveAllListeners();
                btnLearn.onClick.AddListener(() =>
                {
                    if (onLearnSp != null)
                    {
                        onLearnSp(skill, this);
                    }
                });

                btnLearn.interactable = (skill.is_lock) ? false : true;
                goImgLock.SetActive(skill.is_lock);
            }

            btnSkill.onClick.RemoveAllListeners();
            if (!isLearnSkillEffect)
            {
                btnSkill.onClick.AddListener(() =>
                {
                    if (onSkillClick != null)
                    {
                        onSkillClick(skill);
                    }
                });
                btnSkill.onLongPress.AddListener(() =>
                {
                    if (onSkillClick != null)
                    {
                        onSkillClick(skill);
                    }
                });
            }

            PlayAnim(skill.is_learned, skill.is_lock, isDispNextSkill);
        }

        /// <summary>
        /// Chooses the animator trigger. With isDispNextSkill true, the trigger is "entry_normal"
        /// or "unlocked_normal"; with it false, "entry_next" or "unlocked_next". A learned skill
        /// also replaces the detail text with the localized learned label, centered. Locked items
        /// additionally trigger the lock animator.
        /// </summary>
        private void PlayAnim(bool is_learned, bool isLock, bool isDispNextSkill)
        {
            string key = string.Empty;

            if (!is_learned)
            {
                if (isDispNextSkill)
                {
                    key = "entry_normal";
                }
                else
                {
                    key = "entry_next";
                }
            }
            else
            {
                if (isDispNextSkill)
                {
                    key = "unlocked_normal";
                }
                else
                {
                    key = "unlocked_next";
                }

                txtSkillDetail.text = TALVORA.Text.Manager.GetText("summoner_info_learnd");
                txtSkillDetail.alignment = TextAnchor.MiddleCenter;
            }

            anim.SetTrigger(key);

            if (isLock)
            {
                animLock.SetTrigger("Lock");
            }
        }

        private System.Collections.IEnumerator LearnSkillEffectWait(Action onLearnSkillEffectFinish_)
        {
            yield return new UnityEngine.WaitForSeconds(1.0f);

            // This reads the field rather than the argument, so a second LearnSkillEffect call
            // made within the second replaces the callback this wait will run.
            if (onLearnSkillEffectFinish != null)
            {
                onLearnSkillEffectFinish();
            }
        }
    }
}
