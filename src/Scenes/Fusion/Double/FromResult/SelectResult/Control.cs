/*
 * Drives the screen for one chosen fusion result. OnStart builds the view for the model's result
 * devil once, and on later entries refreshes it according to the child scene just closed.
 * StartControl and StopControl attach and detach the view callbacks and the back button. A
 * selected pair is checked against the fusion manager before Confirm opens. Other callbacks open
 * ChangeDevil, DevilSimple or DevilSkillSimple through the scene.
 */
using System;
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Http.Devil;
using Peltevex.Scenes.DevilSimple;
using Peltevex.Http.DevilSkill;
using Peltevex.Utility;
using Peltevex.Http.Tutorial;
using Peltevex.Game.Fusion;
using TALVORA.Text;
using Peltevex.Common;
using UnityEngine.UI;

namespace Peltevex.Scenes.Fusion.Double.FromResult.SelectResult
{
	public class Control : UnityEngine.MonoBehaviour
	{
		private Scene scene_;
		private Model model_;
		private View view_;

		private Common.UI.ButtonBack btnBack_;

		private Game.InfoBarView info_bar;
		
		public void OnInit ()
		{
		}
		
		public void OnStart ( string addSceneName )
		{
			Game.MainMenu.Control.Remove();

			if ( view_ == null )
			{
				view_ = View.Create( model_.resultDevil, model_.FusionManager );

				info_bar = Game.InfoBarView.Create( TALVORA.Text.Manager.GetText("fusion_result_info_comb"), view_.transform );

				btnBack_ = Common.UI.ButtonBack.Create(view_.transform, null);
			}
			else
			{
				if ( info_bar == null )
					info_bar = Game.InfoBarView.Create( TALVORA.Text.Manager.GetText("fusion_result_info_comb"), view_.transform );

				// Returning from a detail or confirm scene applies a pending updateDevil once,
				// clears it and restarts only the info panel. Returning from ChangeDevil runs
				// UpdateValid, re-enables the canvas OnEnd hid and restarts the whole view.
				switch ( addSceneName )
				{
					case "DevilSimple":
					case "Fusion.Double.Confirm":
					case "DevilSkillSimple":
						if( model_.updateDevil != null )
						{
							view_.UpdateDevil( model_.updateDevil );
							model_.updateDevil = null;
						}
						view_.RestartInfo();
						break;
					
					case "Fusion.Double.ChangeDevil":
						view_.UpdateValid();
						view_.GetComponent<UnityEngine.Canvas>().enabled = true;
						view_.Restart();
						break;
					
					default:
						view_.GetComponent<UnityEngine.Canvas>().enabled = true;
						view_.Restart();
						break;
				}
			}
		}
		
		public void StartControl ()
		{
			view_.onPairSelect = OnClickFusion;
			view_.onClickChangeDevil = OnChangeDevil;
			view_.onLongPressItem = OnLongPressItem;
			view_.onClickSkill = OnClickSkill;

            btnBack_.onClick = OnClickBack;
		}

		public void StopControl ()
		{
			view_.onPairSelect = null;
			view_.onClickChangeDevil = null;
			view_.onLongPressItem = null;
			view_.onClickSkill = null;

            btnBack_.onClick = null;

			// OnStart creates the info bar again on the next entry.
			if ( info_bar != null )
			{
				info_bar.Close();
				info_bar = null;
			}
		}
		
		public void OnEnd ( string nextSceneId )
		{
			// DevilSkillSimple, Confirm and DevilSimple open over this view and leave it running.
			// Any other next scene ends the view and hides its canvas.
			switch ( nextSceneId )
			{
				case "DevilSkillSimple":
				case "Fusion.Double.Confirm":
					break;
				
				case "DevilSimple":
					break;
				
				default:
					view_.End();
					view_.GetComponent<UnityEngine.Canvas>().enabled = false;
					break;
			}
		}
		
		/// <summary>
		/// Checks run in order, and the first failure shows its fly text: no pair, a locked devil,
		/// a helper, a gate-dungeon devil, then the arche rule. For example, a pair whose A is
		/// locked and whose B is a helper reports the lock. Only a pair passing all checks opens
		/// Confirm.
		/// </summary>
		private void OnClickFusion( Game.Fusion.Manager.Pair pair )
		{
			var fmng = model_.FusionManager;
			if ( pair == null )
			{
                Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText( "fusion_pair_select" ) );
			}
			else if ( fmng.isLock( pair.uniqA ) || fmng.isLock( pair.uniqB ) )
			{
                Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText( "fusion_because_lock" ) );
			}
			else if ( fmng.isHelper( pair.uniqA ) || fmng.isHelper( pair.uniqB ) )
			{
				Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText( "fusion_because_helper" ) );
			}
			else if ( fmng.isGateDungeon( pair.uniqA ) || fmng.isGateDungeon( pair.uniqB ) )
			{
				Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText( "fusion_because_dungeon" ) );
			}
			else if ( fmng.ArcheRuleInvalid( pair.uniqA, pair.uniqB ) )
			{
				Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText( "fusion_because_premium" ) );
			}
			else
			{
				scene_.OnAddScene( "Fusion.Double.Confirm", new Peltevex.Scenes.Fusion.Double.Confirm.Argument(pair.a, pair.b, pair.uniqA, pair.uniqB, pair.res, model_.FusionManager) );
			}
		}
		
		/// <summary>
		/// Hands the slot data and the opposite member's uniq to ChangeDevil together with the
		/// shared fusion manager.
		/// </summary>
		private void OnChangeDevil( int itemId, int changeId, long uniq, long opsiteUniq )
		{
			Peltevex.Scenes.Fusion.Double.ChangeDevil.Argument arg = new Peltevex.Scenes.Fusion.Double.ChangeDevil.Argument(itemId, changeId, uniq, opsiteUniq, model_.FusionManager);
			scene_.OnAddScene( "Fusion.Double.ChangeDevil", arg );
		}
		
		/// <summary>
		/// Only forwards a devil swap to the view.
		/// </summary>
		public void ChangeDevil ( int itemId, int changeId, long from, long to )
		{
			view_.ChangeDevil(itemId, changeId, from, to);
		}
		
		private void OnLongPressItem ( long uniq, SCDevil[] devils )
		{
			// Nothing opens if no devil in the array has the pressed uniq.
			SCDevil tgt = Array.Find( devils, t => t.uniq == uniq );
			if ( tgt != null ) scene_.OnAddScene( "DevilSimple", DevilSimple.Argument.SelfDevil(tgt, true, true) );
		}
		
		private void OnClickSkill( SCSkill skill, bool is_awk )
		{
			scene_.OnAddScene( "DevilSkillSimple", new DevilSkillSimple.Argument( skill, is_awk, null ) );
		}

        private void OnClickBack()
        {
            scene_.OnBackScene();
        }
	}
}
