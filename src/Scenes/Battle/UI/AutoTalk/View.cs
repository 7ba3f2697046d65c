/*
 * Auto-talk dialog with two setting groups, normal and rare, each offering Auto, Manual and Ignore
 * toggles. Setup fills the texts, turns on each group's initial toggle, adds a back button, wires
 * the animation events and fires the entry animation. Afterwards, a toggle turning on reports its
 * Type through its group to NormalChangeFunc or RareChangeFunc. OnClose only works once the entry
 * animation event has set IsEntryEnd, and it runs one close at a time: play the out animation,
 * wait for its event, then call ClosedFunc.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using Peltevex.Common.UI;
using TALVORA.uGUI;

namespace Peltevex
{
    namespace Scenes.Battle.UI.AutoTalk
    {
        /// <summary>
        /// ビュー.
        /// </summary>
        public class View : Base<View, Model.Type, Model.Type>
        {
            #region Variables
            /// <summary>アニメーター.</summary>
            [SerializeField]
            private Animator animator_;

            /// <summary>アニメーションイベント.</summary>
            [SerializeField]
            private DlgAnimEvent animEvent_;

            /// <summary>タイトルテキスト.</summary>
            [SerializeField]
            private Text txtTitle_;

            /// <summary>インフォメーションテキスト.</summary>
            [SerializeField]
            private Text txtInfo_;

            /// <summary>
            /// One group of three choices plus a title. Each Item holds the toggle, its button
            /// label and its message text.
            /// </summary>
            [Serializable]
            public class Setting
            {
                [Serializable]
                public class Item
                {
                    [SerializeField]
                    private Toggle tgl_;
                    public Toggle Tgl { get { return this.tgl_; } }

                    [SerializeField]
                    private Text txtBtn_;
                    public Text TxtBtn { get { return this.txtBtn_; } }

                    [SerializeField]
                    private Text txtMsg_;
                    public Text TxtMsg { get { return this.txtMsg_; } }
                }

                [SerializeField]
                private Text txtTitle_;

                [SerializeField]
                private Item itemAuto_;

                [SerializeField]
                private Item itemManual_;

                [SerializeField]
                private Item itemIgnore_;

                /// <summary>
                /// Texts are set first, then the initial toggle, and listeners are added last.
                /// Turning on the initial toggle therefore reports no change.
                /// </summary>
                public void Setup(string title, Model.Type initType, System.Action<Model.Type> tglAction)
                {
                    this.txtTitle_.text = title;

                    this.itemAuto_.TxtBtn.text = TALVORA.Text.Manager.GetText("battle_auto_talk_auto_btn");
                    this.itemAuto_.TxtMsg.text = TALVORA.Text.Manager.GetText("battle_auto_talk_auto_msg");
                    this.itemManual_.TxtBtn.text = TALVORA.Text.Manager.GetText("battle_auto_talk_manual_btn");
                    this.itemManual_.TxtMsg.text = TALVORA.Text.Manager.GetText("battle_auto_talk_manual_msg");
                    this.itemIgnore_.TxtBtn.text = TALVORA.Text.Manager.GetText("battle_auto_talk_ignore_btn");
                    this.itemIgnore_.TxtMsg.text = TALVORA.Text.Manager.GetText("battle_auto_talk_ignore_msg");
                    // An initType outside the three values turns on no toggle.
                    switch (initType)
                    {
                        case Model.Type.Manual:
                            this.itemManual_.Tgl.isOn = true;
                            break;
                        case Model.Type.Auto:
                            this.itemAuto_.Tgl.isOn = true;
                            break;
                        case Model.Type.Ignore:
                            this.itemIgnore_.Tgl.isOn = true;
                            break;
                    }
                    this.itemAuto_.Tgl.onValueChanged.AddListener(
                        (isOn_) =>
                        {
                            // Only a change to on is reported; a toggle switched off sends false
                            // and is ignored.
                            if (isOn_ && tglAction != null)
                            {
                                tglAction(Model.Type.Auto);
                            }
                        }
                    );
                    this.itemManual_.Tgl.onValueChanged.AddListener(
                        (isOn_) =>
                        {
                            if (isOn_ && tglAction != null)
                            {
                                tglAction(Model.Type.Manual);
                            }
                        }
                    );
                    this.itemIgnore_.Tgl.onValueChanged.AddListener(
                        (isOn_) =>
                        {
                            if (isOn_ && tglAction != null)
                            {
                                tglAction(Model.Type.Ignore);
                            }
                        }
                    );
                }
            }

			/// <summary>ノーマル設定.</summary>
			[SerializeField]
            private Setting setNormal_;

            /// <summary>レア設定.</summary>
			[SerializeField]
            private Setting setRare_;

            /// <summary>バックボタン.</summary>
            private ButtonBack backButton_;

            /// <summary>クローズ時の関数.</summary>
            public System.Action ClosedFunc { get; set; }

            /// <summary>ノーマル変更時の関数.</summary>
            public Action<Model.Type> NormalChangeFunc { get; set; }

            /// <summary>レア変更時の関数.</summary>
            public Action<Model.Type> RareChangeFunc { get; set; }

			/// <summary>エントリーが終了しているか.</summary>
			public bool IsEntryEnd { get; private set; }
			#endregion

			#region public 定数、列挙値
			/// <summary>プレハブ名取得.</summary>
			public static string PrefabName() { return "auto_talk_dlg"; }

			/// <summary>グループ名取得.</summary>
			public static string GroupName() { return "autoTalk"; }
			#endregion

			#region Public メソッド
			/// <summary>終了.</summary>
			public void OnClose()
            {
                // Ignored until the entry animation has finished.
                if (!this.IsEntryEnd)
                {
                    return;
                }

                // Ignored while a close is running, so repeated presses start at most one DoClose.
                if (this.isOutPlaying_)
                {
                    return;
                }

                this.isOutPlaying_ = true;
                this.StartCoroutine(this.DoClose());
            }
            #endregion

            #region private 変数
            /// <summary>アウト中か.</summary>
            private bool isOutPlaying_ = false;

            /// <summary>アウト終了か.</summary>
            private bool isOutEnd_ = false;
            #endregion

            #region private メソッド
            /// <summary>初期化.</summary>
            protected override void Setup(Model.Type normalInit, Model.Type rareInit)
			{
                this.SetActive(true);

                this.txtTitle_.text = TALVORA.Text.Manager.GetText("battle_auto_talk_title");
                this.txtInfo_.text = TALVORA.Text.Manager.GetText("battle_auto_talk_desc");
                // Each group's callback reads NormalChangeFunc or RareChangeFunc at the moment of
                // the change. Those delegates can therefore be assigned after Setup, as Control
                // does.
                this.setNormal_.Setup(
                    TALVORA.Text.Manager.GetText("battle_auto_talk_n_title"), 
                    normalInit,
                    (type) =>
                    {
                        if (this.NormalChangeFunc != null)
                        {
                            this.NormalChangeFunc(type);
                        }
                    }
                );
                this.setRare_.Setup(
                    TALVORA.Text.Manager.GetText("battle_auto_talk_r_title"),
                    rareInit,
                    (type) =>
                    {
                        if (this.RareChangeFunc != null)
                        {
                            this.RareChangeFunc(type);
                        }
                    }
                );

                // The back button's click goes through OnClose, so it obeys the same entry and
                // close guards as the back key.
                this.backButton_ = ButtonBack.Create(this.transform, null);
                this.backButton_.onClick = this.OnClose;

                // Animation events drive the state: the entry event unlocks OnClose, and the out
                // event ends DoClose's wait.
                this.animEvent_.Entry = () => 
                {
                    this.IsEntryEnd = true;
                };
                this.animEvent_.Out = () => { this.isOutEnd_ = true; };

                this.animator_.SetTrigger("entry");
            }
            
			/// <summary>終了.</summary>
			private IEnumerator DoClose()
            {
                // Cleared before the trigger fires, so an out event from an earlier close cannot
                // end this wait early.
                this.isOutEnd_ = false;
                this.animator_.SetTrigger("out");
                // Waits frame by frame for the out animation event. If that event never arrives,
                // ClosedFunc is never called.
                while (!this.isOutEnd_)
                {
                    yield return null;
                }

                // クローズ処理
                if (this.ClosedFunc != null)
                {
                    this.ClosedFunc();
                }

                // Cleared last so a later close can start; IsEntryEnd stays true.
                this.isOutPlaying_ = false;
            }
            #endregion
            
            #region MonoBehaviour イベント
            void Awake()
            {
            }

            void Start()
            {
            }

            void Update()
            {
            }

            void OnDestroy()
            {
            }
            #endregion
        }
    }
}
