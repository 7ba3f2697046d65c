/*
 * Drives the fusion-from-result list. On start it fills the model from the fusion manager's search
 * result, then builds or restarts the view. It wires view callbacks that open child scenes through
 * the owning scene: result selection, sort/filter and devil detail. StartControl and StopControl
 * attach and detach those callbacks. OnStart and StopControl both branch on the scene the scene
 * object last added, so the list stays untouched under DevilSimple but is ended, hidden and
 * rebuilt around any other scene.
 */
using System;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Fusion.Double.FromResult
{
	public class Control : UnityEngine.MonoBehaviour
	{
		private Scene scene_;
		private Model model_;
		private View view_;

		private Common.UI.ButtonBack btnBack_;

		private Game.InfoBarView info_bar;

		public Control ()
		{}

		public void OnInit ()
		{
		}
		
		/// <summary>
		/// A null view means first entry, so the list and back button are built once;
		/// later entries recreate the info bar, rebuild data and restart the existing view.
		/// </summary>
		public void OnStart ( string fromScene )
		{
			Game.Chat.Control.Close();
			Game.MainMenu.Control.Remove();

			Game.Fusion.Manager fmng = model_.FusionManager;
			if ( view_ == null )
			{
				model_.Initialize( fmng.SearchResult() );
				model_.SortAndFilter();

				view_ = View.Create( model_.SCBDs, Game.DevilList.Model.DevilMax, model_.SortName, model_.FusionManager, model_.EnableFilter );

				info_bar = Game.InfoBarView.Create( TALVORA.Text.Manager.GetText("fusion_result_info_1"), view_.transform );

				btnBack_ = Common.UI.ButtonBack.Create(view_.transform, null);
			}
			else
			{
				if ( info_bar == null )
					info_bar = Game.InfoBarView.Create( TALVORA.Text.Manager.GetText("fusion_result_info_1"), view_.transform );

				// Returning from DevilSimple keeps the list as it was, since StopControl did not
				// end it. Any other return re-reads SearchResult, reapplies the sort label and
				// filter flag, re-enables the canvas StopControl disabled and restarts the view.
				switch ( fromScene )
				{
					case "DevilSimple":
						break;
					default:
						model_.Initialize( fmng.SearchResult() );
						view_.ChangeSort( model_.SortName, model_.EnableFilter );
						
						view_.GetComponent<UnityEngine.Canvas>().enabled = true;
						view_.Restart( model_.SCBDs, model_.SortName, model_.IsAscend );
						break;
				}
			}
		}

		/// <summary>
		/// The scene calls this after a fusion result has rerun the search and reinitialized the
		/// model, so the view restarts with the new order.
		/// </summary>
		public void Reset ()
		{
			view_.Restart( model_.SCBDs, model_.SortName, model_.IsAscend );
		}

		private void OnResultSelect ( int resultDevil )
		{
			scene_.OnAddScene( "Fusion.Double.FromResult.SelectResult", new SelectResult.Argument(resultDevil, model_.FusionManager) );
		}

		/// <summary>
		/// Seeds SortFilter with the sort labels, the current sort and direction, the filter type,
		/// the bitmask and the filter tabs. The choice comes back through the scene's SortFilter
		/// ReceiveResult.
		/// </summary>
		private void OnClickFilter()
		{
			var eArg = Scenes.SortFilter.Argument.Create(
				model_.sortItems, (int)model_.SortIndex, model_.IsAscend,
				(int)model_.FilterType, false, model_.FilterIndex,
				model_.filterItems1, model_.filterTab1, model_.FilterIndex,
				model_.filterItems2, model_.filterTab2, model_.FilterIndex,
				model_.filterItems3, model_.filterTab3, model_.FilterIndex,
				model_.filterItems4, model_.filterTab4, model_.filterMsg,
				12, 0, null
			);

			scene_.OnAddScene( "SortFilter", eArg );
		}

		/// <summary>
		/// DevilSimple takes an SCDevil, so the master record is converted first.
		/// </summary>
		private void OnLongPress ( Peltevex.Http.Devil.SCBD scbd )
		{
			Http.Devil.SCDevil devil = new Http.Devil.SCDevil();
			devil.createFrom(scbd);
			scene_.OnAddScene( "DevilSimple", new DevilSimple.Argument(devil, false, false, 0, false, false, false, true, true) );
		}
		
		/// <summary>
		/// StopControl clears each of these again, so a callback added here needs its matching
		/// reset there.
		/// </summary>
		public void StartControl ()
		{
			view_.onResultSelect = OnResultSelect;
			view_.onClickFilter = OnClickFilter;
			view_.onLongPressItem = OnLongPress;

			btnBack_.onClick = () => scene_.OnBackScene();
			view_.onFusionLimit = this.OnFusionLimit;
		}

		public void StopControl ( string nextScene )
		{
			view_.onResultSelect = null;
			view_.onClickFilter = null;
			view_.onLongPressItem = null;

			btnBack_.onClick = null;
			view_.onFusionLimit = null;

			// The info bar is closed and dropped here; OnStart creates it again on the next
			// entry.
			if ( info_bar != null )
			{
				info_bar.Close();
				info_bar = null;
			}

			// Going to DevilSimple leaves the list running behind it. Any other next scene ends
			// the view and hides its canvas, which OnStart re-enables.
			switch ( nextScene )
			{
				case "DevilSimple":
					break;
				default:
					view_.End();
					view_.GetComponent<UnityEngine.Canvas>().enabled = false;
					break;
			}
		}
		
		public void OnEnd ()
		{
		}
		
		/// <summary>
		/// Medium dialog on the system layer with an empty title, the given message and only a
		/// close button.
		/// </summary>
		public void OnFusionLimit(string msg)
        {
            new Peltevex.Common.UI.Dialog.Control(
                       String.Empty, msg,
                       null, null,
                       Peltevex.Common.UI.Dialog.Size.M, Layer.System,
                       Peltevex.Common.UI.Dialog.Button.Close );
        }
	}
}
