/*
 * Drives the park quest party screen. OnStart fills the model's summoner and five devil slots,
 * either from a party returned by the devil picker or from saved prefs, and builds the view once.
 * StartControl then wires each view callback, and StopControl clears them again. Taps lead to the
 * devil picker, devil and summoner details, summoner choice or battle entry. Battle entry stops
 * input, sends the summoner and slot-aligned devil uniqs to the server, and on success goes
 * through the Load scene into Battle. A pending in-game tutorial pauses input until its drama
 * ends, then calls StartControl again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TALVORA.uGUI;
using TALVORA.Common;
using Peltevex.Game;
using Peltevex.Game.DevilList;
using Peltevex.Http.Battle;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;
using Peltevex.Http.Quest;
using Peltevex.Http.Summoner;
using Peltevex.Http.Tutorial;
using Peltevex.Common.Scene;
using Peltevex.Scenes.Battle;
using Peltevex.Scenes.Load;
using Peltevex.Game.Party;
using Peltevex.Scenes.BattleDevilSelect;
using SCDevil = Peltevex.Http.Devil.SCDevil;
using SCParty = Peltevex.Http.Party.SCParty;

namespace Peltevex.Scenes.BattleParkParty
{
	public class Control:MonoBehaviour
	{
		public void OnInit()
		{
		}

		public void OnStart()
		{
			var main_menu = Game.MainMenu.Control.Open(Game.MainMenu.Scene.Story, null);

			Game.Chat.Control.Create(Game.Chat.Scene.Normal);

			main_menu.ChangeAnimation(Game.MainMenu.Scene.Map);

			// Party is set only after returning from the devil picker. Its summoner is matched by
			// id, not uniq, and its current devils overwrite the slots in order.
			if(model_.Party != null)
			{
				if(model_.Smn == null)
				{
					model_.Smn = Array.Find(model_.smns, delegate(SCSummoner T) {
						return T.id == model_.Party.summoner;
					});
				}
				var enable_devil_uniqs = model_.Party.currentDevils;
				// Copying stops at the shorter array. With 3 current devils and 5 slots, slots 0
				// to 2 are replaced and slots 3 and 4 keep their earlier contents.
				for(int i = 0; i < enable_devil_uniqs.Length && i < model_.Dvls.Length; ++i)
				{
					model_.Dvls[i] = Game.DevilList.Model.GetDevil(enable_devil_uniqs[i]);
				}
			}
			else
			{
				// 保存を考慮して選択されていない場合は選択して反映する
				model_.SetParty();
			}

			// The background, view, resource bar, info text and back button are built only on the
			// first start; later starts reuse them.
			if(view_ == null)
			{
				BG.Create();

				view_ = View.Create(model_.Smn, model_.Dvls, model_.AreaName, model_.QuestPark, model_.AreaGimmick);
				Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.DevilBuster, view_.transform, Layer.Overlay, true);

				Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("battle_party_msg"), "battle_park_party");
				btnBack_ = Common.UI.ButtonBack.Create(view_.transform, null);
			}

		}

		/// <summary>
		/// Assigns the view and back-button callbacks. StopControl clears this same set, so both
		/// methods must change together when a callback is added.
		/// </summary>
		public void StartControl()
		{
			btnBack_.onClick = delegate(){
				scene_.OnBackScene();
			};

			view_.onBattle = delegate(SCQuestBase quest) {
				// Battle is refused only when every slot is empty; one filled slot is enough.
				bool is_empty = true;
				for(int i = 0; i < model_.Dvls.Length; ++i)
				{
					if(model_.Dvls[i] != null)
					{
						is_empty = false;
						break;
					}
				}
				if(is_empty)
				{
					new Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText("battle_party_empty"), null, null, Common.UI.Dialog.Size.S, new Common.UI.Dialog.Button[] { Common.UI.Dialog.Button.Close });
				}
				else
				{
					move_battle(quest);
				}
			};

			view_.onInfo = delegate(SCSummoner smn) {
				scene_.OnAddScene("BattlePartyInfo", new BattlePartyInfo.Argument(smn));
			};

			// While the party feature is locked, a tap shows the lock message and opens nothing.
			view_.onClickDevil = delegate(int pos, SCDevil devil) {
				if (Common.Context.IsLock(Common.ContextInfo.Lock.Features.BATTLE_PARTY))
				{
					Common.Context.DispLockMsg();
					return;
				}

				// An empty slot passes a selected uniq of 0.
				long selected_uniq = 0;
				if(devil != null)
				{
					selected_uniq = devil.uniq;
				}

				// The picker receives a one-entry party built from the current slots: current 1,
				// entry index 1, with devil uniqs in slot order and 0 for empty slots.
				SCParty party = new SCParty();
				party.summoner = model_.Smn.id;
				party.current = 1;
				party.data = new SCPartyData[1];
				SCPartyData party_data = new SCPartyData();
				party_data.idx = 1;
				party_data.devils = get_dvl_uniqs();
				party.data[0] = party_data;

				Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
				attr.arg = new BattleDevilSelect.Argument(null, model_.smns, pos, party, null, 0, selected_uniq, TALVORA.Text.Manager.GetText("devil_select_msg"), null, model_.progress, 0, is_connect: false);
				scene_.OnNextScene("BattleDevilSelect", attr);
			};

			view_.onLongPressDevil = delegate(SCDevil devil, SCDevil[] devils)
			{
				if (devil == null) return;

				List<SCDevil> list = new List<SCDevil>();
				if (devils != null)
				{
					// Null entries are dropped so the detail scene gets only real devils. A null
					// or all-null array leaves the list empty.
					if (Array.Exists(devils, delegate(SCDevil T) {
						return T == null ? false : true;
					}))
					{
						list.AddRange(Array.FindAll(devils, delegate(SCDevil T) {
							return T == null ? false : true;
						}));
					}
				}

				Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
				attr.arg = new Scenes.Devil.Argument(devil.uniq, Game.DevilList.Model.GetUniqIds(list.ToArray()), -1);
				scene_.OnNextScene("Devil", attr);
			};

			view_.onClickSummoner = this.OnClickSummoner;

			view_.onLongPressSummoner = delegate(SCSummoner summoner) {
				scene_.OnAddScene("SummonerSimple", new Scenes.SummonerSimple.Argument(summoner, string.Empty));
			};

			if (!Game.Chat.Control.IsEnableNoticeBtn())
			{
				Game.Chat.Control.EnableControl();
			}
			// When the party tutorial is pending, input is stopped and the drama plays. The
			// tutorial is removed from the pending list before StartControl runs again, so the
			// second call skips this block.
			if (Common.Context.IsInGameTutorialList((int)IngameTutorialID.BattlePartyParam))
			{
				StopControl();
				Game.Tutorial.TutorialDramaConnect.InGameTutorialCheck ((int)IngameTutorialID.BattlePartyParam, delegate(IngameTutorialCheckResponse res, int res_code) {
					if (res_code == 0)
					{
						Game.Drama.ViewOnDrama.Create (res.igt, "001", delegate(bool is_skip) {
							Common.Context.RemoveInGameTutorialList((int)IngameTutorialID.BattlePartyParam);
							Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd((int)IngameTutorialID.BattlePartyParam, is_skip, null, null, 0L);
							StartControl();
						});
					}
				});
			}
		}

		/// <summary>
		/// Clears each handler StartControl set, and chat input as well, so no handler stays
		/// attached during a scene change or request.
		/// </summary>
		public void StopControl()
		{
			btnBack_.onClick = null;
			view_.onBattle = null;
			view_.onClickDevil = null;
			view_.onLongPressDevil = null;
			view_.onInfo = null;
			view_.onClickSummoner = null;
			view_.onLongPressSummoner = null;

			Game.Chat.Control.DisableControl();
		}

		public void OnEnd()
		{

		}

		/// <summary>
		/// Input is stopped before the entry request so a second tap cannot start another entry.
		/// Every failure other than the two map codes restarts control.
		/// </summary>
		private void move_battle(SCQuestBase quest)
		{
			StopControl ();
			Battle.Connect connect = new Battle.Connect();
			int quest_id = 0;
			bool is_clear = false;
			int use_ap = 0;
			quest_id = quest.id;
			is_clear = quest.is_clr;
			use_ap = quest.ap;
			connect.RequestEntry(quest_id, 0, 0, 0, 0, 0, delegate(TALVORA.Http.Response _res, int _code, string _msg) {
				// Success requires both a zero code and a response.
				if (_code == 0 && _res != null) {
					// バトル遷移
					Sys.Scene.Attribute Load_attr = Sys.Scene.Attribute.Backable;
					Load_attr.unload = true;
					Load_attr.wipe = Sys.Scene.Wipe.Battle;
					bool is_park  = (quest is SCQuestPark);
					BattleEntryResponse battle_res = _res as BattleEntryResponse;
					if (battle_res != null) {
						if (battle_res.resource != null) {
							Game.PlayerInfo.Model.SetResource(battle_res.resource);
						}
					}
					Sys.Scene.Attribute attr = Sys.Scene.Attribute.NoReturnNoAnim;
					Battle.Argument arg = new Battle.Argument (_res, quest_id, model_.AreaName + "　" + quest.name, 0, 0, 0, is_clear, false, is_park, false); 
					arg.parkGimmickDesc = model_.AreaGimmick;
					arg.use_ap = use_ap;
					arg.SetDrop(false, false);
					arg.SetQuest(quest.ctgr);
					attr.arg = arg;
					BattleEntryResponse battle_entry_response = _res as BattleEntryResponse;
					// Load gets the battle asset bundles taken from the entry response and is
					// passed the Battle attribute to continue with.
					Load_attr.arg = new Load.Argument(Game.Load.Model.GetBattleAssetBundle(battle_entry_response.btl_bd,battle_entry_response.stage_name,battle_entry_response.parties,battle_entry_response.enemies, battle_entry_response.enemy_src, battle_entry_response.item, battle_entry_response.helper, battle_entry_response.smn_skl_support_list, battle_entry_response.twr_gimmick), "Battle", attr);
					scene_.OnNextScene("Load", Load_attr);
				}
				else if (_code == 31000) {
					Sys.Scene.Attribute attr = Sys.Scene.Attribute.NoReturn;
					attr.unload = true;
					attr.clearStack = true;
					attr.arg = new Scenes.Map.Argument(null, null, 0, 0, false);
					Sys.Scene.Manager.Change("Map", attr);
				}
				else if (_code == 31001) {
					Sys.Scene.Attribute attr = Sys.Scene.Attribute.NoReturn;
					attr.unload = true;
					attr.clearStack = true;
					attr.arg = new Scenes.Map.Argument(null, null, 0, 0, false);
					Sys.Scene.Manager.Change("Map", attr);
				}
				else {
					StartControl();
				}
			}, model_.Smn.uniq, get_dvl_uniqs(), false);
		}

		private void OnClickSummoner(SCSummoner smn)
		{
			Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
			attr.arg = new SelectSummoner.Argument(model_.smns, smn);
			scene_.OnNextScene("BattleParkParty.SelectSummoner", attr);
		}

		/// <summary>
		/// Returns one uniq per slot in slot order, with 0 for an empty slot. For example, slots
		/// [uniq 7, empty, uniq 9, empty, empty] give [7, 0, 9, 0, 0]. Both battle entry and the
		/// picker's party use this array.
		/// </summary>
		private long[] get_dvl_uniqs()
		{
			long[] uniqs = new long[model_.Dvls.Length];
			for(int i = 0; i < uniqs.Length && i < model_.Dvls.Length; ++i)
			{
				if(model_.Dvls[i] != null)
				{
					uniqs[i] = model_.Dvls[i].uniq;
				}
				else
				{
					uniqs[i] = 0;
				}
			}

			return uniqs;
		}

		private Scene scene_;
		private Model model_;
		/// <summary>
		/// Null until the first OnStart builds the screen.
		/// </summary>
		private View view_;

		private Common.UI.ButtonBack btnBack_;
	}
}
