/*
 * Builds and runs the gacha screen UI. Create instantiates the prefab and runs Setup, which loads
 * the guide character when no tutorial id is set, builds a four-tab bar, selects the model's
 * initial category and restores its saved scroll offset. Each tab change calls UpdateList, which
 * filters the gacha array by category number into a fresh ListData and binds it to one of two
 * recycling scrolls while hiding the other. Row events and dialog results are passed on through
 * the public Action fields, and the shared Model carries scroll position and focus flags between
 * these calls.
 */
using System.Collections;
using System.Collections.Generic;
using TALVORA.Ab;
using TALVORA.uGUI;
using TALVORA.Text;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Http.Gacha;
using Peltevex.Sys.Scene;
using Peltevex.Sys.UI;
using IGT = Peltevex.Http.Tutorial.SCInGameTutorial;
using GACHA = Peltevex.Http.Gacha.SCGacha;
using Peltevex.Common;
using Peltevex.Game.Chara;
using static Peltevex.Game.Facility.Serif;
using Py = Peltevex.Game.Facility.Serif.Data;

namespace Peltevex.Scenes.Gacha
{
    using Data = Peltevex.Game.Facility.Serif.Data;
    public class View : Utility.MVC.View
    {
        const string CHARA_NAME = "arisa";

        /// <summary>
        /// State of the list for the selected category: its filter number, row label key, which
        /// scroll and content root show it and which are hidden, the filtered gachas and the row
        /// template.
        /// </summary>
        class ListData
        {
            /// <summary>
            /// Number compared with each GACHA.category. It stays 0 for a category outside
            /// MakeData's switch, and then only gachas whose category is 0 pass the filter.
            /// </summary>
            public int gameDefCategory_ = 0;
            public Model.Category category_;
            public string labelKey_;
            public ReuseScroll rscr_;
            public Transform trsContentRoot_;
            public ReuseScroll rscrDisable_;
            public Transform trsContentDisableRoot_;
            public List<GACHA> gachas_ = new List<GACHA>();

            /// <summary>
            /// Row template created by ItemView.Instantiate. This ListData owns it and destroys it
            /// when it is replaced.
            /// </summary>
            private GameObject instantiateObject_;
            public GameObject InstantiateObject
            {
                get { return instantiateObject_; }
                set
                {
                    // The previous template is destroyed before the new one is stored, so
                    // reassigning, including to null as OnDestroy does, never leaves the old
                    // object alive.
                    if (instantiateObject_ != null)
                    { Destroy(instantiateObject_); }
                    instantiateObject_ = value;
                }
            }

            /// <summary>
            /// Maps the category to its number and label key, creates the row template, then keeps
            /// only the gachas with that number. For example, Exchange gives 3 and
            /// "gacha_label_exchange", and from categories {1,3,3,2} it keeps the two 3s. The list
            /// is cleared first so that a repeated call does not append duplicates.
            /// </summary>
            public void MakeData(GACHA[] gachas, Model.Category category)
            {
                this.category_ = category;
                gameDefCategory_ = 0;
                labelKey_ = string.Empty;
                switch (this.category_)
                {
                    case Model.Category.Summon:
                        gameDefCategory_ = 1;
                        labelKey_ = "gacha_label_summon";
                        break;
                    case Model.Category.Generate:
                        gameDefCategory_ = 2;
                        labelKey_ = "gacha_label_generate";
                        break;
                    case Model.Category.Exchange:
                        gameDefCategory_ = 3;
                        labelKey_ = "gacha_label_exchange";
                        break;
                    case Model.Category.SkillCard:
                        gameDefCategory_ = 4;
                        labelKey_ = "gacha_label_skillcard";
                        break;
                }
                this.InstantiateObject = ItemView.Instantiate(category_);
                gachas_.Clear();
                for (var idx = 0; idx < gachas.Length; ++idx)
                {
                    if(gachas[idx].category != this.gameDefCategory_) { continue; }
                    gachas_.Add(gachas[idx]);
                }
            }

