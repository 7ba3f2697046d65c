/*
 * Builds the dungeon result overlay. It hands the prize list to the inherited view setup, fills
 * ReportBasicView with the run's numbers, and adds an OK button that closes the overlay. Tapping
 * or long-pressing a prize or devil opens a matching detail scene, and the overlay stays disabled
 * until that scene is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Http.Prize;
using Peltevex.Game.Report;
using Peltevex.Http.Party;
using Peltevex.Http.Summoner;
using Peltevex.Http.Devil;
using Peltevex.Common.UI;
using static Peltevex.Common.SE;
using System.Linq;

namespace Peltevex.Game.Dungeon {
	public class ResultView : View {
		[SerializeField]ReportBasicView basicView;
		[SerializeField]Transform trsButtonRoot;

		public static ResultView Create(List<SCPrizeEx> prizes, int magnetite, int clearStart, int clearEnd, int duraration, int battleCount, int totalStep, int expPlayer, int exp, int macca) {		
            // Built in the "dungeon" group on the overlay layer.
            ResultView view = Peltevex.Sys.UI.Manager.Create<ResultView>("Prefabs/Dungeon/dungeon_result_ui", null, "dungeon", null, Layer.Overlay, true);
            view.Setup(prizes, magnetite, clearStart, clearEnd, duraration, battleCount, totalStep, expPlayer, exp, macca);

			return view;
		}

		void Setup(List<SCPrizeEx> prizes, int magnetite, int clearStart, int clearEnd, int duraration, int battleCount, int totalStep, int expPlayer, int exp, int macca) {

			// The list is turned into an array for the base view's Setup, which prepares the
			// inherited prizeView used below.
			Setup(prizes.ToArray(), false);

			basicView.Setup(magnetite, clearStart, clearEnd, duraration, battleCount, totalStep, expPlayer, exp, macca);

			ButtonCommon.Create(
				ButtonCommon.Size.Medium,
				ButtonCommon.Color.Yellow,
				TALVORA.Text.Manager.GetText("common_ok"),
				() => {
					Close();
				}, trsButtonRoot,
				null,
				Cue.DecideNormal
			);

			// The view is disabled while a detail scene is open. It is enabled again when that
			// scene reaches Destroy, or at once when no detail scene opens.
			prizeView.onClickItem = prizeView.onLongPressItem = (_prize) => {
				Disable();
				switch (_prize.type) {
					// Prize types 2 and 9 open the item detail scene.
					case 2:
					case 9:
						Peltevex.Sys.Scene.Manager.Add("ItemSimple", new Scenes.ItemSimple.Argument(_prize, false), (_scene) => {
							_scene.onChangeState = (_state) => {
								if (_state == TALVORA.Scene.Base.State.Destroy) {
									Enable();
								}
							};
						});
						break;

					// Type 6 opens the magatama detail scene when the prize carries magatama data,
					// and falls back to the item detail scene when it does not.
					case 6:
						var mgtm = _prize.mgtm;
						if (mgtm != null) {
							Peltevex.Sys.Scene.Manager.Add("MagatamaSimple", new Scenes.MagatamaSimple.Argument(mgtm, false, false), (_scene) => {
								_scene.onChangeState = (_state) => {
									if (_state == TALVORA.Scene.Base.State.Destroy) {
										Enable();
									}
								};
							});
						}
						else {
							Peltevex.Sys.Scene.Manager.Add("ItemSimple", new Scenes.ItemSimple.Argument(_prize, false), (_scene) => {
								_scene.onChangeState = (_state) => {
									if (_state == TALVORA.Scene.Base.State.Destroy) {
										Enable();
									}
								};
							});
						}
						break;

					default:
						// Any other prize type has no detail scene, so the view is enabled again
						// at once.
						Enable();
						break;
				}
			};

			prizeView.onClickDevil = prizeView.onLongPressDevil = (_devil) => {
				Disable();
				// Devil prizes always open the devil detail scene, and the view is enabled again
				// when that scene is destroyed.
				Peltevex.Sys.Scene.Manager.Add("DevilSimple", new Scenes.DevilSimple.Argument(_devil, false, false, 0, false, false, false, false, false), (_scene) => {
					_scene.onChangeState = (_state) => {
						if (_state == TALVORA.Scene.Base.State.Destroy) {
							Enable();
						}
					};
				});
			};
		}

	}
}
