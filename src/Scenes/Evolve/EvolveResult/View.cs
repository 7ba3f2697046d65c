///
/// 進化結果シーンのビュー
/// 
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Scenes.Evolve.EvolveResult;

namespace Peltevex.Scenes.Evolve.EvolveResult
{
    /// <summary>
    /// 進化結果View
    /// </summary>
    public class View : Utility.MVC.View
    {
        /// <summary>
        /// Offset for one full gauge span. An increase gauge moves by this times the pre-evolve
        /// value's share of 256, so a starting value of 128 shifts it by (80.23, 46.285, 0).
        /// </summary>
        [SerializeField] Vector3 vecMove = new Vector3(160.46f, 92.57f, 0f);
        
        /// <summary>
        /// Set by Control.StartControl and cleared by StopControl. The close button, created after
        /// the stats are shown, calls it.
        /// </summary>
        public System.Action onClickClose;
                        
        [SerializeField] private Transform trnMsgRoot = null;
        [SerializeField] private Transform trnCloseRoot = null;

        /// <summary>
        /// Receives the entry and out triggers. Its events reach this view through
        /// sceneAnimEventReceiver.
        /// </summary>
        [SerializeField] private Animator sceneAnim = null;
        [SerializeField] private AnimEventReceiver sceneAnimEventReceiver = null;
        /// <summary>
        /// One animator per rarity step, started in a chain that RarityAnimSetup wires.
        /// </summary>
        [SerializeField] private Animator[] rarityAnim = null;
        [SerializeField] private Common.Animation.EventReceiver[] rarityAnimEventReceiver = null;

        [SerializeField] private Text txtHp = null;
        [SerializeField] private Text txtHpInc = null;
        [SerializeField] private Transform trnHpUp = null;

        /// <summary>
        /// Ordered patk, pdef, matk, mdef. These arrays may hold at most four entries, because they
        /// index four-value arrays.
        /// </summary>
        [SerializeField] private Text[] txtBattleStats = null;
        [SerializeField] private Text[] txtBattleStatsInc = null;
        [SerializeField] private Transform[] trnBattleStatsUp = null;

        /// <summary>
        /// Ordered str, mag, vit, agi, luk, with at most five entries.
        /// </summary>
        [SerializeField] private Text[] txtCharaStats = null;
        [SerializeField] private Text[] txtCharaStatsInc = null;

        /// <summary>
        /// Base gauges show up to 256 of a stat, and the Ex gauges show the part above 256. Each Ex
        /// array must be at least as long as its base array.
        /// </summary>
        [SerializeField] private Image[] imgCharaStatsGauge = null;
        [SerializeField] private Image[] imgCharaStatsGaugeEx = null;
        [SerializeField] private Image[] imgCharaStatsIncGauge = null;
        [SerializeField] private Image[] imgCharaStatsIncGaugeEx = null;

        [SerializeField] private Text txtLvUp = null;

        /// <summary>
        /// One full gauge span. Values above it spill into the Ex gauges.
        /// </summary>
        private const float DEVIL_PARAMETER_MAX = 256f;

        /// <summary>
        /// Set by animation event callbacks. ResultDispProc waits until both are true, in either
        /// order.
        /// </summary>
        private bool entry_done;
        private bool gauge_done;
        
        public static View Create(Http.Devil.SCDevil prevDevil, Http.Devil.SCDevil resultDevil)
        {
            // The view is created in the evolve_result group, which the result scene clears on
            // destroy. It is set up before it is returned, so every callback is wired before
            // StartAnimation.
            View view = Sys.UI.Manager.Create<View>("Prefabs/Evolve/evolve_result_ui", null, "evolve_result", null, TALVORA.uGUI.Layer.UI, true);
			view.Setup(prevDevil, resultDevil);
			return view;
        }

        public void StartAnimation(Http.Devil.SCDevil prevDevil, Http.Devil.SCDevil resultDevil)
        {
            StartCoroutine(ResultDispProc(prevDevil, resultDevil));
        }

		public void Out()
		{
            sceneAnim.SetTrigger("out");
        }