            // UpdateListから使われるので、publicにした。
            public void SetView(ReuseScroll rscrEnable,Transform trsEnable,ReuseScroll rscrDisable,Transform trsDisable)
            {
                // Records which scroll and root show the list and which pair UpdateList must hide.
                this.rscr_ = rscrEnable;
                this.trsContentRoot_ = trsEnable;
                this.rscrDisable_ = rscrDisable;
                this.trsContentDisableRoot_ = trsDisable;
            }     
        }

        [SerializeField]
        Transform trsCharaRoot;

        [SerializeField]
        Transform trsTab;
        /// <summary>
        /// Content roots of rscr and rscrPrize. GetScrollPos and SetScrollPos choose between them
        /// by category.
        /// </summary>
        [SerializeField]
        Transform trsContentRoot;
        [SerializeField]
        Transform trsContentPrizeRoot;
        
        [SerializeField]
        ReuseScroll rscr;
        [SerializeField]
        ReuseScroll rscrPrize;


        [SerializeField]
        Button btnShop;
        [SerializeField]
        Text txtBalloon;
        [SerializeField]
        Animator anim;
        [SerializeField]
        Animator animBalloon;
        [SerializeField]
        GameObject tutorial_chara_root;

        /// <summary>
        /// Outward events. Each one is raised only when it is non-null, so an unassigned event
        /// silently drops the action.
        /// </summary>
        public System.Action<Model.Category> onChangeTab;
        public System.Action<GACHA,bool> onExec;
        public System.Action<GACHA> onMaterial;
        public System.Action<GACHA> onDetail;
        public System.Action<GACHA> onLock;
        public System.Action<GACHA,bool> onConfirmOk;
        public System.Action onConfirmFinish;
        public System.Action onClickGem;
        
        /// <summary>
        /// Non-null while a message dialog is open. OpenMessageDialog checks it so that only one is
        /// shown at a time.
        /// </summary>
        MessageView messageView;
        ConfirmView confirmView;

        /// <summary>
        /// Replaced by a new instance on every UpdateList.
        /// </summary>
        ListData listData_ = new ListData();

        Tab tab;

        Model model_;

        /// <summary>
        /// Non-null only while the character load is pending. onLoaded clears it, and OnDestroy
        /// detaches the callback if the load has not finished.
        /// </summary>
        LoadProxy proxy;

        /// <summary>
        /// Stays null until the character finishes loading, or for good when Setup skips
        /// SetupChara. PlayBalloon does nothing while it is null.
        /// </summary>
        Game.Chara.View spine;

        public Tab Tab => tab;

        /// <summary>
        /// Instantiates the prefab in UI group "gacha" and runs Setup. With null gachas, Setup
        /// returns at once and the view is left without tabs or a list.
        /// </summary>
        public static View Create(GACHA[] gachas, Model model, IGT igt,bool isBuy)
        {
            var view = Sys.UI.Manager.Create<View>("Prefabs/Gacha/gacha_ui", null,
                    "gacha");
            view.Setup(gachas, model, igt, isBuy);

            return view;
        }

        /// <summary>
        /// Rebuilds the list for model_.initCategory and model_.igt, not for the tab that is
        /// currently selected.
        /// </summary>
        public void RefreshList(GACHA[] gachas)
        {
            UpdateList(gachas, model_.initCategory,model_.igt);
        }

        /// <summary>
        /// リストをRefresh
        /// </summary>
        public void Refresh(GACHA gacha)
        {
            var rscr = listData_.rscr_;
            rscr.Refresh();
        }




        /// <summary>
        /// 生成メッセージダイアログ開く
        /// </summary>
        public void OpenMessageDialog(string title, string msg)
        {
            if (messageView == null)
            {
                messageView = MessageView.Create(title, msg);
                messageView.onClosed = () =>
                {
                    Destroy(messageView.gameObject);
                    messageView = null;
                };
            }
        }

