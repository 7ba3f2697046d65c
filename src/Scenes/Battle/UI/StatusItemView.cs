/*
 * Shows one devil's battle status panel and animates its changes: icon, name, tribe, HP number
 * with max, an HP gauge with recovery and damage overlays, a two-stage MP gauge and ailment
 * badges. Create builds the panel from a prefab, and Setup binds the devil, loads art and effects
 * (none in light mode) and calls Refresh once without animation. Each later Refresh compares
 * incoming HP and MP with the stored devilHp and devilMp, then either snaps the display or starts
 * coroutines that read those stored values before their first yield. Refresh overwrites the stored
 * values only afterwards. The animator methods drive the panel's transitions, and Enable and
 * Disable swap the dead material and input.
 */
using TALVORA;
using TALVORA.uGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using uTools;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using Peltevex.Utility;
using Peltevex.Game.Devil;
using Peltevex.Common;

namespace Peltevex.Scenes.Battle.UI
{
	public class StatusItemView : MonoBehaviour
	{
        private const int MpMax = 10; //MP最大

        private const int MpPlusMax = 20; // MP覚醒時最大

        [SerializeField]
		private float hpGaugeAnimationTime = 0.4f;

		[SerializeField]
		private float mpGaugeAnimationTime = 0.4f;

		[SerializeField]
		private StatusItemView.LightData lightData_ = new StatusItemView.LightData();

		[SerializeField]
		private RawImage rimgActiveIcon;

		[SerializeField]
		private RawImage rimgInActiveIcon;

		[SerializeField]
		private Image imgHpGauge;

		[SerializeField]
		private Image imgHpAscentGauge;

		[SerializeField]
		private Image imgHpDecreaseGauge;

		[SerializeField]
		private Image imgMpGauge;

		[SerializeField]
		private Image imgMpDecreaseGauge;

		[SerializeField]
		private Image imgMpUseGauge;

		[SerializeField]
		private Image imgMpAscentGauge;

		[SerializeField]
		private Image imgMpPlusGauge;

		[SerializeField]
		private Image imgMpPlusDecreaseGauge;

		[SerializeField]
		private Image imgMpPlusUseGauge;

		[SerializeField]
		private Image imgMpPlusAscentGauge;

		[SerializeField]
		private Text txtHp;

		[SerializeField]
		private Text txtSlash;

		[SerializeField]
		private Text txtHpMax;

		[SerializeField]
		private Text textMP;
		[SerializeField]
		private Text textMPTitle_;

		[SerializeField]
		private Animator animator;

		[SerializeField]
		private Animator animatorName;        

        [SerializeField]
		private Text txtName;

		[SerializeField]
		private Text txtTribe;

		[SerializeField]
		private Transform[] mpTipEffectRoot_;

		[SerializeField]
		private GameObject hpBaseEffectRoot_;

		[SerializeField]
		private GameObject hpTipEffectRoot_;

		[SerializeField]
		private Italic gaugeItalic_;

		[SerializeField]
		private GameObject tutorialMpBase_;

		[SerializeField]
		private Material matNormal_;

		[SerializeField]
		private Material matDead_;

		[SerializeField]
		private uTweenAnchoredPosition damageShake;

		[SerializeField]
		private Transform trsAilmentBadRoot_;

		[SerializeField]
		private Transform trsAilmentGoodRoot_;

		[SerializeField]
		private IllustView activeIlstView_;

		[SerializeField]
		private IllustView inActiveIlstView_;

		[SerializeField]
		private GraphicRaycaster canvasTap_;
		[SerializeField]
		private Peltevex.Utility.EventTrigger eventTrigger;

		/// <summary>
		/// Last HP shown. Refresh compares it with incoming HP to choose shake, snap or animation,
		/// and HPGaugeAnimation uses it to pick a direction. It is 0 until Setup's first Refresh.
		/// </summary>
		private int devilHp;

		/// <summary>
		/// Last MP shown, used the same way by Refresh and MPGaugeAnimation to pick the direction
		/// and the starting fill.
		/// </summary>
		private int devilMp;

		/// <summary>
		/// Read from the prefab in Setup. UpdateTextColor and UpdateGaugeColor restore these
		/// colours once HP is back at or above 20 percent.
		/// </summary>
		private Color orgHpColor;

		private Color orgGaugeColor;       

        private ModelDevil devil_;

		/// <summary>
		/// Handles of running coroutines, kept so a later Refresh can stop one before starting its
		/// replacement. At most one of each kind runs at a time.
		/// </summary>
		private Coroutine hpAnimationCoroutine_;

		private Coroutine mpAnimationCoroutine_;

		private Coroutine numChangeCoroutine_;

