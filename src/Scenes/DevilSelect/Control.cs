/*
 * Controls picking a devil for one party slot. OnStart shows or hides the main menu. On first
 * entry it builds the list view, background, info and back button, plus a tutorial step if one is
 * active; on later entries it refreshes the existing view. StartControl binds the view callbacks
 * and StopControl clears them, so input is live only between those calls. Tapping a devil sends a
 * party-set request. On success the slot change is written into the model's party devils, the
 * party is stored in result_, and the scene goes back. OnOverrideDestroy reports devils the view
 * recorded as watched.
 */
using System;
using UnityEngine;
using TALVORA;
using TALVORA.Http;
using Peltevex.Game.Party;
using Peltevex.Game.DevilList;
using Peltevex.Game.Tutorial;
using Peltevex.Game.MainMenu;
using Peltevex.Common.UI;
using Peltevex.Http.Party;
using Peltevex.Http.Tutorial;
using Peltevex.Scenes.Devil;
using Peltevex.Scenes.SortFilter;
using Peltevex.Scenes.Party;
using Peltevex.Game.Drama;

namespace Peltevex.Scenes.DevilSelect
{
		public class Control : MonoBehaviour
		{
				private Scene scene_;

				private Model model_;

				private Result result_;

				private Game.DevilList.View view_;

				private Common.UI.ButtonBack btnBack_;

				private Game.Party.Connect connect_ = new Game.Party.Connect ();
		
				public void OnInit ()
				{
				}
		
				public void OnStart ()
				{
						if (model_.IsVisibleMenu) {
								Peltevex.Game.MainMenu.Control.Open (Peltevex.Game.MainMenu.Scene.Party, null);
						} else {
								Peltevex.Game.MainMenu.Control.Remove ();
						}

						if (view_ == null) {
								Peltevex.Game.Party.BG.Create ();

								// When the tutorial step checked with 200 is playing, sort and
								// filter are cleared before the view reads them.
								if (Game.Tutorial.Utility.IsPlay (model_.igt, 200)) {
										model_.ClearSortFilter ();
								}

								view_ = Game.DevilList.View.Create (model_.Devils, Model.DevilNum, Model.DevilMax, model_.Selected, model_.Party, model_.SortIndex, model_.SortName, model_.FilterIndex, model_.IsAscend, model_.focusIndex);
								view_.EnableCardCapacityUp (true);
								view_.SetStateCardCapacityUp ();
								Common.UI.InfoView.Create (model_.Desc, "devil_list");
								btnBack_ = Peltevex.Common.UI.ButtonBack.Create (view_.transform);

								if (Game.Tutorial.Utility.IsPlay (model_.igt, 200)) {
										Game.Tutorial.Utility.Play (model_.igt, 200, "003", null, OnTutorialTap);
								}
						} else {
								// On re-entry the view is kept and only its sort name, filter flag
								// and devil list are reapplied.
								view_.ChangeSort (model_.SortName);
								view_.EnableFilter (model_.EnableFilter);
								view_.SetupDevil (model_.Devils, Model.DevilNum, Model.DevilMax, model_.Selected, model_.Party, model_.SortIndex);
						}
				}

