/*
 * Runs a devil-sale screen. Create instantiates the prefab, stores the model and calls Setup,
 * which wires the sort/filter button, the OK button, the price popups and the scrolled icon grid.
 * The shared state is sellDevils, a list of chosen uniq ids in click order. Clicks add or remove
 * ids, ButtonSetup and UpdateSelectLabel restyle icons from the list, and the model's SellCheck
 * and price lookups set the OK button material and the gold/ticket popups. End saves the scroll
 * offset, and Restart restores it and rebuilds rows only when the shown id order changed. Outcomes
 * reach the host through the public Action fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TALVORA;
using TALVORA.Common;
using TALVORA.uGUI;
using UnityEngine.UI;

namespace Peltevex.Scenes.DevilSale
{
		public class View : Peltevex.Utility.MVC.View
		{
				public enum DramaType
				{
						Normal,
						Tutorial,
				};
	
				/// <summary>
				/// Invoked from the sort/filter button; when it is null the click is ignored.
				/// </summary>
				public Action onClickFilter;

				/// <summary>
				/// Receives the devil whose icon was long-pressed; when it is null nothing happens.
				/// </summary>
				public Action<Http.Devil.SCDevil> onLongPressDevil;

				public Action onClickBack;

				/// <summary>
				/// Receives a copy of the chosen uniq ids in selection order, and only after
				/// SellCheck(true) passes.
				/// </summary>
				public Action<long[]> onDevilSaleOk;
				#region Inspector
				[SerializeField]
				private Animator anim;
				[SerializeField]
				private ReuseScroll rscr;

				[SerializeField]
				private Button okBtn;

				[SerializeField]
				private Material normalMaterial;

				[SerializeField]
				private Material disabledMaterial;

				[SerializeField]
				private Transform content;

				[SerializeField]
				private Transform filterRoot;
				#endregion

				private Game.SortFilter.Button viewFilter;

				private Game.PlayerInfo.ResourceView resourceView;

				private Common.UI.InfoView infoView;

				private Common.UI.ButtonBack btnBack;

				private Model model_;

				/// <summary>
				/// model_ is assigned before Setup because Setup, price lookups and every
				/// selectability check read the model.
				/// </summary>
				public static View Create (Model model, Http.Devil.SCDevil[] devils, string sortName, bool filtered)
				{
						View view = Sys.UI.Manager.Create<View> ("Prefabs/DevilSale/devil_sale_ui", null, "devil_sale", null, TALVORA.uGUI.Layer.UI, false);
                        view.model_ = model;
                        view.Setup(devils, sortName, filtered);
                        return view;
				}

				/// <summary>
				/// Uniq ids chosen for sale, in click order. Each id's list position + 1 is the
				/// number UpdateSelectLabel prints on its icon.
				/// </summary>
				private List<long> sellDevils = new List<long>();

				/// <summary>
				/// Scroll offset saved by End and reapplied by Restart, so returning to the screen
				/// keeps the list position.
				/// </summary>
				private Vector2 content_pos = Vector2.zero;

				public void End()
				{
						content_pos = content.GetComponent<RectTransform>().anchoredPosition;
				}
	
				/// <summary>
				/// Re-entry path. It rebuilds the display list and recreates rows only when the ids
				/// differ from the icons under content. Otherwise it restyles the existing icons,
				/// including fresh price text.
				/// </summary>
				public void Restart (Http.Devil.SCDevil[] devils)
				{
						content.GetComponent<RectTransform>().anchoredPosition = content_pos;
                        anim.SetTrigger("entry");

						// Chosen devils that are missing from the incoming array are fetched from
						// the model, so they stay visible and can still be deselected.
						devils = CreateDevils (devils);

						if (needRefresh (devils)) {
								RefreshDevils (devils);
						} else {
								SelectableCheck(false);
						}
						viewFilter.OnEntry ();
						viewFilter.SetNum (TALVORA.Text.Manager.GetText ("game_num_slash_max", Game.DevilList.Model.DevilNum, Game.DevilList.Model.DevilMax));

						if (SellCheck (false)) {
								okBtn.image.material = normalMaterial;
						} else {
								okBtn.image.material = disabledMaterial;
						}

						if (infoView)
								infoView.gameObject.SetActive (true);

						if (resourceView != null) {
								resourceView.OnEntry ();
						}
				}

				public void ChangeSort (string sortName, bool filtered)
				{
						viewFilter.ChangeSort (sortName);
						viewFilter.EnableFilter (filtered);
				}

				/// <summary>
				/// Empties the selection and hides both price popups. Icon styling is unchanged
				/// until the next ButtonSetup or rebuild.
				/// </summary>
				public void Reset ()
				{
						sellDevils = new List<long>();
						resourceView.EndPopup (Game.PlayerInfo.Model.ValueType.MACCA);
						resourceView.EndPopup (Game.PlayerInfo.Model.ValueType.TICKET);
				}

				public void OnDramaStart (int idx, DramaType type)
				{
						switch (type) {
						case DramaType.Normal:
								OnNormaDramaStart (idx);
								break;
						case DramaType.Tutorial:
								OnTutorialDramaStart (idx);
								break;
						}
				}
	
				public void OnDramaEnd (int idx, DramaType type)
				{
						switch (type) {
						case DramaType.Normal:
								OnNormaDramaEnd (idx);
								break;
						case DramaType.Tutorial:
								OnTutorialDramaEnd (idx);
								break;
						}
				}

				public void OnNormaDramaStart (int idx)
				{
				}

				public void OnNormaDramaEnd (int idx)
				{
				}
		
				public void OnTutorialDramaStart (int idx)
				{
				}

				public void InvokeDramaTap (int idx, string tag)
				{
				}
		
				public void OnTutorialDramaEnd (int idx)
				{
				}
		
				private void Setup (Http.Devil.SCDevil[] devils, string sortName, bool filtered)
				{
						viewFilter = Game.SortFilter.Button.Create (filterRoot, sortName, true);
						viewFilter.onClickFilter = OnClickFilter;
						viewFilter.SetNum (TALVORA.Text.Manager.GetText ("game_num_slash_max", Game.DevilList.Model.DevilNum, Game.DevilList.Model.DevilMax));

						// The listener is added only here, so Setup must run once per view or OK
						// would fire twice.
						okBtn.onClick.AddListener (OnDevilSaleOK);
						if (SellCheck (false)) {
								okBtn.GetComponent<Image>().material = normalMaterial;
						} else {
								okBtn.GetComponent<Image>().material = disabledMaterial;
						}

						ChangeSort (sortName, filtered);

						resourceView = Peltevex.Game.PlayerInfo.ResourceView.CreateDialogSale (Game.PlayerInfo.ResourceView.SaleType.ALL, transform, TALVORA.uGUI.Layer.Overlay);

						RefreshDevils (devils);

						anim.SetTrigger ("entry");

						// The tutorial tag is put on the OK button only while model_.isTutorial is
						// set.
						if (model_.isTutorial) {
								okBtn.gameObject.tag = "tutorial_tgt_node_0";
						}
				}

				/// <summary>
				/// Builds the display order: items first, then chosen devils absent from the input,
				/// then the remaining non-items. With input [A(item), B, C] and sellDevils [D, B],
				/// the result is [A, D, B, C]. D is added from the model, and B is not duplicated
				/// because it is already in the input.
				/// </summary>
				private Http.Devil.SCDevil[] CreateDevils (Http.Devil.SCDevil[] devils)
				{

						List<Http.Devil.SCDevil> needAddList = new List<Http.Devil.SCDevil> ();

						// OPアイテムを追加
						needAddList.AddRange (devils.Where (T => T.isItem));

						// 選択済みデビルを追加
						foreach (long uniq in sellDevils) {
								// 選択済みかどうか
								if (!System.Array.Exists (devils, T => T.uniq == uniq)) {
										needAddList.Add (model_.FindDevil (uniq));
								}
						}

						// 通常デビルを追加
						needAddList.AddRange (devils.Where (T => !T.isItem));

						return needAddList.ToArray ();
				}

				private void CreateLines (Http.Devil.SCDevil[] devils)
				{
						rscr.Clear ();

            // With the skill-point sort the icons show skill points; with any other sort they show
            // level.
            Game.Devil.IconSBtnView.ViewType type = 
                (model_.SortIndex == Game.DevilList.Model.Sort.SkillPt) ? Game.Devil.IconSBtnView.ViewType.SkillPt : Game.Devil.IconSBtnView.ViewType.Lv;
						// Row count rounds up. If NUM were 5, 11 devils would give (11 + 4) / 5 =
						// 3 rows, and the last row would be partly filled.
						int num = (devils.Length + Buildup.UI.LineView.NUM - 1) / Buildup.UI.LineView.NUM;
						// One handler serves both first display and updates. Row idx shows devils
						// starting at idx * NUM, and its icons are restyled from sellDevils every
						// time it is bound.
						rscr.onStartItem = rscr.onUpdateItem = (int idx, GameObject go) => {
								Buildup.UI.LineView view = go.GetComponent<Peltevex.Scenes.Buildup.UI.LineView> ();
								view.Setup (devils, idx * Buildup.UI.LineView.NUM, 0, null, type, null);
								view.onClick = OnDevilClicked;
								view.onLongPress = OnLongPressItem;
								ButtonSetup (view.GetComponentsInChildren<Game.Devil.IconSBtnView> ());
						};
						rscr.Setup (num, 0);
				}
	
				/// <summary>
				/// Each icon is first reset to unlocked and valid, then marked selected, in party,
				/// or plain. After that, blocking states are applied in priority order: lock, gate
				/// dungeon, helper, defence. noUpdateText keeps the current price text.
				/// </summary>
				private void ButtonSetup (Game.Devil.IconSBtnView[] btns, bool noUpdateText = false)
				{
						foreach (Game.Devil.IconSBtnView btn in btns) {
								string locTag = string.Empty;
								string tagString = string.Empty;

								int gold = model_.GetPriceGold (btn.Devil);
								int ticket = model_.GetPriceTicket (btn.Devil);

								// Gold is shown whenever it is non-zero; otherwise the ticket
								// price is shown, even when it is 0. For gold 0 and ticket 3, the
								// text is the ticket tag followed by "3", and SetPriceText
								// receives false.
								if (gold != 0) {
										Common.Context.ItemToLocalizeIconTag (100, out locTag);
										tagString = gold.ToString ();
								} else {
										Common.Context.ItemToLocalizeIconTag (20100, out locTag);
										tagString = ticket.ToString ();
								}

								string dispText = locTag + tagString;
								if (!noUpdateText) {
										btn.SetPriceText (dispText, gold != 0);
								}

								btn.DispLock (false);
								btn.SetValid (true);

								// 選択済みチェック
								if (sellDevils.Exists (T => T == btn.Devil.uniq)) {
										btn.SetSelected (true);
								} else if (model_.isInParty (btn.Devil.uniq)) {
										// パーティー使用中
										btn.SetParty (false);
								} else {
										btn.SetSelected (false);
								}

								// The lock check comes first in the chain, so a locked devil that
								// is also in a gate dungeon, helping or defending shows only the
								// lock message when tapped.
								if (btn.Devil.is_lck) {
										// ロック指定デビル
										btn.DispLock (true);
										// MEMO：ロックが付いているカードだけ選択解除できる状態
										if (sellDevils.Exists (T => T == btn.Devil.uniq)) {
												btn.SetSelected (true);
										} else {
												btn.SetValid (false);
												btn.onInvalid = (dv) => {
														Common.UI.FlyText.View.Add (TALVORA.Text.Manager.GetText ("devil_sale_ng_lock"));
												};
										}
								} else if (model_.isGateDungeon (btn.Devil.uniq)) {
										// ゲートダンジョン中
										btn.SetValid (false);
										btn.SetDungeon ();
										btn.onInvalid = (dv) => {
												Common.UI.FlyText.View.Add (TALVORA.Text.Manager.GetText ("devil_sale_ng_dungeon"));
										};
								} else if (model_.isHelper (btn.Devil.uniq)) {
										// 救援中
										btn.SetValid (false);
										btn.SetHelper ();
										btn.onInvalid = (dv) => {
												Common.UI.FlyText.View.Add (TALVORA.Text.Manager.GetText ("devil_sale_ng_coop"));
										};
								} else if (model_.isDefence(btn.Devil.uniq))
                {
                    btn.SetValid(false);
                    btn.SetDefence();
                    btn.onInvalid = (dv) => {
                        Common.UI.FlyText.View.Add (TALVORA.Text.Manager.GetText("devil_sale_ng_defence"));
                    };
                }
						}

						// Labels are recomputed after every restyle because their numbers depend
						// on positions in sellDevils.
						UpdateSelectLabel (btns);
				}
	
				/// <summary>
				/// With sellDevils [7, 3], uniq 7 is labelled 1 and uniq 3 is labelled 2; icons not
				/// in the list have their label cleared.
				/// </summary>
				private void UpdateSelectLabel (Game.Devil.IconSBtnView[] btns)
				{
						foreach (Game.Devil.IconSBtnView btn in btns) {
								int index = sellDevils.FindIndex (uniq => uniq == btn.Devil.uniq);

								if (index < 0) {
										btn.SetMaterialLabel (false, string.Empty, 1);
								} else {
										btn.SetMaterialLabel (true, TALVORA.Text.Manager.GetText ("devil_sale_select_label"), (index + 1));
								}
						}
				}
	
				/// <summary>
				/// Restyles only the icons currently instantiated under content, not the whole
				/// devil list.
				/// </summary>
				private void SelectableCheck (bool noUpdateText = false)
				{
						Game.Devil.IconSBtnView[] btns = content.GetComponentsInChildren<Game.Devil.IconSBtnView> ();
						ButtonSetup (btns, noUpdateText);
				}

				/// <summary>
				/// True when the ids differ in count or order from the icons now under content,
				/// including differences in order alone.
				/// </summary>
				private bool needRefresh (Http.Devil.SCDevil[] devils)
				{
						Game.Devil.IconSBtnView[] btns = content.GetComponentsInChildren<Game.Devil.IconSBtnView> ();

						long[] cur_uniq = devils.Select (X => X.uniq).ToArray ();
						long[] next_uniq = btns.Select (X => X.Devil.uniq).ToArray ();

						return !cur_uniq.SequenceEqual (next_uniq);
				}
		
				private void RefreshDevils (Http.Devil.SCDevil[] devils)
				{
						CreateLines (devils);
				}

				private void OnDevilClicked (Http.Devil.SCDevil devil, Game.Devil.IconSBtnView btn)
				{
						_devilClicked (devil, btn);
				}

				/// <summary>
				/// Toggles one devil's selection; removeOnly (used by UpdateDevil) only allows
				/// deselection. Afterwards it refreshes every label, the OK material and the price
				/// popups from the whole selection.
				/// </summary>
				private void _devilClicked (Http.Devil.SCDevil devil, Game.Devil.IconSBtnView btn, bool removeOnly = false)
				{
						int index = sellDevils.FindIndex (uniq => uniq == devil.uniq);

						if (index >= 0) {
								// 選択中だったけれど無くなるので、素のボタンにする
								if (model_.isInParty (devil.uniq)) {
										// パーティー使用中
										btn.SetParty (false);
								} else {
										btn.SetSelected (false);
								}

								// 選択解除
								sellDevils.RemoveAt (index);
				
								// 削除されてしまうので削除されたかチェック
								var new_devils = model_.Devils;
								// A devil can be shown only because CreateDevils added it back as
								// selected. Once deselected and absent from model_.Devils, the
								// grid is rebuilt so it disappears.
								if (!System.Array.Exists (new_devils, T => T.uniq == btn.Devil.uniq)) {
										// 削除されたので再構成を行う
										RefreshDevils (CreateDevils (new_devils));
								}
						} else if (!removeOnly) {
								btn.SetSelected (true);

								// 選択を追加
								sellDevils.Add (devil.uniq);
						}
						
						// ロックかどうかを見て色をかえる
						if (devil.is_lck) {
								// Locked devils are marked invalid after any toggle, which matches
								// ButtonSetup, where only an already-selected locked devil stays
								// selectable.
								btn.SetValid (false);
						}

						var btns = content.GetComponentsInChildren<Game.Devil.IconSBtnView> ();
						UpdateSelectLabel (btns);

						if (SellCheck (false)) {
								okBtn.GetComponent<Image>().material = normalMaterial;
						} else {
								okBtn.GetComponent<Image>().material = disabledMaterial;
						}

						// Totals are taken over the whole selection, and a zero total hides that
						// popup. If the selection totals gold 500 and ticket 0, the gold popup
						// shows 500 and the ticket popup is ended.
						int gold = model_.GetPriceGold (sellDevils.ToArray ());
						int ticket = model_.GetPriceTicket (sellDevils.ToArray ());

						if (gold != 0) {
								resourceView.SetPopup (Game.PlayerInfo.Model.ValueType.MACCA, gold);
						} else {
								resourceView.EndPopup (Game.PlayerInfo.Model.ValueType.MACCA);
						}

						if (ticket != 0) {
								resourceView.SetPopup (Game.PlayerInfo.Model.ValueType.TICKET, ticket);
						} else {
								resourceView.EndPopup (Game.PlayerInfo.Model.ValueType.TICKET);
						}
				}

				public void ScreenInfoUpdate ()
				{
						if (infoView == null) {
								// The info view is created only once and is reactivated by
								// Restart.
								infoView = Common.UI.InfoView.Create (TALVORA.Text.Manager.GetText ("devil_sale_info_msg"), "devil_sale");
						}

						if (btnBack != null) {
								// The back button is created once under this view. Later calls
								// move it to the last sibling so it draws above other children,
								// and they reassign its handler.
								btnBack.transform.SetAsLastSibling ();
								btnBack.onClick = OnClickBack;
						} else {
								btnBack = Common.UI.ButtonBack.Create (transform);
								btnBack.onClick = OnClickBack;
						}
				}

				private void OnClickBack ()
				{
						if (onClickBack != null) {
								onClickBack ();
						}
				}

				private bool SellCheck (bool fly)
				{
						// fly is passed through to the model: false for silent checks that pick
						// the OK material, true on the actual OK press.
						return model_.SellCheck (sellDevils.ToArray (), fly);
				}
	
				private void OnDevilSaleOK ()
				{
						if (SellCheck (true) && onDevilSaleOk != null) {
								onDevilSaleOk (sellDevils.ToArray ());
						}
				}

				private void OnClickFilter ()
				{
						if (onClickFilter != null) {
								onClickFilter ();
						}
				}

				private void OnLongPressItem (Http.Devil.SCDevil devil)
				{
						if (onLongPressDevil != null) {
								onLongPressDevil (devil);
						}
				}

				/// <summary>
				/// Applies fresh data for one devil. A null devil is ignored. The method searches
				/// the live rows for its icon, updates the new and lock badges, deselects it
				/// through removeOnly, and finally restyles all icons while keeping the price text.
				/// If no live row holds the icon, only the restyle runs.
				/// </summary>
				public void UpdateDevil (Http.Devil.SCDevil devil)
				{
						if (devil == null) {
								return;
						}

						Game.Devil.IconSBtnView btn = null;

						foreach (var line in rscr.ItemList) {
								var btns = line.GetComponentsInChildren<Game.Devil.IconSBtnView> ();
								btn = Array.Find (btns, T => T.Devil.uniq == devil.uniq);
								if (btn != null) {
										break;
								}
						}

						if (btn != null) {
								btn.SetNew (devil.is_new);
								btn.DispLock (devil.is_lck);

								// Any update removes this devil from the sale selection and
								// refreshes the totals.
								_devilClicked (devil, btn, true);
						}

						SelectableCheck(true);
				}
		}
}