		/// <summary>
		/// These stay null in light mode, and the HP animation checks for null before using them.
		/// </summary>
		private HPEffectTip hpDamageEffectTip_;

		private HPEffectTip hpRecoverEffectTip_;

		private HPEffectBase hpDamageEffectBase_;

		private HPEffectBase hpRecoverEffectBase_;

		/// <summary>
		/// One tip per entry in mpTipEffectRoot_, so index i belongs to MP unit i. The MP animation
		/// plays and stops tips by that index and skips indexes past the count, which also covers
		/// the empty lists of light mode.
		/// </summary>
		private List<MPEffectTip> mpDamageEffectTips_ = new List<MPEffectTip>();

		private List<MPEffectTip> mpRecoverEffectTips_ = new List<MPEffectTip>();

		private List<MPEffectTip> mpUseEffectTips_ = new List<MPEffectTip>();

		/// <summary>
		/// Created in Setup only after the devil lookup succeeds. Refresh skips them while they are
		/// null.
		/// </summary>
		private AilmentView ailmentGoodView_;

		private AilmentView ailmentBadView_;

		/// <summary>
		/// Raised with the bound devil on long press and click of the event trigger. Disable turns
		/// that trigger off, so neither fires for a dead devil.
		/// </summary>
		public Action<ModelDevil> onPressed;

		public Action<ModelDevil> onClicked;

		public GameObject TutorialMPBase
		{
			get
			{
				return this.tutorialMpBase_;
			}
		}

		public ModelDevil Devil
		{
			get
			{
				return this.devil_;
			}
		}

		public long UniqID
		{
			get
			{
				return devil_.Uniq;
			}
		}

		/// <summary>
		/// Instantiates the battle_chara_status prefab under root on the UI layer and binds the
		/// devil at once, so the returned view already shows the devil's values.
		/// </summary>
		public static StatusItemView Create(ModelDevil devil, Transform root)
		{
			StatusItemView statusItemView = Sys.UI.Manager.Create<StatusItemView>(ResourcePath.createUI("battle_chara_status"), root, "battle", null, Layer.UI, false);
			statusItemView.Setup(devil);
			return statusItemView;
		}

        public void Refresh(ModelDevil devil, bool is_hit, bool isMpCost, bool isAnimation = true)
        {
            // Shakes only when HP or MP dropped and the change came from a hit. Start and end are
            // both set to the panel's current position before the end is moved 50 units down, so
            // the shake always begins where the panel sits now.
            if (devil.HP < this.devilHp || devil.MP < this.devilMp)
            {
                if (is_hit == true)
                {
                    this.damageShake.SetStartToCurrentValue();
                    this.damageShake.SetEndToCurrentValue();
                    this.damageShake.to += new Vector2(0f, -50f);
                    this.damageShake.RePlay(PlayDirection.Forward);
                }
            }

            // The animated HP path needs a hit, a real change and isAnimation. Any other call
            // stops the running HP coroutines and snaps the number, all three gauges and both
            // colours to the final value.
            if (is_hit && this.devilHp != devil.HP && isAnimation)
            {
                if (this.numChangeCoroutine_ != null)
                {
                    base.StopCoroutine(this.numChangeCoroutine_);
                }
                this.numChangeCoroutine_ = base.StartCoroutine(this.NumChange(this.devilHp, devil.HP, devil.HPMax, this.txtHp));
                if (this.hpAnimationCoroutine_ != null)
                {
                    base.StopCoroutine(this.hpAnimationCoroutine_);
                }
                this.hpAnimationCoroutine_ = base.StartCoroutine(this.HPGaugeAnimation(devil));
            }
            else
            {
                if (this.numChangeCoroutine_ != null)
                {
                    base.StopCoroutine(this.numChangeCoroutine_);
                    this.numChangeCoroutine_ = null;
                }
                if (this.hpAnimationCoroutine_ != null)
                {
                    base.StopCoroutine(this.hpAnimationCoroutine_);
                    this.hpAnimationCoroutine_ = null;
                }
                // Without animation, the ascent and decrease gauges get the same ratio as the main
                // gauge, so no leftover band shows. Enable or Disable is applied right away
                // instead of after the gauge has moved.
                StatusItemView.setNumber(this.txtHp, devil.HP, false);
                this.imgHpGauge.fillAmount = devil.HPRatio;
                this.imgHpAscentGauge.fillAmount = devil.HPRatio;
                this.imgHpDecreaseGauge.fillAmount = devil.HPRatio;
                this.UpdateGaugeColor();
                this.UpdateTextColor(devil.HP, devil.HPMax);

                if (devil.IsDead())
                {
                    this.Disable();
                }
                else
                {
                    this.Enable();
                }
            }
            // This must come after StartCoroutine. HPGaugeAnimation compares this field with
            // devil.HP before its first yield, and updating it first would make isAscent always
            // false.
            this.devilHp = devil.HP;

            // MP animates on any change when isAnimation is set, hit or not. For a drop, isMpCost
            // picks the use gauges over the decrease gauges.
            if (this.devilMp != devil.MP && isAnimation)
            {
                this.textMP.text = devil.MP.ToString();
                if (this.mpAnimationCoroutine_ != null)
                {
                    base.StopCoroutine(this.mpAnimationCoroutine_);
                }
                this.mpAnimationCoroutine_ = base.StartCoroutine(this.MPGaugeAnimation(devil, isMpCost));
            }
            else
            {
                this.textMP.text = devil.MP.ToString();
                this.imgMpUseGauge.enabled = false;
                this.imgMpPlusUseGauge.enabled = false;
                this.imgMpAscentGauge.enabled = false;
                this.imgMpPlusAscentGauge.enabled = false;
                this.imgMpDecreaseGauge.enabled = false;
                this.imgMpPlusDecreaseGauge.enabled = false;

                // Splits the ratio across the two gauges: a ratio of 1.3 fills the main gauge and
                // 0.3 of the plus gauge, while 0.6 gives 0.6 and 0.
                float mp = Mathf.Min(devil.MPRatio, 1f);
                float mpPlus = Mathf.Max(devil.MPRatio - 1f, 0f);

                this.imgMpGauge.fillAmount = mp;
                this.imgMpPlusGauge.fillAmount = mpPlus;
            }
            // Updated after the coroutine start for the same reason as devilHp: MPGaugeAnimation
            // reads the old value up to its first yield.
            this.devilMp = devil.MP;

            // HP max is rewritten on every call, animated or not.
            StatusItemView.setNumber(this.txtHpMax, devil.HPMax, true);
            if (this.ailmentBadView_ != null)
            {
                this.ailmentBadView_.setAilment(Const.Devil.GetAilmentBad(devil));
            }
            if (this.ailmentGoodView_ != null)
            {
                this.ailmentGoodView_.setAilment(Const.Devil.GetAilmentGood(devil));
            }
        }

