/*
 * Runs the assist-request screen, where the player chooses between a rescue skill from one of
 * their devils and a plain support option. Create builds the view, attaches it under root and
 * centers it. FillAssist picks the options from the battle model, and Init then sets the texts and
 * status panels, plays the entry animation, waits for the stay state and builds both skill panels.
 * After that it either picks an option automatically or waits for a click. The chosen AssistInfo
 * is passed to resultFunc; choosing rescue first charges the skill cost, any self damage and the
 * use count.
 */
using System.Collections.Generic;
using UnityEngine;
using TALVORA.Common;
using TALVORA.Http;
using Peltevex.Utility;
using System.Collections;
using UnityEngine.UI;
using Peltevex.Sys;
using TALVORA.uGUI;
using Data = Peltevex.Http;
using Peltevex.Common.Flow;

namespace Peltevex.Scenes.Battle.UI.Assist
{
    public class SendView : MonoBehaviour
    {
        public const string PrefabSendName = "battle_assist_rescue";
        public const int FameYell = 10;

        [SerializeField]
        private Animator animatorRoot_;

        [SerializeField]
        private Text txtEmergency_;

        [SerializeField]
        private Text txtCall_;

        [SerializeField]
        private Text txtCallText_;

        [SerializeField]
        private Text txtPlayerName_;

        [SerializeField]
        private Transform targetInfoRoot_;
        
        [SerializeField]
        private Transform devilRoot_;

        [SerializeField]
        private Transform rescueRoot_;

        [SerializeField]
        private Transform supportRoot_;

        [SerializeField]
        private GameObject frontPanel_;

        [SerializeField]
        private SortData sortData_;

        /// <summary>
        /// This is kept as a field so the rescue paths can refresh it after charging the skill cost
        /// and self damage.
        /// </summary>
        private StatusItemView statusItemView_;

        /// <summary>
        /// FillAssist fills devil_ and skill_ only for rescue entries; the support entry keeps both
        /// null.
        /// </summary>
        public class AssistInfo
        {
            public int type_;
            public ModelDevil devil_;
            public Data.DevilSkill.SCObsBD skill_;
            // 種別は"0: 空"、"1: 救援"、"2: 応援"

            public bool exists()
            {
                // Any positive type counts as existing, so rescue and support entries both exist
                // and only the default 0 does not.
                return 0 < type_;
            }
        }

        public static SendView Create(Transform root)
        {
            string path = ResourcePath.createUI(PrefabSendName);

            // Clears any old battle_assist child first; because Destroy is deferred to the end of
            // the frame, the old object lingers for the rest of this frame.
            Transform child = root.Find("battle_assist");
            if (null != child)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }

            // The view is created with a null parent (and true as the last flag), then attached
            // with setParentIdentify, after which its localPosition is zeroed so it sits at root's
            // origin.
            SendView view = Peltevex.Sys.UI.Manager.Create<SendView>(
                path, null, "assist", "battle_assist",
                Layer.UI, true);

            RectTransform parentRoot = view.GetComponent<RectTransform>();
            ObjectUtil.setParentIdentify(parentRoot, root);

            view.transform.localPosition = Vector3.zero;

            return view;
        }