        /// <summary>
        /// 強化結果表示
        /// </summary>
        /// <param name="before">強化前</param>
        /// <param name="after">強化後</param>
        private void Setup(Http.Devil.SCDevil prevDevil, Http.Devil.SCDevil resultDevil)
        {
            // 表示初期化
            for (int i = 0; i < imgCharaStatsGauge.Length; ++i)
            {
                // Gauges start empty and are filled only when the gauge event fires and
                // StatusSetup runs.
                imgCharaStatsGauge[i].fillAmount = 0.0f;
                imgCharaStatsGaugeEx[i].fillAmount = 0.0f;
            }
            for (int i = 0; i < imgCharaStatsIncGauge.Length; ++i)
            {
                imgCharaStatsIncGauge[i].fillAmount = 0.0f;
                imgCharaStatsIncGaugeEx[i].fillAmount = 0.0f;
            }
            
            //音声再生
            Sys.Sound.Voice.Player.Play(
                Game.Facility.Serif.CueSheetName,
                Game.Facility.Serif.GetBuildupResultVoice(0),
                -1);
            
            // The rarity chain is wired here, before ResultDispProc fires the entry trigger.
            RarityAnimSetup(resultDevil);
            
            sceneAnimEventReceiver.onEntryDoneEvent = () => {
                entry_done = true;
            };
            
            // Gauges fill only when the scene animation raises its gauge event. If it never does,
            // gauge_done stays false and the close button never appears.
            sceneAnimEventReceiver.onGaugeEvent = () => {
                StartCoroutine(GaugeSetup(prevDevil, resultDevil));
            };
                        
            // Shows the pre-evolve state so that StatusSetup can switch to the new values later.
            Initialize(prevDevil, resultDevil);
        }

        void OnClickClose()
        {
            if (onClickClose != null)
            {
                onClickClose();
            }
        }
        
        /// <summary>
        /// Places an up arrow under the given root. No group name is passed, unlike the other UI
        /// here.
        /// </summary>
        GameObject CreateUpArrow(Transform root)
        {
            return Sys.UI.Manager.Create("Prefabs/Buildup/status_up_arrow", root, null, null, TALVORA.uGUI.Layer.UI, false);
        }
        
        /// <summary>
        /// ステータスを初期化
        /// </summary>
        /// <param name="before">初期化前</param>
        /// <param name="after">初期化後</param>
        private void Initialize(Http.Devil.SCDevil before, Http.Devil.SCDevil after)
        {
            // HP and battle stats start at their pre-evolve values, with blank increases.
            txtHp.text = before.hp.ToString();
            txtHpInc.text = string.Empty;

            int[] battle = new int[] { before.patk, before.pdef, before.matk, before.mdef };
            for (int i = 0; i < txtBattleStats.Length; ++i)
            {
                txtBattleStats[i].text = battle[i].ToString();
            }
            for (int i = 0; i < txtBattleStatsInc.Length; ++i)
            {
                txtBattleStatsInc[i].text = string.Empty;
            }

            // Character stats already show post-evolve values. Only their increase texts wait for
            // StatusSetup.
            int[] chara = new int[] { after.str, after.mag, after.vit, after.agi, after.luk };
            for (int i = 0; i < txtCharaStats.Length; ++i)
            {
                txtCharaStats[i].text = chara[i].ToString();
            }
            for (int i = 0; i < txtCharaStatsInc.Length; ++i)
            {
                txtCharaStatsInc[i].text = string.Empty;
            }

            // レベルアップ表示
            int beforeMaxLevel = Context.GetDevilMaxLevel( before.rarity );
            int afterMaxLevel = Context.GetDevilMaxLevel( after.rarity );
            // Shows the gain in maximum level that comes from rarity. For example, a maximum of 50
            // before and 60 after gives 10.
            txtLvUp.text = TALVORA.Text.Manager.GetText("evolve_result_lv_up", afterMaxLevel - beforeMaxLevel);
		}
        
        /// <summary>
        /// メインアニメーション再生プロセス
        /// </summary>
        private System.Collections.IEnumerator ResultDispProc( Http.Devil.SCDevil before, Http.Devil.SCDevil after)
		{
            // The sequence is: entry trigger, wait for the entry event and the filled gauges, then
            // the message, the new stats and the close button.
            sceneAnim.SetTrigger("entry");

            while (entry_done == false)
            {
                yield return null;
            }

            while (gauge_done == false)
            {
                yield return null;
            }

            MessageSetup();
            
            StatusSetup(before, after);

            // The close button appears only after the stats are shown, so closing is not possible
            // during the animation.
            Common.UI.ButtonNext.Create(trnCloseRoot).onClick = () => {
                onClickClose();
            };
		}
        