		public void SetTapEnable(bool isEnable)
		{
			this.canvasTap_.enabled = isEnable;
		}

        /// <summary>
        /// Caps the value at 99999 before writing it, so larger numbers show as 99999. Negative
        /// numbers are written unchanged.
        /// </summary>
        private static void setNumber(Text txt, int num, bool left) {

            num = Mathf.Min( num, 99999 );
            txt.text = num.ToString();
        }

        /// <summary>
        /// Counts the HP text from the old value to the new one after a 0.5 second pause, one step
        /// every 0.05 seconds, recolouring at each step. The step is a tenth of the whole change,
        /// truncated toward zero but at least 1 in size, and stays fixed. Example: 250 to 213 gives
        /// a step of -3, showing 247, 244 … 217, 214 and then 213, thirteen ticks in all.
        /// </summary>
        private IEnumerator NumChange(int from, int to, int maxHP, Text txt) {
            yield return new WaitForSeconds(0.5f);

            int curr = from;
			this.UpdateTextColor(curr, maxHP);
			while (to != curr) {

                int diff = (to - from) / 10;

                if(diff == 0 ) {
                    if( to < from) {
                        diff = -1;
                    } else {
                        diff = 1;
                    }
                }

                // Jumping to the target when less than a step remains keeps the loop from stepping
                // past it and never ending.
                if( Mathf.Abs(to - curr) < Mathf.Abs(diff) ) {
                    curr = to;
                }else {
                    curr += diff;
                }

				StatusItemView.setNumber(txt, curr, false);
                this.UpdateTextColor(curr, maxHP);
                yield return new WaitForSeconds(0.05f);
            }
        }

