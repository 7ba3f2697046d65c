/*
 * Wraps the graphics settings view. Closing the view saves the settings through the scene. On
 * success the settings are stored locally and the scene is left. On failure a dialog lets the
 * player quit or retry.
 */
using UnityEngine;
using Peltevex.Http.Setting;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.Setting;
using Peltevex.Game;
using Peltevex.Game.Setting.Graphic;

namespace Peltevex.Scenes.SpecialDungeonQuest.Setting
{
	using Dialog = Peltevex.Common.UI.Dialog;
	public class Control : MonoBehaviour
	{
		Scene	scene_;

		Peltevex.Game.Setting.Graphic.View	view_;


		public void	OnInit()
		{
		}
		public void	OnStart()
		{
			if( view_ == null )
			{
				view_	= Peltevex.Game.Setting.Graphic.View.Create();
			}
		}

		public void	StartControl()
		{
			// Closing the view starts a save.
			view_.onClosed	= ()=>
			{
				ConnectSave();
			};
		}
		public void	StopControl()
		{
			view_.onClosed	= null;
		}
		public void	OnEnd()
		{
		}

		public void OnBack()
		{
			view_.Close( -1 );
		}

		public void ConnectSave()
		{
			// onClosed is detached before the request, so closing again cannot start a second save
			// while this one or a retry is running.
			this.StopControl();
			scene_.ConnectSave( view_.SettingData, ( bool success ) =>
			{
				if( success )
				{
					// Settings are stored locally only after the server accepts them.
					Static.SaveSetting( view_.SettingData );
					scene_.OnNextScene();
				}
				else
				{
					this.ConnectFailure();
				}
			} );
		}

		void ConnectFailure()
		{
			Dialog.Button[] selectList = new Dialog.Button[2]
			{
				Dialog.Button.Close,
				new Dialog.Button{
					size	= ButtonCommon.Size.Medium,
					color	= ButtonCommon.Color.Yellow,
					text	= TALVORA.Text.Manager.GetText( "setting_connect_failure_connect" ),
				},
			};

			// The first button is relabelled to act as the quit option.
			selectList[0].text = TALVORA.Text.Manager.GetText( "setting_connect_failure_end" );

			new Dialog.Control( string.Empty, TALVORA.Text.Manager.GetText( "setting_connect_failure_txt" ), null, ( int _idx ) =>
			{
				// Index 0 leaves without saving, and any other index retries the save.
				if( _idx == 0 )
				{
					scene_.OnNextScene();
				}
				else
				{
					this.ConnectSave();
				}
			}, Dialog.Size.S, selectList );
		}

	}
}