		/// <summary>
        /// ゲージ
        /// </summary>
        private System.Collections.IEnumerator GaugeSetup(Http.Devil.SCDevil before, Http.Devil.SCDevil after)
		{
			// キャラパラメータ.
			float[] chara_val = new float[] { after.str, after.mag, after.vit, after.agi, after.luk };

            yield return null;
            
            // キャラパラメータ.
            for (int i = 0; i < imgCharaStatsGauge.Length; ++i)
            {
                int diff = (int)chara_val[i] - (int)DEVIL_PARAMETER_MAX;
                // The 0.011 floor keeps a sliver visible at zero. For str 300, base fill 300/256
                // clamps to 1.0 and diff 44 gives an Ex fill of 44/256, about 0.172. For str 100,
                // the base fill is about 0.39 and Ex is empty.
                imgCharaStatsGauge[i].fillAmount = Mathf.Clamp((float)chara_val[i] / DEVIL_PARAMETER_MAX, 0.011f, 1.0f);
                if(diff > 0)
                {
                    imgCharaStatsGaugeEx[i].fillAmount = Mathf.Clamp((float)diff / DEVIL_PARAMETER_MAX, 0.011f, 1.0f);
                }
                else
                {
                    imgCharaStatsGaugeEx[i].fillAmount = 0.0f;
                }
            }
            
            // Lets ResultDispProc move on once every base gauge is set.
            gauge_done = true;
		}

        /// <summary>
        /// 強化成功文言
        /// </summary>
        private void MessageSetup()
        {
            // Creates the success message under trnMsgRoot in the evolve_result group and starts
            // its entry animation.
            string  msg_anim_path_ = "Prefabs/Buildup/msg_success";
            GameObject prefab = Sys.UI.Manager.Create(msg_anim_path_, trnMsgRoot, "evolve_result", null, TALVORA.uGUI.Layer.UI, false);
            Animator anim = prefab.GetComponentInChildren<Animator>();
            anim.SetTrigger("entry");

            // Looks up the text by path, so the created object must sit at
            // msg_success/base/txt_success below trnMsgRoot.
            Text msgText = trnMsgRoot.transform.Find("msg_success/base/txt_success").GetComponent<Text>();
            msgText.text = TALVORA.Text.Manager.GetText("evolve_complete");
        }

        /// <summary>
        /// レアリティアニメーションセットアップ
        /// </summary>
        private void RarityAnimSetup(Http.Devil.SCDevil after)
        {
            // For rarity r, the scene's rarity event starts animator 0. Receivers 0 to r-3 each
            // start the next animator, and receiver r-2 starts animator r-1 with slide_entry. For
            // rarity 4, receivers 0 and 1 start animators 1 and 2, and receiver 2 slides in
            // animator 3. Rarity must be at least 2, or index r-2 is negative.
            int rarity = after.rarity;
            for (int i = 0; i < rarity - 2; ++i)
            {
                // Copied on each pass because the lambdas would otherwise share the loop variable
                // i and all see its final value.
                int nextRarity = i + 1;
                rarityAnimEventReceiver[i].onEvent = (int param) => {
                    rarityAnim[nextRarity].SetTrigger("entry");
                };
            }
            
            rarityAnimEventReceiver[rarity - 2].onEvent = (int param) =>
            {
                rarityAnim[rarity - 1].SetTrigger("slide_entry");
            };

            sceneAnimEventReceiver.onRarityEvent = () =>
            {
                rarityAnim[0].SetTrigger("entry");
            };
        }
		