        /// <summary>
        /// 確認ダイアログ開く
        /// </summary>
        public void OpenConfirmDialog(GACHA gacha,string title, string msg, bool multi,int num)
        {
            Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SYS_DLG_OPEN);
            confirmView = ConfirmView.Create(gacha, title, msg, num);
            confirmView.onOk = () =>
            {
                if(this.onConfirmOk != null)
                { 
                    onConfirmOk(gacha,multi); 
                }
            };
            confirmView.onClose = () =>
            {
                if(this.onConfirmFinish != null) 
                {
                    this.onConfirmFinish();
                }
                Destroy(confirmView.gameObject);
                confirmView = null;
            };
        }

        /// <summary>
        /// 確認ダイアログ閉じる
        /// </summary>
        public void CloseConfirmDialog()
        {
            if (this.onConfirmFinish != null)
            {
                this.onConfirmFinish();
            }
            Destroy(confirmView.gameObject);
            confirmView = null;
        }

        /// <summary>
        /// 確認ダイアログ表示中かどうか
        /// </summary>
        public bool IsDispConfirmDialog()
        {
            return confirmView != null;
        }

        /// <summary>
        /// タブ切り替え
        /// </summary>
        public void ChangeTab(Model.Category category)
        {
            tab.SetOn((int)category);
        }

        /// <summary>
        /// 吹き出し表示
        /// </summary>
        public void PlayBalloon(Data data)
        {
            if (spine == null) { return; }
            animBalloon.SetTrigger("entry");
            txtBalloon.text = data.text;
            Sys.Sound.Voice.Player.Stop(0);
            spine.SetVoice(data.voice, CueSheetName);
        }

        /// <summary>
        /// 位置取得
        /// </summary>
        public float GetScrollPos(int category)
        {
             switch(category)
             {
             case (int)Model.Category.Summon:
             case (int)Model.Category.Exchange:
             case (int)Model.Category.SkillCard:
                 if ( trsContentRoot != null ){
                     return trsContentRoot.GetComponent<RectTransform>().anchoredPosition.y;
                 }
                 break;
             case (int)Model.Category.Generate:
                 if ( trsContentPrizeRoot != null ){
                     return trsContentPrizeRoot.GetComponent<RectTransform>().anchoredPosition.y;
                 }
                 break;
             }
             return 0f;
        }

        /// <summary>
        /// 位置設定
        /// </summary>
        public void SetScrollPos(Model.Category category, float pos)
        {
            switch(category)
            {
            case Model.Category.Summon:
            case Model.Category.Exchange:
            case Model.Category.SkillCard:
                if ( trsContentRoot != null ){
                    RectTransform rt = trsContentRoot.GetComponent<RectTransform>();
                    Vector2 pos2 = rt.anchoredPosition;
                    pos2.y = pos;
                    rt.anchoredPosition = pos2;
                }
                break;
            case Model.Category.Generate:
                if ( trsContentPrizeRoot != null ){
                    RectTransform rt = trsContentPrizeRoot.GetComponent<RectTransform>();
                    Vector2 pos2 = rt.anchoredPosition;
                    pos2.y = pos;
                    rt.anchoredPosition = pos2;
                }
                break;
            }
        }

        /// <summary>
        /// Stores the offset of row idx in model_.scrollPos without applying it, using the first
        /// LayoutElement child as the uniform row height. For example, height 200, spacing 10 and
        /// idx 3 give 630. SkillCard leaves scrollPos unchanged.
        /// </summary>
        private void SetScrollIndex( Model.Category category, int idx )
        {
            switch (category)
            {
            case Model.Category.Summon:
            case Model.Category.Exchange:
                if (trsContentRoot != null)
                {
                    VerticalLayoutGroup lg = trsContentRoot.GetComponent<VerticalLayoutGroup>();
                    LayoutElement le = trsContentRoot.GetComponentInChildren<LayoutElement>();
                    model_.scrollPos = (float)( le.preferredHeight + lg.spacing ) * idx;
                }
                break;
            case Model.Category.Generate:
                if (trsContentPrizeRoot != null)
                {
                    VerticalLayoutGroup lg = trsContentPrizeRoot.GetComponent<VerticalLayoutGroup>();
                    LayoutElement le = trsContentPrizeRoot.GetComponentInChildren<LayoutElement>();
                    model_.scrollPos = (float)( le.preferredHeight + lg.spacing ) * idx;
                }
                break;
            }
        }
        public void SetVisibleChara (bool visible) {
            if (tutorial_chara_root != null) {
                tutorial_chara_root.SetActive (visible);
            }
        }

