/*
 * Connects the naming view to the scene. OnStart creates the view with the random names, plus a
 * back button in the view's back slot, once. StartControl makes Next open a confirmation dialog
 * whose confirm sends the user-creation request through the scene, and makes back presses close
 * the dialog or undo the gender choice. StopControl detaches both callbacks and stops pending
 * character loads.
 */
using Common = Peltevex.Common;
using UnityEngine;
using TALVORA.Text;

namespace Peltevex.Scenes.Naming {
    /// <summary>
    /// 命名シーンのコントロールクラス
    /// </summary>
    public class Control : MonoBehaviour {
        /// <summary>
        /// 遷移先のシーン
        /// </summary>
        public enum NextScene { Unknown=-1, Battle, Opening, Name, Login }

        /// <summary>
        /// シーン
        /// </summary>
        private Scene scene_ = null;

        /// <summary>
        /// 命名モデル
        /// </summary>
        private Model model_ = null;

        /// <summary>
        /// 命名ビュー
        /// </summary>
        private View view_ = null;

        /// <summary>
        /// 戻るボタン
        /// </summary>
        private Common.UI.ButtonBack btnBack_ = null;

        /// <summary>
        /// ダイアログビュー
        /// </summary>
        private CheckDialogView dialog_ = null;

        /// <summary>
        /// 初期化時の処理
        /// </summary>
        public void OnInit() {
        }

        /// <summary>
        /// 開始時の処理
        /// </summary>
        public void OnStart() {
            if (view_ == null)
            {
                // The model's rand_names may be null; the random button then does nothing.
                view_ = View.Create(model_.rand_names);
                btnBack_ = Common.UI.ButtonBack.Create(view_.trs_back);
            }
        }

        /// <summary>
        /// コントロール開始の処理
        /// </summary>
        public void StartControl() {
            view_.onNext = (string name, bool is_male) => {
                // Each Next press creates a new dialog and replaces dialog_.
                dialog_ = CheckDialogView.Create(name, is_male);

                dialog_.onAgree = (string _name, bool _is_male) => {
                    // The failure action OnBack closes the dialog, so the player can try again.
                    scene_.ConnectUserCreate(_name, _is_male,()=>{
                        OnBack();
                    });
                };
                dialog_.onSkip = (string _name, bool _is_male) => {
                    // Same request with is_skip set, which ends right after a successful creation.
                    scene_.ConnectUserCreate(_name, _is_male,()=>{
                        OnBack();
                    },true);
                };
            };

            btnBack_.onClick = () => {
                OnBack();
            };
        }

        /// <summary>
        /// コントロール終了の処理
        /// </summary>
        public void StopControl() {
            view_.onNext = null;
            btnBack_.onClick = null;
            // Detaches both cards' load callbacks, so no character is built after control stops.
            view_.End();
        }

        /// <summary>
        /// 終了時の処理
        /// </summary>
        public void OnEnd() {
        }

        /// <summary>
        /// 戻る
        /// </summary>
        public void OnBack()
        {
            // A dialog takes priority; only without one does back reach the view.
            if(dialog_ != null)
            {
                // dialog_ is not cleared; once the object is destroyed, Unity's equality treats it
                // as null, so a later back press falls through to view_.Back.
                Destroy(dialog_.gameObject);
            }
            else if(view_ != null)
            {
                // The view ignores this unless a gender has been chosen.
                view_.Back();
            }        
        }    
    }
}
