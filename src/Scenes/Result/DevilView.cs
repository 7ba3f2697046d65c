/*
 * Shows one devil's post-battle results: portrait, name, race, HP/MP, six stat bars, level and an
 * animated experience gauge. Create builds the view and runs Setup at once, which fills every
 * label and bar from the DevilInfo. Setup also caches the post-level-up HP and MP. Entry then
 * fires the "entry" animation and moves the state machine into Entry. Once the animator reaches
 * its stay state, the view switches to Stay, where the gauge is advanced every frame from Update.
 * Each level-up the gauge reports plays "lvup", spawns a LevelUpView and swaps in the new HP and
 * MP.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common;
using TALVORA.Text;

namespace Peltevex.Scenes.Result
{
    /// <summary>
    /// バトルが終わった時の結果表示
    /// </summary>
    public class DevilView : MonoBehaviour
    {
        /** デビルの最大値 */
        private const float STATUS_VALUE_MAX = 256.0f;
        /** 6つのパラメタ */
        [Serializable]
        private class Param
        {
            public Text num;
            public Text numPlus;
            public Image bar;
            /// <summary>
            /// barEx shows the part of a stat above 256, as a second lap of the bar. barUp shows
            /// this battle's gain, and barUpEx shows the part of that gain that spills past the end
            /// of the bar.
            /// </summary>
            public Image barEx;
            public Image barUp;
            public Image barUpEx;
        }
        [SerializeField]
        private Animator anim;
        [SerializeField]
        private RawImage img;
        [SerializeField]
        private Image expGauge;
        [SerializeField]
        private Image plusGauge;
        [SerializeField]
        private Text level;     /** レベルのText */
        [SerializeField]
        private Text levelNum;
        [SerializeField]
        private Text plusNum;   /** レベルプラスのText */
        [SerializeField]
        private Text hpNum;     /* ヒットポイント */
        [SerializeField]
        private Text hpPlusNum; /* ヒットポイントプラス */
        [SerializeField]
        private Text mpNum;     /* マジックポイント */
        [SerializeField]
        private Transform lvupRoot;
        [SerializeField]
        private Text nextNum;
        [SerializeField]
        private Text txtRace;
        [SerializeField]
        private Text txtName;

        /** 6つのステータス */
        [SerializeField]
        private Param[] param;
        /** 経験値のgauge処理 */
        private View.GaugeProc expGaugeProc;
        /** ゲージ計算を初めた */
        private bool isGaugeStart;

        // 状態管理
        private Mode mode;
        // レベルアップ
        private LevelUpView levelUpView;
        // レベルアップ後のHP
        private int newHp;
        // レベルアップ後のMP
        private int newMp;
        /** instance */
        public static DevilView Create( View.InitParam.DevilInfo info, Transform parent )
        {
            // Setup runs before the instance is returned, so all labels and gauges already hold
            // their starting values when the caller later invokes Entry.
            var obj = Peltevex.Sys.UI.Manager.Create<DevilView>(
                "Prefabs/Result/result_chara", parent, "result" );
            obj.Setup(info);
            return obj;
        }

        public void Entry()
        {
            // Entry uses mode, which Awake creates, so the object must have been awakened first.
            // Entry_Proc then waits for the animation to settle.
            anim.SetTrigger( "entry" );

            mode.set( State.Entry );
        }

        // ゲージが回り始めているかどうか
        public bool IsGaugeStart()
        {
            return isGaugeStart;
        }

        // ゲージが終了したかどうか
        public bool IsGaugeEnd()
        {
            return expGaugeProc.IsEnd;
        }

        // レベルアップしたかどうか
        public bool IsLevelUpTrigger()
        {
            return expGaugeProc.IsLevelUpTrigger();
        }

        /** スタートアップ */
        protected virtual void Setup( View.InitParam.DevilInfo info )
        {
            // デビルのマスターを取得
            Peltevex.Http.Devil.SCBD mst = Common.Context.FindDevil(info.ID);
            // 画像だけ別途取得
            if (mst != null) {
                // The portrait, the name and the race are all set only when the master lookup
                // finds the devil. Otherwise those elements keep their prefab contents.
                string path = Common.Static.GetImageFilePath(
                    Common.Static.Icon.DevilSmall, mst.img);
                Peltevex.Common.UI.ImageLoader.Request(img, path);
            }

            // HP
            if (hpNum != null) {
                hpNum.text = info.hp_pre.ToString();
            }
            // HP
            if (hpPlusNum != null) {
                hpPlusNum.text = GetPlusText(info.hp_plus);
            }
            // MP
            if (mpNum != null) {
                mpNum.text = info.mp_pre.ToString();
            }

            // レベルアップした時の値を裏で取っておく
            newHp = info.hp_new;
            newMp = info.mp_new;

            // 各ステータスの設定
            for (int i = 0; i < param.Length; ++i)
            {
                // diffValue is the stat before this battle's gain. For example, param_new 260 with
                // param_plus 10 gives 250, so the first-lap bar fills to 250/256 ≈ 0.977.
                float diffValue = info.param_new[i] - info.param_plus[i];
                float fwdValue = ((diffValue <= STATUS_VALUE_MAX) ? diffValue : STATUS_VALUE_MAX);
                float fwd = fwdValue / STATUS_VALUE_MAX;
                fwd = Mathf.Clamp01(fwd);

                param[i].bar.fillAmount   = fwd;
                param[i].num.text         = info.param_new[i].ToString();

                // Only values above 256 spill into barEx. For example, param_new 300 with
                // param_plus 20 gives diff 280, so bar is full and barEx fills to 24/256 ≈ 0.094.
                float exValue = ((diffValue <= STATUS_VALUE_MAX) ? 0.0f : (diffValue - STATUS_VALUE_MAX));
                float exFwd = exValue / STATUS_VALUE_MAX;
                exFwd = Mathf.Clamp01(exFwd);
                if (param[i].barEx != null)
                {
                    param[i].barEx.fillAmount = exFwd;
                }

                float plusValue = (float)info.param_plus[i];
                float plusFwd   = plusValue / STATUS_VALUE_MAX;
                // standFwd is where the gain segment starts: the end of the first-lap bar, or the
                // end of the second-lap bar once the base value exceeds 256.
                float standFwd  = (diffValue < STATUS_VALUE_MAX) ? fwd : exFwd;
                float remaning  = 0.0f;

                // 満タンを越えたらカット
                if (standFwd + plusFwd > 1.0f)
                {
                    // カット化前を表示
                    if (info.param_new[i] < 512.0f)
                    {
                        // Overflow past the end of the bar moves into barUpEx. With standFwd 0.977
                        // and plusFwd 10/256 ≈ 0.039, the sum exceeds 1 by about 0.016, so barUp
                        // shows ≈ 0.023 and barUpEx shows ≈ 0.016.
                        float diff = standFwd + plusFwd - 1.0f;
                        plusFwd    -= diff;
                        remaning    = diff;
                    }
                    else
                    {
                        // From 512 upward, the part of the gain past the end of the bar is simply
                        // cut off, and remaning stays 0.
                        float diff = standFwd + plusFwd - 1.0f;
                        plusFwd    -= diff;
                    }
                }

                // 安全対策
                plusFwd  = Mathf.Clamp01(plusFwd);
                standFwd = Mathf.Clamp01(standFwd);

                // ゲージ設定
                param[i].barUp.fillAmount   = plusFwd;
                param[i].barUpEx.fillAmount = remaning;

                // 座標設定
                SetBarUpCoord(param[i].barUp, standFwd);

                param[i].numPlus.text = GetPlusText(info.param_plus[i]);
            }

            // 経験値とレベルの設定
            int expNow = info.expNow;
            int expNew = info.expNew;
            int rarity = Common.Context.GetDevilMaxLevel(info.rarity);

            // The maximum level comes from the rarity. The gauge starts at expNow, and the labels
            // below show its state before any animation.
            expGaugeProc.Setup(info.level, expNow, expNew, info.expNext, rarity);
            levelNum.text   = expGaugeProc.Level.ToString();
            // The level label color depends on the level and the rarity, and the "level" caption
            // copies that color.
            levelNum.color  = Game.Devil.Model.GetLevelColor( info.level, info.rarity );
            level.color     = levelNum.color;
            plusNum.text    = GetPlusText(expGaugeProc.Plus);
            expGauge.fillAmount  = expGaugeProc.CurrAmount();
            plusGauge.fillAmount = expGaugeProc.UpAmount();
            nextNum.text    = expGaugeProc.Next.ToString();

            // マスター取得
            if (mst != null) {
                txtName.text = mst.name;
                // 種族名の取得
                string raceName = Common.Context.FindDevilRaceName(mst.race);
                if (raceName != null) {
                    txtRace.text = raceName;
                }
            }

        }

        private string GetPlusText(int value)
        {
            // If the text lookup returns null, the label becomes empty rather than null.
            string str =  Manager.GetText("battle_result_plus_txt", value);
            if ( str == null )
            {
                return string.Empty;
            }
            return str;
        }

        private void SetBarUpCoord(Image barUp, float per)
        {
            // The offset is added to localPosition, so it accumulates. It is correct only when
            // applied once per bar, relative to the prefab position.
            var rectTransform = barUp.GetComponent<RectTransform>();
            float width = rectTransform.rect.width;
            var vert = new Vector3(per * width, 0, 0);
            var modified = Vector3.zero;
            var italic = barUp.GetComponent<TALVORA.uGUI.Italic>();
            modified = ModifyVertices(italic, vert);

            barUp.transform.localPosition += modified;
        }

        private Vector3 ModifyVertices(TALVORA.uGUI.Italic italic, Vector3 vert)
        {
            // Without an Italic component, the plain horizontal offset is used as is.
            if (italic == null)
            {
                return vert;
            }
            var adjust = italic.adjust;
            const float ITALIC_ANGLE = 45.0f;

            bool italic_right = italic.italicRight;
            float target_angle = italic.targetAngle;
            float widthScale = italic.widthScale;

            var final_angle = ITALIC_ANGLE;
            if (italic_right)
            {
                final_angle = -ITALIC_ANGLE;
            }

            // ITALIC_ANGLE is a constant 45, so absangle is always 45 and angleRate below is
            // always 0.5.
            float absangle = Mathf.Abs(ITALIC_ANGLE);

            float sin_a = Mathf.Sin(Mathf.Deg2Rad * absangle);
            float cos_a = Mathf.Cos(Mathf.Deg2Rad * absangle);

            float per = target_angle / 90.0f;
            float angle2 = 90.0f - (90.0f - absangle) * per;
            // Because sin 45° equals cos 45°, scale reduces to tan(angle2). A targetAngle of 90
            // gives angle2 45 and scale 1, and a targetAngle of 45 gives angle2 67.5 and scale ≈
            // 2.414.
            float scale = (Mathf.Tan(Mathf.Deg2Rad * angle2) / sin_a * cos_a) * 1.0f;

            var buff = vert;
            buff = new Vector3(buff.x * widthScale, buff.y, buff.z);
            // The offset is rotated by 45°, or by -45° when italicRight is set, and its x is then
            // stretched by scale.
            buff = Quaternion.Euler(new Vector3(0, 0, final_angle)) * buff;
            buff = new Vector3(buff.x * scale, buff.y, buff.z);

            if (adjust != TALVORA.uGUI.Italic.Adjust.None)
            {
                // adjust_angle is half of targetAngle. For example, targetAngle 60 gives 30 for
                // Type1, -30 for Type2, 60 for Type3 and -60 for Type4.
                float angleRate = absangle / 90.0f;
                float adjust_angle = angleRate * target_angle;

                switch (adjust)
                {
                    case TALVORA.uGUI.Italic.Adjust.Type1:
                        break;
                    case TALVORA.uGUI.Italic.Adjust.Type2:
                        adjust_angle *= -1.0f;
                        break;
                    case TALVORA.uGUI.Italic.Adjust.Type3:
                        adjust_angle = 90.0f - adjust_angle;
                        break;
                    case TALVORA.uGUI.Italic.Adjust.Type4:
                        adjust_angle = (90.0f - adjust_angle) * -1.0f;
                        break;
                }

                buff = Quaternion.Euler(new Vector3(0, 0, adjust_angle)) * buff;
            }

            return buff;
        }

        // 状態管理
        enum State
        {
            Wait,
            Entry,
            Stay,
            LevelUp,
        }

        // ////////////////////
        // UnityEvent

        private void Awake()
        {
            // mode is built here because Entry and Update both call it. The view starts in Wait,
            // where it does nothing until Entry is called.
            mode = Mode.create<State>(this);
            mode.set(State.Wait);
        }

        private void Start()
        {
        }

        private void Update()
        {
            mode.proc();
        }

        private void OnDestroy()
        {
        }

        private void Wait_Init()
        {
        }

        private void Wait_Proc()
        {
        }

        private void Entry_Init()
        {
        }

        private void Entry_Proc()
        {
            // The view stays in Entry until animator layer 0 is in the state named
            // result_chara_stay. Only then does the gauge phase begin.
            if ( anim.GetCurrentAnimatorStateInfo( 0 ).IsName( "result_chara_stay" ) )
            {
                mode.set( State.Stay );
            }
        }

        private void Stay_Init()
        {
            // Setting this flag is what IsGaugeStart reports to callers.
            isGaugeStart = true;
        }

        private void Stay_Proc()
        {
            // 経験値ゲージを操作
            expGaugeProc.Proc();
            // The labels and both gauge fills are refreshed every frame so they follow the gauge
            // while it advances.
            levelNum.text        = expGaugeProc.Level.ToString();
            plusNum.text         = GetPlusText(expGaugeProc.Plus);
            expGauge.fillAmount  = expGaugeProc.CurrAmount();
            plusGauge.fillAmount = expGaugeProc.UpAmount();
            nextNum.text         = expGaugeProc.Next.ToString();

            // レベルアップが起きた
            if ( expGaugeProc.IsLevelUp )
            {
                anim.SetTrigger( "lvup" );
                // The flag is cleared right away, so each level-up reported by the gauge plays the
                // trigger and the popup only once.
                expGaugeProc.IsLevelUp = false;

                // レベルアップ表示
                if ( levelUpView != null )
                {
                    // Any earlier popup is destroyed first, so at most one LevelUpView exists
                    // under lvupRoot.
                    UnityEngine.Object.Destroy( levelUpView.gameObject );
                    levelUpView = null;
                }
                levelUpView = LevelUpView.Create( expGaugeProc.Level, lvupRoot );

                // レベルアップしたので表示するHPを変更する
                if ( hpNum != null )
                {
                    // After a level-up, HP and MP switch to the post-level-up values cached in
                    // Setup. hpPlusNum is left unchanged.
                    hpNum.text = newHp.ToString();
                }
                // レベルアップしたので表示するMPを変更する
                if ( mpNum != null )
                {
                    mpNum.text = newMp.ToString();
                }
            }
        }

        private void LevelUp_Init()
        {
        }

        private void LevelUp_Proc()
        {
        }
    }
}
