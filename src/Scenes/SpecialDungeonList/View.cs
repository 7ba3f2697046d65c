/*
 * Builds the special dungeon list UI. Create instantiates the prefab in the "special_dungeon_list"
 * UI group. Setup lays the dungeons out two per LineView row and forwards each row's click,
 * invalid and timeout events to this view's public actions. SetupAwakenCommand resets the button
 * animator and shows either the item-use panel, with a freshly built prize view, or the
 * remaining-time panel. TutorialSetup finds the first open and first closed dungeon and tags nodes
 * for tutorial ids 401 and 402.
 */
using TALVORA.Text;
using TALVORA.uGUI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.Prize;
using Peltevex.Game.SpecialDungeon;
using Peltevex.Http.SpecialDungeon;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.SpecialDungeonList
{
	public class View : Utility.MVC.View
	{
		[SerializeField]
		Transform	 trsContentRoot;

		[SerializeField]
		Transform	 trs_awaken_item;

		[SerializeField]
		Animator	anim;

		[SerializeField]
		Animator	anim_awaken_btn;
		[SerializeField]
		GameObject use_base;
		[SerializeField]
		GameObject using_base;

		[SerializeField]
		Text		text_using;
		[SerializeField]
		RestTimeView	restTimeView;


		/// <summary>
		/// Each LineView shows two dungeons, starting at index i * 2 of dungeons_.
		/// </summary>
		LineView[]						lineViewArray;
		SCDungeon[]						dungeons_;
		SCDungeon						tutorial_dungeon;

		Game.Prize.View						awaken_command_view;
		/// <summary>
		/// Index of the first open dungeon, or -1. OpenCloseCheck assigns these only while they are
		/// -1, and nothing here resets them, so they keep their first found values.
		/// </summary>
		int first_open = -1;
		int first_close = -1;

		/// <summary>
		/// The row handlers look up these actions when an event fires, so they can be assigned
		/// after Setup has run.
		/// </summary>
		public Action<SCDungeon>				onClick;
		public Action							onClickAwakenCommand;
		public Action							onInvalid;
		public Action							onInvalidAwakenCommand;
		public Action							onTimeout;
		/// <summary>
		/// Null until TutorialSetup stores the first open dungeon.
		/// </summary>
		public SCDungeon Igt_dungeon
		{
			get {return tutorial_dungeon;}
		}



		/////////////////////////////////////////////// Public.

		public static View Create( SCCategory category,SCDungeon[] dungeons ,bool is_sp_open )
		{
			// The "special_dungeon_list" group is the one the list scene clears when it is
			// destroyed.
			var view = Sys.UI.Manager.Create<View>( "Prefabs/SpecialDungeonList/special_dungeon_list_ui", null, "special_dungeon_list", null, Layer.UI );

			view.Setup( category,dungeons,is_sp_open );

			return	view;
		}

		/// <summary>
		/// Refresh runs the full Setup, so every row is destroyed and built again.
		/// </summary>
		public void Refresh( SCCategory category , SCDungeon[] dungeons , bool is_sp_open )
		{
			Setup( category,dungeons,is_sp_open );
		}

		public void SetupAwakenCommand( bool is_event , int item_num , long time_awaken_comannd)
		{
			// All three triggers are reset first, so a trigger left over from an earlier call
			// cannot fire along with the new one.
			anim_awaken_btn.ResetTrigger( "use" );
			anim_awaken_btn.ResetTrigger( "event" );
			anim_awaken_btn.ResetTrigger( "release" );

			// The event state takes priority. Otherwise a positive time shows the in-use panel,
			// and zero or less shows the use panel with the item count.
			if ( is_event ) {
				anim_awaken_btn.SetTrigger( "event" );
				text_using.text = TALVORA.Text.Manager.GetText( "special_dungeon_event" );
				ActiveUsingBase( time_awaken_comannd );
			} else {
				if ( time_awaken_comannd > 0 ) {
					anim_awaken_btn.SetTrigger( "release" );
					text_using.text = TALVORA.Text.Manager.GetText( "special_dungeon_used" );
					ActiveUsingBase( time_awaken_comannd );
				} else {
					anim_awaken_btn.SetTrigger( "use" );
					ActiveUseBase( item_num );
				}
			}
		}

		public void CloseAwakenCommand()
		{
			use_base.SetActive( false );
			using_base.SetActive( false );
		}

		public  void TutorialSetup( int id ) {
			OpenCloseCheck( dungeons_ );

			tutorial_dungeon = dungeons_[ first_open ];
			// Rows hold two dungeons each. With first_close = 5 the row is 5 / 2 = 2 and the slot
			// within it is 5 - 2 * 2 = 1.
			int index = first_close / 2;
			switch ( id ) {
				case 401:
					lineViewArray[ 0 ].IgtTimeSetTag( 0, "tutorial_tgt_node_0" );
					lineViewArray[ index ].IgtTimeSetTag( first_close - ( index * 2 ) , "tutorial_tgt_node_1");
					lineViewArray[ 0 ].IgtItemSetTag( 0, "tutorial_tgt_node_2" );
					break;
				case 402:
					lineViewArray[ 0 ].IgtItemSetTag( 0, "tutorial_tgt_node_0" );
					break;
			}
		}


		/////////////////////////////////////////////// Private.

		void Setup(SCCategory category , SCDungeon[] dungeons,bool is_sp_open)
		{
			this.dungeons_ = dungeons;

			// Rows from the previous setup are destroyed before the array is replaced.
			if( lineViewArray != null ) {
				for( int i = 0 ; i < lineViewArray.Length ; i++ )
				{
					UnityEngine.Object.Destroy( lineViewArray[i].gameObject );
				}
			}

			// Rounds up the row count: 5 dungeons give (5 + 1) / 2 = 3 rows, and 0 dungeons give 0
			// rows.
			int dungeonCount	= ( this.dungeons_.Length + 2 - 1 ) / 2;
			lineViewArray		= new LineView[dungeonCount];
			for( int i = 0 ; i < dungeonCount ; i++ )
			{
				if( lineViewArray[i] == null )
				{
					// Each row receives the whole array plus its start offset and picks its own
					// two entries.
					lineViewArray[i]= LineView.Create( category,this.dungeons_, i * 2, is_sp_open,trsContentRoot);
					lineViewArray[i].onClick= _dungeon=>
					{
						if( onClick != null )
						{
							onClick( _dungeon );
						}
					};
					lineViewArray[i].onInvalid = ()=>
					{
						if( onInvalid != null )
						{
							onInvalid();
						}
					};
					lineViewArray[i].onTimeout = ()=>
					{
						if( onTimeout != null )
						{
							onTimeout();
						}
					};
				}
				else
				{
					lineViewArray[i].Refresh( category,this.dungeons_,i * 2 , is_sp_open );
				}
			}

			// The entry animation plays on each setup, including a refresh.
			anim.SetTrigger( "entry" );
		}

		/// <summary>
		/// Scans once and stops as soon as both the first open and the first closed index are
		/// known.
		/// </summary>
		void OpenCloseCheck( SCDungeon[] dungeons ) {
			for ( int i = 0 ; i < dungeons.Length ; i++ ) {
				if ( dungeons [ i ].is_open && first_open == -1 ) {
					first_open = i;
				}
				if ( !dungeons [ i ].is_open && first_close == -1 ) {
					first_close = i;
				}
				if ( first_open != -1 && first_close != -1 )
					break;
			}
		}

		void ActiveUseBase( int item_num ) {
			use_base.SetActive( true );
			using_base.SetActive( false );
			// The item view is rebuilt on each call so it shows the current count.
			if ( awaken_command_view != null ) {
				UnityEngine.Object.Destroy( awaken_command_view.gameObject );
				awaken_command_view = null;
			}
			if ( awaken_command_view == null ) {
				Http.Prize.SCPrize prize = new Http.Prize.SCPrize();
				// Only num changes between calls. The id and type are fixed values.
				prize.id = 3200;
				prize.num = item_num;
				prize.type = 2;
				awaken_command_view = Game.Prize.View.Create( prize,trs_awaken_item ,null, true );
				awaken_command_view.onClick = ( Http.Prize.SCPrize value ) =>
				{
					// The count captured in the prize decides the outcome: above zero forwards to
					// onClickAwakenCommand, otherwise to onInvalidAwakenCommand.
					if( value.num > 0 )
					{
						if( onClickAwakenCommand != null )
						{
							onClickAwakenCommand();
						}
					}
					else
					{
						if( onInvalidAwakenCommand != null )
						{
							onInvalidAwakenCommand();
						}
					}
				};
				awaken_command_view.IsLongPressView = false;
			}
		}
		void ActiveUsingBase( long time_awaken_comannd )
		{
			use_base.SetActive( false );
			using_base.SetActive( true );
			restTimeView.Setup( time_awaken_comannd, null, false );
			// This copies the delegate held in onTimeout at this moment, so assigning onTimeout
			// later does not reach the timer.
			restTimeView.onTimeout = onTimeout;
		}

	}
}