        /// <summary>
        /// 毎回同じViewを編集する
        /// </summary>
        public IEnumerator Init(SendView.AssistInfo[] assists, Data.User.SCUser target, Data.Battle.BattleAssistSelectResponse selectRes, System.Action<AssistInfo> resultFunc)
        {
            // Sorting overrides are applied again on every Init, because the same view is edited
            // each time.
            sortData_.Process();

            // The front panel is hidden while the player chooses and shown again on every path
            // once a choice is made; a missing panel is tolerated.
            if (frontPanel_ != null)
            {
                frontPanel_.SetActive(false);
            }

            txtEmergency_.text = TALVORA.Text.Manager.GetText("battle_assist_send_emergency");
            txtCall_.text = TALVORA.Text.Manager.GetText("battle_assist_send_call");
            txtCallText_.text = TALVORA.Text.Manager.GetText("battle_assist_send_text");
            txtPlayerName_.text = target.name;

            // The status view is built for the first entry's devil, which FillAssist sets only
            // when a rescue option exists.
            statusItemView_ = CreateStatusView(assists[0].devil_);
            this.CreatePlayerStatusView(target);

            animatorRoot_.SetTrigger("entry");
            GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;
            var coll = Sound.SE_SYS_CMN.BTL_ASSIST_CALL;
            const float offset = 1.855f;
            gameManager.Sound.PlaySeSmall(coll, offset);
            
            // Polls each frame until layer 0 reaches the battle_assist_rescue_stay state, so the
            // skill panels are only created once the entry animation gets there.
            while (!animatorRoot_.GetCurrentAnimatorStateInfo(0).IsName("battle_assist_rescue_stay"))
            {
                yield return null;
            }

            // Both panels are built from the same select response, and their SkillRoot transforms
            // host the two skill items below.
            SkillPanelView rescuePanel = SkillPanelView.CreateWithRescue(rescueRoot_, selectRes);
            SkillPanelView supportPanel = SkillPanelView.CreateWithSupport(supportRoot_, selectRes);

            // Each skill is looked up again in BattleBD by id. An entry without a skill, such as
            // the support slot, gives null, and CreateSkillItem turns that into the generic other
            // item.
            Data.DevilSkill.SCObsBD skill1 = assists[0].skill_ != null ? gameManager.BattleBD.FindDevilSkill(assists[0].skill_.id) : null;
            Data.DevilSkill.SCObsBD skill2 = assists[1].skill_ != null ? gameManager.BattleBD.FindDevilSkill(assists[1].skill_.id) : null;
            SkillItemView skillItem = this.CreateSkillItem(assists[0].devil_, skill1, rescuePanel.SkillRoot);
            SkillItemView otherItem = this.CreateSkillItem(assists[1].devil_, skill2, supportPanel.SkillRoot);

            // In auto mode the choice is made after 0.5 s with no input: support when auto play
            // and the auto-assist setting are both on, otherwise rescue with the first entry.
            bool auto = AutoMode.Enable;
            if (auto)
            {
                if (frontPanel_ != null)
                {
                    frontPanel_.SetActive(true);
                }

                IEnumerator autoWait = WaitFor.seconds(0.5f);
                while (autoWait.MoveNext())
                {
                    yield return null;
                }

                // Auto rescue always uses the first entry; these locals are read before the
                // support check but used only on the rescue branch.
                Data.DevilSkill.SCObsBD skill = assists[0].skill_;
                ModelDevil devil = assists[0].devil_;

                // ゲームの自動化系統なら
                bool isGameAuto = Game.AutoPlay.Model.isAutoPlay;
                //救援で自動と指定しているなら
                bool isAutoAssist = Common.Static.IsAutoAssist;
                // Both flags must be on; choosing support here skips all the rescue cost steps.
                if (isGameAuto && isAutoAssist == true)
                {
                    // 強制的に応援を選ぶ
                    if (frontPanel_ != null)
                    {
                        frontPanel_.SetActive(true);
                    }

                    rescuePanel.OnClose();
                    supportPanel.OnSelect();
                    resultFunc.Invoke(assists[1]);
                    yield break;
                }
                

                // 切った時は助っ人もろとも行動済み扱いにせず、先にここで行動済みにしてしまう
                devil.SkillCostCalc(skill);
                int selfDamagePer = skill.active.SelfDamagePer();
                if (selfDamagePer != 0)
                {
                    int incHp = devil.getHPByPercent(selfDamagePer);
                    devil.incHP(-incHp, false);
                }
                statusItemView_.Refresh(devil, false, true, true);
                devil.IncSkillUseCount(skill.id);

                // 使ったユーザー側の数値を加算
                EventManager.SafeTrigger(new EventPlayerStatusRefresh());
                if (frontPanel_ != null)
                {
                    frontPanel_.SetActive(true);
                }

                // The panel states mirror the choice: the chosen panel gets OnSelect and the other
                // gets OnClose.
                rescuePanel.OnSelect();
                supportPanel.OnClose();

                resultFunc.Invoke(assists[0]);
                yield break;
            }

            // On the manual path there is a short pause, then click handlers are installed and the
            // coroutine polls until one of them sets result.
            IEnumerator wait = WaitFor.seconds(0.25f);
            while (wait.MoveNext())
            {
                yield return null;
            }

            // result stays null until a click handler assigns it, and the loop below watches only
            // this captured variable.
            AssistInfo result = null;

            // Clicking the rescue item applies the same cost steps as the auto path, then records
            // assists[0] as the choice.
            skillItem.onClick = (int id) =>
            {
                Data.DevilSkill.SCObsBD skill = assists[0].skill_;
                ModelDevil devil = assists[0].devil_;
                
                // 切った時は助っ人もろとも行動済み扱いにせず、先にここで行動済みにしてしまう
                devil.SkillCostCalc(skill);
                int selfDamagePer = skill.active.SelfDamagePer();
                if (selfDamagePer != 0)
                {
                    int incHp = devil.getHPByPercent(selfDamagePer);
                    devil.incHP(-incHp, false);
                }
                statusItemView_.Refresh(devil, false, true, true);
                devil.IncSkillUseCount(skill.id);

                // 使ったユーザー側の数値を加算
                EventManager.SafeTrigger(new EventPlayerStatusRefresh());

                result = assists[0];

                if (frontPanel_ != null)
                {
                    frontPanel_.SetActive(true);
                }

                rescuePanel.OnSelect();
                supportPanel.OnClose();
            };

            // A long press shows the skill details for the rescue devil, passing along
            // IsAwakeSkill's result for that skill.
            skillItem.onPressed = (int id) =>
            {
                EventManager.SafeTrigger(new EventShowSkillSimple(assists[0].devil_, assists[0].skill_.id, assists[0].devil_.IsAwakeSkill(assists[0].skill_)));
            };

            // Clicking support only records the choice and switches the panels; no cost is
            // charged.
            otherItem.onClick = (int id) =>
            {
                result = assists[1];

                if (frontPanel_ != null)
                {
                    frontPanel_.SetActive(true);
                }
                rescuePanel.OnClose();
                supportPanel.OnSelect();
            };
            otherItem.onPressed = (int id) =>
            {
            };

            while (result == null)
            {
                yield return null;
            }

            // resultFunc is called from the coroutine after the loop, not from inside the click
            // handlers.
            resultFunc.Invoke(result);
        }

