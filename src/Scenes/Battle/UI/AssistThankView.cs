/*
 * Shows a thank button for a received assist and sends the thank request when it is pressed.
 * initialize replaces any existing button under root and wires up the click. On click the assist
 * is marked as thanked, and a separate thank_conn object, placed beside the view, sends the
 * request from its Start. On success the view raises EventThankViewResult, opens the fame result
 * popup and destroys itself; on failure it only destroys itself. The connection object destroys
 * itself after the response in both cases.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Peltevex.Sys;

namespace Peltevex.Scenes.Battle.UI
{
    public class AssistThankView : MonoBehaviour
    {
        public const string PrefabThankName = "battle_assist_thank_button";
        /// <summary>
        /// This is the name of the connection object; existAssistThankConnection looks for a child
        /// with this name.
        /// </summary>
        public const string ThankConnectionName = "thank_conn";

        public Button btnThank_;
        public Text txtMessage_;
        public Animator animatorRoot_;
        private Http.Battle.SCAssist assist_;
        private GameObject connection_;

        public static void initialize(Transform root, Http.Battle.SCAssist assist)
        {
            string path = ResourcePath.createUI(PrefabThankName);

            // 生成できない時があったので先に消す
            Transform child = root.Find(PrefabThankName);
            if (null != child)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }

            AssistThankView view = Peltevex.Sys.UI.Manager.Create<AssistThankView>(
                path, root, "assist", PrefabThankName,
                TALVORA.uGUI.Layer.UI, false);
            view.initialize(assist);
        }

        /// <summary>
        /// Removes the button if it is present; a pending connection object sits beside the button,
        /// not under it, so it keeps running.
        /// </summary>
        public static void terminate(Transform root)
        {
            Transform child = root.Find(PrefabThankName);
            if (null == child) return;

            UnityEngine.Object.Destroy(child.gameObject);
        }

        private void initialize(Http.Battle.SCAssist assist)
        {
            assist_ = assist;
            txtMessage_.text = TALVORA.Text.Manager.GetText("battle_support_thank");
            
            // The listener is added once per view and removed on the first click, so repeated taps
            // start no second request.
            btnThank_.onClick.AddListener(this.onClickThank);
            animatorRoot_.SetTrigger("entry");
        }

        private IEnumerator showFame(int fame)
        {
            animatorRoot_.SetTrigger("out");
            yield return new WaitForSeconds(0.25f);
            UnityEngine.Object.Destroy(gameObject);
        }

        private void onClickThank()
        {
            // Without an assist there is nothing to thank, so the view just removes itself.
            if (assist_ == null)
            {
                UnityEngine.Object.Destroy(gameObject);
                return;
            }
            // The assist is marked as thanked before the request is sent, so the flag stays set
            // even if the request fails.
            assist_.thank_ = 1;

            // この画面が消えても通信を走らせる為に、通信用のGameObjectを生成
            // このGameObjectが生存している間、battle_assist_thank_buttonを再度呼び出し直せないようになっている
            if (null != connection_) return;

            btnThank_.onClick.RemoveAllListeners();
            // The connection object is parented to the view's parent rather than to the view, so
            // destroying the view, for example through terminate, does not destroy it.
            connection_ = new GameObject(ThankConnectionName);
            connection_.transform.SetParent(gameObject.transform.parent);
            
            AssistThankConnection conn = connection_.AddComponent<AssistThankConnection>();
            conn.parent_ = this;
        }

        /// <summary>
        /// Runs on success: it raises the result event, opens ResultView with the returned fame
        /// under the same parent, and then destroys the button.
        /// </summary>
        private void onFinishAssistThankRequest(int fame)
        {
            EventManager.SafeTrigger(new EventThankViewResult());

            UI.Assist.ResultView.initialize(transform.parent, fame);
            UnityEngine.Object.Destroy(gameObject);
        }

        private void onError()
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        /// <summary>
        /// Transform.Find with a plain name searches only direct children, so this is true only
        /// while thank_conn is a direct child of root.
        /// </summary>
        public static bool existAssistThankConnection(Transform root)
        {
            Transform child = root.Find(ThankConnectionName);
            return null != child;
        }
        
        // イベント前提処理やヘルプ表示を通さずに直接通信を呼ぶ為に用意したクラス
        private class AssistThankConnection : MonoBehaviour
        {
            /// <summary>
            /// Once the view is destroyed, Unity's overloaded equality makes parent_ compare equal
            /// to null, which is why finished checks it before each callback.
            /// </summary>
            public AssistThankView parent_;
            
            /// <summary>
            /// Start sends the request once, reading the assist's uniq and the sender's usr_id
            /// through parent_ at that moment.
            /// </summary>
            private void Start()
            {
                Game.Connect.Request(
                    Http.Battle.BattleAssistThankRequest.Create((long)parent_.assist_.uniq, parent_.assist_.user.usr_id),
                    finished, true, false, false);
            }

            private void finished(TALVORA.Http.Response response, int rescode, string error_message)
            {
                // A response that is not a BattleAssistThankResponse, including a null one, is
                // handled as an error.
                Http.Battle.BattleAssistThankResponse res = response as Http.Battle.BattleAssistThankResponse;
                if (null != res)
                {
                    if (parent_ != null)
                    {
                        parent_.onFinishAssistThankRequest(res.fame);
                    }
                }
                else
                {
                    if (parent_ != null)
                    {
                        parent_.onError();
                    }
                }
                // The connection object removes itself after handling either outcome, after which
                // existAssistThankConnection no longer finds it.
                UnityEngine.Object.Destroy(gameObject);
            }
        }
    }
}
