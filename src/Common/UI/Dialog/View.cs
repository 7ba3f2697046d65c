/*
 * Builds and runs a modal dialog from a prefab. Create instantiates it on the given layer, and
 * Setup fills in the title and message, wires the wall and animation-event callbacks, places one
 * to three buttons, sizes the background and plays the entry animation. Closing takes two steps:
 * Close stores the chosen index and starts the out animation, and the animation event later hands
 * that index to the closed callback and destroys the object. Button handlers and the owning
 * controller's back key both end in Close, so the callback sees the index stored last before the
 * event fired.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using TALVORA.uGUI;
using Peltevex.Utility;
using Peltevex.Common;
using Peltevex.Common.UI.Dialog;
using Peltevex.Sys;

namespace Peltevex.Common.UI.Dialog
{
    public class View : Peltevex.Utility.MVC.View
    {
        [SerializeField] Text txtTitle;
        [SerializeField] TextWithRawImage txtMsg;
        [SerializeField] Wall wall;

        [SerializeField] Animator anim;
        [SerializeField] Peltevex.Common.Animation.EventReceiver animEvent;
        
        /// <summary>
        /// These are slot transforms for dialogs with one, two or three buttons; Setup picks the
        /// array matching the button count and places button i under slot i.
        /// </summary>
        [SerializeField] Transform[] trsButton1RootArray;
        [SerializeField] Transform[] trsButton2RootArray;
        [SerializeField] Transform[] trsButton3RootArray;

        /// <summary>
        /// These are background heights for Size.S, M and L; sizeTextBase is the message height
        /// that Size.Auto treats as already fitting in the prefab's height.
        /// </summary>
        [SerializeField] float sizeS = 455;
        [SerializeField] float sizeM = 600;
        [SerializeField] float sizeL = 890;
        [SerializeField] float sizeTextBase = 83;

        [SerializeField] Image imgBase;

        [SerializeField] bool enableOpenSE = true;
        [SerializeField] SE.Cue cueOpen = SE.Cue.DialogOpen;
        [SerializeField] bool enableCloseSE = true;
        [SerializeField] SE.Cue cueClose = SE.Cue.DialogClose;

        /// <summary>
        /// Close sets this value and the animation event reads it, carrying the index across the
        /// out animation.
        /// </summary>
        int buttonClickedIndex;

        public Action onClickWall;

        List<ButtonCommon>      btns;
        List<ButtonResource>    res_btns;

        public Transform[]      TrsButton1RootArray { get { return trsButton1RootArray; } }
        public Transform[]      TrsButton2RootArray { get { return trsButton2RootArray; } }
        public Transform[]      TrsButton3RootArray { get { return trsButton3RootArray; } }
        
        /// <summary>
        /// Each call copies the list into a new array; both lists are created only when Setup
        /// placed buttons for a count of one to three.
        /// </summary>
        public ButtonCommon[]   Buttons             { get { return btns.ToArray(); } }
        public ButtonResource[] ResButtons          { get { return res_btns.ToArray(); } }

        public static View Create(string title,  string msg, Action<int> closed, Size size, TALVORA.uGUI.Layer layer, params Button[] buttons){
            // Setup runs inside Create, so the dialog is filled in and its entry animation started
            // before the caller gets the view.
            View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Dialog/dialog", null, null, null, layer, true);
            view.Setup(title, msg, closed, size, buttons);
            return view;
        }

        public static View Create(string title, string msg, Action<int> closed, Size size, TALVORA.uGUI.Layer layer, bool isOpenSE, SE.Cue openCue, bool isCloseSE, SE.Cue closeCue, params Button[] buttons) {
            View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Dialog/dialog", null, null, null, layer, true);
            // This works like the other overload but overrides the serialized sound settings
            // before Setup plays the open cue.
            view.Setup(title, msg, closed, size, isOpenSE, openCue, isCloseSE, closeCue, buttons);
            return view;
        }

        /** メッセージセット */
        public void SetMessage(string msg)
        {
            // A null message leaves the current text as it is.
            if (txtMsg != null && msg != null) {
                TALVORA.uGUI.TextManager.SetTextRaw(txtMsg, msg);
            }
        }

        /** ダイアログを閉じる */
        public virtual void Close(int idx){
            // This only stores the index and fires the out trigger; the closed callback and
            // destruction come later from the animation event wired in Setup.
            this.buttonClickedIndex = idx;
            anim.SetTrigger("out");
            if (enableCloseSE) {
                SE.Play(cueClose);
            }
        }

        /** 共通Setup */
        protected virtual void Setup(string title, string msg, Action<int> closed, Size size, bool isOpenSE, SE.Cue openCue, bool isCloseSE, SE.Cue closeCue, params Button[] buttons) {
            // These fields must be set before the shared Setup runs, because it plays the open
            // sound, and Close later reads the close settings.
            enableOpenSE = isOpenSE;
            cueOpen      = openCue;
            enableCloseSE= isCloseSE;
            cueClose     = closeCue;
            Setup(title, msg, closed, size, buttons);
        }

        /** Setup */
        protected virtual void Setup(string title, string msg, Action<int> closed, Size size, params Button[] buttons){
            if(txtTitle != null){
                txtTitle.text = title;
            }
            SetMessage(msg);

            // The lambda reads onClickWall at click time, so it can be assigned after Create
            // returns.
            wall.onClick = () => {
                if (this.onClickWall != null) {
                    this.onClickWall();
                }
            };

            // アニメーション終了したら、callback呼んでこのGOを破棄する
            animEvent.onEvent = (i)=>{
                
                // The event's integer argument is ignored; the index comes from
                // buttonClickedIndex, and the callback runs before the object is destroyed.
                if(closed != null){
                    closed(this.buttonClickedIndex);
                }
                
                GameObject.Destroy(this.gameObject);
            };



            // ボタンが有ったら作る
            if(buttons != null){
                Transform[] trs = null;
                // Any count other than one to three leaves trs null, so no buttons are created and
                // btns and res_btns stay unset.
                switch(buttons.Length){
                case 1: trs = trsButton1RootArray; break;
                case 2: trs = trsButton2RootArray; break;
                case 3: trs = trsButton3RootArray; break;
                default: break;
                }
                if(trs != null){
                    
                    this.btns     = new List<ButtonCommon>();
                    this.res_btns = new List<ButtonResource>();

                    for(int i=0;i<trs.Length;i++){
                        /*  buttons[idx].onClickが実行された後に
                            呼ばれるのでidxを固定しておく。
                            こうしないとidxが３になったりする */
                        var idx = i; 

                        // Appending to onClick means the delegate handed to the created button
                        // runs the caller's action first and then closes; it closes only for
                        // buttons marked isClose, passing the slot index.
                        buttons[i].onClick += ()=>{
                            if(buttons[idx].isClose){
                                Close(idx);
                            }
                        };
                        // Resource-size buttons are built as small ButtonResource objects from the
                        // label and an empty string; their text is set afterwards through
                        // SetTextValueWithIcon.
                        if(buttons[i].size == ButtonCommon.Size.Resource){
                            ButtonResource.TextColor color;
                            switch (buttons[i].color) {
                            // Colors with no resource mapping fall through to Normal.
                            default: 
                            case ButtonCommon.Color.ResNormal:  color = ButtonResource.TextColor.Normal;  break; 
                            case ButtonCommon.Color.ResGold:    color = ButtonResource.TextColor.Gold;    break; 
                            case ButtonCommon.Color.ResMag:     color = ButtonResource.TextColor.Mag;     break; 
                            case ButtonCommon.Color.ResCP:      color = ButtonResource.TextColor.CP;      break; 
                            case ButtonCommon.Color.ResFame:    color = ButtonResource.TextColor.Fame;    break; 
                            case ButtonCommon.Color.ResPvpPoint:color = ButtonResource.TextColor.PvpPoint;break; 
                            case ButtonCommon.Color.ResMoney:   color = ButtonResource.TextColor.Money;   break; 
                            case ButtonCommon.Color.ResAP:      color = ButtonResource.TextColor.AP;      break; 
                            case ButtonCommon.Color.ResTicket:  color = ButtonResource.TextColor.Ticket;  break; 
                            }
                            var btn = ButtonResource.Create(
                                buttons[i].label,
                                string.Empty,
                                color,
                                buttons[i].onClick,
                                null,
                                trs[i],
                                null,
                                ButtonResource.Size.Small,
                                buttons[i].cue);
                            btn.SetTextValueWithIcon(buttons[i].text);
                            this.res_btns.Add(btn);
                        }else{
                            var btn = ButtonCommon.Create(buttons[i].size, buttons[i].color, buttons[i].text, buttons[i].onClick, trs[i], null, buttons[i].cue);
                            // Only a non-empty tag overwrites the created button's tag.
                            if (!string.IsNullOrEmpty(buttons[i].tag)) {
                                btn.tag = buttons[i].tag;
                            }
                            this.btns.Add(btn);
                        }
                        
                    }
                }
            }


            // ダイアログサイズ設定
            if(imgBase != null && size != Size.None){
                Vector2 v = imgBase.rectTransform.sizeDelta;
                switch(size){
                case Size.S:    v.y = sizeS; break;
                case Size.M:    v.y = sizeM; break;
                case Size.L:    v.y = sizeL; break;
                case Size.Auto: 
                    // For example, a preferredHeight of 183 with a base of 83 gives h = 100, so
                    // the height grows by 100 + 183 * 0.05 = 109.15; a message at or under 83
                    // keeps the prefab height.
                    float h = txtMsg.preferredHeight - sizeTextBase;
                    if(h > 0){
                        v.y += h + (txtMsg.preferredHeight * 0.05f);
                    }
                    break;
                }
                imgBase.rectTransform.sizeDelta = v;
            }
            if (enableOpenSE) {
                SE.Play(cueOpen);
            }
            // The trigger fires last, after the text, buttons and size are set, so the entry
            // animation starts on the finished layout.
            anim.SetTrigger("entry");
        }
    }
}
