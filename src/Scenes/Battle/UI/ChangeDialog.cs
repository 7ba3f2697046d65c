/*
 * Runs the battle party-change confirmation dialog. Setup fills in the title and message, creates
 * the cancel and OK buttons, loads the summoner bust-up, and fills one DevilInfo slot per group
 * member. OK, cancel and the back key all go through Close. Close stores the choice and plays the
 * out animation. The animation event then passes the stored choice to the callback and destroys
 * the dialog. In the GD2 tutorial, the OK root is tagged and the tutorial receives an action that
 * presses OK.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Common;
using TALVORA.Scene;
using Peltevex.Common;
using static Peltevex.Common.SE;
using Peltevex.Common.UI;
using Sys_Sound_SE = Peltevex.Sys.Sound.SE;
using static Peltevex.Scenes.Battle.BattleCommon;
using Text = UnityEngine.UI.Text;
using Http_Devil_SCDevil = Peltevex.Http.Devil.SCDevil;
using TALVORA.Text;
using Tutorial = Peltevex.Scenes.Battle.Tutorial;

namespace Peltevex.Scenes.Battle.UI
{
    public class ChangeDialog : Base<ChangeDialog, Scene, ModelGroup, Action<bool>>, IBackKey
    {
        [Serializable]
        public class DevilInfo
        {
            [SerializeField]
            private Peltevex.Game.Devil.IconSView iconSView_;
            [SerializeField]
            private GameObject goHpRoot_;
            [SerializeField]
            private GameObject goLvRoot_;
            [SerializeField]
            private GameObject goIconRoot_;
            [SerializeField]
            private Image imgHp_;

            /// <summary>
            /// Each slot keeps its own SCDevil instance, filled by copyTo, so setting anlz affects
            /// only the data this slot works with.
            /// </summary>
            private Http_Devil_SCDevil dvlData_ = new Http_Devil_SCDevil();

            public void Setup(Scene scene, ModelDevil devil, Material matDead)
            {
                devil.Data.copyTo(dvlData_);
                dvlData_.anlz = -1;
                iconSView_.Setup(dvlData_, false, false);
                iconSView_.onLongPress = (_dvl) =>
                {
                    EventManager.SafeTrigger(new EventShowDevilSimple() { devil = _dvl });
                };
                // The fill ratio is hp over hpmx. For example, hp 30 with hpmx 200 gives 0.15,
                // which turns the bar red. A slot with hp at or below 0 gets the dead material
                // instead, and its bar colour is not changed.
                imgHp_.fillAmount = (float)dvlData_.hp / (float)dvlData_.hpmx;
                if (dvlData_.hp <= 0)
                {
                    iconSView_.SetMaterial(matDead);
                }
                else if (imgHp_.fillAmount <= 0.2f)
                {
                    imgHp_.color = Color.red;
                }
            }

            /// <summary>
            /// The overload for a slot with no group member. It hides the HP, level and icon roots
            /// and disables long press on the icon.
            /// </summary>
            public void Setup()
            {
                goHpRoot_.SetActive(false);
                goLvRoot_.SetActive(false);
                goIconRoot_.SetActive(false);
                LongPressEvent lp = iconSView_.LongPress;
                if (lp != null) { lp.enabled = false; }
            }
        }

        [SerializeField]
        Animator animator_;
        [SerializeField]
        private Text txtTitle_;
        [SerializeField]
        private TextHyphenation txtMsg_;
        [SerializeField]
        private RawImage rimgSmn_;
        [SerializeField]
        DevilInfo[] devilInfo_;
        [SerializeField]
        private Transform trsBtnCancelRoot_;
        [SerializeField]
        private Transform trsBtnOkRoot_;
        [SerializeField]
        private Material matDead_;
        [SerializeField]
        private LongPressEventWithSE longPressSmn_;
        [SerializeField]
        private Common.Animation.EventReceiver evReceiver_;

        public static string PrefabName()
        {
            return "battle_change_dialog";
        }

        private Button btnOk_;
        private Action<bool> clickFunc_;
        private bool isOk_;

        public void OnEntry()
        {
            // Close reaches the out animation through OnOut. The entry call is public for other
            // code to trigger.
            Sys_Sound_SE.Player.Play(Sound.SE_SYS_CMN.SYS_DLG_OPEN);
            animator_.SetTrigger("entry");
        }

        public void OnOut()
        {
            Sys_Sound_SE.Player.Play(Sound.SE_SYS_CMN.SYS_DLG_CLOSE);
            animator_.SetTrigger("out");
        }

        /////////////////////////////////////////////
        // IBackKeyの実装
        /////////////////////////////////////////////
        public void OnBackKey()
        {
            Close(false);
        }

        public void Close(bool isOk)
        {
            // The choice is stored rather than passed on, because the callback runs only when the
            // out animation's event arrives.
            isOk_ = isOk;
            OnOut();
        }

        /// <summary>
        /// Calling with no argument resets the OK root to "Untagged".
        /// </summary>
        public void SetTutorialTag(string tag = "Untagged")
        {
            trsBtnOkRoot_.tag = tag;
        }

        protected override void Setup(Scene scene, ModelGroup group, Action<bool> clickFunc)
        {
            clickFunc_ = clickFunc;
            txtTitle_.text = TALVORA.Text.Manager.GetText("battle_change_dlg_title");
            txtMsg_.Text = TALVORA.Text.Manager.GetText("battle_change_dlg_msg");
            Common.UI.ButtonCommon.Create(Common.UI.ButtonCommon.Size.Medium, Common.UI.ButtonCommon.Color.Blue, TALVORA.Text.Manager.GetText("battle_dlg_btn_cancel"),
                () =>
                {
                    Close(false);
                }, trsBtnCancelRoot_, null, Cue.DecideNormal);
            var btnOk = Common.UI.ButtonCommon.Create(Common.UI.ButtonCommon.Size.Medium, Common.UI.ButtonCommon.Color.Yellow, TALVORA.Text.Manager.GetText("battle_change_dlg_btn_ok"),
                () =>
                {
                    Close(true);
                }, trsBtnOkRoot_, null, Cue.DecideNormal);
            btnOk_ = btnOk.Btn;

            // If the summoner cannot be found in Common.Context by id, the image and long-press
            // handler are left untouched.
            if (group.Summoner != null)
            {
                var smn = Common.Context.FindSummoner(group.Summoner.SCSummoner.id);
                if (smn != null)
                {
                    ImageLoader.Request(rimgSmn_, Peltevex.Common.Static.GetImageFilePath(Peltevex.Common.Static.Icon.SummonerBustup, smn.img));
                    // Removing old listeners keeps repeated Setup calls from stacking summoner
                    // popups.
                    longPressSmn_.onLongPress.RemoveAllListeners();
                    longPressSmn_.onLongPress.AddListener(() =>
                    {
                        EventManager.SafeTrigger(new EventShowSummonerSimple() { group = group });
                    });
                }
            }

            // Any event id completes the dialog. If Close was never called, isOk_ is still false,
            // so the callback gets a cancel.
            evReceiver_.onEvent = (_id) =>
            {
                if (clickFunc_ != null) clickFunc_(isOk_);
                Destroy(gameObject);
            };

            for (int i = 0; i < devilInfo_.Length; ++i)
            {
                DevilInfo info = devilInfo_[i];
                // Slots past group.Length are shown empty. For example, with a group of two, slots
                // 0 and 1 are filled and the rest cleared.
                if (i < group.Length)
                    info.Setup(scene, group[i], matDead_);
                else
                    info.Setup();
            }

            // チュートリアル: ボタンをフォーカス
            if (Tutorial.GD2.IsChangeDlgPlaying)
            {
                SetTutorialTag("tutorial_tgt_node_2");
                // GD2 is handed an action that clicks OK through the button's onClick and sets the
                // "Pressed" trigger on its animator.
                var df = BattleCommon.Singleton<Peltevex.Scenes.Battle.Tutorial.Manager>.Instance.GetPlayingTutorial() as Tutorial.GD2;
                if (df != null)
                {
                    df.NextChangeDialog(() =>
                    {
                        btnOk_.onClick.Invoke();
                        btnOk_.animator.SetTrigger("Pressed");
                    });
                }
            }
        }

        // Use this for initialization
        void Awake()
        {
            // Registered for the back key from Awake until OnDestroy, during which OnBackKey
            // cancels the dialog.
            BackKey.Mount(this);
        }

        void OnDestroy()
        {
            BackKey.Unmount(this);
        }
    }
}
