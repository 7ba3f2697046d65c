/*
 * Runs the facility upgrade screen. The constructor registers for the back key and builds the view
 * and back button. Input stays off until the view's setup animation ends and Enable wires the
 * handlers. An upgrade click, or tutorial step "003", opens a confirm dialog priced from the next
 * level's entry. Confirming calls execUpgrade, which blocks input, sends the level-up request,
 * updates resources and the view, reports through onUpgrade, runs any pending order and then the
 * tutorial's "005" step. When the view closes, onClose receives whether any upgrade succeeded.
 */
using UnityEngine;
using Peltevex.Http.Facility;
using TALVORA.uGUI;
using System;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Dialog = Peltevex.Common.UI.Dialog;
using static Peltevex.Common.SE;
using Peltevex.Game.PlayerInfo;
using TALVORA.Scene;

namespace Peltevex.Game.Upgrade
{

	public class Control : IBackKey
	{
		/// <summary>
		/// Tutorial data for this screen; when the parameter or its data is null, every tutorial
		/// branch below is skipped.
		/// </summary>
		public class InitParam
		{
			public Http.Tutorial.SCInGameTutorial in_game_tutorial_data;
			public InitParam( Http.Tutorial.SCInGameTutorial _in_game_tutorial_data )
			{
				this.in_game_tutorial_data = _in_game_tutorial_data;
			}
		}


		/// <summary>
		/// Called with the facility returned by the server after each successful level-up.
		/// </summary>
		public Action<SCFacility> onUpgrade;

		//シーン終了
		public Action<bool> onClose;

		Connect connect_ = new Connect();

		View view_;

		ButtonBack btnBack_;

		/// <summary>
		/// Set by UpgradeFinish and never cleared here, so onClose reports true once any upgrade
		/// has succeeded.
		/// </summary>
		bool isUpgrade;

		/// <summary>
		/// Non-null while a confirm dialog is open, so the back key clears that dialog state
		/// instead of closing the screen.
		/// </summary>
		Dialog.View dialog_;

		/// <summary>
		/// Gates OnBackKey; false until the setup animation ends and while a level-up request is
		/// pending.
		/// </summary>
		bool enableBackKey;

		ResourceView dialog_res_view;

		InitParam param_ = null;
		public Control( SCFacility fac, InitParam param = null )
		{
			// Registration makes OnBackKey receive back-key presses until one of the Unmount calls
			// below.
			TALVORA.Scene.BackKey.Mount( this );
			this.param_ = param;
			view_ = View.Create( fac, this.param_ );
			btnBack_ = ButtonBack.Create( view_.transform, null );
			view_.onClose = () => {
				if( onClose != null )
				{
					onClose( isUpgrade );
				}
				TALVORA.Scene.BackKey.Unmount( this );
			};

			// Handlers are wired only once the setup animation ends, so clicks during the intro do
			// nothing.
			view_.onSetupAnimEnd = () => {
				Enable();
			};


			// Starts tutorial step "003", which returns at once without tutorial data.
			TutorialUGSequence( "003", fac );
		}

		public void OnBackKey()
		{
			if( enableBackKey )
			{
				if( dialog_ != null )
				{
					onCloseDialog( 0 );
					return;
				}

				// Handlers are cleared before closing so no click can start an upgrade while the
				// view closes.
				Disable();
				Remove();
			}
		}

		void Remove()
		{
			TALVORA.Scene.BackKey.Unmount( this );
			view_.Close();
		}

		void OnUpgrade( SCFacility fac )
		{
			Upgrade( fac );
		}


		void Enable()
		{
			view_.onClickUpgrade = ( (SCFacility fac_) => 
			{
				OnUpgrade( fac_ );
			});

			btnBack_.onClick = () => {
				Remove();
			};

			enableBackKey = true;
		}



		void Disable()
		{
			view_.onClickUpgrade = null;
			btnBack_.onClick = null;

			enableBackKey = false;
		}



		void TutorialUGSequence( string drama, SCFacility fac = null )
		{
			if( this.param_ == null || this.param_.in_game_tutorial_data == null )
			{
				return;
			}

			switch( drama )
			{
				case "003":
					// Step "003" highlights the target, plays the drama, then opens the upgrade
					// dialog for fac whether or not the drama was skipped.
					view_.TutorialUgSet( "003", true );
					Drama.ViewOnDrama.Create( this.param_.in_game_tutorial_data, "003", (bool is_skip) => {

						view_.TutorialUgSet( "003", false );
						Upgrade( fac );
					} );
					break;

				case "005":
					view_.TutorialUgSet( "005", true );
					Drama.ViewOnDrama.Create( this.param_.in_game_tutorial_data, "005", (bool is_skip) => {

						view_.TutorialUgSet( "005", false );
						// Reports the tutorial's end, then nulls the data right after the request
						// is issued, so later Upgrade and TutorialUGSequence calls take their
						// non-tutorial paths.
						Tutorial.TutorialDramaConnect.InGameTutorialEnd( this.param_.in_game_tutorial_data.id, false, () => {
							TutorialUGSequenceEnd();
						} );
						this.param_.in_game_tutorial_data = null;
					} );
					break;
			}
		}