		/// <summary>
		/// HPゲージアニメーション
		/// </summary>
		/// <param name="devil">悪魔</param>
		private IEnumerator HPGaugeAnimation(ModelDevil devil)
        {
            // Direction comes from the stored HP, which Refresh has not yet overwritten. from is
            // the main gauge's displayed fill, so an animation restarted mid-way starts from what
            // is on screen.
            bool isAscent = this.devilHp < devil.HP;
            float from = this.imgHpGauge.fillAmount;
            float to = devil.HPRatio;
            Image moveGauge;
            Image waitGauge;
            HPEffectBase hpEffectBase = ( isAscent ? hpRecoverEffectBase_ : hpDamageEffectBase_);

            // On recovery, the ascent gauge jumps to the target and the main gauge grows toward
            // it. On damage, the main gauge drops to the target at once and the decrease gauge
            // shrinks from the old fill, so the lost band stays visible until it catches up.
            if (isAscent)
            {
                this.imgHpAscentGauge.enabled = true;
                this.imgHpDecreaseGauge.enabled = false;
                moveGauge = this.imgHpGauge;
                waitGauge = this.imgHpAscentGauge;
            }
            else
            {
                this.imgHpAscentGauge.enabled = false;
                this.imgHpDecreaseGauge.enabled = true;
                moveGauge = this.imgHpDecreaseGauge;
                waitGauge = this.imgHpGauge;
            }
            moveGauge.fillAmount = from;
            waitGauge.fillAmount = to;

            // ゲージがつかみ終わった時のアニメーション
            System.Action tipAnimationStart = () => {
                var hpTip = isAscent ? hpRecoverEffectTip_ : hpDamageEffectTip_;
                if (hpTip != null)
                {
                    ResetHPGaugeEffect(hpTip.gameObject, waitGauge);
                    hpTip.Play();
                }
            };

            // ベースのアニメーションを開始する
            System.Action baseAnimationStart = () => {
                if (hpEffectBase == null)
                { 
                    return; 
                }
                // Before the loop the moving gauge is at from and the waiting one at to, so isLeft
                // is true on recovery. This sets the italic width scale to -1 for recovery and 1
                // for damage.
                bool isLeft = moveGauge.fillAmount < waitGauge.fillAmount;
                var italic = hpEffectBase.GaugeItalic;
                if (italic != null)
                {
                    italic.widthScale = (isLeft ? -1 : 1);
                }
                ResetHPGaugeEffect(hpEffectBase.gameObject, waitGauge);
                hpEffectBase.Play();
            };

            // ベースアニメーションの更新
            System.Action updateEffectBase = () => {
                if (hpEffectBase == null)
                {
                    return;
                }
                // Stretches the base effect over the gap between the two gauges. A 300-wide gauge
                // with fills 0.8 and 0.5 gives 90, shrinking to 0 as the moving gauge reaches the
                // target.
                float diff = moveGauge.fillAmount - waitGauge.fillAmount;
                Vector2 maxSize = waitGauge.GetComponent<RectTransform>().sizeDelta;
                hpEffectBase.SetSizeW(Mathf.Abs(maxSize.x * diff));
            };
            
            tipAnimationStart.Invoke();

            // HPMaxがない場合は0
            if (devil.HPMax > 0)
            {
                waitGauge.fillAmount = devil.HPRatio;
            }
            else
            {
                waitGauge.fillAmount = 0;
            }

            // Only re-enables here; disabling a dead devil waits until the gauge has finished
            // moving.
            if (!devil.IsDead())
            {
                Enable();
            }

            UpdateGaugeColor();

            // Yields once before the panel's damage or recovery trigger and the base effect start.
            yield return new WaitForSeconds(0f);

            // Damage and Recovery set their trigger only while the panel animator is in its action
            // stay state; otherwise nothing happens.
            if (isAscent)
            {
                Recovery();
            }
            else
            {
                Damage();
            }
            baseAnimationStart.Invoke();

            // Linear interpolation over hpGaugeAnimationTime, one step per frame, with the bar
            // colour and base effect width updated each frame. The do-while always runs at least
            // one frame.
            float timer = 0;
            float animTime = this.hpGaugeAnimationTime;
            do
            {
                timer += Time.deltaTime;
                float ratio = Mathf.Min(timer / animTime, 1);
                float newFillAmount = ((to - from) * ratio) + from;
                moveGauge.fillAmount = newFillAmount;
                UpdateGaugeColor();
                updateEffectBase.Invoke();
                yield return null;
            } while (timer < animTime);

            moveGauge.fillAmount = to;
            updateEffectBase.Invoke();

            // Disable waits until here, so the dead material and blocked input appear only after
            // the gauge has emptied.
            if (devil.IsDead())
            {
                Disable();
            }
        }

