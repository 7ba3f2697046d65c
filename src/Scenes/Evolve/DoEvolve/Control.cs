/*
 * Plays the evolve animation on the 3D view of the scene root shared by Evolve.Control, then moves
 * to the result scene using the outcome stored in the model. Skip and the coroutine both end in
 * StopControl, which detaches the skip callback.
 */
using TALVORA.uGUI;
using System.Collections;
using UnityEngine;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Evolve.DoEvolve
{
	public class Control: MonoBehaviour
	{
		//==================================================
		// public
		//==================================================

        public SCDevil resultDevil;
        public string greeting;

		//==================================================
		// private
		//==================================================
        
        Scene scene_;
        /// <summary>
        /// Public because Scene.ReceiveArgument assigns it before OnStart runs.
        /// </summary>
        public Model model_;
        View view_;
        Scenes.Buildup.View3D view3D_;

		//==================================================
		// unity
		//==================================================

		/// <summary>
		/// 初期化に必要なものを読み込む
		/// </summary>
        public void OnInit()
        {
        }

        public void OnStart()
        {
            if( view_ == null )
            {
                var transS = Evolve.Control.SceneObject;
                // Relies on Evolve.Control.SceneObject having been set by the selection screen.
                view3D_ = transS.GetComponent<Scenes.Buildup.View3D>();

                view_ = View.Create(model_.base_devil.id);
            }
            else
            {
                view_.gameObject.SetActive( true );
                view_.Restart();
            }
        }

        /// <summary>
        /// スキップボタンクリック時の処理
        /// </summary>
        void OnClickSkip()
        {
            // Skips the 3D animation and detaches the callback so skip cannot fire a second time.
            view3D_.SkipEvolve();
            StopControl();
        }

		/// <summary>
		/// コントロールを開始する
		/// </summary>
		public void StartControl()
		{
            view_.onClickSkip = OnClickSkip;
            // Hides the canvas tagged fusion_ui, if one exists, while the animation plays.
            var obj = GameObject.FindWithTag("fusion_ui");
            if (obj!=null)
            {
                var cmp = obj.GetComponent<UnityEngine.Canvas>();
                cmp.enabled = false;
            }
    		StartCoroutine(EvolveProc());
		}

		IEnumerator EvolveProc()
		{
            // Waits for the evolve animation to finish, or to be skipped, before moving on to the
            // result scene.
            yield return view3D_.Evolve(model_.base_devil);
			StopControl();
            scene_.OnNextScene( "Evolve.EvolveResult", new EvolveResult.Argument( model_.base_devil, model_.result_devil, model_.limited_bonus, model_.igt, model_.isReview ) );
		}

		/// <summary>
		/// コントロールを終了する
		/// </summary>
		public void StopControl()
		{
            if( view_ != null )
            {
                view_.onClickSkip = null;
            }
		}

        /// <summary>
        /// 終了処理
        /// </summary>
        public void OnEnd()
        {
            view_.End();
            view_.gameObject.SetActive( false );
           
        }

		void OnDestroy()
		{
            if( view3D_ != null )
            {
                // Lets the 3D view end its evolve state when this control is destroyed.
                view3D_.EvolveEnd();
            }
		}
    }
}
