/*
 * Wraps a dialog View so the device back key can close it. Each constructor registers itself with
 * the back-key handler and builds the view with its own OnClosed as the close callback. It also
 * relays wall clicks to the public onClickWall. When the view reports that it has closed, OnClosed
 * unregisters from the back key and passes the button index to the caller's closed callback.
 */
using UnityEngine;
using System;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.UI.Dialog;
                        
namespace Peltevex.Common.UI.Dialog
{
    public class Control : TALVORA.Scene.IBackKey
    {
        public Action    onClickWall;
        /// <summary>
        /// When true, the back key still runs onBack but leaves the dialog open.
        /// </summary>
        public bool      dontCloseBackKey = false;

        View   view;
        Action onBack;
        Action<int> onClosed;

        /** コンストラクタ */
        public Control(string title, string msg, Action back, Action<int> closed, Size size, params Button[] buttons){
            TALVORA.Scene.BackKey.Mount(this);
            onBack   = back;
            onClosed = closed;
            view     = View.Create(title, msg, OnClosed, size, TALVORA.uGUI.Layer.System, buttons);
            // The lambda reads onClickWall at click time, so callers may assign it after
            // construction.
            view.onClickWall = () => {
                if (this.onClickWall != null) {
                    this.onClickWall();
                }
            };
        }
        
        /** コンストラクタ */
        public Control(string title, string msg, Action back, Action<int> closed, Size size, TALVORA.uGUI.Layer layer, params Button[] buttons){
            TALVORA.Scene.BackKey.Mount(this);
            onBack   = back;
            onClosed = closed;
            view     = View.Create(title, msg, OnClosed, size, layer, buttons);
            view.onClickWall = () => {
                if (this.onClickWall != null) {
                    this.onClickWall();
                }
            };
        }

        /// <summary>
        /// This constructor takes no back action, so onBack stays null and the back key only closes
        /// the dialog; the flags and cues set the open and close sounds of the view.
        /// </summary>
        public Control(string title, string msg, Action<int> closed, Size size, TALVORA.uGUI.Layer layer, bool isOpenSE, SE.Cue openCue, bool isCloseSE, SE.Cue closeCue, params Button[] buttons) {
            TALVORA.Scene.BackKey.Mount(this);
            onClosed = closed;
            view     = View.Create(title, msg, OnClosed, size, layer, isOpenSE, openCue, isCloseSE, closeCue, buttons);
            view.onClickWall = () => {
                if (this.onClickWall != null) {
                    this.onClickWall();
                }
            };
        }

        /** View */
        public View View {
            get { return view; }
        }


        /** 端末のBackキーを押したときの処理 */
        public void OnBackKey(){
            // onBack runs first, whether or not the dialog then closes.
            if(onBack != null){
                onBack();
            }
            
            if(dontCloseBackKey == false){
                view.Close(-1); /* Backキーを押して閉じた場合は常に-1を返す */
            }
        }

        /** ダイアログを閉じる */
        public void Close(int idx = -1)
        {
            // The default -1 matches the index the back key reports; the caller's closed callback
            // receives this index only after the view's close animation ends.
            view.Close(idx);
        }

        /** view取得 */
        public View GetView()
        {
            return view;
        }

        /** closeイベント受信 */
        void OnClosed(int idx){
            // This runs only when the view's close animation has ended, so the back key stays
            // routed to this dialog while that animation plays.
            TALVORA.Scene.BackKey.Unmount(this);

            if(onClosed != null){
                onClosed(idx);
            }
        }
        
    }
}