        /// <summary>
        /// MPゲージアニメーション
        /// </summary>
        /// <param name="devil">悪魔</param>
        private IEnumerator MPGaugeAnimation(ModelDevil devil, bool isMPCost)
        {
            // Direction and the starting MP come from devilMp before Refresh overwrites it. A
            // devil whose MPMax is not positive gets no animation, and its gauges stay as they
            // were.
            bool isAscent = devilMp < devil.MP;
            float timer = 0;
            float animTime = this.mpGaugeAnimationTime;
            int prevDevilMp = devilMp;

            if (devil.MPMax <= 0)
            {
                yield break;
            }
            int allMPDiff = Mathf.Abs(devil.MP - devilMp);
            // All six overlay gauges are hidden first, then only the pair this direction uses is
            // shown again.
            this.imgMpUseGauge.enabled = false;
            this.imgMpPlusUseGauge.enabled = false;
            this.imgMpAscentGauge.enabled = false;
            this.imgMpPlusAscentGauge.enabled = false;
            this.imgMpDecreaseGauge.enabled = false;
            this.imgMpPlusDecreaseGauge.enabled = false;
            Image waitGauge;
            Image waitPlusGauge;
            Image moveGauge;
            Image movePlusGauge;

            // On a gain, the ascent gauges jump to the target and the main gauges grow. On a loss,
            // the main gauges drop to the target and either the use gauges (MP spent) or the
            // decrease gauges (other loss) shrink from the old value.
            if (isAscent)
            {
                waitGauge = this.imgMpAscentGauge;
                waitPlusGauge = this.imgMpPlusAscentGauge;
                moveGauge = this.imgMpGauge;
                movePlusGauge = this.imgMpPlusGauge;
                this.imgMpAscentGauge.enabled = true;
                this.imgMpPlusAscentGauge.enabled = true;
            }
            else
            {
                waitGauge = this.imgMpGauge;
                waitPlusGauge = this.imgMpPlusGauge;

                if (isMPCost)
                {
                    moveGauge = this.imgMpUseGauge;
                    movePlusGauge = this.imgMpPlusUseGauge;
                }
                else
                {
                    moveGauge = this.imgMpDecreaseGauge;
                    movePlusGauge = this.imgMpPlusDecreaseGauge;
                }
                moveGauge.enabled = true;
                movePlusGauge.enabled = true;
            }

            if (devil.MPMax > 0)
            {
                if (devil.MPRatio > 1f)
                {
                    waitGauge.fillAmount = 1f;
                    waitPlusGauge.fillAmount = devil.MPRatio - 1f;
                }
                else
                {
                    waitGauge.fillAmount = devil.MPRatio;
                    waitPlusGauge.fillAmount = 0;
                }

                // The old MP becomes fill at ten MP per full gauge: 13 MP fills the main gauge and
                // 0.3 of the plus gauge.
                float mpRatio = (float)devilMp / 10f;

                if (mpRatio > 1f)
                {
                    moveGauge.fillAmount = 1f;
                    movePlusGauge.fillAmount = mpRatio - 1f;
                }
                else
                {
                    moveGauge.fillAmount = mpRatio;
                    movePlusGauge.fillAmount = 0;
                }
            }
            else
            {
                moveGauge.fillAmount = 0f;
                movePlusGauge.fillAmount = 0f;
                waitGauge.fillAmount = 0f;
                waitPlusGauge.fillAmount = 0f;
                yield break;
            }

            // Picks the tip list matching the change. All three lists share the same MP-unit
            // indexing.
            var effectTips = isAscent ? mpRecoverEffectTips_ : (isMPCost ? mpUseEffectTips_ : mpDamageEffectTips_);
            // ゲージがつかみ終わった時のアニメーション
            System.Action startTipAnimation = () => {
                Action<List<MPEffectTip>> callback = (List<MPEffectTip> list) => {
                    foreach (var tip in list)
                    {
                        if (tip == null)
                        {
                            continue;
                        }
                        tip.Stop();
                    }
                };
                callback(mpRecoverEffectTips_);
                callback(mpUseEffectTips_);
                callback(mpDamageEffectTips_);

                int begin = Mathf.Min(prevDevilMp, devil.MP);
                int end = Mathf.Max(prevDevilMp, devil.MP);
                for ( int i = begin; i < end; ++i)
                {
                    if (i >= effectTips.Count || effectTips[i] == null)
                    {
                        continue;
                    }
                    effectTips[i].Play();
                }
            };

            // ゲージ増減アニメーション更新
            Action<int, int> updateTipAnimation = (int from, int to) => {
                
                int begin = Mathf.Min(from, to);
                int end = Mathf.Max(from, to);
                for (int i = begin; i < end; ++i)
                {
                    if (i >= effectTips.Count || effectTips[i] == null)
                    {
                        continue;
                    }
                    effectTips[i].Stop();
                }
            };
            
            yield return new WaitForSeconds(0f);

            // timer counts across both phases and is not reset between them. Each loop runs while
            // total elapsed time is below its own duration, and each phase ends by setting its
            // gauge to the end value and stopping its tips.
            timer += Time.deltaTime;
            if (devil.MPRatio > 1f) 
            {
                const int mpMax = 10;
                const int mpPlusMax = 20;
                // New MP is past 10, so the main gauge moves first, for the share of the change
                // below 10. Example: 6 to 14 is a change of 8, 4 of it below 10, so gaugeRatio is
                // 0.5 and with 0.4 seconds this phase lasts 0.2 seconds. For 12 to 15 the ratio is
                // 0, this phase is skipped and the main gauge is set full.
                float gaugeRatio = Mathf.Max((mpMax - prevDevilMp) / (float)allMPDiff, 0f);
                float gaugeAnimTime = animTime * gaugeRatio;

                float from = (Mathf.Min(prevDevilMp, mpMax)) / 10f;
                float fromPlus = Mathf.Max(prevDevilMp / 10f - 1f, 0f);
                float to = 1f;
                float toPlus = devil.MPRatio - 1f;

                moveGauge.fillAmount = from;
                movePlusGauge.fillAmount = fromPlus;

                startTipAnimation.Invoke();

                // 最大まで待機ゲージを動かす
                while (gaugeAnimTime > timer) {
                    float ratio = Mathf.Min(timer / gaugeAnimTime, 1);
                    moveGauge.fillAmount = (to - from) * ratio + from;
                    // A gain stops tips from 0 to the edge, a loss from the edge to 10. The
                    // ceiling turns a fill of 0.75 into unit 8.
                    updateTipAnimation.Invoke(isAscent ? 0 : mpMax, Mathf.CeilToInt(moveGauge.fillAmount * 10f));
                    yield return null;
                    timer += Time.deltaTime;
                }
                moveGauge.fillAmount = to;
                updateTipAnimation.Invoke(0, mpMax);

                // 待機ゲージ
                gaugeRatio = 1f - gaugeRatio;
                gaugeAnimTime = animTime * gaugeRatio;
                while (gaugeAnimTime > timer) {
                    float ratio = Mathf.Min(timer / gaugeAnimTime, 1);
                    movePlusGauge.fillAmount = (toPlus - fromPlus) * ratio + fromPlus;
                    updateTipAnimation.Invoke(isAscent ? mpMax : mpPlusMax, Mathf.CeilToInt(movePlusGauge.fillAmount * 10f) + mpMax);
                    yield return null;
                    timer += Time.deltaTime;
                }
                movePlusGauge.fillAmount = toPlus;
                updateTipAnimation.Invoke(mpMax, mpPlusMax);
            }
            else
            {
                const int mpMax = 10;
                const int mpPlusMax = 20;
                // New MP is 10 or less, so the plus gauge empties first, for the share of the
                // change above 10, and then the main gauge moves to the target. Example: 15 to 6
                // is a change of 9, 5 of it above 10, so gaugeRatio is 5/9. For 3 to 7 the ratio
                // is 0, and only the main gauge moves, starting at 0.3.
                float gaugeRatio = Mathf.Max((prevDevilMp - mpMax) / (float)allMPDiff, 0f);
                float gaugeAnimTime = animTime * gaugeRatio;

                float from = (Mathf.Min(prevDevilMp, mpMax)) / 10f;
                float fromPlus = Mathf.Max(prevDevilMp / 10f - 1f, 0f);
                float to = devil.MPRatio;
                float toPlus = 0f;

                movePlusGauge.fillAmount = fromPlus;
                moveGauge.fillAmount = from;

                startTipAnimation.Invoke();
                // 最大まで待機ゲージを動かす
                while (gaugeAnimTime> timer) {
                    float ratio = Mathf.Min(timer / gaugeAnimTime, 1);
                    movePlusGauge.fillAmount = (toPlus - fromPlus) * ratio + fromPlus;
                    // Plus gauge units count from 10, so a plus fill of 0.4 maps to unit 14.
                    updateTipAnimation.Invoke(isAscent ? mpMax : mpPlusMax, Mathf.CeilToInt(movePlusGauge.fillAmount * 10f) + mpMax);
                    yield return null;
                    timer += Time.deltaTime;
                }
                movePlusGauge.fillAmount = toPlus;
                updateTipAnimation.Invoke(mpPlusMax, mpMax);

                // 待機ゲージ
                gaugeRatio = 1f - gaugeRatio;
                gaugeAnimTime = animTime * gaugeRatio;
                while (gaugeAnimTime > timer) {
                    float ratio = Mathf.Min(timer / gaugeAnimTime, 1);
                    moveGauge.fillAmount = (to - from) * ratio + from;
                    updateTipAnimation.Invoke(isAscent ? 0 : mpMax, Mathf.CeilToInt(moveGauge.fillAmount * 10f));
                    yield return null;
                    timer += Time.deltaTime;
                }
                moveGauge.fillAmount = to;
                updateTipAnimation.Invoke(mpMax, 0);
            }
        }