        /// <summary>
        /// コンテンツ初期設定
        /// </summary>
        void Setup(GACHA[] gachas, Model model = null, IGT igt = null,bool isBuy = false) {
            if (gachas == null) return;

            if ( model != null ) { this.model_ = model; }

            if ( igt == null || igt.id == 0 ) { SetupChara(isBuy); }

            Game.PlayerInfo.ResourceView.CreateSingle(Game.PlayerInfo.ResourceType.CP, this.transform, TALVORA.uGUI.Layer.Overlay);

            // Tab
            tab = Tab.Create(Tab.Num.Four, trsTab);
            tab.SetText(0, TALVORA.Text.Manager.GetText("gacha_tab_summon"));
            tab.SetText(1, TALVORA.Text.Manager.GetText("gacha_tab_generate"));
            tab.SetText(2, TALVORA.Text.Manager.GetText("gacha_tab_exchange"));
            tab.SetText(3, TALVORA.Text.Manager.GetText("gacha_tab_skillcard"));
            tab.onChangeTab = (idx) => {
                UpdateList(gachas, (Model.Category)idx,igt);
                if (onChangeTab != null){ 
                    onChangeTab((Model.Category)idx); 
                    model_.scrollPos = 0f;
                    SetScrollPos((Model.Category)idx, model_.scrollPos);
                }
            };
            // While Context.IsLock(7) or IsLock(26) holds, the Exchange (2) or SkillCard (3) tab
            // gets a lock handler that only reports its category through onChangeTab.
            if (Context.IsLock(7)) {
                tab.SetLock(2, () => {
                    if (onChangeTab != null) { 
                        onChangeTab(Model.Category.Exchange); 
                    }
                });
            }
            if (Context.IsLock(26)) {
                tab.SetLock(3, () => {
                    if (onChangeTab != null) { 
                        onChangeTab(Model.Category.SkillCard); 
                    }
                });
            }
            // Tutorial id 109 tags the Exchange tab with "tutorial_tgt_node_0".
            if ( igt != null && igt.id == 109 ) { 
                tab.SetTag(2,  "tutorial_tgt_node_0");
            }
            btnShop.onClick.AddListener(() => {
                if ( onClickGem != null ) {
                    onClickGem(); 
                }
            });

            // The saved scrollPos is applied only when firstFocusId is false; UpdateList sets that
            // flag when it uses a positive focusId. Afterwards the value is zeroed so it is
            // applied once.
            tab.SetOn((int)model_.initCategory);
            if( !model_.firstFocusId ) {
                SetScrollPos(model_.initCategory, model_.scrollPos);
            }
            model_.scrollPos = 0f;


            // アニメーション
            anim.SetTrigger("entry");
        }

