/*
 * Shows the skill command panel for the acting devil. Create builds the attack and pass buttons
 * and leaves the panel hidden. Initialize clears Flag_Initialized and starts InitializeCore. That
 * coroutine puts the previous skill views into pools by kind, then fills each slot with a pooled
 * or new view chosen by skill kind, one slot per frame. Each view is set up with packed state
 * flags and the click and press callbacks. Show and Hide only record the wanted visibility in
 * Flag_Show until initialization ends; after that they animate at once. In AutoMode, both Show and
 * Initialize return before anything is shown.
 */
using TALVORA.Common;
using System;
using System.Collections;
using System.Collections.Specialized;
using Peltevex.Http.DevilSkill;
using static Peltevex.Scenes.Battle.BattleCommon;
using Animation = UnityEngine.Animation;
using Object = UnityEngine.Object;

namespace Peltevex.Scenes.Battle.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using Sys = Peltevex.Sys.UI;
    using Peltevex.Utility;
    using Peltevex.Common.UI;

    public class CommandView : MonoBehaviour
    {
        private const string PrefabName = "battle_command";

        /// <summary>
        /// These are masks for the BitVector32 indexer, not bit positions.
        /// </summary>
        public const int Flag_Show = 1 << 0;
        public const int Flag_Initialized = 1 << 1;

        private const int MAX_SKILL_NUM = 6;

        public Action<int> onClickSkill;
        public Action<int> onPressedSkill;

        //プロパティ
        public BtnAttackView BtnAttack { get; private set; }
        public BtnPassView BtnPass { get; private set; }

        public LinkedList<SkillItemView> SkillList { get { return skillList_; } }

        //フィールド変数
        [SerializeField]
        private Transform[] trsSkillItemRootArray;
        [SerializeField]
        private GameObject commandObject_;
        [SerializeField]
        private GameObject tutorialObjAttack_;
        [SerializeField]
        private GameObject tutorialObjSkill_;
        [SerializeField]
        private Transform trsAttackRoot_;
        [SerializeField]
        private Transform trsPassRoot_;
        [SerializeField]
        private Animator animRoot;
        [SerializeField]
        private AnimEvent.Command animEvent_;

        [SerializeField]
        private LightMode.Data lightMode_;

        private BitVector32 flags_ = new BitVector32(0);

        private LinkedList<SkillItemView> activeReservedList_;
        private LinkedList<SkillItemView> passiveReservedList_;
        private LinkedList<SkillItemView> noneReservedList_;
        private LinkedList<SkillItemView> emptyReservedList_;
        private LinkedList<SkillItemView> skillList_;
        private int battleType_;
        private UnityEngine.CanvasGroup commandCanvasGroup_;

        //生成
        public static CommandView Create(Transform root)
        {
            var view = Sys.Manager.Create<CommandView>(ResourcePath.createUI(PrefabName), root, "battle", (string)null, TALVORA.uGUI.Layer.UI, false);
            view.Setup();
            return view;
        }

        //初期化
        public void Initialize(ModelDevil devil, int battleType)
        {
            commandCanvasGroup_ = commandObject_.GetComponent<CanvasGroup>();
            battleType_ = battleType;

            // If the previous build has not finished, its coroutine is stopped so two
            // InitializeCore runs never interleave on the same lists.
            if (!flags_[Flag_Initialized])
            {
                StopAllCoroutines();
            }

            // Cleared so Show below only records the request until the new build ends.
            flags_[Flag_Initialized] = false;
            Show();

            // In auto mode the skill views are not rebuilt and Flag_Initialized stays false.
            if (AutoMode.Enable) return;

            gameObject.SetActive(true);
            StartCoroutine(InitializeCore(devil));
        }

        public void Show()
        {
            if (AutoMode.Enable) return;

            flags_[Flag_Show] = true;
            if (flags_[Flag_Initialized])
            {
                show(true);
            }
        }

        /// <summary>
        /// True only after InitializeCore has finished its delay.
        /// </summary>
        public bool initialized()
        {
            return flags_[Flag_Initialized];
        }

        public void Hide()
        {
            flags_[Flag_Show] = false;
            if (flags_[Flag_Initialized])
            {
                show(false);
            }
        }

        public void TutorialSet()
        {
            tutorialObjAttack_.tag = "tutorial_tgt_node_" + 1.ToString();
            tutorialObjSkill_.tag = "tutorial_tgt_node_" + 2.ToString();
        }

        [SerializeField]
        private TutorialLongPress tutorialLongpressTarget_;
        [Serializable]
        private class TutorialLongPress
        {
            public GameObject skillTarget;
        }

        /// <summary>
        /// Passing isClear resets the tag to "Untagged" instead of marking the long-press target.
        /// </summary>
        public void TutorialLongpressTarget(bool isClear = false)
        {
            if (isClear)
            {
                tutorialLongpressTarget_.skillTarget.tag = "Untagged";
                return;
            }
            tutorialLongpressTarget_.skillTarget.tag = "tutorial_tgt_node_0";
        }

        [SerializeField]
        private TutorialDevilAnalyze tutorialDevilAnalyzeTarget_;
        [Serializable]
        private class TutorialDevilAnalyze
        {
            public GameObject skillButton;
        }

        public void SetDevilAnalyzeTutorialTag(bool isClear = false, string suffix = "")
        {
            if (isClear)
            {
                tutorialDevilAnalyzeTarget_.skillButton.tag = "Untagged";
                return;
            }

            // Only the suffix "001" sets a tag; any other suffix leaves the current tag unchanged.
            switch (suffix)
            {
                case "001":
                    tutorialDevilAnalyzeTarget_.skillButton.tag = "tutorial_tgt_node_1";
                    break;
            }
        }

        /// <summary>
        /// ボタンSE処理のオンオフ処理用
        /// </summary>
        /// <param name="val">true = 有効, false = 無効</param>
        private void SetButtonSEEnable(bool val)
        {
            var list = GetComponentsInChildren<ButtonSE>();
            foreach (var item in list)
            {
                item.enable = val;
            }
        }

        private void show(bool enable)
        {
            if (enable)
            {
                gameObject.SetActive(true);
                // The out-end action is replaced with a no-op, so an earlier hide's deactivation
                // cannot fire after the panel reappears.
                animEvent_.OutEnd = () => { };
                for (SkillItemView p = skillList_.front(); null != p; p = p.getNext())
                {
                    if (!p.gameObject.activeSelf)
                    {
                        p.gameObject.SetActive(true);
                    }
                }
                // If the animator is already in "battle_command_stay", the panel is on screen, so
                // the entry trigger and button sound re-enabling are skipped.
                if (!animRoot.GetCurrentAnimatorStateInfo(0).IsName("battle_command_stay"))
                {
                    animRoot.ResetTrigger("out");
                    animRoot.SetTrigger("entry");
                    SetButtonSEEnable(true);
                }

                commandCanvasGroup_.blocksRaycasts = true;
            }
            else
            {
                // Hiding an inactive panel plays nothing. An active one plays "out" and is
                // deactivated only when that animation ends.
                if (gameObject.activeSelf)
                {
                    animEvent_.OutEnd = () =>
                    {
                        gameObject.SetActive(false);
                    };
                    SkillBtnTouchEnable(false);
                    animRoot.ResetTrigger("entry");
                    animRoot.SetTrigger("out");
                    SetButtonSEEnable(false);
                }

                // Raycasts are blocked immediately on hide, so taps are refused while the out
                // animation is still playing.
                commandCanvasGroup_.blocksRaycasts = false;
            }
        }

        //内部生成のセットアップ
        private void Setup()
        {
            BtnAttack = Base<BtnAttackView>.Create(trsAttackRoot_);
            BtnPass   = Base<BtnPassView>.Create(trsPassRoot_);
            lightMode_.Process();
            // The panel starts inactive; Initialize or show(true) activates it.
            gameObject.SetActive(false);
        }

        //内部の初期化
        private IEnumerator InitializeCore(ModelDevil devil)
        {
            // Each previous view goes into the pool for its kind and is reparented under this
            // object. It is then cleared and deactivated, so views are reused instead of
            // recreated.
            while (!skillList_.isEmpty())
            {
                var view = skillList_.popFront();
                if (view.IsEmpty)
                {
                    emptyReservedList_.pushFront(view);
                }
                else if (view.IsPassive)
                {
                    passiveReservedList_.pushFront(view);
                }
                else if (view.IsActive)
                {
                    activeReservedList_.pushFront(view);
                }
                else if (view.IsNone)
                {
                    noneReservedList_.pushFront(view);
                }
                ObjectUtil.setParent(view.GetComponent<RectTransform>(), transform);
                view.clear();
                view.gameObject.SetActive(false);
            }

            var gameMgr = BattleCommon.Singleton<GameManager>.Instance;
            // Slot i reads devil.Skill[i] and BaseData.skl[i], so both must have at least as many
            // entries as trsSkillItemRootArray. A skill missing from BattleBD gets the empty view
            // or the none view, chosen by is_learn.
            for (int i = 0; i < trsSkillItemRootArray.Length; i++)
            {
                var dbd = devil.BaseData;
                SCSkill s = devil.Skill[i];
                var skill = gameMgr.BattleBD.FindDevilSkill(s.id);
                SkillItemView viewItem = null;
                int flag = 0;

                if (skill == null)
                {
                    if (dbd.skl[i].is_learn) // 未習得
                    {
                        viewItem = emptyReservedList_.popFront();
                        if (null == viewItem)
                        {
                            viewItem = SkillItemView.CreateEmpty(trsSkillItemRootArray[i]);
                        }
                    }
                    else
                    {
                        viewItem = noneReservedList_.popFront();
                        if (viewItem == null)
                        {
                            viewItem = SkillItemView.CreateNone(trsSkillItemRootArray[i]);
                        }
                    }
                }
                else if (skill.active != null)
                {
                    // Only the first matching condition among the condition, use-limit and cost
                    // checks adds a bit. The cost bit is 17 for cost_type 1 or 3 and 16 otherwise.
                    if (devil.Conditions.hasType(Peltevex.Scenes.Battle.Const.Devil.BAD_STATUS_CLOSE)) // バフ発動状態ではない
                    {
                        flag |= 1 << 19;
                    }
                    else if(devil.IsOverUseLimit(skill))
                    {
                        flag |= 1 << 20; // 憑依解除で解除するスキル使用回数の残りが満たず使用不能
                    }
                    else if (!devil.HasEnoughCost(skill, false))
                    {
                        if (skill.active.cost_type == 1 || skill.active.cost_type == 3) // 魔力点/魔力の消費量
                        {
                            flag |= 1 << 17;
                        }
                        else
                        {
                            flag |= 1 << 16;
                        }
                    }

                    // The PVP bit is checked separately, so it can combine with any of the bits
                    // above.
                    if (battleType_ == BATTLE_TYPE.PVP)
                    {
                        if (devil.IsPVPDisable(skill)) // PVPで無効
                        {
                            flag |= 1 << 21;
                        }
                    }

                    viewItem = activeReservedList_.popFront();
                    if (null == viewItem)
                    {
                        viewItem = SkillItemView.CreateActive(trsSkillItemRootArray[i]);
                    }
                }
                else if (skill.passive != null)
                {
                    viewItem = passiveReservedList_.popFront();
                    if (null == viewItem)
                    {
                        viewItem = SkillItemView.CreatePassive(trsSkillItemRootArray[i]);
                    }
                }

                ObjectUtil.setParent(viewItem.GetComponent<RectTransform>(), trsSkillItemRootArray[i]);
                // pushFront leaves skillList_ in reverse slot order.
                skillList_.pushFront(viewItem);
                // The slot index sits in the low bits and the state bits from bit 16 up. For
                // example, slot 2 with only bit 21 set passes 2 | 2097152 = 2097154.
                viewItem.Setup(devil, skill, i | flag);
                viewItem.onClick = onClickSkillImpl;
                viewItem.onPressed = onPressSkillImpl;
                viewItem.activate();
                // One slot is built per frame.
                yield return null;
            }

            float time = 0;
            // Waits about 0.2 seconds of scaled frame time before showing the panel.
            while (time < 0.2f)
            {
                time += Time.deltaTime;
                yield return null;
            }

            flags_[Flag_Initialized] = true;
            // Applies whatever Show or Hide last asked for while the slots were being built.
            show(flags_[Flag_Show]);
            EventManager.SafeTrigger(new EventCommandViewInitShow());
        }

        private void onClickSkillImpl(int index)
        {
            // Clicks are dropped while the panel is marked hidden, even if it is still on screen.
            if (onClickSkill != null && flags_[Flag_Show])
            {
                onClickSkill(index);
            }
        }

        private void onPressSkillImpl(int index)
        {
            if (onPressedSkill != null && flags_[Flag_Show])
            {
                onPressedSkill(index);
            }
        }

        private void SkillBtnTouchEnable(bool isEnable)
        {
        }

        void Awake()
        {
            animEvent_.EntryEnd = () =>
                        {
                            SkillBtnTouchEnable(true);
                        };
        }
    }
}
