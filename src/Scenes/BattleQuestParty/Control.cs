/*
 * Runs the party confirmation screen shown before a quest battle. Control restores the one or two
 * battle parties from PlayerPrefs, builds the view, and wires view callbacks that open selection
 * scenes or start the battle. Model extends Game.Party.Model with quest, helper, tutorial and
 * notification data, plus the PlayerPrefs key builders that Control uses to save each slot's
 * summoner id and party index. OnStart must run before StartControl, because StartControl attaches
 * handlers to the view and back button that OnStart creates. StopControl detaches them; MoveBattle
 * and the tutorial-end paths call it before their requests and call StartControl again when
 * control comes back to this screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TALVORA.Text;
using TALVORA.Http;
using Peltevex.Sys.Scene;
using Peltevex.Http.Notification;
using Peltevex.Http.Quest;
using Peltevex.Http.Party;
using Peltevex.Http.Devil;
using Peltevex.Http.Summoner;
using Peltevex.Game.Party;
using Peltevex.Game.AutoPlay;
using Peltevex.Game.Tutorial;
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Game.Chat;
using Attribute = Peltevex.Sys.Scene.Attribute;
using Text = TALVORA.Text;

namespace Peltevex.Scenes.BattleQuestParty
{
	/// <summary>
	/// Every handler reads and writes the shared model_.battleParties array, which OnStart sizes
	/// from the quest's pty value.
	/// </summary>
	public class Control : MonoBehaviour
	{
		private Scene scene_;
		private Model model_;
		/// <summary>
		/// Stays null until the first OnStart builds it; later OnStart calls see it set and only
		/// push notifications to the existing view.
		/// </summary>
		private View view_;
		private Common.UI.ButtonBack btnBack_;
		// 魂ドロップ
		private bool isMagatamaDrop = false;
		/// <summary>
		/// Both drop flags start false, are set true in onBattle once the party checks pass, and
		/// are handed to Battle.Argument.SetDrop in MoveBattle.
		/// </summary>
		private bool isDevilTalk = false;

		public void OnInit()
		{
			
		}
		public void OnStart()
		{
			Game.MainMenu.Control.Open(Game.MainMenu.Scene.Story, null);
			Game.Chat.Control.Create(Game.Chat.Scene.Normal);
			// pty gives the number of battle parties, and only 1 and 2 are handled below, so any
			// other value leaves battleParties as it was. The key arrays have the same length; for
			// example, pty 2 gives the summoner keys QuestStoryParty2_1 and QuestStoryParty2_2.
			int party_num = model_.Quest.pty;
			string[] summoner_keys = model_.GetPrefKeySummoner(party_num);
			string[] index_keys = model_.GetPrefKeyIndex(party_num);
			switch (party_num)
			{
				case 1:
					{
						model_.battleParties = new Game.Party.Model.Party[1];
						// The saved summoner id picks the party. A missing key reads as 0, and
						// when no party matches, the first party is used instead.
						int id = PlayerPrefs.GetInt(summoner_keys[0], 0);
						model_.battleParties[0] = Array.Find(model_.Parties, t => t.summoner.id == id);
						if(model_.battleParties[0] == null)
						{
							model_.battleParties[0] = model_.Parties[0];
						}
						if(model_.battleParties[0] != null)
						{
							// During the edit tutorial, the saved keys are overwritten with the
							// first party's summoner and index without reading the saved index, so
							// later runs load the first party.
							if(model_.IsEditTutorial)
							{
								PlayerPrefs.SetInt(summoner_keys[0], model_.Parties[0].summoner.id);
								PlayerPrefs.SetInt(index_keys[0], model_.Parties[0].Current);
							}
							else
							{
								// A missing index key gives 1. The result is written back so both
								// keys exist for later runs and for onClickPartyIndex.
								model_.battleParties[0].Current = PlayerPrefs.GetInt(index_keys[0], 1);
								PlayerPrefs.SetInt(summoner_keys[0], model_.battleParties[0].summoner.id);
								PlayerPrefs.SetInt(index_keys[0], model_.battleParties[0].Current);
							}
						}
						break;
					}
				case 2:
					{
						model_.battleParties = new Game.Party.Model.Party[2];
						int id = PlayerPrefs.GetInt(summoner_keys[0], 0);
						model_.battleParties[0] = Array.Find(model_.Parties, t => t.summoner.id == id);
						// Here each fallback checks that Parties holds enough entries, so a slot
						// can stay null when there are too few parties; the following blocks and
						// later handlers check for that null.
						if(model_.battleParties[0] == null && model_.Parties.Length >= 1)
						{
							model_.battleParties[0] = model_.Parties[0];
						}
						if(model_.battleParties[0] != null)
						{
							model_.battleParties[0].Current = PlayerPrefs.GetInt(index_keys[0], 1);
							PlayerPrefs.SetInt(summoner_keys[0], model_.battleParties[0].summoner.id);
							PlayerPrefs.SetInt(index_keys[0], model_.battleParties[0].Current);
						}
						// The second slot repeats the lookup with the second keys. If both keys
						// hold the same summoner id, both slots get the same party object.
						id = PlayerPrefs.GetInt(summoner_keys[1], 0);
						model_.battleParties[1] = Array.Find(model_.Parties, t => t.summoner.id == id);
						if(model_.battleParties[1] == null && model_.Parties.Length >= 2)
						{
							model_.battleParties[1] = model_.Parties[1];
						}
						if(model_.battleParties[1] != null)
						{
							model_.battleParties[1].Current = PlayerPrefs.GetInt(index_keys[1], 1);
							PlayerPrefs.SetInt(summoner_keys[1], model_.battleParties[1].summoner.id);
							PlayerPrefs.SetInt(index_keys[1], model_.battleParties[1].Current);
						}
						break;
					}
			}
			if(view_ == null)
			{
				// Runs on the first start only: the background, view, resource bar, info banner
				// and back button are created once and reused on later starts.
				Game.Party.BG.Create();
				view_ = View.Create(
					model_.battleParties,
					model_.Quest,
					model_.Helper,
					model_.LimitType,
					model_.LimitSummonerIds,
					model_.IsEditTutorial,
					model_.Notification_list);

				Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.DevilBuster, view_.transform, Layer.Overlay);

				Common.UI.InfoView.Create(Text.Manager.GetText("battle_party_msg"), "battle_quest_party");
				btnBack_ = Common.UI.ButtonBack.Create(view_.transform);

				bool is_lock = Common.Context.IsLock(48);
				view_.SetActivePartyIndex(is_lock == false);

				// At most one tutorial drama starts, and the chosen transform gets the tag
				// tutorial_tgt_node_0 before ViewOnDrama.Create. Tutorial 409 ends through
				// OnCoopSelectTutorialEnd, and 454 and 205 end through OnTutorialEnd. The edit
				// tutorial steps 001, 003 and 005 send taps to OnTutorialTap instead of passing an
				// end callback.
				if(model_.igt != null && model_.igt.id == 409)
				{
					view_.ItemViewArray[0].TrsTutHelperRoot.tag = "tutorial_tgt_node_0";
					Game.Drama.ViewOnDrama.Create(model_.igt, model_.progress, this.OnCoopSelectTutorialEnd, null, null, false, Layer.Overlay, false);
				}
				else if(model_.IsEditTutorial)
				{
					if(model_.progress == "001")
					{
						view_.ItemViewArray[0].TrsTutDevilRoot.tag = "tutorial_tgt_node_0";
						Game.Drama.ViewOnDrama.Create(model_.igt, model_.progress, null, this.OnTutorialTap, null, false, Layer.Overlay, false);
					}
					else if(model_.progress == "003")
					{
						view_.ItemViewArray[0].TrsTutPartyRoot.tag = "tutorial_tgt_node_0";
						Game.Drama.ViewOnDrama.Create(model_.igt, model_.progress, null, this.OnTutorialTap, null, false, Layer.Overlay, false);
					}
					else if(model_.progress == "005")
					{
						view_.TrsTutBattleRoot.tag = "tutorial_tgt_node_0";
						Game.Drama.ViewOnDrama.Create(model_.igt, model_.progress, null, this.OnTutorialTap, null, false, Layer.Overlay, false);
					}
				}
				else if (model_.igt != null && model_.igt.id == 454)
				{
					view_.TrsTutAutoPlay.tag = "tutorial_tgt_node_0";
					Game.Drama.ViewOnDrama.Create(model_.igt, model_.progress, this.OnTutorialEnd, null, null, false, Layer.Overlay, false);
				}
				else if (model_.igt != null && model_.igt.id == 205)
				{
					view_.TrsTutMultiEdit.tag = "tutorial_tgt_node_0";
					Game.Drama.ViewOnDrama.Create(model_.igt, model_.progress, this.OnTutorialEnd, null, null, false, Layer.Overlay, false);
				}
			}
			else if (model_.Notification_list != null && model_.Notification_list.Length > 0)
			{
				// Notification_list merges by type on each set, so entries already held stay in
				// the list.
				view_.SetNotification(model_.Notification_list);
			}
		}
		public void StartControl()
		{
			// Each assignment replaces the previous handler, so calling StartControl again after
			// StopControl restores the same behavior.
			this.btnBack_.onClick = () => 
			{
				scene_.OnBackScene();
			};
			this.view_.onBattle = (quest) =>
			{
#region -------重複悪魔チェック--------
				// The duplicate check runs only for two filled parties. results collects the
				// devils of the first party whose uniq also appears in the second, skipping null
				// slots, and any match opens Party.Duplicate instead of the battle.
				SCDevil[] results = null;
				if(model_.battleParties.Length == 2 
						&& model_.battleParties[0] != null
						&& model_.battleParties[1] != null)
				{
					results = Array.FindAll(model_.battleParties[0].Devils,
						(_devil) =>
						{
							if(_devil == null)
							{
								return false;
							}
							return Array.Exists(model_.battleParties[1].Devils,
								(__devil) =>
								{
									if(__devil == null)
									{
										return false;
									}
									return __devil.uniq == _devil.uniq;
								});
						});
				}
				if(results != null && results.Length > 0)
				{
					scene_.OnAddScene("Party.Duplicate", new Party.Duplicate.Argument(results));
				}
				else
#endregion
#region -------編成チェック--------
				{
					// Returns true when any slot is null or holds only null devils. For example,
					// with two parties where every Devils entry of the second is null,
					// is_devil_empty stays true for i = 1 and the empty-party dialog shows.
					Func<bool> is_empty_battleparty = () => 
					{
						bool is_empty = false;
						for(int i = 0; i < model_.battleParties.Length; i++)
						{
							bool is_devil_empty = true;
							if(model_.battleParties[i] != null)
							{
								for(int j = 0; j < model_.battleParties[i].Devils.Length; j++)
								{
									if(model_.battleParties[i].Devils[j] == null)
									{
										continue;
									}
									is_devil_empty = false;
									break;
								}
							}
							is_empty |= is_devil_empty;
						}
						return is_empty;
					};
					if(is_empty_battleparty())
					{
						new Common.UI.Dialog.Control(null, Text.Manager.GetText("battle_party_empty"),
							null, null,
							Common.UI.Dialog.Size.S,
							new Common.UI.Dialog.Button[] {Common.UI.Dialog.Button.Close});
					}
					else
#endregion
#region -------上限チェック--------
					{
						// Warnings are joined with blank lines; an empty message means no warning,
						// and the battle starts at once.
						string message = string.Empty;

						if(view_.Is_limit)
						{
							message += Text.Manager.GetText("party_limit_dialog_msg");
						}

						// These are set before the warnings, so MoveBattle receives true drop
						// flags whenever it is reached from this handler.
						isMagatamaDrop = true;
						isDevilTalk = true;
						if(model_.IsMagatamaMax)
						{
							if(message != string.Empty)
							{
								message += "\n\n";
							}
							message += Text.Manager.GetText("quest_magatama_full");
						}
						if(model_.IsCardMax)
						{
							if(message != string.Empty)
							{
								message += "\n\n";
							}
							message += Text.Manager.GetText("quest_devil_full");
						}
						if(message != string.Empty)
						{
							// With the view's limit flag set, the dialog has only Close, so the
							// battle cannot start from it. Otherwise a second OK button closes the
							// dialog and calls MoveBattle. Example: card max alone gives two
							// buttons, while the limit flag plus card max gives one.
							int button_num = 2;
							if(view_.Is_limit)
							{
								button_num = 1;
							}
							Common.UI.Dialog.Button[] button = new Common.UI.Dialog.Button[button_num];
							button[0] = Common.UI.Dialog.Button.Close;
							if(!view_.Is_limit)
							{
								button[1] = new Common.UI.Dialog.Button();
								button[1].size = Common.UI.ButtonCommon.Size.Medium;
								button[1].color = Common.UI.ButtonCommon.Color.Yellow;
								button[1].text = Text.Manager.GetText("common_ok");
								button[1].isClose = true;
								button[1].onClick = () => 
								{
									MoveBattle(quest);
								};
							}

							new Common.UI.Dialog.Control(null, message, null, null, Common.UI.Dialog.Size.Auto, button);
						}
						else
						{
							MoveBattle(quest);
						}
					}
				}
			};
#endregion
			this.view_.onChange = (idx, party) =>
			{
				// Lock 3 blocks both party change and devil selection and shows the lock message
				// instead.
				if(Common.Context.IsLock(3))
				{
					Common.Context.DispLockMsg();
					return;
				}
				Attribute attribute = Attribute.Backable;
				attribute.arg = new BattlePartySelect.Argument(
					idx,
					party.summoner.id,
					model_.SCParties,
					model_.SCSummoners,
					model_.igt,
					model_.progress,
					model_.IsMagatamaMax,
					model_.IsCardMax,
					model_.LimitType,
					model_.LimitSummonerIds
				);
				scene_.OnNextScene("BattlePartySelect", attribute);
			};

			this.view_.onInfo = (party) =>
			{
				scene_.OnAddScene("BattlePartyInfo", new BattlePartyInfo.Argument(party.summoner));
			};

			this.view_.onClickDevil = (pos, summoner, devil) =>
			{
				if(Common.Context.IsLock(3))
				{
					Common.Context.DispLockMsg();
					return;
				}
				// 0 is passed when the tapped slot holds no devil.
				long select_devil_uniq = 0;
				if(devil != null)
				{
					select_devil_uniq = devil.uniq;
				}

				// The main and sub SCParty records are looked up by summoner id; a missing slot
				// passes null.
				SCParty party_main = null;
				SCParty party_sub = null;
				if(model_.battleParties != null)
				{
					if(model_.battleParties.Length > 0 && model_.battleParties[0] != null)
					{
						party_main = model_.GetSCParty(model_.battleParties[0].summoner.id);
					}
					if(model_.battleParties.Length > 1 && model_.battleParties[1] != null)
					{
						party_sub = model_.GetSCParty(model_.battleParties[1].summoner.id);
					}
				}

				Attribute attribute = Attribute.Backable;
				attribute.arg = new BattleDevilSelect.Argument(
					model_.SCParties,
					model_.SCSummoners,
					pos,
					party_main,
					party_sub,
					summoner,
					select_devil_uniq,
					Text.Manager.GetText("devil_select_msg"),
					model_.igt,
					model_.progress,
					model_.tutorialPartyDevil,
					0,
					model_.IsMagatamaMax,
					model_.IsCardMax,
					true,
					model_.LimitType,
					model_.LimitSummonerIds
				);
				scene_.OnNextScene("BattleDevilSelect", attribute);
			};
			view_.onLongPressDevil = (devil, party) =>
			{
				if(devil == null)
				{
					return;
				}

				Attribute attribute = Attribute.Backable;
				// Only the party's non-null devils go into the id list passed to the Devil scene,
				// together with the pressed devil's uniq.
				Http.Devil.SCDevil[] devils = Array.FindAll(party.Devils, t => t != null);

				attribute.arg = new Devil.Argument(devil.uniq, Game.DevilList.Model.GetUniqIds(devils), -1, true);
				scene_.OnNextScene("Devil", attribute);

			};

			this.view_.onClickSummoner = (summoner) =>
			{
				scene_.OnAddScene(
					"SummonerSimple",
					new SummonerSimple.Argument (
						summoner, 
						string.Empty));
			};

			this.view_.onLongPressSummoner = (summoner) =>
			{
				scene_.OnAddScene(
					"SummonerSimple",
					new SummonerSimple.Argument (
						summoner, 
						string.Empty));
			};

			this.view_.onHelper = (helper) => 
			{
				scene_.OnAddScene (
					"DevilSimple",
					new DevilSimple.Argument (
						helper.friend.user_id, 
						helper.friend.helper.uniq,
						false,
						false,
						false,
						true));
			};

			this.view_.onQuestDevil = (devil) =>
			{
				// Quest devils pass 0 as the user id, while helpers pass the friend's user id.
				scene_.OnAddScene (
					"DevilSimple",
					new DevilSimple.Argument (
						0, 
						devil.uniq,
						true,
						false,
						false,
						false));
			};

			// A true value turns auto off at once. False opens SettingView, and IsAuto takes
			// whatever value its close callback reports; MoveBattle later reads IsAuto to create
			// auto play.
			this.view_.onAuto = (value) =>
			{
				if(value)
				{
					view_.IsAuto = false;
				}
				else
				{
					SettingView setting_view = SettingView.Create("battle_quest_party", Layer.Overlay);
					setting_view.onClosed = (_value) =>
					{
						view_.IsAuto = _value;
					};
					
				}
			};

			this.view_.onAutoLock = () =>
			{
				Common.Context.DispLockMsg();
			};

			this.view_.onClickBook = () =>
			{
				scene_.OnAddScene(
					"Boost",
					new Boost.Argument(true, model_.Quest.is_talk));
			};

			// Switches a slot to another party index, redraws its devils and saves the index under
			// that slot's key, which OnStart reads back on the next entry.
			this.view_.onClickPartyIndex = (_viewIdx, _partyIdx) =>
			{
				Game.Party.Model.Party party = model_.battleParties[_viewIdx];
				party.Current = _partyIdx;
				view_.RefreshDevils(model_.battleParties, _viewIdx, model_.IsEditTutorial);
				string[] keys = model_.GetPrefKeyIndex(model_.Quest.pty);
				PlayerPrefs.SetInt(keys[_viewIdx], party.Current);
			};

#region Chat
			if (!Game.Chat.Control.IsEnableNoticeBtn())
			{
				Game.Chat.Control.EnableControl();
			}
#endregion
			//自動戦闘で次のクエストへ進む処理
			if(Game.AutoPlay.Model.isAutoPlay)
			{
				// While auto play is active, the battle request goes out as soon as the handlers
				// are set. This skips the checks in onBattle and leaves the drop flags at their
				// current values.
				MoveBattle(model_.Quest);
			}

		}

		/// <summary>
		/// Called before the battle request and the tutorial-end requests; StartControl attaches
		/// the handlers again when control should return.
		/// </summary>
		public void StopControl()
		{

			this.btnBack_.onClick = null;
			this.view_.onBattle = null;
			this.view_.onClickDevil = null;
			this.view_.onLongPressDevil = null;
			this.view_.onChange = null;
			this.view_.onInfo = null;
			this.view_.onLongPressSummoner = null;
			this.view_.onHelper = null;
			this.view_.onQuestDevil = null;
			this.view_.onAuto = null;
			this.view_.onAutoLock = null;
			this.view_.onClickBook = null;
			this.view_.onClickPartyIndex = null;
			Game.Chat.Control.DisableControl();
		}

		public void OnEnd()
		{
			
		}

		/// <summary>
		/// Stops control while the end of the igt tutorial is reported. Success restarts control,
		/// and a failure returns to the title.
		/// </summary>
		private void OnCoopSelectTutorialEnd(bool is_skip)
		{
			this.StopControl();
			TutorialDramaConnect.InGameTutorialEnd(
				model_.igt.id,
				false,
				() => 
				{
					this.StartControl();
				},
				_ => Common.Static.ReturnTitle()
			);
		}

		private void OnTutorialEnd(bool is_skip)
		{
			this.StopControl();
			TutorialDramaConnect.InGameTutorialEnd(
				model_.igt.id,
				is_skip,
				() => 
				{
					this.StartControl();
				},
				_ => Common.Static.ReturnTitle()
			);
		}

		/// <summary>
		/// This is the last edit-tutorial step: once the end is reported, the view's battle click
		/// is triggered for the quest.
		/// </summary>
		private void OnBattlePartyTutorialEnd()
		{
			TutorialDramaConnect.InGameTutorialEnd(
				model_.igt.id,
				false,
				() => 
				{
					view_.OnClickBattle(model_.Quest);
				},
				_ => Common.Static.ReturnTitle()
			);
		}

		/// <summary>
		/// Each edit-tutorial step opens the next scene with the next step id. Step 001 opens devil
		/// selection at position 2 of the first party with progress 002, step 003 opens party
		/// selection for slot 0 with progress 004, and step 005 finishes the tutorial.
		/// </summary>
		private void OnTutorialTap(string tag)
		{
			if(model_.progress == "001")
			{
				SCParty party = model_.GetSCParty(model_.battleParties[0].summoner.id);

				long select_devil_uniq = 0;
				int pos = 2;
				Attribute attribute = Attribute.Backable;
				attribute.arg = new BattleDevilSelect.Argument(
					model_.SCParties,
					model_.SCSummoners,
					pos,
					party,
					null,
					party.summoner,
					select_devil_uniq,
					Text.Manager.GetText("devil_select_msg"),
					model_.igt,
					"002",
					model_.tutorialPartyDevil,
					0,
					model_.IsMagatamaMax,
					model_.IsCardMax,
					true,
					model_.LimitType,
					model_.LimitSummonerIds
				);
				scene_.OnNextScene("BattleDevilSelect", attribute);
			}
			else if(model_.progress == "003")
			{
				SCParty party = model_.GetSCParty(model_.battleParties[0].summoner.id);

				int party_idx = 0;
				Attribute attribute = Attribute.Backable;
				attribute.arg = new BattlePartySelect.Argument(
        party_idx,
        party.summoner,
					model_.SCParties,
					model_.SCSummoners,
					model_.igt,
					"004",
					model_.IsMagatamaMax,
					model_.IsCardMax,
					model_.LimitType,
					model_.LimitSummonerIds
				);
        scene_.OnNextScene("BattlePartySelect", attribute);
			}
			else if(model_.progress == "005")
			{
				OnBattlePartyTutorialEnd();
			}
		}

		/// <summary>
		/// Sends the battle entry request and picks the next scene chain from the reply.
		/// </summary>
		private void MoveBattle(SCQuestBase quest)
		{
			this.StopControl();
			Battle.Connect con = new Battle.Connect();
			// Uses the helper's friend user id, or 0 when there is no helper.
			int helper = model_.Helper != null && model_.Helper.friend != null ? model_.Helper.friend.user_id : 0;

			int id = 0;
			bool is_clear = false;
			string drama = string.Empty;
			bool is_read = false;
			int use_ap = 0;
			id = quest.id;
			is_clear = quest.is_clr;
			use_ap = quest.ap;
			//クエストがストーリーの場合のみ表示有無を見て変更
			if(quest is SCQuestStory)
			{
				// Only story quests carry a drama and read flag. Other quests leave drama empty,
				// so they always go straight to Load.
				SCQuestStory q = quest as SCQuestStory;
				drama = q.drm;
				is_read = q.is_rd;
			}
			con.RequestEntry(
				id,
				model_.MainPartySummoner,
				model_.SubPartySummoner,
				model_.MainPartyIndex,
				model_.SubPartyIndex,
				helper, (_res, _code, _msg) =>
				{
					// Success needs code 0 and a reply. A positive code restarts control so the
					// screen responds again, and any other result leaves control stopped.
					if(_code == 0 && _res != null)
					{
						Attribute attribute = Attribute.Backable;
						attribute.unload = true;
						attribute.wipe = Sys.Scene.Wipe.Battle;

						bool is_park = quest is SCQuestPark;

						// Auto play is created only when the view's auto toggle is on, and an
						// active session counts this entry.
						if(view_.IsAuto)
						{
							Game.AutoPlay.Control.Create(model_.IsCardMax, model_.IsMagatamaMax);
						}
						if(Game.AutoPlay.Model.isAutoPlay)
						{
							Game.AutoPlay.Model.AddCount();
						}

						Http.Battle.BattleEntryResponse res = _res as Http.Battle.BattleEntryResponse;
						if(res != null && res.resource != null)
						{
							Game.PlayerInfo.Model.SetResource(res.resource);
						}

						// next_attribute carries the Battle argument and is the last link in the
						// chain: either Drama, Load, Battle or Load, Battle.
						Attribute next_attribute = Attribute.NoReturnNoAnim;
						Battle.Argument arg = new Battle.Argument(_res, id, model_.AreaName, model_.MainPartySummoner, model_.SubPartySummoner, helper, is_clear, false, is_park, model_.IsCardMax);
						arg.use_ap = use_ap;
						arg.SetDrop(isMagatamaDrop, isDevilTalk);
						arg.SetQuest(quest.ctgr);
						next_attribute.arg = arg;

						string next_name;
						// && binds before ||, so the drama plays when it is unread, or when it is
						// read but the DramaSkip preference is false and auto play is off.
						// Example: a read drama with DramaSkip at its default of true goes
						// straight to Load.
						if(!string.IsNullOrEmpty(drama) && (!is_read || !Common.Static.getPrefBool(Common.Static.PrefKey.DramaSkip, true) && !Game.AutoPlay.Model.isAutoPlay))
						{
							Http.Battle.BattleEntryResponse res2 = _res as Http.Battle.BattleEntryResponse;
							Attribute drama_attribute = Attribute.NoReturnFade;
							drama_attribute.unload = true;
							drama_attribute.arg = new Load.Argument(
								Game.Load.Model.GetBattleAssetBundle(
									res2.btl_bd, 
									res2.stage_name, 
									res2.parties, 
									res2.enemies, 
									res2.enemy_src, 
									res2.item, 
									res2.helper,
									res2.smn_skl_support_list),
								"Battle",
								next_attribute);
							attribute.arg = new Drama.Argument(
								drama,
								"Load",
								drama_attribute);

							next_name = "Drama";
						}
						else
						{
							Http.Battle.BattleEntryResponse res2 = _res as Http.Battle.BattleEntryResponse;
							attribute.arg = new Load.Argument(
								Game.Load.Model.GetBattleAssetBundle(
									res2.btl_bd,
									res2.stage_name,
									res2.parties,
									res2.enemies,
									res2.enemy_src,
									res2.item,
									res2.helper,
									res2.smn_skl_support_list),
								"Battle",
								next_attribute);

							next_name = "Load";
						}
						if(model_.Dungeon != null && quest != null)
						{
							// Remembers the last entered quest for each dungeon under
							// QuestStoryID_ plus the dungeon id.
							PlayerPrefs.SetInt("QuestStoryID_" + model_.Dungeon.id, quest.id);
						}
						scene_.OnNextScene(next_name, attribute);
					}
					else if(_code > 0)
					{
						StartControl();
					}
				}, 0, null, view_.IsAuto);
		}
	}

	/// <summary>
	/// Adds quest, helper, tutorial and notification data to the shared party model, plus
	/// PlayerPrefs key builders for each battle slot.
	/// </summary>
	public class Model : Game.Party.Model
	{
		private const string PREF_KEY = "QuestStoryParty";

		/// <summary>
		/// Backing list for Notification_list; it keeps at most one entry per type.
		/// </summary>
		private List<SCNotification> notification_list = new List<SCNotification>();

		public Http.Map.SCDungeon Dungeon { get; set; }
		public Http.Quest.SCQuestStory Quest { get; set; }
		public string AreaName { get; set; }
		public SCHelper Helper { get; set; }
		/// <summary>
		/// The setter appends through AddNotification instead of replacing, and it ignores null.
		/// The getter builds a new array from the list on each call.
		/// </summary>
		public SCNotification[] Notification_list
		{
			set
			{
				if(value == null)
				{
					return;
				}
				for(int i = 0; i < value.Length; i++)
				{
					AddNotification(value[i]);
				}
			}
			get
			{
				return notification_list.ToArray();
			}
		}

		public long tutorialPartyDevil;
		public Http.Tutorial.SCInGameTutorial igt;
		public string progress;
		/// <summary>
		/// Filled by Control.OnStart with one or two parties; a slot may be null.
		/// </summary>
		public Game.Party.Model.Party[] battleParties;

		/// <summary>
		/// The edit tutorial is the in-game tutorial with id 204, which drives steps 001, 003 and
		/// 005 in Control.
		/// </summary>
		public bool IsEditTutorial{get{return igt != null && igt.id == 204;}}
		public Game.Party.Model.Party MainParty
		{
			get
			{
				if(battleParties == null || battleParties.Length < 1)
				{
					return null;
				}
				return battleParties[0];
			}
		}
		public Game.Party.Model.Party SubParty
		{
			get
			{
				if(battleParties == null || battleParties.Length < 2)
				{
					return null;
				}
				return battleParties[1];
			}
		}
		/// <summary>
		/// Returns 0 when there is no main party. MoveBattle sends these values, so a single-party
		/// quest sends 0 for both the sub summoner and the sub index.
		/// </summary>
		public int MainPartySummoner
		{
			get
			{
				Game.Party.Model.Party party = MainParty;;
				if(party == null)
				{
					return 0;
				}
				return party.summoner.id;
			}
		}
		public int SubPartySummoner
		{
			get
			{
				Game.Party.Model.Party party = SubParty;;
				if(party == null)
				{
					return 0;
				}
				return party.summoner.id;
			}
		}
		public int MainPartyIndex
		{
			get
			{
				Game.Party.Model.Party party = MainParty;;
				if(party == null)
				{
					return 0;
				}
				return party.Current;
			}
		}
		public int SubPartyIndex
		{
			get
			{
				Game.Party.Model.Party party = SubParty;;
				if(party == null)
				{
					return 0;
				}
				return party.Current;
			}
		}

		/// <summary>
		/// Keeps the first notification of each type; later ones with the same type are dropped.
		/// </summary>
		public void AddNotification(SCNotification notification)
		{
			if(notification != null)
			{
				if(!notification_list.Exists(T => T.type == notification.type))
				{
					notification_list.Add(notification);
				}
			}
		}

		/// <summary>
		/// Returns one key per slot; for example, 1 gives QuestStoryParty1_1. For any other count
		/// the array keeps null entries, and a negative count throws when the array is created.
		/// </summary>
		public string[] GetPrefKeySummoner(int partyNum)
		{
			string[] keys = new string[partyNum];
			switch (partyNum)
			{
				case 1:
					{
						keys[0] = PREF_KEY + "1_1";
						break;
					}
				case 2:
					{
						keys[0] = PREF_KEY + "2_1";
						keys[1] = PREF_KEY + "2_2";
						break;
					}

			}
			return keys;
		}
		/// <summary>
		/// Same layout as GetPrefKeySummoner with the QuestStoryPartyIdx prefix; for example, slot
		/// two of two is QuestStoryPartyIdx2_2.
		/// </summary>
		public string[] GetPrefKeyIndex(int partyNum)
		{
			string index_key = "QuestStoryPartyIdx";
			string[] keys = new string[partyNum];
			switch (partyNum)
			{
				case 1:
					{
						keys[0] = index_key + "1_1";
						break;
					}
				case 2:
					{
						keys[0] = index_key + "2_1";
						keys[1] = index_key + "2_2";
						break;
					}

			}
			return keys;
		}
	}

	public class Result
	{
		public SCHelper helper;
		public SCNotification[] notification_list;
	}
}
