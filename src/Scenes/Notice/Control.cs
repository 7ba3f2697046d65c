/*
 * Opens the notice web page. OnStart picks the tab and URL from the model once and creates the
 * view with the notice base URL plus that path. StartControl makes close go back, makes tab
 * switches reload the web view with the tab's fixed path, and turns messages with scheme
 * "scene-trans" into a transition request. StopControl clears the three callbacks.
 */
using UnityEngine;

using Peltevex.Http.Game;

namespace Peltevex.Scenes.Notice {
    /// <summary>
    /// ニュースシーンのコントロールクラス
    /// </summary>
    public class Control : MonoBehaviour{
        /// <summary>
        /// 遷移先のシーン
        /// </summary>
        public enum NextScene { Unknown = -1, Menu, GameStart, WebView }

        /// <summary>
        /// シーン
        /// </summary>
        private Scene scene_ = null;

        /// <summary>
        /// ニュースのモデル
        /// </summary>
        private Model model_ = null;

        /// <summary>
        /// ニュースのビュー
        /// </summary>
        private View view = null;

        /// <summary>
        /// 初期化時の処理
        /// </summary>
        public void OnInit() {
        }

        /// <summary>
        /// 開始時の処理
        /// </summary>
        public void OnStart() {
            if( view == null ) {
                View.Tab tab = View.Tab.All;
                string url = "all/";

                // An empty url defaults to "all/".
                if( string.IsNullOrEmpty( model_.url ) ) {
					model_.url = url;
				}
                // tab holds a path prefix set by Model.Initialize; null or unknown values fall to
                // All. Example: Initialize("event/12") gives tab "event/", so the Event tab opens
                // NoticeURL + "event/12".
                switch( model_.tab ) {
                    case Model.ALL_URL:
                    default:
                        tab = View.Tab.All;
                        // Every case opens the model's url; only the selected tab differs.
                        url = model_.url;
                        break;
                    case Model.EVENT_URL:
                        tab = View.Tab.Event;
                        url = model_.url;
                        break;
                    case Model.OPERATION_URL:
                        tab = View.Tab.Operation;
                        url = model_.url;
                        break;
                }
                view = View.Create( tab,Common.Static.NoticeURL+url);
            }
        }

        /// <summary>
        /// コントロール開始の処理
        /// </summary>
        public void StartControl() {
            view.onClose = () => { scene_.OnBackScene(); };
            view.onChangeTab = ( View.Tab tab ) => {
                switch( tab ) {
                    case View.Tab.All:
                        // Tab switches ignore the model's url and open the tab's fixed path.
                        view.PlayWebView( Common.Static.NoticeURL + Model.ALL_URL );
                        break;
                    case View.Tab.Event:
                        view.PlayWebView( Common.Static.NoticeURL + Model.EVENT_URL );
                        break;
                    case View.Tab.Operation:
                        view.PlayWebView( Common.Static.NoticeURL + Model.OPERATION_URL );
                        break;
                }
            };
            view.onReceiveMessage = (UniWebViewMessage msg) => {
                if( msg.scheme == "scene-trans") {
                    SCTransition data = new SCTransition();
                    // Only the path "Gacha" sets an id; other paths keep the id a new SCTransition
                    // starts with.
                    switch( msg.path ) {
                    case "Gacha":
                        data.id = 80;
                            break;
                    }
                    // Change is called for every scene-trans message, but the scene goes back only
                    // when the id is nonzero.
                    Game.Transition.Change(data);
                    if( data.id != 0 ) {
                        scene_.OnBackScene();
                    }
                }
            };
        }

        /// <summary>
        /// コントロール終了の処理
        /// </summary>
        public void StopControl() {
            view.onClose = null;
            view.onChangeTab = null;
            view.onReceiveMessage = null;
        }

        /// <summary>
        /// 終了時の処理
        /// </summary>
        public void OnEnd() {
        }
    }
}
