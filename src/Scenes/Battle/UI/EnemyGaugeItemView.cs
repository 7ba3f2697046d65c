/*
 * Shows an enemy's HP as a bar placed at a 3D target on screen, with one prefab for gate keepers,
 * one for bosses and one for other enemies. Create loads the prefab and calls Setup, which fixes
 * the segment count from the Stack, builds the HP effects outside light mode, creates the status
 * icons and hooks the fade-out listener, then draws the bar without animation. Later Refresh calls
 * either set the fill amounts directly or start HPGaugeAnimation, which sweeps the bar segment by
 * segment from the last shown HP to the new one and fades the gauge out once the enemy is dead.
 * devilHP_ and isInitialize_ carry the last shown HP between calls.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common;
using TALVORA.uGUI;
using uTools;
using Text = TALVORA.Text.Manager;


namespace Peltevex.Scenes.Battle.UI
{
    /// <summary>
    /// ゲート敵HP状態管理クラス
    /// </summary>
    public class EnemyGaugeItemView : View3DUI
    {
        public const float HPEffectScaleY = 3.35f;

        private enum GaugeType
        {
            Normal = 0,
            Boss,
            GateKeeper,
        }

        /// <summary>
        /// Per-prefab layout values that ResetTargetPos reads; Setup builds a default instance when
        /// none was serialized, giving a Y offset of -100 and a limit divisor of 2.5.
        /// </summary>
        [Serializable]
        private class UISetting
        {
            [SerializeField]
            private GaugeType type_;

            [SerializeField]
            private Vector2 hpPosOff_ = new Vector2() { y = -100f };

            /// <summary> HP表示座標Y上限β </summary>
            /// <remarks>ゲージ枠の表示座標が低すぎる場合に</remarks>
            [SerializeField]
            private float hpPosYLimit_ = 2.5f;

            public GaugeType Type {
                get { return this.type_; }
            }

            /// <summary> HP表示座標オフセット </summary>
            public Vector2 HPPosOffset {
                get { return this.hpPosOff_; }
            }

            /// <summary> HP表示座標Y上限β </summary>
            public float HPPosYLimit {
                get { return this.hpPosYLimit_; }
            }
        }

        /// <summary>
        /// Optional counter of how many 10000-HP blocks sit under the block currently drawn on the
        /// bar; when present it turns the single bar into several segments (see SegHP and Setup).
        /// </summary>
        [Serializable]
        public class Stack
        {
            public const int OneValueMax = 10000;
            public const int Max         = 999;

            [SerializeField] private UnityEngine.UI.Text txtStackValue_;
            [SerializeField] private Animator animator_;
            /// <summary>
            /// Starts at 0, so the first Init on an enemy with more than 10000 HP already counts as
            /// a change and fires the damage trigger.
            /// </summary>
            public int Value { private set; get; }

            public void Init(ModelDevil devil)
            {
                this.Update(devil);
            }

            public void Update(ModelDevil devil)
            {
                // Subtracting 1 puts an exact multiple in the lower block: HP 20000 gives
                // 19999/10000 = 1, HP 20001 gives 2, and HP 0 or below gives 0 after the Max(…, 0)
                // clamp; the result never exceeds 999.
                int value = Mathf.Min(Mathf.Max((devil.HP-1) / OneValueMax, 0), Max);
                SetValue(value);
            }

            private void SetValue(int value)
            {
                value = Mathf.Min(Mathf.Max(value, 0), Max);
                // Fires on any change of the count, so a heal that crosses a 10000 boundary also
                // plays the damage trigger.
                if (Value != value) {
                    OnDamage();
                }

                Value = value;
                txtStackValue_.text = Text.GetText("battle_gk_hp_stack", value);
            }

            public void OnDamage()
            {
                // The animator is optional; without one the count text still updates.
                if (animator_ == null) {
                    return;
                }

                animator_.SetTrigger("damage");
            }

            /// <summary>
            /// Whether a count text is assigned decides the gauge mode: without it the bar is one
            /// segment spanning HPMax.
            /// </summary>
            public bool IsExist()
            {
                return txtStackValue_ != null;
            }
        }

        /// <summary> Gauge of the front </summary>
        [SerializeField]
        private Image imgHpGauge;
        /// <summary> Decrease specification gauge </summary>
        [SerializeField]
        private Image imgHpDecreaseGauge;
        /// <summary> The gauge of the absolute value ascent specification </summary>
        [SerializeField]
        private Image imgHpAscentGauge;
        /// <summary> Alpha animation control </summary>
        [SerializeField]
        private uTweenAlpha twnAlpha;
        /// <summary> Alpha control </summary>
        [SerializeField]
        private CanvasGroup canvasGroup;
        /// <summary> HP perspective effect root </summary>
        [SerializeField]
        private GameObject hpBaseEffectRoot_;
        /// <summary> HP chip effect root </summary>
        [SerializeField]
        private GameObject hpTipEffectRoot_;

        /// <summary> Italic in the status gauge </summary>
        [SerializeField]
        private Italic gaugeItalic_;

        /// <summary> Hit HPGauge Animator </summary>
        [SerializeField]
        private Animator hpAnimator_;

        /// <summary>
        /// Seconds a whole HP change takes; HPGaugeAnimation splits it among segments in proportion
        /// to the HP each one covers.
        /// </summary>
        [SerializeField]
        private float hpAnimationTime = 0.4f;

        [SerializeField]
        private UISetting setting_;

        /// <summary> Target to attach to </summary>
        private ModelDevil targetDevil;
        public ModelDevil TargetDevil => this.targetDevil;

        // Status icon ////////////////////////////
        [SerializeField] private Transform trsBadRoot_;
        [SerializeField] private Transform trsGoodRoot_;
        // Status icon ************************


        private Peltevex.Game.DevilAttributes targetAttributes_;

        /// <summary> HP animation coroutine </summary>
        private Coroutine   hpAnimationCoroutine_;

        /// <summary> HP damage effect chip animation control </summary>
        private HPEffectTip hpDamageEffectTip_;

        /// <summary> HP Recovery effect chip animation control </summary>
        private HPEffectTip hpRecoverEffectTip_;

        /// <summary> HP damage perspective effect animation control </summary>
        private HPEffectBase hpDamageEffectBase_;

        /// <summary> HP Recovery perspective effect animation control </summary>
        private HPEffectBase hpRecoverEffectBase_;

        [SerializeField]
        private Stack stack_;
        /// <summary>
        /// Colour that HPGaugeColor restores once the bar is no longer in the red low-HP state.
        /// </summary>
        [SerializeField]
        private Color hpGaugeColor_ = Color.white;

        /// <summary>
        /// Number of segments, fixed in Setup to Stack.Value + 1 (or 1 without a stack); later
        /// refreshes do not recompute it, so an enemy set up at 25000 HP keeps three segments.
        /// </summary>
        private int  hpGaugeNum_ = 1;
        /// <summary>
        /// HP the bar currently represents; the next animation sweeps from this value to the new
        /// one.
        /// </summary>
        private int  devilHP_;
        /// <summary>
        /// False after Setup or Reset, so the next Refresh redraws even when HP is unchanged.
        /// </summary>
        private bool isInitialize_;

        /// <summary>
        /// True from the start of the death fade until the twnAlpha finish listener added in Setup
        /// clears it.
        /// </summary>
        public bool IsTwnAlphaAnimPlay { get; private set; }

        public BadIconView BadIcon { private set; get; }
        public GoodIconView GoodIcon { private set; get; }

        /// <summary>
        /// The gate keeper check comes before the boss check, so a devil flagged as both gets the
        /// gate keeper prefab.
        /// </summary>
        public static EnemyGaugeItemView Create(ModelDevil devil, Transform root, Transform target, Peltevex.Game.DevilAttributes targetAttributes)
        {
            string resPath;
            var isGateKeeper = false;
            var gaugeType = GaugeType.Normal;
            if (devil.IsGateKeeper) {
                gaugeType = GaugeType.GateKeeper;
                resPath = ResourcePath.createUI("battle_gk_gauge");
                isGateKeeper = true;
            }
            else if (devil.IsBoss) {
                gaugeType = GaugeType.Boss;
                resPath = ResourcePath.createUI("battle_boss_gauge");
            }
            else {
                gaugeType = GaugeType.Normal;
                resPath = ResourcePath.createUI("battle_enemy_gauge");
            }

            var gauge = Sys.UI.Manager.Create<EnemyGaugeItemView>(resPath, root, "battle");
            gauge.Setup(devil, target, isGateKeeper, targetAttributes, gaugeType);
            return gauge;
        }

        public void Refresh(ModelDevil devil, bool isAnimation = true, Peltevex.Game.DevilAttributes targetAttribute = null)
        {
            this.UpdateStatusIcon(devil);

            // While the fade tween component is active and enabled, nothing below runs, so neither
            // the stored target nor the bar changes; the status icons above are still refreshed.
            if (twnAlpha.isActiveAndEnabled) {
                return;
            }

            // The default null overwrites any stored attributes, after which ResetTargetPos(), and
            // so Show, no longer repositions the gauge until attributes are passed again.
            this.targetAttributes_ = targetAttribute;
            this.targetDevil       = devil;

            // Clears the bar and leaves devilHP_ untouched; it also keeps a bar without a stack
            // from dividing by an HPMax of zero or less below.
            if (devil.HPMax <= 0) {
                imgHpGauge.fillAmount = 0;
                return;
            }

            if (this.devilHP_ != devil.HP || !this.isInitialize_) {
                // Splits HP into whole segments and the fill of the current one: with a stack, HP
                // 25000 gives segNum 2 and ratio 0.5; without one, HPMax 800 and HP 200 give
                // segNum 0 and ratio 0.25.
                float segHp        = SegHP(devil);
                int   segNum       = (int)(devil.HP / segHp);
                float ratio        = (devil.HP - (segHp * segNum)) / segHp;

                // At full HP the remainder is zero (HPMax 800 and HP 800 give segNum 1, ratio 0),
                // so the ratio is forced to a full bar.
                if (devil.HP >= devil.HPMax) {
                    ratio = 1f;
                    // HPが最大値時は、最終gaugeに設定しないと、最後が-1(空)になる
                    segNum = hpGaugeNum_ - 1;
                }

                // The first draw takes the current HP as its starting point and applies the base
                // colour.
                if (!this.isInitialize_) {
                    this.devilHP_ = devil.HP;
                    this.HPGaugeColor(hpGaugeNum_);
                    this.isInitialize_ = true;
                }

                // Only one sweep may write the fill amounts at a time; the new one starts from
                // devilHP_, so the bar restarts from the last target rather than from where the
                // stopped sweep had reached.
                if (this.hpAnimationCoroutine_ != null) {
                    StopCoroutine(this.hpAnimationCoroutine_);
                }

                // Unity cannot start a coroutine on an inactive object, so a hidden gauge takes
                // the direct path.
                if (isAnimation && gameObject.activeInHierarchy) {
                    this.hpAnimationCoroutine_ = StartCoroutine(this.HPGaugeAnimation(devil));
                }
                else {
                    // All three layers get the same fill so no ascent or decrease strip is left
                    // showing.
                    this.imgHpGauge.fillAmount         = ratio;
                    this.imgHpAscentGauge.fillAmount   = ratio;
                    this.imgHpDecreaseGauge.fillAmount = ratio;
                    if (stack_.IsExist()) {
                        stack_.Update(devil);
                    }

                    HPGaugeColor(hpGaugeNum_);

                    // Where the animated path fades the gauge out, the direct path hides a dead
                    // enemy's gauge at once and zeroes its alpha.
                    if (devil.IsDead()) {
                        this.Show(false);

                        // canvas_groupの値を更新します
                        var canvasGroup = this.GetComponent<CanvasGroup>();
                        if (canvasGroup != null)
                        {
                            canvasGroup.alpha = 0.0f;
                        }
                    }
                }

                // StartCoroutine runs HPGaugeAnimation up to its first yield before returning, so
                // the sweep has already read the previous devilHP_ when it is overwritten here.
                this.devilHP_ = devil.HP;
            }
        }

        private IEnumerator delay(float delay, System.Action action)
        {
            yield return new WaitForSeconds(delay);
            action.Invoke();
        }

        /// <summary>
        /// Undoes the death state: clearing isInitialize_ forces the next Refresh to redraw, alpha
        /// returns to 1, and the component disabled by the fade listener is enabled again.
        /// </summary>
        public void Reset()
        {
            this.isInitialize_ = false;
            this.canvasGroup.alpha = 1f;
            // Hiding first guarantees the inactive-to-active change that makes Show reposition the
            // gauge.
            this.Show(false);
            this.Show(true);
            this.SetEnable(true);
        }

        public void showDetail(bool val)
        {

        }

        /// <summary>
        /// Repositions only on the change from inactive to active, not when Show(true) is called on
        /// a gauge that is already visible.
        /// </summary>
        public void Show(bool isShow)
        {
            var prev = gameObject.activeSelf;
            gameObject.SetActive(isShow);
            if (!prev && isShow) {
                this.ResetTargetPos();
            }
        }

        public bool IsShow()
        {
            return gameObject.activeSelf;
        }

        public void ResetTargetPos()
        {
            // Does nothing until Refresh or Setup has stored target attributes.
            if (this.targetAttributes_ != null)
            {
                ResetTargetPos(this.targetAttributes_.GetCameraTargetPosition());
            }
        }

        public void ResetTargetPos(Vector3 targetPos)
        {
            this.TargetPos = targetPos;
            this.LocalOffset = this.setting_.HPPosOffset;
            // The divisor turns the setting into a screen Y value: on a 1080-pixel-high screen
            // with the default 2.5 the value passed is 1080 / 2.5 = 432.
            this.SetLimitMinYWithScreenPos(UnityEngine.Screen.height / this.setting_.HPPosYLimit);
        }

        /// <summary>
        /// Same as the overload above, but with a caller-given offset in place of the UISetting
        /// one.
        /// </summary>
        public void ResetTargetPos(Vector3 targetPos, Vector2 localOffset)
        {
            this.TargetPos = targetPos;
            this.LocalOffset = localOffset;
            this.SetLimitMinYWithScreenPos(UnityEngine.Screen.height / this.setting_.HPPosYLimit);
        }

        public void SetEnable(bool isEnable)
        {
            this.enabled = isEnable;
        }

        /// <summary>
        /// Red only when the bar has a single segment and is under 20% full, so a stacked bar never
        /// turns red. Otherwise the base colour is restored only when numGauge is 1, which the
        /// animation passes while it sweeps the lowest segment (index 0).
        /// </summary>
        private void HPGaugeColor(int numGauge)
        {
            if (hpGaugeNum_ == 1 && this.imgHpGauge.fillAmount < 0.2f) {
                this.imgHpGauge.color = Color.red;
            }
            else {
                if (numGauge == 1) {
                    this.imgHpGauge.color = this.hpGaugeColor_;
                }
            }
        }

        /// <summary>
        /// HPを徐々に減らすアニメーション表現を行う。
        /// </summary>
        private IEnumerator HPGaugeAnimation(ModelDevil devil)
        {
            // Segment i covers HP from segHp * i to segHp * (i + 1); tmpPrevHP and tmpHP below are
            // the old and new HP measured from that segment's bottom, and one set of images
            // redraws each affected segment in turn.
            float segHp   = SegHP(devil);
            var   hp      = (float)devil.HP;
            var   prevHP  = (float)this.devilHP_;
            // Equal HP counts as a decrease.
            bool  ascent  = this.devilHP_ < devil.HP;

            // Passes index + 1 so that HPGaugeColor sees 1 only for the lowest segment.
            var gaugeStatus = new Action<int>(index => {
                this.HPGaugeColor(index + 1);
            });

            // Updates the stack count as each segment finishes, so the number changes as the sweep
            // crosses each segment.
            var animationFinish = new Action<int, float>((index, fillAmount) => {
                if (stack_.IsExist()) {
                    stack_.Update(devil);
                }
            });

            // The tip and base effects play only on single-segment bars, and are skipped when
            // light mode left them uncreated.
            var tipAnimationStart = new Action<Image>(waitGauge =>
            {
                if (hpGaugeNum_ == 1)
                {
                    var tip = ascent ? this.hpRecoverEffectTip_ : this.hpDamageEffectTip_;
                    if (tip != null)
                    {
                        this.ResetHPGaugeEffect(tip.gameObject, waitGauge);
                        tip.Play();
                    }
                }

            });

            var baseAnimationStart = new Action<Image, Image>((waitGauge, moveGauge) =>
            {
                if (hpGaugeNum_ == 1)
                {
                    var effectBase = ascent ? this.hpRecoverEffectBase_ : this.hpDamageEffectBase_;

                    if (effectBase == null)
                    {
                        return;
                    }

                    // During an ascent the moving bar trails behind the waiting one, so the italic
                    // slant is mirrored to match.
                    var invert = moveGauge.fillAmount < waitGauge.fillAmount;
                    var italic = effectBase.GaugeItalic;
                    if (italic != null)
                    {
                        italic.widthScale = invert ? -1.0f : 1.0f;
                    }

                    this.ResetHPGaugeEffect(effectBase.gameObject, waitGauge);
                    effectBase.Play();
                }
            });

            // Stretches the base effect across the gap between the two fills: a 300-wide gauge
            // with fills 0.8 and 0.5 gives a width of 90.
            var updateEffectBase = new Action<Image, Image>((waitGauge, moveGauge) =>
            {
                if (hpGaugeNum_ == 1)
                {
                    var effectBase = ascent ? this.hpRecoverEffectBase_ : this.hpDamageEffectBase_;
                    if (effectBase == null)
                    {
                        return;
                    }

                    float moveGaugeWidth = moveGauge.fillAmount - waitGauge.fillAmount;
                    Vector2 rectSize     = waitGauge.GetComponent<RectTransform>().sizeDelta;
                    effectBase.SetSizeW(Mathf.Abs(rectSize.x * moveGaugeWidth));
                }
            });

            // On a rise the ascent layer jumps to the target fill and the main bar grows up to it.
            if (ascent)
            {
                imgHpAscentGauge.enabled = true;
                imgHpDecreaseGauge.enabled = false;
                imgHpGauge.enabled = true;

                var diffHP = hp - prevHP;
                var timer  = 0.0f;

                // tipの発生タイミングを決めるタイマー
                // Ascentの場合はすぐ増加する。
                timer += Time.deltaTime;

                // Goes from the lowest segment up.
                for (int i = 0; i < hpGaugeNum_; ++i)
                {
                    var moveGauge = imgHpGauge;
                    var waitGauge = imgHpAscentGauge;

                    var tmpPrevHP = (prevHP - segHp * i);
                    var tmpHP     = (hp     - segHp * i);

                    // Skips segments that were already full before the rise.
                    if (tmpPrevHP >= segHp)
                        continue;

                    // Segments that the new HP does not reach are left as they are.
                    if (tmpHP >= 0)
                    {
                        var from = Mathf.Max(((tmpPrevHP) / segHp), 0.0f);
                        var to   = Mathf.Min(((tmpHP    ) / segHp), 1.0f);

                        // Worked case with segHp 10000, old HP 5000 and new HP 23000: segment 0
                        // goes from 0.5 to 1 and covers 5000 of the 18000 gained, segment 1 goes
                        // from 0 to 1 and covers 10000, and segment 2 goes from 0 to 0.3 and
                        // covers 3000, so the three shares add up to the whole.
                        var gaugeHP     = Mathf.Min(tmpHP, segHp) - Mathf.Max(tmpPrevHP, 0.0f);
                        var gaugeRatio  = gaugeHP / diffHP;

                        imgHpAscentGauge.enabled = true;

                        moveGauge.fillAmount = from;
                        waitGauge.fillAmount = to;

                        tipAnimationStart(waitGauge);
                        baseAnimationStart(waitGauge, moveGauge);

                        var animTime = this.hpAnimationTime * gaugeRatio;

                        // Interpolates by elapsed time; a segment whose share is shorter than the
                        // time already carried in goes straight to its end values.
                        while (animTime > timer)
                        {
                            var ratio = Mathf.Min(timer / animTime, 1.0f);

                            moveGauge.fillAmount = ((to - from) * ratio) + from;

                            gaugeStatus(i);
                            updateEffectBase(waitGauge, moveGauge);

                            yield return null;

                            timer += Time.deltaTime;
                        }

                        gaugeStatus(i);
                        this.imgHpGauge.fillAmount       = to;
                        this.imgHpAscentGauge.fillAmount = to;

                        updateEffectBase(waitGauge, moveGauge);
                        animationFinish(i, to);

                        // Carries time that overran this segment into the next one, so the total
                        // stays close to hpAnimationTime whatever the frame rate.
                        timer -= animTime;
                    }
                }
            }
            else
            {
                // On a drop the main bar falls to the target at once and the decrease layer
                // shrinks down to it.
                imgHpAscentGauge.enabled = false;
                imgHpDecreaseGauge.enabled = true;
                imgHpGauge.enabled = true;

                var diffHP = prevHP - hp;
                var timer  = Time.deltaTime;

                if (hpAnimator_ != null) {
                    hpAnimator_.SetTrigger("entry");
                }

                // Goes from the top segment down.
                for (int i = hpGaugeNum_-1; i >= 0; --i)
                {
                    var moveGauge = imgHpDecreaseGauge;
                    var waitGauge = imgHpGauge;

                    var tmpPrevHP = (prevHP - segHp * i);
                    var tmpHP     = (hp     - segHp * i);

                    // Skips segments that are still full after the drop.
                    if (tmpHP >= segHp)
                        continue;

                    // Segments that were already empty before the drop are left as they are.
                    if (tmpPrevHP > 0)
                    {
                        var from = Mathf.Min(((tmpPrevHP) / segHp), 1.0f);
                        var to   = Mathf.Max(tmpHP, 0.0f) / segHp;

                        // With old HP 23000 and new HP 5000, segment 2 goes from 0.3 to 0 (3000 of
                        // the 18000 lost), segment 1 from 1 to 0 (10000) and segment 0 from 1 to
                        // 0.5 (5000).
                        var gaugeHP     = Mathf.Min(tmpPrevHP, segHp) - Mathf.Max(tmpHP, 0.0f);
                        var gaugeRatio  = gaugeHP / diffHP;

                        var animTime = this.hpAnimationTime * gaugeRatio;

                        this.imgHpDecreaseGauge.enabled = true;

                        moveGauge.fillAmount = from;
                        waitGauge.fillAmount = to;

                        tipAnimationStart(waitGauge);
                        baseAnimationStart(waitGauge, moveGauge);

                        while (animTime > timer)
                        {
                            var ratio = Mathf.Min(timer / animTime, 1.0f);

                            moveGauge.fillAmount = ((to - from) * ratio) + from;

                            gaugeStatus(i);
                            updateEffectBase(waitGauge, moveGauge);

                            yield return null;

                            timer += Time.deltaTime;
                        }

                        gaugeStatus(i);
                        this.imgHpGauge.fillAmount         = to;
                        this.imgHpDecreaseGauge.fillAmount = to;

                        updateEffectBase(waitGauge, moveGauge);
                        animationFinish(i, to);

                        timer -= animTime;
                    }
                }
            }

            // A dead enemy's gauge fades out after the sweep; the finish listener set in Setup
            // then disables the component.
            if (devil.IsDead()) {
                IsTwnAlphaAnimPlay = true;
                twnAlpha.Play(PlayDirection.Forward);
            }
        }

        /// <summary> 指定されたゲージ画像の右端座標を周辺座標系で取得する </summary>
        private Vector3 GetHPGaugeRightLocalPos(Image gaugeImage)
        {
            // Turns the fill into an x offset from the anchor: width 300, anchorMax.x 0.5 and fill
            // 0.4 give 120 - 150 = -30.
            var rect           = gaugeImage.GetComponent<RectTransform>();
            float fullWidth    = rect.sizeDelta.x;
            float anchorOffset = fullWidth * rect.anchorMax.x;

            return new Vector3(
                gaugeImage.fillAmount * fullWidth - anchorOffset,
                0.0f,
                0.0f);
        }

        private void ResetHPGaugeEffect(GameObject effect, Image parentImage)
        {
            // Without an italic component the effect keeps its previous position.
            if (gaugeItalic_ != null)
            {
                Italic.TransformItalic italic;
                italic = new Italic.TransformItalic();
                gaugeItalic_.GetTransformItalic(out italic);
                // The fill edge is mapped through the transform read from gaugeItalic_ before it
                // becomes the effect's position.
                effect.transform.localPosition = italic.transform(GetHPGaugeRightLocalPos(parentImage));
            }
        }

        /// <summary>
        /// Both icons are created in Setup, so this must not run before Setup.
        /// </summary>
        public void UpdateStatusIcon(ModelDevil devil)
        {
            this.GoodIcon.IconUpdate(devil);
            this.BadIcon.IconUpdate(devil);
        }

        /// <summary>
        /// エネミーゲージ初期化
        /// </summary>
        private void Setup(ModelDevil devil, Transform target, bool isGateKeeper, Peltevex.Game.DevilAttributes targetAttributes, GaugeType gaugeType)
        {
            this.isInitialize_ = false;

            if (this.setting_ == null)
            {
                this.setting_ = new UISetting();
            }

            hpGaugeNum_ = 1;
            if (stack_.IsExist()) {
                stack_.Init(devil);
                // With a stack, HP 25000 gives Value 2 and so three segments.
                hpGaugeNum_ = Mathf.Max(stack_.Value + 1, 1); // 1-origin
            }

            #region Create HP gauge effect
            // In light mode no effects are created; the animation's effect steps check for null
            // and skip them.
            if(GameManager.IsLightMode == false)
            {
                hpDamageEffectTip_  = HPEffectTip.Create(HPEffectTip.Type.Damage, hpTipEffectRoot_.transform);
                hpRecoverEffectTip_ = HPEffectTip.Create(HPEffectTip.Type.Recovery, hpTipEffectRoot_.transform);

                hpDamageEffectBase_  = HPEffectBase.Create(HPEffectBase.Type.Damage, hpBaseEffectRoot_.transform);
                hpRecoverEffectBase_ = HPEffectBase.Create(HPEffectBase.Type.Recovery, hpBaseEffectRoot_.transform);
            }
            #endregion

            #region Set status change icon
            // The icons must exist before the Refresh at the end of Setup, which updates them
            // first.
            this.BadIcon  = BadIconView.Create(this.trsBadRoot_);
            this.GoodIcon = GoodIconView.Create(this.trsGoodRoot_);
            #endregion

            #region Alpha UI Animation
            // Clearing the listeners first keeps a repeated Setup from stacking finish handlers.
            this.twnAlpha.onFinished.RemoveAllListeners();
            this.twnAlpha.onFinished.AddListener(() =>
            {
                this.enabled = false;
                this.IsTwnAlphaAnimPlay = false;
            });
            #endregion

            #region HP gauge
            // No animation here, so the first draw shows the current HP at once.
            Refresh(devil, false, targetAttributes);
            #endregion
        }

        protected override void onVisible(bool visible)
        {
            // Hide with 3D drawing, so use scale and do not activate
            RectTransform rtf = gameObject.GetComponent<RectTransform>();
            // Zero scale keeps the object active, so its coroutines keep running while it is
            // hidden.
            Vector3 scale = Vector3.zero;
            if(visible) {
                scale = Vector3.one;
            }
            rtf.localScale = scale;
        }

        private float SegHP(ModelDevil devil)
        {
            // With a stack every segment is 10000 HP, whatever HPMax is.
            if (stack_.IsExist()) {
                return Stack.OneValueMax;
            }

            return devil.HPMax;
        }
    }
}
