/*
 * Keeps one shared control in the static instance, which owns a MegakinView and plays its entry,
 * exit and speech balloon animations as coroutines. Create returns the existing control if there
 * is one, until Remove destroys the view and the control and clears the instance. Entry and Out
 * start the view animation, then poll each frame until the view's finish callback sets a local
 * flag, passing on skip requests and syncing the Spine colour while they wait. The isEntry flag
 * lets Entry play only once until Out runs.
 */
using System.Collections;
using TALVORA.Common;
using UnityEngine;

namespace Peltevex.Game.LoginBonus
{
    /////////////////////////////////////////////////////////////
    /// <summary>
    /// 【メガキン操作】
    /// </summary>
    public class MegakinControl : MonoBehaviour
    {
        /////////////////////////////////////////////////
        // プロパティ
        //----------------------------------------------
        /// <summary>
        /// 【フラグ】
        /// </summary>
        protected virtual bool IsFrame
        {
            get{ return true; }
        }
        /// <summary>
        /// 【メガキンのビュー】
        /// </summary>
        protected MegakinView			view_;
        /// <summary>
        /// 【演出実施済みフラグ】
        /// </summary>
        private bool					isEntry			= false;
        /// <summary>
        /// 【メガキンのインスタンスを取得】
        /// </summary>
        protected static MegakinControl	instance	    = null;

        /// <summary>
        /// 【コールバック】
        /// </summary>
        public System.Action<System.Action> onRequestTouch  = null;

        /////////////////////////////////////////////////
        // パブリックメソッド
        //----------------------------------------------
        public static MegakinControl Create( Transform parent )
        {
            // A later Create call with a different parent still returns the first control, whose
            // view was built under the first parent.
            if( instance != null ){ return instance; }

            GameObject _go = new GameObject("megakin");
            instance = _go.AddComponent<MegakinControl>();
            instance.Setup(parent);
            return instance;
        }

        public static void Remove()
        {
            if( instance != null ){
                if(instance.view_ != null){
                    GameObject.Destroy( instance.view_.gameObject );
                }
                GameObject.Destroy( instance.gameObject );
                // Clearing instance lets the next Create build a fresh control and view.
                instance = null;
            }
        }

        /// <summary>
        /// 【インエフェクトなどを表示】
        /// スキップ後でも動かす為にビューに実行
        /// </summary>
        public IEnumerator Entry( ISkip iSkip )
        {
            // Returns at once when IsFrame is false, as in subclasses that override it, or when
            // Entry already ran with no Out since.
            if( isEntry || !IsFrame ){ yield break; }
            isEntry = true;
            bool _isDone = false;
            // The callback is set before Entry starts the animation, so a finish reported during
            // that call still sets the flag.
            view_.onEntryAnimFinish = ()=>{ _isDone = true; };
            view_.ResetSkip();
            view_.Entry();
            while( !_isDone ){
                // The skip request is checked on every frame, so a skip asked for partway through
                // takes effect on the next frame.
                if( iSkip != null && iSkip.IsShortSkip){ view_.SetSkip(); }
                view_.SyncSpineColor( false, 1.0f );
                yield return null;
            }
            view_.ResetSkip();
            view_.onEntryAnimFinish = null;
            // Entry ends with 1.0 as the second argument, while Out ends with 0.0.
            view_.SyncSpineColor( true, 1.0f );
        }

        /// <summary>
        /// 【アウトエフェクトなどを表示】
        /// </summary>
        public IEnumerator Out( ISkip iSkip )
        {
            if( !IsFrame ){ yield break; }
            // Out does not check isEntry. It only clears it, so the next Entry can play again.
            // When IsFrame is false it returns before clearing.
            isEntry = false;
            bool _isDone = false;
            view_.onOutAnimFinish = ()=>{ _isDone = true; };
            view_.ResetSkip();
            view_.Out();
            while( !_isDone ){
                if( iSkip != null && iSkip.IsShortSkip ){ view_.SetSkip(); }
                view_.SyncSpineColor( false, 1.0f );
                yield return null;
            }
            view_.ResetSkip();
            view_.onOutAnimFinish = null;
            view_.SyncSpineColor( true, 0.0f );
        }

        /// <summary>
        /// 【メガキン吹き出し演出】
        /// </summary>
        public IEnumerator PlayBalloon( string str, string vo, string name, ISkip iSkip = null )
        {
            // A null name is passed to the view as an empty string.
            yield return view_.PlayBalloon( str, vo, name ?? string.Empty, iSkip );
        }

        public void SpineAnim( string anim_name ){
            view_.SpineAnim( anim_name );
        }

        public bool IsSpineLoaded(){
            return view_.IsSpineLoaded();
        }

        /////////////////////////////////////////////////
        // プライベートメソッド
        //----------------------------------------------
        /// <summary>
        /// 【Setup】
        /// </summary>
        /// <param name="parent"></param>
        private void Setup(Transform parent)
        {
            // メガキンビューを生成
            view_ = MegakinView.Create( parent );
            // The view's touch request is forwarded to whatever onRequestTouch holds at that
            // moment, so callers can assign it after Create.
            view_.onRequestTouch = touched => {
                if(onRequestTouch != null){ onRequestTouch(touched); }
            };
            view_.SetupVoice();
        }
    }
}