        /// <summary>
        /// Collects every available skill from the model and then keeps at most one: the only one
        /// when there is a single skill, or one chosen at random when there are several. For
        /// example, 4 skills give size 1, with a random skill at res[0] and the support entry at
        /// res[1]; no skills give size 0 and a lone support entry at res[0].
        /// </summary>
        public static AssistInfo[] FillAssist(Model battleModel)
        {
            List<Utility.Tuple<ModelDevil, Data.DevilSkill.SCObsBD, int>> _availableSkillList
                = new List<Utility.Tuple<ModelDevil, Data.DevilSkill.SCObsBD, int>>();

            IEnumerator<Utility.Tuple<ModelDevil, Data.DevilSkill.SCObsBD, int>> skills
                = battleModel.GetAvailableSkillsForAssist(false);

            while (skills.MoveNext())
            {
                _availableSkillList.Add(skills.Current);
            }

            // size is first the capacity of tempTuple and, after the branch below, the number of
            // rescue entries.
            int size = 1;

            Utility.Tuple<ModelDevil, Data.DevilSkill.SCObsBD, int>[] tempTuple
                = new Utility.Tuple<ModelDevil, Data.DevilSkill.SCObsBD, int>[size];

            // With zero or one skill, size ends up equal to the count (0 or 1), and the skills are
            // copied in order.
            if (_availableSkillList.Count <= 1)
            {
                size = 0;

                for (; size < _availableSkillList.Count; size++)
                {
                    tempTuple[size] = _availableSkillList[size];
                }
            } else
            {
                for (int i = 0; i < size; i++)
                {
                    // Random.Range with int arguments excludes the maximum, so rnd is always a
                    // valid index into the list.
                    int rnd = UnityEngine.Random.Range(0, _availableSkillList.Count);
                    tempTuple[i] = _availableSkillList[rnd];
                }
            }

            AssistInfo[] res = new AssistInfo[size + 1];

            for (int i = 0; i < size; i++)
            {
                res[i] = new AssistInfo();

                res[i].type_ = 1;
                res[i].devil_ = tempTuple[i].Item1;
                res[i].skill_ = tempTuple[i].Item2;
            }

            // The support entry is always added last, at index size.
            res[size] = new AssistInfo();
            res[size].type_ = 2;

            return res;
        }

