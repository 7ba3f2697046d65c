/*
 * Shows an error dialog whose buttons depend on the server result code. Every button press and
 * back-key press goes through OnClick, which turns the code and button index into an app action:
 * returning to init, returning to title or opening a web page. The constructor registers with the
 * back key and builds one of four layouts. OnClosed unregisters once the view has closed and
 * forwards the index. For the master-data and version-mismatch codes, the back key and the first
 * button run their action without closing the dialog.
 */
using UnityEngine;
using System;
using TALVORA.uGUI;

namespace Peltevex.Common.UI.DialogError
{
    public class Control : TALVORA.Scene.IBackKey
    {
        public bool dontCloseBackKey = false;

        Peltevex.Common.UI.Dialog.View   view;
        Action onClose;
        Action<int> onClosed;
        /// <summary>
        /// OnBackKey uses this stored code to run the same code-specific action as the buttons.
        /// </summary>
        int resCode;

        /** コンストラクタ */
        public Control(string msg, int resCode = 0, Action close = null, Action<int> closed = null)
        {
            TALVORA.Scene.BackKey.Mount(this);
            this.resCode = resCode;
            onClose  = close;
            onClosed = closed;

            var str = msg;
            // For a master-data mismatch, button 0 opens the official page and leaves the dialog
            // open, and button 1 returns to init through OnClick and then runs the close callback.
            if ( resCode == (int)ResultCode.APP_MASTER_DATA_DIFFERENCE ) {
                var btn1 = new Peltevex.Common.UI.Dialog.Button();
                btn1.color   = ButtonCommon.Color.Yellow;
                btn1.size    = ButtonCommon.Size.Medium;
                btn1.text    = TALVORA.Text.Manager.GetText("common_official_site");
                btn1.isClose = false;
                btn1.onClick = () => {
                    this.OnClick(resCode, 0);
                };

                var btn2 = new Peltevex.Common.UI.Dialog.Button();
                btn2.color = ButtonCommon.Color.Blue;
                btn2.size = ButtonCommon.Size.Medium;
                btn2.text = TALVORA.Text.Manager.GetText("common_restart");
                btn2.onClick = () => {
                    this.OnClick(resCode, 1);
                    if (close != null) {
                        close();
                    }
                };

                this.dontCloseBackKey = true;
                // Only this branch converts the message through GetLanguageMessage; the other
                // branches show msg as it was passed.
                str = Static.GetLanguageMessage(str);
                view = Peltevex.Common.UI.Dialog.View.Create(null, str, OnClosed, Peltevex.Common.UI.Dialog.Size.L, TALVORA.uGUI.Layer.System, btn1, btn2);
            } else if ( resCode == (int)ResultCode.APP_VERSION_MISMATCH ) {
                // For a version mismatch there is a single store button that keeps the dialog
                // open; through OnClick it returns to init and opens the store URL.
                var btn1 = new Peltevex.Common.UI.Dialog.Button();
                btn1.color = ButtonCommon.Color.Yellow;
                btn1.size = ButtonCommon.Size.Medium;
                btn1.text = TALVORA.Text.Manager.GetText("common_store");
                btn1.isClose = false;
                btn1.onClick = () => {
                    this.OnClick(resCode, 0);
                };
                this.dontCloseBackKey = true;
                view = Peltevex.Common.UI.Dialog.View.Create(null, str, OnClosed, Peltevex.Common.UI.Dialog.Size.Auto, TALVORA.uGUI.Layer.System, btn1);
            } else if( resCode == (int)Peltevex.ResultCode.SERVER_MAINTENANCE_NOW ) {
                // For maintenance, retry and quit report indexes 0 and 1 to OnClick; OnClick has
                // no branch for this code, so their effect depends only on its final resCode <= -1
                // check.
                var btn1 = new Peltevex.Common.UI.Dialog.Button();
                btn1.color   = ButtonCommon.Color.Blue;
                btn1.size    = ButtonCommon.Size.Medium;
                btn1.text    = TALVORA.Text.Manager.GetText("common_retry");
                btn1.onClick = () => {
                    OnClick(resCode, 0);
                };
                var btn2 = new Peltevex.Common.UI.Dialog.Button();
                btn2.color   = ButtonCommon.Color.Yellow;
                btn2.size    = ButtonCommon.Size.Medium;
                btn2.text    = TALVORA.Text.Manager.GetText("common_quit");
                btn2.onClick = () => {
                    OnClick(resCode, 1);
                };
                view = Peltevex.Common.UI.Dialog.View.Create(null, str, OnClosed, Peltevex.Common.UI.Dialog.Size.Auto, TALVORA.uGUI.Layer.System, btn1, btn2);
            } else {
                // Any other code gets the standard close button with the error open sound;
                // clicking it runs OnClick with index 0 and then the close callback.
                var btn = Peltevex.Common.UI.Dialog.Button.Close;
                btn.onClick = () => {
                    OnClick(resCode, 0);
                    if (close != null) {
                        close();
                    }
                };

                view = Peltevex.Common.UI.Dialog.View.Create(null, str, OnClosed, Peltevex.Common.UI.Dialog.Size.Auto, TALVORA.uGUI.Layer.System, true, SE.Cue.DialogErrorOpen, true, SE.Cue.DialogClose, btn);
            }
        }

