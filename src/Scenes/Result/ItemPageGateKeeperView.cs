/*
 * Builds the result page for a gatekeeper battle. The page reuses the base item grid and adds the
 * devil's portrait and name, a result message chosen from the battle outcome, two damage counters
 * and a multi-bar HP display. The first counter shows this battle's damage and the second the
 * cumulative total. Create sets the model and then runs Setup, which hides pageRoot at the end.
 * TransEntry later starts the page through the base Entry and the "entry" animator trigger.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Http.Devil;
using Peltevex.Http.Prize;
using Peltevex.Sys.UI;
using Peltevex.Common.UI;
using Peltevex.Common;
using Peltevex.Scenes.Battle;

namespace Peltevex.Scenes.Result
{
    using Manager = Peltevex.Sys.UI.Manager;
    public class ItemPageGateKeeperView : ItemPageView
    {
        public class InitParam
        {
            public Battle.Model battleModel;
            public int devil_id;
        }

        [Serializable]
        public class GateKeeper
        {
            public RawImage img;
            public Text imgName;
            public Text txtResult;
            public Text txtDamageNum;
            public Text txtTotalDamageNum;
            public Text txtBarHp;
            public Text txtBarHpMax;
        }

        /// <summary>
        /// Both damage counters count up over this many seconds.
        /// </summary>
        private const float countUpTime = 1.5f;

        [SerializeField]
        private GateKeeper gateKeeper;
        [SerializeField]
        private Image[] enemyBars;
        [SerializeField]
        private Animator anim;

        private CountUp damageCountUp;
        private CountUp totalDamageCountUp;

        private InitParam param_;

        public static ItemPageGateKeeperView Create(SCPrize[] prizes, Http.Result.SCItemTag[] tags, Model model, ItemPageGateKeeperView.InitParam param, Transform parent)
        {
            var instance = Manager.Create<ItemPageGateKeeperView>(
                "Prefabs/Result/item_page_gate_keeper", parent);
            instance.SetModel(model);
            instance.Setup(prizes, tags, param);
            return instance;
        }

        public override void TransEntry()
        {
            // The base Entry runs before the page animation is triggered.
            base.Entry();
            anim.SetTrigger("entry");
        }

        private void Setup(SCPrize[] prizes, Http.Result.SCItemTag[] tags, ItemPageGateKeeperView.InitParam param)
        {
            this.param_ = param;
            SetupItems(prizes, tags);

            // The cumulative total adds this battle's damage to the previous total. For example, a
            // previous total of 1200 plus 300 damage gives 1500.
            int damage = (int)param.battleModel.ResData.GateKeeperDamage;
            int totalDamage = (int)param.battleModel.PrevTotalGkDamage + damage;

            // デビル情報
            var devail = Common.Context.FindDevil(param.devil_id);
            if (devail != null)
            {
                ImageLoader.Request(gateKeeper.img, Static.GetImageFilePath(
                    Static.Icon.DevilSmall, devail.img));
                gateKeeper.imgName.text = devail.name;
            }

            // 結果
            string txt;
            // WITHDRAW and TIMEUP share the runaway message. Any other result leaves the label
            // empty.
            switch (param.battleModel.Result)
            {
                case Battle.Model.BattleResult.WIN:
                    txt = TALVORA.Text.Manager.GetText("battle_result_gk_win");
                    break;
                case Battle.Model.BattleResult.LOSE:
                    txt = TALVORA.Text.Manager.GetText("battle_result_gk_lose");
                    break;
                case Battle.Model.BattleResult.WITHDRAW:
                case Battle.Model.BattleResult.TIMEUP:
                    txt = TALVORA.Text.Manager.GetText("battle_result_gk_runaway");
                    break;
                default:
                    txt = string.Empty;
                    break;
            }
            gateKeeper.txtResult.text = txt;

            // カウントアップ
            damageCountUp = gameObject.AddComponent<CountUp>();
            // Each CountUp starts at 0 and ends at its target. Its first callback writes the
            // formatted value into the label, and its completion callback is empty.
            damageCountUp.Setup(0, damage, countUpTime, (int value) => {
                gateKeeper.txtDamageNum.text = TALVORA.Text.Manager.GetText("battle_result_gk_damage_num", value.ToString());
            }, (int value) => {
            });

            totalDamageCountUp = gameObject.AddComponent<CountUp>();
            totalDamageCountUp.Setup(0, totalDamage, countUpTime, (int value) => {
                gateKeeper.txtTotalDamageNum.text = TALVORA.Text.Manager.GetText("battle_result_gk_total_damage_num", value.ToString());
            }, (int value) => {
            });

            // HPバー
            SetHp(param_.battleModel.EnemyGroup[0].HP);

            // The page content stays hidden until it is switched on later through SetActive.
            pageRoot.gameObject.SetActive(false);
        }

        private void SetHp(int hp)
        {
            var current = hp;
            // The HP and the maximum both come from the first enemy in EnemyGroup.
            var max = param_.battleModel.EnemyGroup[0].HPMax;

            var barLength = enemyBars.Length;
            // perBarHp measures the HP in whole bars, with each bar holding max / bar count. For
            // example, 500 of 1200 HP over 3 bars gives 1.25: bar 0 fills completely, bar 1 fills
            // to 0.25 and bar 2 stays empty.
            var perBarHp = current / (float)max * barLength;
            int colorBarIndex = 0;

            for (int i = 0; i < barLength; ++i)
            {
                float value = 0.0f;
                if (perBarHp >= 1.0f)
                {
                    value = 1.0f;
                    // colorBarIndex ends on the last bar with any fill. It stays 0 when the HP is
                    // 0.
                    colorBarIndex = i;
                }
                else if (perBarHp > 0.0f)
                {
                    value = perBarHp;
                    colorBarIndex = i;
                }
                perBarHp -= value;

                enemyBars[i].fillAmount = value;
            }

            // The HP text takes the color of the outermost non-empty bar.
            gateKeeper.txtBarHp.color = enemyBars[colorBarIndex].color;
            gateKeeper.txtBarHp.text = TALVORA.Text.Manager.GetText("battle_result_gk_hp", current.ToString());
            gateKeeper.txtBarHpMax.text = TALVORA.Text.Manager.GetText("battle_result_gk_hp_max", max.ToString());
        }

        ///////////////////////////////////////////
        // unity event

        private void Awake()
        {

        }

        private void Start()
        {

        }

        private void Update()
        {

        }

        private void OnDestroy()
        {
        }
    }
}