        /// <summary>
        /// Both branches create an active skill item under root. With a skill, the item is set up
        /// from the model; without one, it shows the localized other-skill name with a use count of
        /// 0 of 1, guide on and blinking off.
        /// </summary>
        public SkillItemView CreateSkillItem(ModelDevil model, Data.DevilSkill.SCObsBD skill, Transform root)
        {
            SkillItemView skillItem = null;

            if (skill != null)
            {
                skillItem = SkillItemView.CreateActive(root);
                skillItem.Setup(model, skill, 0);
            }
            else
            {
                skillItem = SkillItemView.CreateActive(root);
                string skillName = TALVORA.Text.Manager.GetText("battle_assist_send_other_skill_name");

                skillItem.SetupOther(skillName, false, 0);

                int sklCurrentUseCount = 0;
                int sklUseCount = 1;
                string sklNameStr = string.Empty;

                bool isGuide = true;
                bool blinking = false;

                skillItem.SetupActive(1, 0, 0,
                    sklNameStr, sklCurrentUseCount,
                    sklUseCount, isGuide, blinking);
            }

            return skillItem;
        }

        /// <summary>
        /// Places the devil's status at devilRoot_'s origin and calls TargetActivate on it.
        /// </summary>
        private StatusItemView CreateStatusView(ModelDevil devil)
        {
            StatusItemView statusObj = StatusItemView.Create(
                devil, devilRoot_);
            statusObj.transform.localPosition = Vector3.zero;

            statusObj.TargetActivate();

            return statusObj;
        }

        /// <summary>
        /// Builds the target player's status from rnk, smn_id and lv under targetInfoRoot_; the
        /// remaining fixed arguments are passed through unchanged.
        /// </summary>
        private Game.PlayerInfo.PlayerStatusView CreatePlayerStatusView(Data.User.SCUser userData)
        {
            Game.PlayerInfo.PlayerStatusView statusObj = Game.PlayerInfo.PlayerStatusView.Create(
                userData.rnk, userData.smn_id, this.targetInfoRoot_, userData.lv, 1, 1, null);

            return statusObj;
        }

        /// <summary>
        /// Makes the listed canvases override sorting at orderId_ (120 by default) and puts the
        /// listed particle renderers one order above, for example 121. Null entries and particles
        /// without a Renderer are skipped.
        /// </summary>
        [System.Serializable]
        public class SortData
        {
            [SerializeField]
            private List<Canvas> changeList_;

            [SerializeField]
            private List<ParticleSystem> changeParticleList_;

            [SerializeField]
            private int orderId_ = 120;

            public void Process()
            {
                foreach (Canvas canvas in changeList_)
                {
                    if (canvas == null)
                    {
                        continue;
                    }

                    canvas.overrideSorting = true;
                    canvas.sortingOrder = orderId_;
                }

                foreach (ParticleSystem p in changeParticleList_)
                {
                    if (p == null)
                    {
                        continue;
                    }
                    Renderer rend = p.GetComponent<Renderer>();
                    if (rend == null)
                    {
                        continue;
                    }
                    rend.sortingOrder = orderId_ + 1;
                }
            }
        }
    }
}