        /** View */
        public Peltevex.Common.UI.Dialog.View View {
            get { return view; }
        }


        /** 端末のBackキーを押したときの処理 */
        public void OnBackKey(){
            // The order is: the close callback, then OnClick with index -1, then closing the view
            // unless dontCloseBackKey is set.
            if(onClose != null){
                onClose();
            }
            // With index -1 the master-data branch takes its else arm, so the back key on that
            // dialog opens the official page just as button 0 does; for a version mismatch it
            // returns to init and opens the store.
            this.OnClick(this.resCode, -1);
            if(dontCloseBackKey == false){
                view.Close(-1); /* Backキーを押して閉じた場合は常に-1を返す */
            }
        }

        /// <summary>
        /// The action is chosen by code first and by button index second; the master-data case
        /// returns early, so the later checks never see it.
        /// </summary>
        void OnClick(int resCode, int idx) {
            if (resCode == (int)ResultCode.APP_MASTER_DATA_DIFFERENCE ) {
                if (idx == 1) {
                    Static.ReturnInit();
                } else {
                    // The page is picked by service id; unlisted ids get the same page as
                    // Development and Japanese distribution.
                    switch (Static.CurrentServiceId) {
                        case Static.CoordinationServiceId.Development:          Application.OpenURL("http://official.example/webview/");        break;
                        case Static.CoordinationServiceId.DistributionJa:       Application.OpenURL("http://official.example/webview/");        break;
                        case Static.CoordinationServiceId.DistributionZh_hant:  Application.OpenURL("http://official.example/zh/sp/");          break;
                        case Static.CoordinationServiceId.DistributionEn:       Application.OpenURL("http://official-global.example/en/sp/");   break;
                        default:                                                Application.OpenURL("http://official.example/webview/");        break;
                    }
                }
                return;
            }
            // These checks ignore idx, so every button and the back key of such a dialog take the
            // same action.
            if ( resCode == (int)ResultCode.EXT_LOGIN_SERVER_OTHER_PLAY ) {
                Static.ReturnInit();
            } else if (resCode == (int)ResultCode.APP_VERSION_MISMATCH ) {
                Static.ReturnInit();
                Application.OpenURL(Static.StoreURL);
            } else if ( resCode <= -1 && Context.isLogin ) {
                Static.ReturnTitle();
            }
        }

        /** closeイベント受信 */
        void OnClosed(int idx){
            // This runs after the view's close animation, so the back key stays registered to this
            // dialog until then.
            TALVORA.Scene.BackKey.Unmount(this);
            if(onClosed != null){
                onClosed(idx);
            }
        }
        
    }
}
