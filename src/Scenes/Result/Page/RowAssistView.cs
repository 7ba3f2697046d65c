/*
 * Shows one assisting player in the result list: summoner bust-up and name, the level and icon of
 * each party devil, the helper devil icon and a friend-offer button. Setup fills everything from
 * an SCResultUser. Clicks on the helper icon and on the friend button go out through the public
 * actions, carrying the whole assist record or the stored UserID. SetFriendEnable switches between
 * the friend icon and the offer state, both at setup and later when an offer succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Text;
using TALVORA.uGUI;
using Peltevex.Common.UI;
using Peltevex.Http;
using Peltevex.Http.Result;
using Peltevex.Http.Summoner;
using Peltevex.Http.Devil;
using Peltevex.Sys.UI;
using Peltevex.Scenes.Dialog;
using Peltevex.Game;
using Peltevex.Game.Devil;



namespace Peltevex.Scenes.Result.Page
{
    public class RowAssistView : MonoBehaviour , IAnim
    {
        public System.Action<int> onClickFriendOffer;
        public System.Action< SCResultUser > onClickDevil ;
        public System.Action< SCResultUser > onLongPressDevil ;

        [System.Serializable]
        public class DevilUI
        {
            public Transform        trsRoot ;
            public RawImage         iconImg ;
            public Text             txtLevelValue ;
        }

        /// <summary>
        /// Fixed UI slots for party devils. An assist must not have more devils than there are
        /// slots, since Setup indexes this array by the assist's devil index.
        /// </summary>
        [SerializeField] private DevilUI[]          devils ;
        [SerializeField] private Transform          assistDevil ;
		[SerializeField] private Button 			btnFriendOffer;
		[SerializeField] private RawImage			smnIcon;
		[SerializeField] private Animator 			anim ;
		[SerializeField] private Text 				summonerName;
		[SerializeField] private Transform			trsFriendIcon;
		[SerializeField] private Transform			trsFriendOfferText1;
		[SerializeField] private Transform			trsFriendOfferText2;
		public int UserID { get ; private set ; }

        private IconSView                           assistDevilView ;

        /// <summary>
        /// With isAnim false, the entry animation waits for a later Entry call, as PageNormalView
        /// arranges.
        /// </summary>
        public static RowAssistView Create( SCResultUser assist , Transform parent , string group , bool isAnim = true )
        {
            var view = Peltevex.Sys.UI.Manager.Create< RowAssistView >( "Prefabs/Result/result_assist" , parent , group ) ;
            view.Setup( assist , isAnim ) ;
            
            return view ;
        }
        
        public void Entry()
        {
            anim.SetTrigger ("entry");
			if( assistDevilView != null ){
				assistDevilView.OnEntry();
			}
        }

         public void Out()
        {
            anim.SetTrigger ("out");
        }
		
		/// <summary>
		/// A friend sees the friend icon, both offer texts hidden and the offer button disabled; a
		/// non-friend sees the reverse.
		/// </summary>
		public void SetFriendEnable( bool isFriend ){
			trsFriendIcon.gameObject.SetActive( isFriend );
			trsFriendOfferText1.gameObject.SetActive( !isFriend );
			trsFriendOfferText2.gameObject.SetActive( !isFriend );
			btnFriendOffer.interactable = !isFriend;
		}
        
        private void Setup( SCResultUser assist , bool isAnim )
        {
			var user = assist.user;
            var smn = Peltevex.Common.Context.FindSummoner( user.smn_id ) ;
			// The name is set only when the summoner is found; otherwise the prefab's text stays.
			if ( smn != null ) {
				ImageLoader.Request( smnIcon , Peltevex.Common.Static.GetImageFilePath( Peltevex.Common.Static.Icon.SummonerBustup , smn.img ) , null );
                
				summonerName.text = user.name ;
                

            }
            // Slot i shows the i-th devil and its level; its icon loads only when the devil is
            // found in Context.
            for ( int i = 0; i < assist.devils.Length; i++ ) {
                var devil = devils[i] ;
                var devilRL = assist.devils[i] ;

                devil.trsRoot.gameObject.SetActive( true ) ;
                
                devil.txtLevelValue.text = devilRL.lv.ToString() ;
                
                var bdDevil = Peltevex.Common.Context.FindDevil( devilRL.id ) ;
                if ( bdDevil != null ) {
                    ImageLoader.Request( devil.iconImg , Peltevex.Common.Static.GetImageFilePath( Peltevex.Common.Static.Icon.DevilSmall , bdDevil.img ) , null ) ;
                }
            }
            // The remaining slots are hidden.
            for ( int i = assist.devils.Length; i < devils.Length; i++ ) {
                var devil = devils[i] ;
                
                devil.trsRoot.gameObject.SetActive( false ) ;
            }

            assistDevilView = null ;
			if( assist.helper != null ){
				assistDevilView = Peltevex.Game.Devil.IconSView.Create( assist.helper , assistDevil , string.Empty , false ) ;
			} else if( assist.helper != null && assist.helper.id != 0 ) {
				assistDevilView = Peltevex.Game.Devil.IconSView.Create( assist.helper.id , assistDevil , string.Empty , true ) ;
			}
			if ( assistDevilView != null ) {
				// Both handlers ignore the devil passed by the icon and send the whole assist
				// record.
				assistDevilView.onClick = ( _devil ) => { 
					if( onClickDevil != null ){
						onClickDevil( assist );
					}
				} ;
				assistDevilView.onLongPress = ( _devil ) => { 
					if( onLongPressDevil != null ){
						onLongPressDevil( assist );
					}
				} ;
			}

			UserID = assist.user.usr_id ;
			SetFriendEnable( assist.is_friend );
			// The listener reads UserID at click time, not when it is added.
			btnFriendOffer.onClick.AddListener( () => {
				if( onClickFriendOffer != null ){
					onClickFriendOffer( UserID );
				}
			} );
            if ( isAnim ) {
                Entry() ;
            }
        }
    }
}