		void TutorialUGSequenceEnd()
		{
			// Pops one pending order and opens it; its finish handler does nothing.
			var order = Order.Model.Pop();
			if( order != null )
			{
				var control = Order.Control.Create( order );
				control.onFinished = () => {
				};
			}
		}


		void Upgrade( SCFacility fac )
		{
			if( fac.upgrade == null )
			{
				return;
			}

			// The cost comes from the entry for the next level, e.g. facility level 4 looks up
			// level 5; with no such entry, no dialog opens.
			int level = fac.level + 1;
			SCFacilityUpgrade ug = Array.Find( fac.upgrade, T => T.level == level );
			if( ug == null )
			{
				return;
			}

			// Index 1 is the confirm button, showing the cost with a text colour chosen by
			// require_type.
			Button[] buttons = new Button[]{
				Button.Cancel,
				Button.Create
				( 
					ButtonCommon.Size.Resource, 
					GetResBtnTextColor( ug.require_type ),
					ug.require_num.ToString(),
					TALVORA.Text.Manager.GetText( "facility_ug_decide_button" ),
					null,
					true, Cue.DecideNormal
				)
			};

			Dialog.Control dialogControl = new Dialog.Control
			(
				string.Empty,
				TALVORA.Text.Manager.GetText( "facility_ug_confirm_title", level.ToString() ),
				() => 
				{
					onCloseDialog( 0 );
				}, 
				(int d) => 
				{
					// Dialog state is cleared before the result is checked; only d == 1, the
					// confirm button, starts the upgrade.
					onCloseDialog( d );
					if( d == 1 )
					{
						execUpgrade( fac, ug );
					}
				},
				Size.S, Layer.Overlay,
				buttons
			);


			dialog_ = dialogControl.GetView();

			if( this.param_ != null && this.param_.in_game_tutorial_data != null )
			{
				// Tags the confirm button so drama "004" can point at it; when the drama ends, the
				// tag is removed, the dialog closes with 0 and the upgrade runs directly.
				dialog_.TrsButton2RootArray[ 1 ].tag = "tutorial_tgt_node_0";

				Drama.ViewOnDrama.Create( this.param_.in_game_tutorial_data, "004", ( bool is_skip ) => {
					dialog_.TrsButton2RootArray[ 1 ].tag = "Untagged";
					dialogControl.Close( 0 );
					execUpgrade( fac, ug );
				} );
			}

			ResourceType resType = GetResType( ug.require_type );

			// Shows the player's holding of the required resource over the dialog; onCloseDialog
			// destroys it.
			dialog_res_view = ResourceView.CreateSingle( resType, dialog_.transform, Layer.Overlay );
		}

		ButtonCommon.Color GetResBtnTextColor( int type )
		{
			switch( type )
			{
				case 1:
					return ButtonCommon.Color.ResCP;

				case 2:
					return ButtonCommon.Color.ResGold;

				case 3:
					return ButtonCommon.Color.ResMag;
			}

			// Unknown types fall back to CP, e.g. type 4 gives ResCP; GetResType uses the same
			// mapping.
			return ButtonCommon.Color.ResCP;
		}

		ResourceType GetResType( int type )
		{
			switch( type )
			{
				case 1:
					return ResourceType.CP;

				case 2:
					return ResourceType.Gold;

				case 3:
					return ResourceType.Mag;
			}

			return ResourceType.CP;
		}

		void onCloseDialog( int status )
		{
			if( dialog_res_view != null )
			{
				GameObject.Destroy( dialog_res_view.gameObject );
				dialog_res_view = null;
			}

			dialog_ = null;
		}


		void execUpgrade( SCFacility fac, SCFacilityUpgrade ug )
		{
			// Blocks repeated clicks and the back key while the request is in flight.
			Disable();


			connect_.RequestFacilityLevelUp( fac.id, ( FacilityLevelUpResponse res, int res_code ) => 
			{
				if( res_code > 0 )
				{
					// A positive result code is a failure, so input is restored and the player can
					// try again.
					Enable();
					return;
				}

				if( res != null )
				{
					/**
					* リソースの更新
					*/
					PlayerInfo.Model.SetResource( res.usr );


					//SE
					Sys.Sound.SE.Player.Play( Sound.SE_SYS_CMN.FCL_UPGRADE01 );
					
					// The upgrade animation is played, then the view is reloaded at the new level
					// from the server's facility.
					view_.PlayUpgrade( res.fac, res.fac.level );
					view_.Reload( res.fac, res.fac.level );

					UpgradeFinish( res.fac );

					//ミッション解放
					var order = Order.Model.Pop();
					// The closing step waits for a popped order to finish, or runs at once when
					// none is pending.
					if( order != null )
					{
						var control = Order.Control.Create( order );
						control.onFinished = () => {
							OrderFinish( res );
						};
					}
					else
					{
						OrderFinish( res );
					}
				}
				else
				{
					// With no response and no error code, the screen is torn down and the game
					// returns to the title.
					view_.DesrotyView();
					TALVORA.Scene.BackKey.Unmount( this );
					Common.Static.ReturnTitle();
				}
			} );
		}

		void UpgradeFinish( SCFacility fac )
		{
			isUpgrade = true;
			if( onUpgrade != null )
			{
				onUpgrade( fac );
			}

			Enable();
		}

		void OrderFinish( FacilityLevelUpResponse res )
		{
			TutorialUGSequence( "005" );

			Enable();
		}
	}
}
