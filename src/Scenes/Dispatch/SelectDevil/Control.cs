/*
 * Runs the devil picker for one dispatch slot. The list view and back button are built on the
 * first start; later starts only reactivate and refresh them, because OnEnd hides the view rather
 * than destroying it. A tap sends a set or remove request, and on success stores the outcome in
 * the result and returns to the dispatch scene. Long press opens devil detail, and sort opens the
 * sort-filter scene on top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TALVORA.Common;
using TALVORA.uGUI;
using TALVORA.Touch;
using Peltevex.Sys.UI;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.SE;
using Peltevex.Game;
using Peltevex.Game.Party;
using Peltevex.Game.Devil;
using Peltevex.Common.UI;
using Peltevex.Http.Party;
using Peltevex.Http.Devil;
using Peltevex.Http.Dispatch;

namespace Peltevex.Scenes.Dispatch.SelectDevil
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;
		private Model model_;
		private Result result_;

		private Game.DevilList.View view_;
		private ButtonBack btnBack_;

		public void OnInit()
		{

		}

		public void OnStart()
		{
			Game.MainMenu.Control.Remove ();
            Game.Party.BG.Create ();

			if (view_ == null)
			{
				model_.SortSelected(model_.selected);
				view_ = Game.DevilList.View.Create (
					model_.Devils, Game.DevilList.Model.DevilNum,
					Game.DevilList.Model.DevilMax, model_.selected,
					null,
					null,
					model_.SortIndex, model_.SortName, model_.FilterIndex, model_.IsAscend, model_.focusIndex);

				btnBack_ = ButtonBack.Create(view_.transform);
			}
			else
			{
                view_.gameObject.SetActive(true);
				view_.ChangeSort(model_.SortName);
				view_.EnableFilter(model_.EnableFilter);
				model_.SortSelected(model_.selected);
                view_.SetupDevil(model_.Devils, Game.DevilList.Model.DevilNum,
                    Game.DevilList.Model.DevilMax, model_.selected,
                    model_.SortIndex, 0);

				view_.OnEntry();
			}
		}

		public void StartControl()
		{
			btnBack_.onClick = delegate() { scene_.OnBackScene (); };

			this.view_.onLongPress = delegate (SCDevil devil) {
				// Recording the tapped devil's list position lets the scene save it as focus when
				// it ends.
				int idx = Array.FindIndex(model_.Devils, delegate(SCDevil t) { return t == devil; });
				if (idx >= 0){
					model_.focusIndex = idx;
				}
				var attr = Sys.Scene.Attribute.Backable;
				attr.arg = new Devil.Argument(devil.uniq, model_.DevilUniqIds, -1, true, null, false, null, false);
				scene_.OnNextScene ("Devil", attr);
			};
			this.view_.onClick = delegate (SCDevil devil) {
				StopControl();

				long uniq = devil.uniq;
				bool isRemove = false;
				// By default the tapped devil goes into the slot this scene was opened for. If the
				// devil already sits in any slot, that slot becomes the target and the request
				// removes it. For example, with selected {12, 0, 34} and idx 1, tapping 34 finds
				// slot 2 and removes it.
				int idx = model_.idx;
				{
					int chk = Array.FindIndex(model_.selected, delegate(long T) { return T == uniq; });
					if (0 <= chk) {
						idx = chk;
						isRemove = true;
					}
				}

				Connect conn = new Connect();
				conn.RequestDispatchSet(
					(DispatchSetResponse res, int _idx, int res_code) => {
						if (res_code == 0) {
							if (isRemove) {
								// Clears the picker's local copy of that slot so it matches the
								// server.
								model_.selected[_idx] = 0;
							}
							result_.Set(uniq, idx, isRemove, res.info, model_.res);
							scene_.OnNextScene();
						} else {
							// On failure, input is restored and the picker stays open.
							StartControl();
						}
					}, uniq, isRemove, idx);
			};
			this.view_.onSort = delegate() {
				
				var attr = SortFilter.Argument.Create(
					model_.sortItems, (int)model_.SortIndex, model_.IsAscend,
					(int)model_.FilterType, false, model_.FilterIndex,
					model_.filterItems1, model_.filterTab1, model_.FilterIndex,
					model_.filterItems2, model_.filterTab2, model_.FilterIndex,
					model_.filterItems3, model_.filterTab3, model_.FilterIndex,
					model_.filterItems4, model_.filterTab4,
					model_.filterMsg, 0, 0
				);
				scene_.OnAddScene("SortFilter", attr);
			};
		}

		public void StopControl()
		{
			btnBack_.onClick = null;
            view_.onLongPress = null;
            view_.onClick = null;
            view_.onSort = null;
		}

		public void OnEnd()
		{
			Game.Party.BG.Remove();
            view_.gameObject.SetActive(false);
		}

        void OnDestroy()
        {
            Game.Party.BG.Remove();
        }
	}
}