				public void StartControl ()
				{
						// Going back always hands the current party to the caller through result_.
						btnBack_.onClick = () => {
								result_.party = model_.Party;
								scene_.OnBackScene ();
						};

						view_.onSort = () => {
								SortFilter.Argument arg = SortFilter.Argument.Create (
										                       model_.sortItems, (int)model_.SortIndex, model_.IsAscend, (int)model_.FilterType, 
										                       false,
										                       model_.FilterIndex, model_.filterItems1, model_.filterTab1, model_.FilterIndex, 
										                       model_.filterItems2, model_.filterTab2, model_.FilterIndex, 
										                       model_.filterItems3, model_.filterTab3, model_.FilterIndex, 
										                       model_.filterItems4, model_.filterTab4, model_.filterMsg);

								scene_.OnAddScene ("SortFilter", arg);
						};
						
						view_.onClick = (Http.Devil.SCDevil devil) => {
								// Input stops while the request is pending and resumes only if the
								// response is null.
								scene_.OnStopControl ();

								bool isSet = false;

								// 選択されたデビルとは別Index
								if (devil.uniq != model_.Selected) {
										isSet = true;
								}

								connect_.RequestPartySet (devil.uniq, model_.Party.summoner, model_.DevilIndex, model_.Party.current, isSet, (PartySetResponse res) => {
										if (res != null) {
												long[] model_devils = model_.Party.currentDevils;

												// With currentDevils [10, 20, 30] and DevilIndex 0:
												// tapping 30 swaps the two slots to give [30, 20,
												// 10]; tapping 40 overwrites to give [40, 20, 30];
												// tapping the selected 10 clears to give [0, 20,
												// 30].
												if (!isSet) {
														model_devils [model_.DevilIndex] = 0;
												} else {
														long target_uniq = devil.uniq;
														int found_idx = Array.FindIndex (model_devils, t => t == target_uniq);

														// パーティーに存在していた
														if (found_idx >= 0) {
																long select_ref = model_devils [model_.DevilIndex];
																model_devils [model_.DevilIndex] = model_devils [found_idx];
																model_devils [found_idx] = select_ref;
														} else {
																// パーティーに存在していなかったので上書き
																model_devils [model_.DevilIndex] = devil.uniq;
														}
												}
												result_.party = model_.Party;
												scene_.OnBackScene ();
										} else {
												scene_.OnStartControl ();
										}
								});
						};
						
						view_.onLongPress = (Http.Devil.SCDevil devil) => {

								// Indexで復元
								int devilIdx = Array.FindIndex (model_.Devils, t => t == devil);
								if (devilIdx >= 0) {
										model_.focusIndex = devilIdx;
								}

								Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.Backable;
								attr.arg = new Peltevex.Scenes.Devil.Argument (devil.uniq, model_.DevilUniqIds, -1);
								scene_.OnNextScene ("Devil", attr);
						};

						// The list callbacks are stopped while the capacity dialog is open and
						// rebound when it finishes. onUpdate pushes the new maximum into the view,
						// and onShop opens the Shop scene.
						view_.onClickCardCapacityUp = () => {
								var control = Game.DevilCapup.Control.Create (true);
                StopControl();

                control.onFinished = () => {
                    StartControl();
                };

                control.onUpdate = (int maxNum) => {
                    view_.RefreshDevilMax(maxNum);
                    view_.SetStateCardCapacityUp();
                };
								
								
								 control.onShop = () =>
                {
                    Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.Backable;
                	attr.arg = new Peltevex.Scenes.Shop.Argument(false);
                    scene_.OnNextScene("Shop", attr);
                };
						};
				}

				/// <summary>
				/// Clears every view callback bound by StartControl.
				/// </summary>
				public void StopControl ()
				{
						btnBack_.onClick = null;
						view_.onSort = null;
						view_.onClick = null;
						view_.onLongPress = null;
						view_.onClickCardCapacityUp = null;
				}
	
				public void OnEnd ()
				{
				}

				public void OnOverrideDestroy ()
				{
						// A request is sent only when the view recorded at least one watched new
						// devil, and it carries their uniq ids.
						var watchDevils = view_.WatchedNewDevilList;
						if (watchDevils.Count > 0) {
								var uniqs = new long[watchDevils.Count];
								for(int i = 0; i < uniqs.Length; i++) {
										uniqs [i] = watchDevils [i].uniq;
								}
								
								Game.DevilList.Connect.RequestDevilWatch (uniqs);
						}
				}
				
				/// <summary>
				/// Ends the drama popup, writes the tutorial devil into party slot 2, and returns
				/// to the previous scene.
				/// </summary>
				private void OnTutorialTap (string tag)
				{
						// Drama Popupを破棄
						Game.Drama.ViewOnDrama.End ();

						result_.party = model_.Party;
						result_.party.currentDevils[2] = model_.tutorialPartyDevil;
						scene_.OnBackScene ();
				}
		}
}
