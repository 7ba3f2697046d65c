/*
 * Plays the small or large win-count effect prefab and reports back through onCountUp when its
 * animation raises an event.
 */
using UnityEngine;
using UnityEngine.UI ;
using Peltevex.Sys.UI;
using Peltevex.Common.Animation;

namespace Peltevex.Scenes.Result.Page
{
	/// <summary>
	/// PvPの勝利回数用カウントアップエフェクトのスクリプト
	/// </summary>
	public class PvpDailyCountEffectView : MonoBehaviour
	{
		[SerializeField]
		private Animator anim ;
		[SerializeField]
		private EventReceiver animEvent ;

		public System.Action onCountUp ;

		public static PvpDailyCountEffectView Create( bool size_s , System.Action onCountUp , Transform parent )
		{
			var view = Peltevex.Sys.UI.Manager.Create< PvpDailyCountEffectView >( size_s ? "Prefabs/Result/pvp_count_up_effect_s" : "Prefabs/Result/pvp_count_up_effect_l" , parent , null ) ;
			view.Setup( onCountUp ) ;

			return view ;
		}

		private void Setup( System.Action onCountUp )
		{
			this.onCountUp = onCountUp ;

			// The handler calls the captured parameter, not the field, so later changes to
			// onCountUp do not change what is called. It fires on every event the receiver raises.
			animEvent.onEvent = ( d ) => {

				if ( onCountUp != null ) {

					onCountUp() ;
				}
			} ;
			
			anim.SetTrigger( "entry" ) ;
		}
	}
}
