/*
 * Drives one unit's entry in the battle situation display: an icon, HP and MP gauges, status icons
 * and a damage popup. CreatePlayer or CreateEnemy instantiates the prefab and runs Setup, which
 * loads master-data visuals and builds the damage view. Refresh is called with a UnitInfo whenever
 * the unit changes. It either snaps the gauges to the model or starts one HP and one MP coroutine
 * that tween them. The last shown HP and MP are kept in fields to detect a change and its
 * direction. The On* methods fire Animator triggers and keep the icon material and IsDead in step.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Common;
using Peltevex;
using Peltevex.Scenes.Battle.UI.Damage;
using Peltevex.Scenes.Battle.UI.Situation;

namespace Peltevex.Scenes.Battle.UI.Situation
{
    public class ItemView : MonoBehaviour
    {
        #region // プレハブ
        private const string PlayerPrefabPath = "battle_situation_player_item";
        private const string EnemyPrefabPath = "battle_situation_enemy_item";
        #endregion

        #region // 公開プロパティ
        /// <summary>
        /// Set by the state methods that swap the icon material: true with the death material,
        /// false with the alive one. UnitInfo.Refresh reads it to decide whether a living unit must
        /// first be restored with OnAnyStay.
        /// </summary>
        public bool IsDead { get; private set; }
        #endregion

        [SerializeField]
        private Animator animator_;
        [SerializeField]
        private Transform trsDamageRoot_;
        [SerializeField]
        private RawImage rimgIcon_;
        [SerializeField]
        private Image imgHpGauge_;
        [SerializeField]
        private Image imgMpGauge_;
        [SerializeField]
        private Text textMp_;
        [SerializeField]
        private BadStatus badStatus_;
        [SerializeField]
        private GoodStatus goodStatus_;
        [SerializeField]
        private Image imgHpAscentGauge_;
        [SerializeField]
        private Image imgHpDecreaseGauge_;
        [SerializeField]
        private Image imgMpDecreaseGauge_;
        [SerializeField]
        private Image imgMpUseGauge_;
        [SerializeField]
        private Image imgMpAscentGauge_;
        [SerializeField]
        private Image imgMpPlusGauge_;
        [SerializeField]
        private Image imgMpPlusDecreaseGauge_;
        [SerializeField]
        private Image imgMpPlusUseGauge_;
        [SerializeField]
        private Image imgMpPlusAscentGauge_;
        [SerializeField]
        private CanvasGroup canvasGroup_;
        [SerializeField]
        private Material matDeath_;
        [SerializeField]
        private Material matAlive_;
        [SerializeField]
        private Peltevex.Game.Devil.IllustView ilstView_;
        /// <summary>
        /// Not serialized. Setup creates it under trsDamageRoot_, and it stays null when the unit
        /// has no master entry, in which case ShowDamage does nothing.
        /// </summary>
        private Peltevex.Scenes.Battle.UI.Damage.BaseView normalDmgView_;

        [SerializeField]
        private float hpGaugeAnimationTime_ = 0.4f;
        [SerializeField]
        private float mpGaugeAnimationTime_ = 0.4f;

        /// <summary>
        /// Handles of the running tweens. A new Refresh uses them to stop the previous tween before
        /// starting another, so at most one HP and one MP tween run at a time.
        /// </summary>
        private Coroutine hpAnimationCoroutine_ = null;
        private Coroutine mpAnimationCoroutine_ = null;
        /// <summary>
        /// Last HP and MP this view displayed. Refresh compares them with the model to decide
        /// whether to animate and in which direction, then overwrites them; both start at 0.
        /// </summary>
        private int devilHp_ = 0;
        private int devilMp_ = 0;
        private Color orgGaugeColor = Color.white;

        /// <summary>
        /// Instantiates the player prefab under root through the UI manager and runs Setup before
        /// returning, so the caller gets an active, initialised view. CreateEnemy does the same
        /// with the enemy prefab.
        /// </summary>
        public static ItemView CreatePlayer(ModelDevil devil, Transform root)
        {
            var uiview = Peltevex.Sys.UI.Manager.Create<ItemView>(ResourcePath.createUI(PlayerPrefabPath),root, "battle");
            uiview.Setup(devil);
            return uiview;
        }

        public static ItemView CreateEnemy(ModelDevil devil, Transform root)
        {
            var uiview = Peltevex.Sys.UI.Manager.Create<ItemView>(ResourcePath.createUI(EnemyPrefabPath), root, "battle");
            uiview.Setup(devil);
            return uiview;
        }

        #region // 表示関数
        /// <summary>
        /// Plays the normal entry and restores the alive material; UnitInfo.OnEntry calls
        /// OnDeathEntry instead for a dead unit.
        /// </summary>
        public void OnEntry()
        {
            rimgIcon_.material = matAlive_;
            IsDead = false;
            animator_.SetTrigger("entry");
        }

        public void OnDeathEntry()
        {
            rimgIcon_.material = matDeath_;
            IsDead = true;
            animator_.SetTrigger("death_entry");
        }

        public void OnOut()
        {
            rimgIcon_.material = matAlive_;
            IsDead = false;
            animator_.SetTrigger("out");
        }

        /// <summary>
        /// Animator triggers stay set until a transition consumes them, so the opposite trigger is
        /// cleared first. Otherwise a quick toggle could leave a stale trigger that fires later;
        /// OnInactive mirrors this.
        /// </summary>
        public void OnActive()
        {
            animator_.ResetTrigger("inactive");
            animator_.SetTrigger("active");
        }

        public void OnInactive()
        {
            animator_.ResetTrigger("active");
            animator_.SetTrigger("inactive");
        }

        public void OnDamage()
        {
            animator_.SetTrigger("damage");
        }

        public void OnActiveDamage()
        {
            animator_.SetTrigger("active_damage");
        }

        public void OnDead()
        {
            rimgIcon_.material = matDeath_;
            IsDead = true;
            animator_.SetTrigger("death");
        }

        public void OnDeathOut()
        {
            rimgIcon_.material = matDeath_;
            IsDead = true;
            animator_.SetTrigger("death_out");
        }

        /// <summary>
        /// Returns a view shown as dead to the alive look. UnitInfo.Refresh calls it when the view
        /// says dead but the model says alive.
        /// </summary>
        public void OnAnyStay()
        {
            rimgIcon_.material = matAlive_;
            IsDead = false;
            animator_.SetTrigger("any_stay");
        }
        #endregion

        /// <summary>
        /// With isAnimation, HP is tweened only on a hit that changed HP, while MP is tweened on
        /// any change. isMpCost picks the use overlay over the decrease overlay when MP falls.
        /// Without isAnimation the gauges snap to the model. Either way the stored HP and MP, the
        /// MP text and the status icons are updated, and a hit with positive damage plays a
        /// reaction.
        /// </summary>
        public void Refresh(Model.UnitInfo info, bool isHit, bool isMpCost = false, bool isAnimation = true)
        {
            ModelDevil devil = info.Devil;
            if (isAnimation)
            {
                if (isHit)
                {
                    if (devilHp_ != devil.HP)
                    {
                        if (hpAnimationCoroutine_ != null)
                            StopCoroutine(hpAnimationCoroutine_);
                        // StartCoroutine runs the tween synchronously up to its first yield, so
                        // HPGaugeAnimation picks its direction from the old devilHp_ before the
                        // assignment below overwrites it. The new tween starts from the gauge's
                        // current fill, so stopping a half-finished one loses no progress.
                        hpAnimationCoroutine_ = StartCoroutine(HPGaugeAnimation(devil));
                    }
                }
            }
            else
            {
                // Main gauge and both overlays get the same ratio so no gap shows, then the low-HP
                // colour is applied.
                imgHpGauge_.fillAmount = devil.HPRatio;
                if (imgHpAscentGauge_ != null)
                {
                    imgHpAscentGauge_.fillAmount = devil.HPRatio;
                }
                if (imgHpDecreaseGauge_ != null)
                {
                    imgHpDecreaseGauge_.fillAmount = devil.HPRatio;
                }
                HpGaugeColor(imgHpGauge_.fillAmount);
            }
            // Recorded even when nothing moved, such as an animated refresh that was not a hit.
            // The gauge then keeps its old fill until a later hit tween or non-animated refresh.
            devilHp_ = devil.HP;

            if (isAnimation)
            {
                if (devilMp_ != devil.MP)
                {
                    if (mpAnimationCoroutine_ != null)
                        StopCoroutine(mpAnimationCoroutine_);
                    // MPGaugeAnimation also reads devilMp_ before its first yield, so it sees the
                    // previous value. Because it starts only when the values differ, its MP
                    // difference is never zero.
                    mpAnimationCoroutine_ = StartCoroutine(MPGaugeAnimation(devil, isMpCost));
                }
            }
            else
            {
                if (imgMpUseGauge_ != null)
                    imgMpUseGauge_.enabled = false;
                if (imgMpPlusUseGauge_ != null)
                    imgMpPlusUseGauge_.enabled = false;
                if (imgMpAscentGauge_ != null)
                    imgMpAscentGauge_.enabled = false;
                if (imgMpPlusAscentGauge_ != null)
                    imgMpPlusAscentGauge_.enabled = false;
                if (imgMpDecreaseGauge_ != null)
                    imgMpDecreaseGauge_.enabled = false;
                if (imgMpPlusDecreaseGauge_ != null)
                    imgMpPlusDecreaseGauge_.enabled = false;
                // A ratio above 1 overflows into the plus gauge: 1.3 gives main 1 and plus 0.3;
                // 0.6 gives main 0.6 and plus 0.
                float ratio = Mathf.Min(devil.MPRatio, 1f);
                float plusRatio = Mathf.Max(devil.MPRatio - 1f, 0f);
                if (imgMpGauge_ != null)
                    imgMpGauge_.fillAmount = ratio;
                if (imgMpPlusGauge_ != null)
                    imgMpPlusGauge_.fillAmount = plusRatio;
            }
            devilMp_ = devil.MP;
            if (textMp_ != null)
                textMp_.text = devil.MP.ToString();

            badStatus_.SetStatus(info.BadStatus);
            goodStatus_.SetStatus(info.GoodStatus);

            // Uses the Damage that UnitInfo computed before calling. A dead unit plays the death
            // animation; otherwise the active or plain damage animation plays, depending on
            // UnitInfo.IsActive. Damage of 0 or less plays nothing.
            if (isHit && info.Damage > 0)
            {
                if (devil.IsDead())
                {
                    OnDead();
                }
                else if (info.IsActive)
                {
                    OnActiveDamage();
                }
                else
                {
                    OnDamage();
                }
            }
        }

        public void ShowDamage(int damage)
        {
            if (normalDmgView_ == null)
            {
                return;
            }
            normalDmgView_.Show(damage);
        }

        /// <summary>
        /// Hides through the CanvasGroup rather than deactivating the GameObject. Running gauge
        /// coroutines, which Unity stops on deactivation, therefore keep going, and turning off
        /// blocksRaycasts stops the hidden view from taking input.
        /// </summary>
        public void Show(bool isShow)
        {
            if (isShow)
            {
                canvasGroup_.alpha = 1;
                canvasGroup_.blocksRaycasts = true;
            }
            else
            {
                canvasGroup_.alpha = 0;
                canvasGroup_.blocksRaycasts = false;
            }
        }

        #region // 初期化
        /// <summary>
        /// Runs once after instantiation, before any Refresh. When devil.ID has no master entry it
        /// returns early, leaving the icon, illustration and damage view unset.
        /// </summary>
        private void Setup(ModelDevil devil)
        {
            this.gameObject.SetActive(true);

            orgGaugeColor = imgHpGauge_.color;
            badStatus_.Init();
            goodStatus_.Init();
            var devilMst = Peltevex.Common.Context.FindDevil(devil.ID);
            if (devilMst == null)
            {
                return;
            }

            var path = Peltevex.Common.Static.GetImageFilePath(Peltevex.Common.Static.Icon.DevilMedium, devilMst.img);
            Peltevex.Common.UI.ImageLoader.Request(rimgIcon_, path);
            ilstView_.Setup(devilMst);

            normalDmgView_ = Base<Peltevex.Scenes.Battle.UI.Damage.BaseView>.Create(trsDamageRoot_);
            normalDmgView_.enabled = true;
        }
        #endregion

        /// <summary>
        /// Tweens HP from the gauge's current fill to HPRatio using two layered images, one holding
        /// the target while the other moves. On a rise the main gauge climbs toward the ascent
        /// overlay, which already sits at the target. On a fall the main gauge jumps to the target
        /// and the decrease overlay slides down from the old fill.
        /// </summary>
        private IEnumerator HPGaugeAnimation(ModelDevil devil)
        {
            //増減の有無
            var isAscent = (devilHp_ < devil.HP);

            //初期値
            var from = imgHpGauge_.fillAmount;
            var to = devil.HPRatio;
            Image moveGauge;
            Image waitGauge;
            //移動する側を上に持ってくる
            if (isAscent)
            {
                imgHpAscentGauge_.enabled = true;
                imgHpDecreaseGauge_.enabled = false;
                moveGauge = imgHpGauge_;
                waitGauge = imgHpAscentGauge_;
            }
            else
            {
                imgHpAscentGauge_.enabled = false;
                imgHpDecreaseGauge_.enabled = true;
                moveGauge = imgHpDecreaseGauge_;
                waitGauge = imgHpGauge_;
            }
            moveGauge.fillAmount = from;
            waitGauge.fillAmount = to;

            //HPゲージの移動に応じて状態を更新
            var gaugeStatus = new Action<float>((ratio)=>{
                HpGaugeColor(ratio);
            });

            if (devil.HPMax > 0)
            {
                waitGauge.fillAmount = devil.HPRatio;
            }
            else
            {
                waitGauge.fillAmount = 0;
            }

            // Status icons are re-shown before the tween for a living unit and hidden only after
            // it for a dead one, so they stay visible while a killing blow animates.
            if (!devil.IsDead())
            {
                if (!badStatus_.gameObject.activeSelf) badStatus_.gameObject.SetActive(true);
                if (!goodStatus_.gameObject.activeSelf) goodStatus_.gameObject.SetActive(true);
            }
            gaugeStatus(imgHpGauge_.fillAmount);

            yield return new WaitForSeconds(0);

            //ステータス
            var timer = 0f;
            var animTime = hpGaugeAnimationTime_;

            // The do-while guarantees at least one step, and Min clamps the ratio, so the last
            // step lands exactly on the target. Example: from 0.8 to 0.5 over 0.4 s, after 0.1 s
            // the ratio is 0.25 and the fill is 0.8 - 0.3*0.25 = 0.725. The colour follows this
            // interpolated value.
            do
            {
                timer += Time.deltaTime;
                var ratio = Mathf.Min(timer / animTime, 1);
                var newFillAmount = (to - from) * ratio + from;

                moveGauge.fillAmount = newFillAmount;
                gaugeStatus(newFillAmount);

                yield return null;
            }
            while (timer < animTime);

            if (devil.IsDead())
            {
                if (badStatus_.gameObject.activeSelf) badStatus_.gameObject.SetActive(false);
                if (goodStatus_.gameObject.activeSelf) goodStatus_.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Red strictly below 20%: 0.19 is red, while 0.2 keeps the original colour captured in
        /// Setup.
        /// </summary>
        private void HpGaugeColor(float ratio)
        {
            if (ratio < 0.2f)
            {
                imgHpGauge_.color = Color.red;
            }
            else
            {
                imgHpGauge_.color = orgGaugeColor;
            }
        }

        /// <summary>
        /// Tweens MP with a main gauge plus a plus gauge for any ratio above 1. On a rise both
        /// climb toward the ascent overlays at the target. On a fall both jump to the target and
        /// the use or decrease overlays, chosen by isMPCost, slide down. The time is split between
        /// the two gauges by how much of the MP change lies below and above 10 MP, where the code
        /// treats the main gauge as full.
        /// </summary>
        private IEnumerator MPGaugeAnimation(ModelDevil devil, bool isMPCost)
        {
            // Leaves the gauges at their last fill when any of these images is missing.
            if (imgMpGauge_ == null ||
                imgMpUseGauge_ == null ||
                imgMpAscentGauge_ == null ||
                imgMpDecreaseGauge_ == null)
                yield break;
            //増減の有無
            var isAscent = (devilMp_ < devil.MP);

            //ステータス
            var timer = 0f;
            var animTime = mpGaugeAnimationTime_;
            if (devil.MPMax <= 0)
                yield break;
            // Denominator of the time split below.
            int allMPDiff = Mathf.Abs(devil.MP - devilMp_);
            imgMpUseGauge_.enabled = false;
            imgMpAscentGauge_.enabled = false;
            imgMpDecreaseGauge_.enabled = false;
            imgMpPlusUseGauge_.enabled = false;
            imgMpPlusAscentGauge_.enabled = false;
            imgMpPlusDecreaseGauge_.enabled = false;
            {
                Image waitGauge;
                Image waitPlusGauge;
                Image moveGauge;
                Image movePlusGauge;
                if (isAscent)
                {
                    waitGauge = imgMpAscentGauge_;
                    waitPlusGauge = imgMpPlusAscentGauge_;
                    moveGauge = imgMpGauge_;
                    movePlusGauge = imgMpPlusGauge_;
                    imgMpAscentGauge_.enabled = true;
                    imgMpPlusAscentGauge_.enabled = true;
                }
                else
                {
                    waitGauge = imgMpGauge_;
                    waitPlusGauge = imgMpPlusGauge_;
                    if (isMPCost)
                    {
                        moveGauge = imgMpUseGauge_;
                        movePlusGauge = imgMpPlusUseGauge_;
                    }
                    else
                    {
                        moveGauge = imgMpDecreaseGauge_;
                        movePlusGauge = imgMpPlusDecreaseGauge_;
                    }

                    moveGauge.enabled = true;
                    movePlusGauge.enabled = true;
                }


                // Holding gauges go straight to the new value, split as in Refresh: a ratio of 1.4
                // gives main 1 and plus 0.4.
                if (devil.MPMax > 0)
                {
                    //Plusゲージがない場合は上だけ
                    if (devil.MPRatio > 1)
                    {
                        waitGauge.fillAmount = 1f;
                        if (waitPlusGauge != null)
                            waitPlusGauge.fillAmount = devil.MPRatio - 1f;
                    }
                    else
                    {
                        waitGauge.fillAmount = devil.MPRatio;
                        if (waitPlusGauge != null)
                            waitPlusGauge.fillAmount = 0f;
                    }
                }
                else
                {
                    waitGauge.fillAmount = 0;
                    yield break;
                }

                timer += Time.deltaTime;



                // New value overflows, so the main gauge fills first, then the plus gauge. Example
                // with animTime 0.4 going from 6 to 14 MP: the difference is 8 and gaugeRatio is
                // (10-6)/8 = 0.5, so the main gauge goes from 0.6 to 1 in the first 0.2 s. An old
                // value above 10 clamps gaugeRatio to 0 and skips this phase.
                if (devil.MPRatio > 1)
                {
                    float gaugeRatio = Mathf.Max((10 - devilMp_) / (float)allMPDiff, 0f);
                    float gaugeAnimTime = animTime * gaugeRatio;
                    var from = Mathf.Min(devilMp_, 10) / 10f;
                    var fromPlus = Mathf.Max(devilMp_ / 10f - 1f, 0f);
                    var to = 1f;
                    var toPlus = devil.MPRatio - 1f;
                    moveGauge.fillAmount = from;
                    if (movePlusGauge != null)
                        movePlusGauge.fillAmount = fromPlus;
                    //minゲージ
                    while (gaugeAnimTime > timer)
                    {
                        var ratio = Mathf.Min(timer / gaugeAnimTime, 1);
                        moveGauge.fillAmount = (to - from) * ratio + from;
                        yield return null;
                        timer += Time.deltaTime;
                    }
                    moveGauge.fillAmount = to;
                    //plusゲージ
                    gaugeRatio = 1f - gaugeRatio;
                    gaugeAnimTime = animTime * gaugeRatio;
                    if (movePlusGauge != null)
                    {
                        while (gaugeAnimTime > timer)
                        {
                            var ratio = Mathf.Min(timer / gaugeAnimTime, 1);
                            movePlusGauge.fillAmount = (toPlus - fromPlus) * ratio + fromPlus;
                            yield return null;
                            timer += Time.deltaTime;
                        }
                        movePlusGauge.fillAmount = toPlus;
                    }
                }
                else
                {
                    // New value fits the main gauge, so the plus gauge empties first. Going from
                    // 14 to 6 MP, gaugeRatio is (14-10)/8 = 0.5, so plus falls from 0.4 to 0 in
                    // the first 0.2 s of 0.4, then main goes from 1 to the new ratio. An old value
                    // of 10 or less, including a rise like 4 to 8, skips the plus phase.
                    float gaugeRatio = Mathf.Max((devilMp_ - 10) / (float)allMPDiff, 0f);
                    float gaugeAnimTime = animTime * gaugeRatio;
                    var from = Mathf.Min(devilMp_, 10) / 10f;
                    var fromPlus = Mathf.Max(devilMp_ / 10f - 1f, 0f);
                    var to = devil.MPRatio;
                    var toPlus = 0f;
                    if (movePlusGauge != null)
                        movePlusGauge.fillAmount = fromPlus;
                    //plusゲージ
                    moveGauge.fillAmount = from;
                    if (movePlusGauge != null)
                    {
                        while (gaugeAnimTime > timer)
                        {
                            var ratio = Mathf.Min(timer / gaugeAnimTime, 1);
                            movePlusGauge.fillAmount = (toPlus - fromPlus) * ratio + fromPlus;
                            yield return null;
                            timer += Time.deltaTime;
                        }
                        movePlusGauge.fillAmount = toPlus;
                    }
                    //minゲージ
                    gaugeRatio = 1f - gaugeRatio;
                    gaugeAnimTime = animTime * gaugeRatio;
                    while (gaugeAnimTime > timer)
                    {
                        var ratio = Mathf.Min(timer / gaugeAnimTime, 1);
                        moveGauge.fillAmount = (to - from) * ratio + from;
                        yield return null;
                        timer += Time.deltaTime;
                    }
                    moveGauge.fillAmount = to;
                }
            }
        }

        private void OnDisable()
        {
        }

        #region // MonoBehavior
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
        #endregion
    }
}