		/// <summary>
		/// Waits delay seconds, then sets the entry trigger on the panel's animator field.
		/// </summary>
		private IEnumerator DelayedTrigger(Animator anim, float delay)
        {
            yield return new WaitForSeconds(delay);
            this.animator.SetTrigger("entry");
        }

		/// <summary>
		/// ステータス表示
		/// </summary>
		public void Appear(float delay)
		{
			// Returns at once; the trigger fires later from the coroutine, which stops if this
			// object is deactivated or destroyed first.
			base.StartCoroutine(DelayedTrigger(animator, delay));
		}

        /// <summary>
        /// ステータス切り替わり上切り替え
        /// </summary>
        public void MoveUp()
		{
			// Clears the other transition triggers first: a Unity trigger stays set until a
			// transition consumes it, and a leftover one could fire after this call.
			animator.ResetTrigger("inactive");
            animator.ResetTrigger("active");
            animator.ResetTrigger("action");
            animator.SetTrigger("action");
			// The name panel is hidden in every transition except Activate.
			animatorName.gameObject.SetActive(false);
		}

        /// <summary>
        /// ステータス切り替わり下切り替え
        /// </summary>
        public void MoveDown()
		{
			animator.ResetTrigger("inactive");
            animator.ResetTrigger("active");
            animator.ResetTrigger("action");
            animator.SetTrigger("inactive");
			animatorName.gameObject.SetActive(false);
		}

