/*
 * Builds the normal result page: reward item rows, four items to a row, followed by one row per
 * assisting player, all under one container. Every title and row that has entry and exit
 * animations goes into animList, so Entry and Out pass straight through to them. Assist rows
 * forward friend-offer, devil click and devil long-press events to this page's own actions, which
 * the owner subscribes to. The owner later reports a finished friend offer back through
 * SetFriendOfferDone. SetTag maps a flat item index onto the four-wide rows.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TALVORA.Text;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http;
using Peltevex.Http.Summoner;
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;
using Peltevex.Http.Prize;
using Peltevex.Http.Result;
using Peltevex.Sys.UI;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound;
using Peltevex.Scenes.Dialog;
using Peltevex.Scenes.Title;
using Peltevex.Scenes.Battle;
using Peltevex.Scenes.ItemSimple;
using Peltevex.Game;
using Peltevex.Game.Magatama;
using Peltevex.Game.Prize;
using Peltevex.Sound;

namespace Peltevex.Scenes.Result.Page
{
    public class PageNormalView : PageViewBase
    {
        public System.Action<int> onClickFriendOffer ;
        public System.Action< SCResultUser > onClickDevil ;
        public System.Action< SCResultUser > onLongPressDevil ;

		[SerializeField]
		private Transform trsContainsRoot;

        /// <summary>
        /// Views that receive Entry and Out calls. The placeholder titles for empty rewards are not
        /// added, so this page never animates them.
        /// </summary>
        List< IAnim > animList = new List< IAnim >() ;
		List< RowAssistView > assistList = new List< RowAssistView >() ;
        /// <summary>
        /// One entry per row of up to four items, in display order; SetTag relies on this order to
        /// turn an item index into a row.
        /// </summary>
        List< RowItemView > rowItemList = new List< RowItemView >() ;
        
        /// <summary>
        /// Instantiates the result list prefab under parent and fills it at once, so the returned
        /// page already holds all its rows.
        /// </summary>
        public static PageNormalView Create( Peltevex.Http.Result.SCReward reward , Model model , Transform parent , string group )
        {
			var view = Peltevex.Sys.UI.Manager.Create< PageNormalView >( "Prefabs/Result/result_list_ui" , parent , group ) ;
            view.Setup( reward , model ) ;

			return view ;
        }

        public override bool IsItem()
        {
            return true ;
        }

        public override void Entry()
        {
            foreach ( var anim in animList ) {
                anim.Entry() ;
            }
        }

		public override void Out()
		{
			foreach ( var anim in animList ) {
				anim.Out() ;
			}
		}
        
        private void Setup( Peltevex.Http.Result.SCReward reward , Model model ) 
        {
            SetModel( model ) ;
            SetupItem( reward ) ;
        }
        
        private void SetupItem( Peltevex.Http.Result.SCReward reward ) 
        {
            // With neither items nor assists, only the combined placeholder is shown and animList
            // stays empty, so Entry and Out do nothing.
            if ( reward.item.Length == 0 && reward.assist.Length == 0 ) {
				Peltevex.Sys.UI.Manager.Create< RowTitleView >( "Prefabs/Result/result_no_item_assist" , trsContainsRoot , string.Empty ) ;
				
				return ;
			}

            if ( reward.item.Length > 0 ) {
                
                var titleView = RowTitleView.Create( TALVORA.Text.Manager.GetText( "battle_result_title_item" ) , trsContainsRoot , string.Empty ) ;
                animList.Add( titleView ) ;
                
                int index = 0 ;
                while ( index < reward.item.Length ) {
                    
                    // Each row covers up to four items starting at index; RowItemView receives the
                    // whole array and the start index. For 10 items, rows start at 0, 4 and 8 and
                    // cover 4, 4 and 2 items.
                    int rest = reward.item.Length - index ;
                    int size = rest >= 4 ? 4 : rest ;
                    
                    var rowItem = RowItemView.Create( model_ , reward.item , reward.item_tag , index , trsContainsRoot , string.Empty ) ;
                    rowItem.onClickSell = ( SCMagatama maga , int itemIndex , bool isSell ) => {
                    } ;
                    animList.Add( rowItem ) ;
                    rowItemList.Add( rowItem );
                    
                    index += size ;
                } 
            } else {
                Peltevex.Sys.UI.Manager.Create< RowTitleView >( "Prefabs/Result/result_no_item" , trsContainsRoot , string.Empty ) ;
            }
            
            if ( reward.assist.Length > 0 ) {
                var titleView = RowTitleView.Create( TALVORA.Text.Manager.GetText( "battle_result_title_assist" ) , trsContainsRoot , string.Empty ) ;
                animList.Add( titleView ) ;
    
                foreach( var assist in reward.assist ) {
                    var rowAssist = RowAssistView.Create( assist , trsContainsRoot , string.Empty , false ) ;
                    animList.Add( rowAssist ) ;
					assistList.Add( rowAssist );
                    // The handler ignores the id passed by the row and sends the user id of the
                    // captured assist record, which is the same value the row stores as UserID.
                    rowAssist.onClickFriendOffer = ( int user_id ) => {
                        if( onClickFriendOffer != null ){
							onClickFriendOffer( assist.user.usr_id );
						}
                    };
                    // Devil click and long press pass the row's assist record straight through;
                    // when the page action is null, the event is dropped.
                    rowAssist.onClickDevil = ( _assist ) => {
						if( onClickDevil != null ){
							onClickDevil( _assist );
						}
                    };
                    rowAssist.onLongPressDevil = ( _assist ) => {
						if( onLongPressDevil != null ){
							onLongPressDevil( _assist );
						}
                    };
                }
            }
        }

		/// <summary>
		/// Marks the first assist row with this user id as a friend, which disables its offer
		/// button; an unknown id is ignored.
		/// </summary>
		public void SetFriendOfferDone( int userID ){
			RowAssistView rowAssist = assistList.Find( ( RowAssistView T ) => { return T.UserID == userID ; } );            
            if( rowAssist != null ){
                rowAssist.SetFriendEnable( true );
            }
		}

        public override void SetTag( int index , string tag )
        {
            // Items are laid out four per row, so index 9 goes to row 2, slot 1; an index past the
            // last row is ignored.
            int RowIndex = index / 4;
            if( RowIndex < rowItemList.Count ){
                rowItemList[RowIndex].SetTag( index % 4 , tag );
            }
        }

        /// <summary>
        /// チュートリアル用　領域をアサイン
        /// </summary>
        /// <param name="isSet"></param>
        public void TutorialFriendOfferSet( bool isSet ){
            if( assistList.Count > 0 ){
                // Only the first assist row is tagged. Component.tag sets its GameObject's tag,
                // and clearing it restores Untagged. With no assist rows nothing happens.
                assistList[0].tag = ( isSet ) ? "tutorial_tgt_node_0" : "Untagged" ;
            }
        }
    }
}
