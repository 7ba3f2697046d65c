/*
 * Animates the enhance result. It fills the texts with the before values, plays the entry
 * animation, sets the stat and experience gauges, and shows a success or great-success message. On
 * a level-up it switches the stats to after values with increase labels and up arrows. It then
 * runs the experience gauge across each gained level, shows the level-up badge and the experience
 * still needed, and finally adds a next button. A tap sets a flag that shortens some waits; the
 * tap handler stays registered until the end.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Utility.MVC;
using Peltevex.Sys.UI;
using TALVORA.Common;
using TALVORA.Touch;
using Peltevex.Common.Animation;
using Peltevex.Game.Facility;

namespace Peltevex.Scenes.Enhance.EnhanceResult
{
    public class View : Peltevex.Utility.MVC.View
    {
        //遷移コールバック
        public Action onClickClose;

		[SerializeField] private Transform trnCloseRoot = null;
		[SerializeField] private Transform trnMsgRoot = null;

		[SerializeField] private Animator anim = null;
		[SerializeField] private GameObject obLvUp = null;
		[SerializeField] private Animator animLvUp = null;
		[SerializeField] private Text txtLvUpNum = null;

		[SerializeField] private Text txtLvNum = null;
		[SerializeField] private Text txtExpNext = null;
		[SerializeField] private Text txtExpGain = null;
		[SerializeField] private Image imgExpGauge = null;
		[SerializeField] private Image imgExpIncGauge = null;

		[SerializeField] private Text txtHp = null;
		[SerializeField] private Text txtHpInc = null;
		[SerializeField] private Transform trnHpUp = null;

		/// <summary>
		/// Battle stat arrays are indexed patk, pdef, matk, mdef, so each may hold at most four
		/// entries. trnBattleStatsUp must be at least as long as txtBattleStatsInc.
		/// </summary>
		[SerializeField] private Text[] txtBattleStats = null;
		[SerializeField] private Text[] txtBattleStatsInc = null;
		[SerializeField] private Transform[] trnBattleStatsUp = null;

		/// <summary>
		/// Character stat arrays are indexed str, mag, vit, agi, luk, so each may hold at most five
		/// entries. Each Ex gauge array is indexed alongside its plain array and must be at least
		/// as long.
		/// </summary>
		[SerializeField] private Text[] txtCharaStats = null;
		[SerializeField] private Text[] txtCharaStatsInc = null;
		[SerializeField] private Image[] imgCharaStatsGauge = null;
		[SerializeField] private Image[] imgCharaStatsGaugeEx = null;
		[SerializeField] private Image[] imgCharaStatsIncGauge = null;
		[SerializeField] private Image[] imgCharaStatsIncGaugeEx = null;

		/// <summary>
		/// Offset added to an increase gauge's position, scaled by the share of a bar the before
		/// value fills. This makes the increase start where the old value ends.
		/// </summary>
		[SerializeField] private Vector3 vecMove = new Vector3(160.46f, 92.57f, 0);
		[SerializeField] private EventReceiver eventReceiver = null;

		/// <summary>
		/// One full stat bar. Values above it spill into the Ex gauge.
		/// </summary>
		const float DEVIL_PARAMETER_MAX = 256;


        public static View Create(Peltevex.Http.Devil.SCDevil before, Peltevex.Http.Devil.SCDevil after, bool great_success)
        {
            View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Enhance/enhance_result_ui", null, "enhance_result");
            view.Setup(before, after, great_success);

            return view;
        }

        /// <summary>
        /// Each call adds a new arrow under root.
        /// </summary>
        private GameObject CreateUpArrow(Transform root)
        {
            var obj = Peltevex.Sys.UI.Manager.Create("Prefabs/Buildup/status_up_arrow", root);

            return obj;
        }

        private void Setup(Peltevex.Http.Devil.SCDevil before, Peltevex.Http.Devil.SCDevil after, bool greatSuccess)
        {
			Sys.Sound.Voice.Player.Play(Serif.CueSheetName, Serif.GetBuildupResultVoice(0));
			// The coroutine runs on this view and stops if its object is destroyed.
			StartCoroutine(ResultDispProc(before, after, greatSuccess));
        }

        private IEnumerator ResultDispProc(Peltevex.Http.Devil.SCDevil before, Peltevex.Http.Devil.SCDevil after, bool greatSuccess)
        {
			bool touch = false;
			// The lambda captures touch, so a tap at any point is seen by every later check.
			TALVORA.Touch.Manager.SingleAction onTouch = (touch_info) => { touch = true; };
            TALVORA.Touch.Manager.RegisterTap(onTouch);

			//描画セットアップ
			//コンテンツ
			txtHp.text = before.hp.ToString();
			txtHpInc.text = string.Empty;
			{
				// Battle stats start at the before values, but character stats start at the after
				// values.
				int[] stats = { before.patk, before.pdef, before.matk, before.mdef };
				for (int i = 0; i < txtBattleStats.Length; ++i)
				{
					txtBattleStats[i].text = stats[i].ToString();
				}
			}
			foreach (var stat in txtBattleStatsInc)
			{
				stat.text = string.Empty;
			}
			{
				int[] stats = { after.str, after.mag, after.vit, after.agi, after.luk };
				for (int i = 0; i < txtCharaStats.Length; ++i)
				{
					txtCharaStats[i].text = stats[i].ToString();
				}
			}
			foreach (var stat in txtCharaStatsInc)
			{
				stat.text = string.Empty;
			}
			//経験値
			int get_exp = after.exp - before.exp;
			txtExpGain.text = TALVORA.Text.Manager.GetText("battle_result_plus_txt", get_exp.ToString());
			//ゲージ
			for (int i = 0; i < imgCharaStatsGauge.Length; ++i)
			{
				imgCharaStatsGauge[i].fillAmount = 0;
				imgCharaStatsGaugeEx[i].fillAmount = 0;
			}
			for (int i = 0; i < imgCharaStatsIncGauge.Length; ++i)
			{
				imgCharaStatsIncGauge[i].fillAmount = 0;
				imgCharaStatsIncGaugeEx[i].fillAmount = 0;
			}
			imgExpGauge.fillAmount = 0;
			imgExpIncGauge.fillAmount = 0;


			//演出
			bool entry_done = false;
			// Any event from the receiver ends the wait. The entry animation must raise one, or
			// the coroutine stays here.
			eventReceiver.onEvent = (int commandNum) => { entry_done = true; };
			anim.SetTrigger("entry");
			while (!entry_done)
			{
				yield return null;
			}


			//ゲージ
			{
				int[] stats = { after.str, after.mag, after.vit, after.agi, after.luk };
				for (int i = 0; i < imgCharaStatsGauge.Length; ++i)
				{
					// Example: str 300 fills the main bar to 1 and the Ex bar to 44/256 ≈ 0.17.
					// str 100 gives about 0.39 and an empty Ex bar. The 0.011 floor makes even a
					// zero stat show a sliver.
					int divBattleStat = (int)(stats[i] - DEVIL_PARAMETER_MAX);
					imgCharaStatsGauge[i].fillAmount = Mathf.Clamp((float)stats[i] / DEVIL_PARAMETER_MAX, 0.011f, 1);
					if (divBattleStat > 0)
					{
						imgCharaStatsGaugeEx[i].fillAmount = Mathf.Clamp((float)divBattleStat / DEVIL_PARAMETER_MAX, 0.011f, 1);
					}
					else
					{
						imgCharaStatsGaugeEx[i].fillAmount = 0;
					}
				}
			}
			{
				int ceil = Peltevex.Common.Context.GetExpFloor(before.lv + 1);
				int flor = Peltevex.Common.Context.GetExpFloor(before.lv);
				float diff = ceil - flor;
				// The start fill is the share of the current level's span already earned. With
				// floors 100 and 200 and exp 150, rate is 0.5.
				float rate = (before.exp - flor)/ diff;
				imgExpGauge.fillAmount = rate;
			}


			//終了文字
			{
				string path = "Prefabs/Buildup/msg_success";
				if (greatSuccess) { path = "Prefabs/Buildup/msg_great"; }

				// The Find calls below look for msg_great or msg_success directly under
				// trnMsgRoot, so the created object must carry that name.
				var obj = Peltevex.Sys.UI.Manager.Create(path, trnMsgRoot, "enhance_result");
				obj.GetComponentInChildren<Animator>().SetTrigger("entry");
			}
			if (greatSuccess)
			{
				var msg = trnMsgRoot.transform.Find("msg_great/base/txt_great").GetComponent<Text>();
				msg.text = TALVORA.Text.Manager.GetText("enhance_great_success");
			}
			else
			{
				var msg = trnMsgRoot.transform.Find("msg_success/base/txt_success").GetComponent<Text>();
				msg.text = TALVORA.Text.Manager.GetText("enhance_complete");
			}


			//レベルアップの場合 先にUpまで進める
			txtLvNum.text = before.lv.ToString();
			txtLvUpNum.text = after.lv.ToString();
			// This is the floor above the new level; it is used at the end to show the experience
			// still needed.
			int af_ceil = Peltevex.Common.Context.GetExpFloor(after.lv + 1);
			txtExpNext.text = string.Empty;
			//レベルアップがあった場合 先に行なう
			if (after.lv != before.lv)
			{
	            txtHp.text = after.hp.ToString();
				// The increase adds before's bonus. With before hp 100, bonus 10 and after hp 120,
				// the label reads +30. Only a positive increase gets a label and an arrow.
				if (0 < after.hp + before.hp_bns - before.hp)
				{
					txtHpInc.text = TALVORA.Text.Manager.GetText("battle_result_plus_txt", (after.hp + before.hp_bns - before.hp).ToString());
					CreateUpArrow(trnHpUp);
				}
				{
					int[] stats = { after.patk, after.pdef, after.matk, after.mdef };
					for (int i = 0; i < txtBattleStats.Length; ++i)
					{
						txtBattleStats[i].text = stats[i].ToString();
					}
				}
				{
					int[] stats = { after.patk + before.patk_bns - before.patk, after.pdef + before.pdef_bns - before.pdef, after.matk + before.matk_bns - before.matk, after.mdef + before.mdef_bns - before.mdef };
					for (int i = 0; i < txtBattleStatsInc.Length; ++i)
					{
						// Battle labels are written even for zero or negative changes; only
						// positive ones get an arrow.
						txtBattleStatsInc[i].text = TALVORA.Text.Manager.GetText("battle_result_plus_txt", stats[i].ToString());
						if (0 < stats[i])
						{
							CreateUpArrow(trnBattleStatsUp[i]);
						}
					}
				}
				{
					int[] stats = { after.str, after.mag, after.vit, after.agi, after.luk };
					for (int i = 0; i < txtCharaStats.Length; ++i)
					{
						txtCharaStats[i].text = stats[i].ToString();
					}
				}
				{
					// Character increases are plain after minus before, with no bonus term.
					int[] stats = { after.str - before.str, after.mag - before.mag, after.vit - before.vit, after.agi - before.agi, after.luk - before.luk };
					int[] before_stats = { before.str, before.mag, before.vit, before.agi, before.luk };
					for (int i = 0; i < txtCharaStatsInc.Length; ++i)
					{
						txtCharaStatsInc[i].text = TALVORA.Text.Manager.GetText("battle_result_plus_txt", stats[i].ToString());
					}
					// Example: before 250 and increase 20 give 270, which passes 256. The main
					// increase bar gets (256-250)/256 ≈ 0.023 and Ex gets 14/256 ≈ 0.055. Before
					// 300 and increase 10 give before_parameter 44 and a main bar of 10/256.
					for (int i = 0; i < imgCharaStatsIncGauge.Length; ++i)
					{
						if (stats[i] > 0)
						{
							int before_parameter = 0;
							if (before_stats[i] > DEVIL_PARAMETER_MAX)
							{
								before_parameter = before_stats[i] - 256;
							}
							else
							{
								before_parameter = before_stats[i];
							}
                            int after_parameter = before_parameter + stats[i];
							if (after_parameter > DEVIL_PARAMETER_MAX)
							{
								imgCharaStatsIncGauge[i].fillAmount = Mathf.Clamp((DEVIL_PARAMETER_MAX - before_parameter) / DEVIL_PARAMETER_MAX, 0.011f, 1);
								var _after_parameter = after_parameter - 256;
								imgCharaStatsIncGaugeEx[i].fillAmount = Mathf.Clamp((float)_after_parameter / DEVIL_PARAMETER_MAX, 0.011f, 1);
							}
							else
							{
                                imgCharaStatsIncGauge[i].fillAmount = Mathf.Clamp((float)stats[i] / DEVIL_PARAMETER_MAX, 0.011f, 1);
                                imgCharaStatsIncGaugeEx[i].fillAmount = 0;
							}
							RectTransform rectTransform = imgCharaStatsIncGauge[i].rectTransform;
							// Moves the bar along vecMove by the before share; before_parameter
							// 128 moves it half of vecMove. The offset is added to the current
							// position.
							rectTransform.localPosition = rectTransform.localPosition + vecMove * (before_parameter / DEVIL_PARAMETER_MAX);
							RectTransform _rectTransform = imgCharaStatsIncGaugeEx[i].rectTransform;
							_rectTransform.localPosition = _rectTransform.localPosition + vecMove * 0;
						}
						else
						{
							imgCharaStatsIncGauge[i].fillAmount = 0;
							imgCharaStatsIncGaugeEx[i].fillAmount = 0;
						}
					}
				}
			}

			// Without a tap, the screen pauses half a second before the experience animation.
			if (!touch)
			{
				yield return new WaitForSeconds(0.5f);
			}

			// The increase gauge starts level with the current fill and rises on top of it.
			imgExpIncGauge.fillAmount = imgExpGauge.fillAmount;
			{
				int lv = before.lv;
				float val = imgExpGauge.fillAmount;
				// For each gained level, the increase gauge rises by 0.1 per frame up to 1, or
				// instantly after a tap. Both gauges then reset to empty. Starting from 0.5, this
				// takes about five steps.
				while (lv < after.lv)
				{
					txtLvNum.text = lv.ToString();

					int ceil = Peltevex.Common.Context.GetExpFloor(lv + 1);
					int flor = Peltevex.Common.Context.GetExpFloor(lv);
					txtExpNext.text = (ceil - flor).ToString();

					while (val < 1.0f)
					{
						val += 0.1f;
						imgExpIncGauge.fillAmount = val;
						if (!touch) { yield return null; }
					}
					val = 0.0f;
					imgExpIncGauge.fillAmount = 0.0f;

					++lv;
					imgExpGauge.fillAmount = 0.0f;
					yield return null;
				}
				{
					if (before.lv != after.lv)
					{
						obLvUp.SetActive(true);
						animLvUp.SetTrigger("entry");
						txtLvUpNum.text = after.lv.ToString();
					}
					else
					{
						obLvUp.SetActive(false);
					}

					//経験値
					float to = 1.0f;
					if (before.lv == after.lv)
					{
						int ceil = Peltevex.Common.Context.GetExpFloor(before.lv + 1);
						int flor = Peltevex.Common.Context.GetExpFloor(before.lv);
						to = (float)(get_exp) / (ceil - flor);
					}
					else
					{
						int ceil = Peltevex.Common.Context.GetExpFloor(after.lv + 1);
						int flor = Peltevex.Common.Context.GetExpFloor(after.lv);
						if (Peltevex.Common.Context.GetDevilMaxLevel(after.rarity) > after.lv)
						{
							to = (float)(after.exp - flor) / (ceil - flor);
						} else {
							to = 0;
						}
					}
					// Raises the gauge 0.1 per frame and snaps it to the target once it reaches or
					// passes it. Taps do not speed this loop.
					while (true)
					{
						imgExpIncGauge.fillAmount += 0.1f;
						if (imgExpGauge.fillAmount + to <= imgExpIncGauge.fillAmount)
						{
							imgExpIncGauge.fillAmount = imgExpGauge.fillAmount + to;
							break;
						}
						yield return null;
					}
				}

				//後始末
				if (Peltevex.Common.Context.GetDevilMaxLevel(after.rarity) > after.lv)
				{
					txtExpNext.text = (af_ceil - after.exp).ToString();
				} else {
					txtExpNext.text = "0";
				}
			}

            TALVORA.Touch.Manager.UnRegisterTap(onTouch);

			// The button reads onClickClose only when pressed, so it uses whatever the control has
			// set at that time.
			Common.UI.ButtonNext.Create(trnCloseRoot).onClick = () => { onClickClose(); };
        }

		private void OnClickClose()
		{
			onClickClose();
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