        /// <summary>
        /// ステータス表示中に一旦表示
        /// </summary>
        public void Show()
		{
			animator.ResetTrigger("inactive");
			animator.ResetTrigger("active");
            animator.ResetTrigger("out");
            animator.SetTrigger("action");
			animatorName.gameObject.SetActive(false);
        }

        /// <summary>
        /// ステータス表示中に一旦非表示(下げ)
        /// </summary>
        public void Hide()
		{
			animator.ResetTrigger("inactive");
			animator.ResetTrigger("active");
            animator.ResetTrigger("action");
            animator.SetTrigger("out");
			animatorName.gameObject.SetActive(false);
        }

        /// <summary>
        /// ステータス表示表示中に戻す
        /// </summary>
        public void Activate()
		{
			animator.ResetTrigger("inactive");
            animator.ResetTrigger("action");
            animator.SetTrigger("active");
			// Only this transition shows the name panel again and replays its entry.
			animatorName.gameObject.SetActive(true);
			animatorName.SetTrigger("entry");
		}

        /// <summary>
        /// ステータス表示項目が選択表示された時に利用
        /// </summary>
        public void TargetActivate()
		{
            // Unlike the other transitions, this one clears no pending triggers.
            animator.SetTrigger("active");
			animatorName.gameObject.SetActive(false);
		}

        /// <summary>
        /// ステータス表示中に一旦非表示(右かドラッグしながら下げた時)
        /// </summary>
        public void Deactivate()
		{
            animator.SetTrigger("inactive");
			animatorName.gameObject.SetActive(false);
		}

        /// <summary>
        /// HPが下がるときの演出開始
        /// </summary>
        public void Damage()
		{
			// Only layer 0's current state is checked. In any other state the call does nothing,
			// so no damage trigger is left pending.
			if (animator.GetCurrentAnimatorStateInfo(0).IsName("status_base_action_stay")) {
				animator.SetTrigger("damage");
			}
		}

        /// <summary>
        /// HPが回復するときの演出開始
        /// </summary>
        public void Recovery()
		{
			if (animator.GetCurrentAnimatorStateInfo(0).IsName("status_base_action_stay")) {
				animator.SetTrigger("recovery");
			}
		}

		/// <summary>
		/// Puts the normal material on both icons and turns input back on. Refresh and
		/// HPGaugeAnimation call this for living devils.
		/// </summary>
		public void Enable()
		{
			rimgActiveIcon.material = matNormal_;
			rimgInActiveIcon.material = matNormal_;
			eventTrigger.enabled = true;
		}

		/// <summary>
		/// Puts the dead material on both icons and turns the event trigger off, so the click and
		/// long-press callbacks stop firing.
		/// </summary>
		public void Disable()
		{
			rimgActiveIcon.material = matDead_;
			rimgInActiveIcon.material = matDead_;
			eventTrigger.enabled = false;
		}

        [Serializable]
        public class LightData : LightMode.Data
        {
            
            /// <summary>
            /// The processing step of this light-mode data has an empty body.
            /// </summary>
            protected override void DoProcess()
            {
            }
        }