        /// <summary>
        /// Reuses or adds a LoadProxy on the character root and loads the CHARA_NAME character.
        /// When the load finishes, it creates the character in its idle state and picks the result
        /// line when isBuy is true, otherwise the entry line. It plays the line after 0.5 seconds
        /// and clears proxy to mark the load as done.
        /// </summary>
        private void SetupChara(bool isBuy)
        {
            proxy = trsCharaRoot.GetComponent<LoadProxy>();
            if (proxy == null)
            {
                proxy = trsCharaRoot.gameObject.AddComponent<LoadProxy>();
            }
            proxy.onLoaded = (obj, _proxy) =>
            {
                spine = Game.Chara.View.Create(obj, trsCharaRoot, "gacha", "idle");
                Py data = null;
                if( isBuy )
                {
                    data = GetGachaResult();
                }
                else
                {
                    data = GetGachaEntry();
                }
                StartCoroutine( PlayBalloon( data, 0.5f ) );
                proxy = null;
            };
            ProxyManager.Load(Game.Chara.View.GetPath(CHARA_NAME), proxy);
        }

        /// <summary>
        /// Categories 2 and 3 (Generate, Exchange) use the prize scroll, and the others use the
        /// main one. The unused scroll is deactivated.
        /// </summary>
        void UpdateList(GACHA[] gachas,Model.Category category, IGT igt)
        {
            listData_ = new ListData();
            listData_.MakeData(gachas, category);
            if (listData_.gameDefCategory_ == 2 || listData_.gameDefCategory_ == 3)
            {
                listData_.SetView(rscrPrize, trsContentPrizeRoot,rscr,trsContentRoot);
            }
            else
            {
                listData_.SetView(rscr,trsContentRoot, rscrPrize,trsContentPrizeRoot);
            }

            
            listData_.rscr_.gameObject.SetActive(true);
            listData_.rscrDisable_.gameObject.SetActive(false);
            System.Action<int, GameObject> onStartUpdateNotice = (idx, go) =>
            {
                // Indices past the filtered list leave the row unbound.
                if (listData_.gachas_.Count <= idx) { return; }
                var view = go.GetComponent<ItemView>();
                view.Setup(listData_.gachas_[idx], listData_.labelKey_);
                // Tutorial id 102 tags only the first row's exec button. Every other index is set
                // back to "Untagged", because the same callback also runs on updates and a row
                // object may be shown for another index.
                if ( igt != null && igt.id == 102 )
                {
                    bool f = (idx == 0);
                    view.ExecButtonObject.tag = ( f ? "tutorial_tgt_node_0" : "Untagged");
                }
                view.onExec = (_gacha,multi) =>
                {
                    if ( this.onExec != null ){
                        this.onExec(_gacha,multi);
                    }
                };
                view.onDetail = (_gacha) => {
                    if ( this.onDetail != null ){
                        this.onDetail(_gacha);
                    }
                };
                view.onLock = (_gacha) => {
                    if ( this.onLock != null ){
                        this.onLock(_gacha);
                    }
                };
            };
            // The list always starts at row 0. A positive focusId is used once: it sets
            // firstFocusId and is reset to 0.
            int scrollIdx = 0;
            if (0 < model_.focusId) {
                model_.firstFocusId = true;
                model_.focusId = 0;
            }


            // The hidden scroll's callbacks are detached so that it stops binding rows from the
            // current list. The active scroll is cleared and rebound before Setup is given the
            // count and template.
            listData_.rscrDisable_.onStartItem = null;
            listData_.rscrDisable_.onUpdateItem = null;
            listData_.rscr_.Clear();
            listData_.rscr_.onStartItem = onStartUpdateNotice;
            listData_.rscr_.onUpdateItem = onStartUpdateNotice;
            listData_.rscr_.Setup(listData_.gachas_.Count, listData_.InstantiateObject, scrollIdx);
        }

        /// <summary>
        /// Delays the balloon by wait seconds, then calls the synchronous overload.
        /// </summary>
        IEnumerator PlayBalloon(Data data, float wait)
        {
            yield return new WaitForSeconds(wait);
            PlayBalloon(data);
        }

        void OnDestroy()
        {
            // Detaching onLoaded stops a load that finishes after destruction from creating the
            // character on this destroyed view.
            if (proxy != null) {
                proxy.onLoaded = null;
                proxy = null;
            }
            // Assigning null destroys the current row template.
            listData_.InstantiateObject = null;
        }
    }
}