        /// <summary>
        /// ステータスセットアップ
        /// </summary>
        private void StatusSetup(Http.Devil.SCDevil before, Http.Devil.SCDevil after)
		{
            // HP shows its new value. The increase text and arrow appear only for a strict gain,
            // so an equal or lower HP keeps the blank text from Initialize.
            txtHp.text = after.hp.ToString();
            if(0 < after.hp - before.hp)
            {
                txtHpInc.text = TALVORA.Text.Manager.GetText("battle_result_plus_txt", (after.hp - before.hp).ToString());
                CreateUpArrow(trnHpUp);
            }

            int[] battle = new int[] { after.patk, after.pdef, after.matk, after.mdef };
            for(int i = 0; i < txtBattleStats.Length; ++i)
            {
                txtBattleStats[i].text = battle[i].ToString();
            }
            // Each battle stat gain adds text and an arrow under trnBattleStatsUp at the same
            // index.
            int[] battleInc = new int[] { after.patk - before.patk, after.pdef - before.pdef, after.matk - before.matk, after.mdef - before.mdef };
            for (int i = 0; i < txtBattleStatsInc.Length; ++i)
            {
                if (0 < battleInc[i])
                {
                    txtBattleStatsInc[i].text = TALVORA.Text.Manager.GetText("battle_result_plus_txt", battleInc[i].ToString());
                    CreateUpArrow(trnBattleStatsUp[i]);
                }
            }

            int[] chara = new int[] { after.str, after.mag, after.vit, after.agi, after.luk };
            for (int i = 0; i < txtCharaStats.Length; ++i)
            {
                txtCharaStats[i].text = chara[i].ToString();
            }
            // Character stat gains get text only, with no arrow.
            int[] charaInc = new int[] { after.str - before.str, after.mag - before.mag, after.vit - before.vit, after.agi - before.agi, after.luk - before.luk };
            for (int i = 0; i < txtCharaStatsInc.Length; ++i)
            {
                if (0 < charaInc[i])
                {
                    txtCharaStatsInc[i].text = TALVORA.Text.Manager.GetText("battle_result_plus_txt", charaInc[i].ToString());
                }
            }
            
            int[] charaDiff = new int[] { after.str - before.str, after.mag - before.mag, after.vit - before.vit, after.agi - before.agi, after.luk - before.luk };
            int[] charaBefore = new int[] { before.str, before.mag, before.vit, before.agi, before.luk };
            for (int i = 0; i < imgCharaStatsIncGauge.Length; ++i)
            {
 
                if (charaDiff[i] > 0)
                {
                    // パラメータが0から始まるためそれ相応の術を用いる
                    int inc_bef;
                    // inc_bef is where the pre-evolve value ends inside its gauge span. A value of
                    // 300 gives 44 and 200 gives 200, while exactly 256 stays 256.
                    if(charaBefore[i] > DEVIL_PARAMETER_MAX)
                    {
                        inc_bef = charaBefore[i] - (int)DEVIL_PARAMETER_MAX;
                    }
                    else
                    {
                        inc_bef = charaBefore[i];
                    }
                    int inc_aft = inc_bef + charaDiff[i];
                    // A gain that crosses 256 fills the rest of the increase gauge and puts the
                    // overflow in its Ex gauge. For example, a start of 200 with a gain of 100
                    // gives 56/256, about 0.219, and 44/256, about 0.172.
                    if(inc_aft > DEVIL_PARAMETER_MAX)
                    {
                        imgCharaStatsIncGauge[i].fillAmount = Mathf.Clamp((DEVIL_PARAMETER_MAX - inc_bef) / DEVIL_PARAMETER_MAX, 0.011f, 1.0f);
                        int val = inc_aft - (int)DEVIL_PARAMETER_MAX;
                        imgCharaStatsIncGaugeEx[i].fillAmount = Mathf.Clamp((float)val / DEVIL_PARAMETER_MAX, 0.011f, 1.0f);
                    }
                    else
                    {
                        // A gain that stays within the span fills only the increase gauge; for
                        // example, a gain of 32 gives 0.125.
                        imgCharaStatsIncGauge[i].fillAmount = Mathf.Clamp((float)charaDiff[i] / DEVIL_PARAMETER_MAX, 0.011f, 1.0f);
                        imgCharaStatsIncGaugeEx[i].fillAmount = 0.0f;
                    }
                   

                    // Moves the increase gauge to where the pre-evolve value ends. The shift is
                    // added to the current position, so StatusSetup is assumed to run once per
                    // view.
                    RectTransform incGaugePos = imgCharaStatsIncGauge[i].rectTransform;
                    incGaugePos.localPosition += vecMove * (inc_bef / DEVIL_PARAMETER_MAX);
                    RectTransform incGaugeExPos = imgCharaStatsIncGaugeEx[i].rectTransform;
                    incGaugeExPos.localPosition += vecMove * 0;
                }
                else
                {
                    // With no gain, both increase gauges stay empty.
                    imgCharaStatsIncGauge[i].fillAmount = 0.0f;
					imgCharaStatsIncGaugeEx[i].fillAmount = 0.0f;
				}
            }
		}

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