        private void Setup(ModelDevil devil)
        {
			// The devil is stored first, so Devil and UniqID work even if the lookup below fails.
			// In that case the method returns with no icon, text, input handlers, ailment views or
			// initial Refresh.
			devil_ = devil;

			var scbd = Context.FindDevil(devil.ID);
			if(scbd == null) {
				return;
			}

			// Light mode creates no HP or MP effects, leaving the HP effect fields null and the
			// tip lists empty. Otherwise one tip of each kind is made per MP tip root.
			if (!GameManager.IsLightMode)
			{
				this.hpDamageEffectTip_ = HPEffectTip.Create(HPEffectTip.Type.Damage, this.hpTipEffectRoot_.transform);
				this.hpRecoverEffectTip_ = HPEffectTip.Create(HPEffectTip.Type.Recovery, this.hpTipEffectRoot_.transform);
				this.hpDamageEffectBase_ = HPEffectBase.Create(HPEffectBase.Type.Damage, this.hpBaseEffectRoot_.transform);
				this.hpRecoverEffectBase_ = HPEffectBase.Create(HPEffectBase.Type.Recovery, this.hpBaseEffectRoot_.transform);
				foreach (var tipRoot_ in this.mpTipEffectRoot_) {
					this.mpDamageEffectTips_.Add(MPEffectTip.Create(MPEffectTip.Type.Damage, tipRoot_));
					this.mpRecoverEffectTips_.Add(MPEffectTip.Create(MPEffectTip.Type.Recovery, tipRoot_));
					this.mpUseEffectTips_.Add(MPEffectTip.Create(MPEffectTip.Type.Use, tipRoot_));
				}
			}

			string url = Peltevex.Common.Static.GetImageFilePath(Common.Static.Icon.DevilMedium, scbd.img);
			ImageLoader.Request(rimgActiveIcon, url);
			ImageLoader.Request(rimgInActiveIcon, url);

			this.activeIlstView_.Setup(scbd);
			this.inActiveIlstView_.Setup(scbd);            

            this.txtName.text = devil.Name;
            this.txtTribe.text = devil.TribeName;

            // Handlers are assigned, not added, so anything set on the trigger before is replaced.
            eventTrigger.onClick = onClickedDevil;
			eventTrigger.onLongPress = onPressedDevil;

			// Captured before the Refresh below, which may turn the HP text and bar red.
			this.orgHpColor = this.txtHp.color;
            this.orgGaugeColor = this.imgHpGauge.color;

            this.ailmentBadView_ = AilmentView.Create(this.trsAilmentBadRoot_);
			this.ailmentGoodView_ = AilmentView.Create(this.trsAilmentGoodRoot_);

            textMPTitle_.text = TALVORA.Text.Manager.GetText("battle_mp");
            txtSlash.text = "/";

            // Snaps without animation. devilHp and devilMp are still 0 here, so this call also
            // primes them for later comparisons.
            this.Refresh(devil, false, false, false);
            this.lightData_.Process();
		}

		private void onClickedDevil()
		{
			if (this.onClicked != null)
			{
				this.onClicked(devil_);
			}
		}

		private void onPressedDevil()
		{
			if (this.onPressed != null)
			{
				this.onPressed(devil_);
			}
		}

        /// <summary>
        /// ローカルでのゲージの右座標
        /// </summary>
        private Vector3 GetHPGaugeRightLocalPos(Image gaugeImage)
        {

            // x is the filled width minus width × anchorMax.x. A 400-wide gauge with anchorMax.x
            // of 0.5 and a fill of 0.75 gives 300 - 200 = 100.
            RectTransform rect = gaugeImage.GetComponent<RectTransform>();

            float width = rect.sizeDelta.x;
            float leftX = width * rect.anchorMax.x;

            return new Vector3(gaugeImage.fillAmount * width - leftX, 0f, 0f);
        }

        /// <param name="effect">エフェクトオブジェクト</param>
        /// <param name="parentImage">親画像</param>
        private void ResetHPGaugeEffect(GameObject effect, Image parentImage)
        {

            // Runs the gauge edge point through the transform taken from gaugeItalic_ before using
            // it as the effect's local position.
            var itl = new Italic.TransformItalic();
            this.gaugeItalic_.GetTransformItalic(out itl);

            effect.transform.localPosition = itl.transform(GetHPGaugeRightLocalPos(parentImage));

        }

        private void UpdateGaugeColor()
        {

            // The bar turns red below a fill of 0.2; otherwise it takes back the colour captured
            // in Setup.
            if (this.imgHpGauge.fillAmount < 0.2f)
            {
                this.imgHpGauge.color = Color.red;
            }else
            {
                this.imgHpGauge.color = this.orgGaugeColor;
            }
        }

        private void UpdateTextColor(int curr, int maxHP)
        {

            // Red below 20 percent of max HP: 39 of 200 is red, 40 is not. The division is in
            // double, so a max of 0 gives infinity or NaN and keeps the original colour when the
            // current value is 0 or above.
            if( curr / (double)maxHP < 0.2)
            {
                this.txtHp.color = Color.red;
            }else
            {
                this.txtHp.color = this.orgHpColor;
            }
        }
	}
}
