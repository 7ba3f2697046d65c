/*
 * Walks a story quest from the quest list, through the helper choice and the party check, to the
 * request that starts the battle, and covers the stamina and PvP-point recovery dialogs on the
 * way. ToHelper opens the quest list, starts recording each scene change into the static changes
 * list, and presses a quest row; ToParty continues by choosing the first helper. Edit chains a
 * changed copy of an example reply onto Booted.Replies before a case boots. UntilLoad waits on
 * changes for the Load scene, so it only works after ToHelper has reset that list. Cases check the
 * requests the server last received and the player model's counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Tests.MapTests;

namespace Tests
{
	// From a quest of the story map to the fight: the helper (Helper.json), the party check (the player's parties of
	// Party.json), boosts, auto-play and stamina recovery.
	public class QuestPartyTests
	{
		/// <summary>
		/// Finds public and private instance fields alike, for the private view and scene fields
		/// that the cases read or set.
		/// </summary>
		const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

		// A quest of the first area, and its helper list.
		static Booted ToHelper(int quest = 102)
		{
			var game = ToQuestList();
			// A fresh list is made for each case; the handler adds to whatever list the static
			// field holds when a change happens.
			changes = new List<KeyValuePair<string, object>>();
			Peltevex.Sys.Scene.Manager.onChange += (id, attr) => changes.Add(new KeyValuePair<string, object>(id, attr.arg));
			// The missing art is supplied here: the auto-play button's "on" mark is hidden until the button is set.
			((GameObject)typeof(Peltevex.Game.AutoPlay.ButtonView).GetField("goOn", Any).GetValue(((GameObject)Resources.Load("Prefabs/AutoPlay/autoplay_btn")).GetComponent<Peltevex.Game.AutoPlay.ButtonView>())).SetActive(false);
			// Pressing the row's btnQuest moves to the helper list; 300 bounds how long RunTo may
			// wait.
			Press(Row(quest), "btnQuest");
			Assert.True(game.RunTo("Helper", 300));
			Engine.Run(10);
			return game;
		}

		// Then the party check with Aoi, the first helper.
		static Booted ToParty(int quest = 102)
		{
			var game = ToHelper(quest);
			// This is the first helper row's button, whose id 200002 the entry later sends.
			Assert.True(Host.BootScene.Press("itemViewExp/btn"));
			Assert.True(game.RunTo("BattleQuestParty", 300));
			Engine.Run(10);
			return game;
		}

		// A reply of the example world with the change a case makes.
		static void Edit(string name, Func<string, string> edit)
		{
			// The file is read when Edit is called, but the edit is applied inside the Replies
			// hook. A Replace whose text is not found leaves the reply as it was.
			var json = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", name + ".json"));
			var before = Booted.Replies;
			// The earlier hook runs first, so several Edit calls in one case stack, as the Map and
			// Party edits of the two-party case do.
			Booted.Replies = server => { if (before != null) before(server); server.Reply(name, edit(json)); };
		}

		// The scenes the game asks to change to, with their arguments.
		static List<KeyValuePair<string, object>> changes;

		// Runs until the battle's loading is requested: the fight that follows is the battle's own job, and its tests end it.
		static void UntilLoad()
		{
			// Up to 120 steps are allowed. The list checked is the one ToHelper set, so this is
			// only used after ToHelper or ToParty.
			Assert.True(Engine.RunUntil(() => changes.Any(c => c.Key == "Load"), 120));
		}

		[Fact]
		public void AQuestsHelperAndPartyEnterTheBattleThroughLoading()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToParty())
			{
				Assert.Equal("102", game.Server.Last("Helper").Get("quest_id"));
				Assert.Equal("102", game.Server.Last("Party").Get("quest_id"));
				Assert.Contains("Into the alleys", Booted.Texts());

				Assert.True(Host.BootScene.Press("battle_quest_party_ui/btnBattle"));
				UntilLoad();
				var entry = game.Server.Last("BattleEntry");
				Assert.Equal("102", entry.Get("stage"));
				Assert.Equal("1", entry.Get("main_smn"));     // Party.json's leader
				Assert.Equal("1", entry.Get("main_idx"));
				Assert.Equal("200002", entry.Get("helper"));  // Aoi, the row picked
				Assert.Equal("0", entry.Get("is_auto"));
				// The Load change carries the target scene and that scene's own argument, which
				// holds the chosen helper.
				var load = (Peltevex.Scenes.Load.Argument)changes.Single(c => c.Key == "Load").Value;
				Assert.Equal("Battle", load.sceneId);
				Assert.Equal(200002, ((Peltevex.Scenes.Battle.Argument)load.attr.arg).helper);
			}
		}

		[Fact]
		public void ThePartyCheckRefusesAnEmptyPartyAndWarnsOfAFullDevilBoxBeforeTheBattle()
		{
			if (Booted.Fresh(this)) return;
			// All four devils of party 1 become 0, and is_card_max is added to the same reply to
			// report a full devil box.
			Edit("Party", json => json.Replace("[501, 503, 505, 506]", "[0, 0, 0, 0]").Replace("\"devil_max\": 100,", "\"devil_max\": 100, \"is_card_max\": true,"));
			using (var game = ToParty())
			{
				Assert.True(Host.BootScene.Press("battle_quest_party_ui/btnBattle"));
				Engine.Run(30);
				Assert.Contains("battle_party_empty", Booted.Texts());
				// Closing the empty-party dialog leaves the case on the party check, with no entry
				// sent.
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(30);

				// the leader's second party
				var party = Views<Peltevex.Game.BattleParty.ItemView>().Single();
				// partyIndex is a private array of rows, each with a tgl toggle. Turning on the
				// one at index 1 selects the second party, which the entry sends as main_idx 2.
				var rows = (Array)typeof(Peltevex.Game.BattleParty.ItemView).GetField("partyIndex", Any).GetValue(party);
				((UnityEngine.UI.Toggle)rows.GetValue(1).GetType().GetField("tgl").GetValue(rows.GetValue(1))).isOn = true;
				Assert.True(Host.BootScene.Press("battle_quest_party_ui/btnBattle"));
				Engine.Run(30);
				Assert.Contains("quest_devil_full", Booted.Texts());
				// The full-box warning comes before the entry request, and only its yellow button
				// continues to the battle.
				Assert.Null(game.Server.Last("BattleEntry"));
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));
				UntilLoad();
				Assert.Equal("2", game.Server.Last("BattleEntry").Get("main_idx"));
			}
		}

		[Fact]
		public void ADevilInBothPartiesOfATwoPartyQuestIsShownInsteadOfTheBattle()
		{
			if (Booted.Fresh(this)) return;
			// pty 2 makes the quest take two parties.
			Edit("Map", json => json.Replace("\"pty\": 1, \"per_ap\": 6", "\"pty\": 2, \"per_ap\": 6"));
			// Swapping 502 for 505 here puts 505 into a second party as well, beside its place in
			// the leader's 501, 503, 505, 506.
			Edit("Party", json => json.Replace("{ \"idx\": 1, \"devils\": [502, 504, 0, 0] } ] }\n", "{ \"idx\": 1, \"devils\": [505, 504, 0, 0] } ] }\n"));
			using (var game = ToParty())
			{
				Assert.Equal(2, Views<Peltevex.Game.BattleParty.ItemView>().Length);
				Assert.True(Host.BootScene.Press("battle_quest_party_ui/btnBattle"));
				// Instead of sending the entry, the check opens Party.Duplicate, whose icons list
				// only 505.
				Assert.True(game.RunTo("Party.Duplicate", 300));
				Assert.Equal(new long[] { 505 }, Views<Peltevex.Scenes.Party.Duplicate.View>().Single().GetComponentsInChildren<Peltevex.Game.Devil.IconSView>().Select(v => ((Peltevex.Http.Devil.SCDevil)typeof(Peltevex.Game.Devil.IconSView).GetField("scDevil", Any).GetValue(v)).uniq));
				Assert.Null(game.Server.Last("BattleEntry"));
			}
		}

		[Fact]
		public void AnotherSummonersPartyChosenForTheQuestIsKeptAndEntered()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToParty())
			{
				Assert.True(Host.BootScene.Press("battle_party_view_one/btnChangeL"));
				Assert.True(game.RunTo("BattlePartySelect", 300));
				Engine.Run(10);
				// Summoner 3's row; the check shows Mentor afterwards.
				Press(Views<Peltevex.Scenes.Party.ItemView>().Single(v => v.Party.summoner.id == 3), "btn");
				Assert.True(game.RunTo("BattleQuestParty", 300));
				Engine.Run(10);
				// The choice is stored in PlayerPrefs under this key, so it is kept for the quest
				// and the entry sends summoner 3.
				Assert.Equal(3, PlayerPrefs.GetInt("QuestStoryParty1_1"));
				Assert.Contains("Mentor", Booted.Texts());
				Assert.True(Host.BootScene.Press("battle_quest_party_ui/btnBattle"));
				UntilLoad();
				Assert.Equal("3", game.Server.Last("BattleEntry").Get("main_smn"));
			}
		}

		[Fact]
		public void ThePartysInfoListsTheSummonersSkills()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToParty())
			{
				Assert.True(Host.BootScene.Press("battle_party_view_one/btnInfo"));
				Assert.True(game.RunTo("BattlePartyInfo", 300));
				Engine.Run(10);
				var info = Booted.Texts(Views<Peltevex.Scenes.BattlePartyInfo.View>().Single());
				Assert.Contains("Vitality", info);   // summoner 1's skills 201 and 202
				Assert.Contains("Might", info);
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("BattleQuestParty", 300));
			}
		}

		[Fact]
		public void ADevilPickedForASlotIsSetInTheParty()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToParty())
			{
				// The parent's name picks the slot, and the click is sent straight to its
				// LongPressEvent with no event data.
				var first = Views<Peltevex.Game.BattleParty.DevilView>().Single(v => v.transform.parent.name == "trsDevilArray0");   // Pixie, 501
				first.GetComponentInChildren<Peltevex.Common.UI.LongPressEvent>().OnPointerClick(null);
				Assert.True(game.RunTo("BattleDevilSelect", 300));
				Engine.Run(10);
				Views<Peltevex.Game.Devil.IconSBtnView>().Single(v => v.Devil != null && v.Devil.uniq == 502).GetComponentInChildren<Peltevex.Common.UI.LongPressEvent>().OnPointerClick(null);
				Assert.True(game.RunTo("BattleQuestParty", 300));
				var set = game.Server.Last("PartySet");
				// pos 0 with is_set 1 places 502 in the first slot of summoner 1's party 1.
				Assert.Equal(new[] { "1", "1", "0", "502", "1" }, new[] { "summoner", "party", "pos", "devil", "is_set" }.Select(set.Get));
				// The scene's private model_ holds the parties shown; only the first devil
				// changed, from 501 to 502.
				var party = (Peltevex.Scenes.BattleQuestParty.Model)typeof(Peltevex.Scenes.BattleQuestParty.Scene).GetField("model_", Any).GetValue(TALVORA.Scene.Manager.CurrentScene);
				Assert.Equal(new long[] { 502, 503, 505, 506 }, party.battleParties[0].Devils.Select(d => d.uniq));
			}
		}

		[Fact]
		public void ABoostIsUsedBeforeTheBattle()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToParty())
			{
				Assert.True(Host.BootScene.Press("battle_quest_party_ui/btnBooks"));
				Assert.True(game.RunTo("Boost", 300));
				Engine.Run(10);
				Assert.Equal("6", game.Server.Last("BoostList").Get("category"));   // the battle items
				var books = Views<Peltevex.Scenes.Boost.ItemView>();
				Assert.Equal(2, books.Length);
				var book = books.Single(b => Booted.Texts(b).Contains("Book of insight"));
				// The book starts with 2 left; after the use and the result's close, it shows 1.
				Assert.Contains("2", Booted.Texts(book));
				Press(book, "use_btn");
				Engine.Run(10);
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));   // the confirm's decide
				Engine.Run(30);
				// The item request names the book's id, 4001.
				Assert.Equal("4001", game.Server.Last("ItemUse").Get("id"));
				Assert.Contains("item_list_normal_used", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(30);
				Assert.Contains("1", Booted.Texts(book));   // one fewer left
				// The Boost view's ButtonBack is pressed through its btn child to return to the
				// check.
				Press(Views<Peltevex.Scenes.Boost.View>().Single().GetComponentInChildren<Peltevex.Common.UI.ButtonBack>(), "btn");
				Assert.True(game.RunTo("BattleQuestParty", 300));
			}
		}

		[Fact]
		public void AutoPlayStartsFromTheCheckAndEndsFromItsReport()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToParty(quest: 101))   // cleared, so its auto-play is open
			{
				// Opening the auto-play setting and accepting it arms auto-play before the battle
				// press. The entry then sends is_auto 1, and the model counts one run.
				Assert.True(Host.BootScene.Press("autoplay_btn/btn"));
				Engine.Run(10);
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));   // the auto-play setting's OK
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("battle_quest_party_ui/btnBattle"));
				UntilLoad();
				Assert.Equal("1", game.Server.Last("BattleEntry").Get("is_auto"));
				Assert.True(Peltevex.Game.AutoPlay.Model.isAutoPlay);
				Assert.Equal(1, Peltevex.Game.AutoPlay.Model.Count);

				var overlay = Views<Peltevex.Game.AutoPlay.View>().Single();
				Booted.ClipEnds(overlay, 1);   // its entry clip's end
				// Pressing the overlay's wall opens the report. There, yellow stops auto-play, and
				// once the report's clip ends, AutoPlayEnd is sent with type 0.
				Press(overlay, "wall");
				Engine.Run(1);
				var report = Views<Peltevex.Game.AutoPlay.ReportView>().Single();
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));   // stop
				Booted.ClipEnds(report);
				Assert.True(Engine.RunUntil(() => game.Server.Last("AutoPlayEnd") != null, 30));
				Assert.Equal("0", game.Server.Last("AutoPlayEnd").Get("type"));
				Assert.False(Peltevex.Game.AutoPlay.Model.isAutoPlay);
			}
		}

		// Presses the button under that part of a view (e.g. the recovery dialog's item or gem button).
		static void PressUnder(string part)
		{
			// Single fails unless exactly one active transform has that name; the first Button
			// beneath it is clicked.
			var root = Views<Transform>().Single(t => t.name == part && t.gameObject.activeInHierarchy);
			var b = root.GetComponentsInChildren<UnityEngine.UI.Button>().First();
			UnityEngine.EventSystems.ExecuteEvents.Execute(b.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
		}

		[Fact]
		public void AQuestShortOfApOffersTheRecoveryAndAnItemRestoresIt()
		{
			if (Booted.Fresh(this)) return;
			// AP 3 with two AP items. Quest 102 costs 6, so the first press shows the shortage
			// dialog and stays on the quest list.
			Edit("Map", json => json.Replace("\"ap\": 50,", "\"ap\": 3, \"ap_itm\": 2,"));
			using (var game = ToQuestList())
			{
				Press(Row(102), "btnQuest");   // 6 AP
				Engine.Run(30);
				Assert.Equal("Map.QuestList", Booted.Current);
				Assert.Contains("game_fail_stamina_title", Booted.Texts());
				PressUnder("trsBtn3ItemRoot");
				Engine.Run(30);
				Assert.Equal("1100", game.Server.Last("ItemUse").Get("id"));   // the AP potion
				// 53 is 3 plus the 50 the item gave, and one item is left of the two.
				Assert.Equal(53, Peltevex.Game.PlayerInfo.Model.AP);
				Assert.Equal(1, Peltevex.Game.PlayerInfo.Model.User.ap_itm);
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));   // the result's close
				Engine.Run(30);

				// With 53 AP, the same row now reaches the helper list.
				Press(Row(102), "btnQuest");
				Assert.True(game.RunTo("Helper", 300));
			}
		}

		[Fact]
		public void GemsRestoreApAndWithoutEnoughLeadToTheGemPurchase()
		{
			if (Booted.Fresh(this)) return;
			Edit("Map", json => json.Replace("\"ap\": 50,", "\"ap\": 3,"));
			// The gem recovery reply is cut to 2 AP and leaves 0 gems.
			Edit("UserRecoverAp", json => json.Replace("\"val\": 50", "\"val\": 2").Replace("\"cp_num\": 15", "\"cp_num\": 0"));
			using (var game = ToQuestList())
			{
				Press(Row(102), "btnQuest");
				Engine.Run(30);
				PressUnder("trsBtn3CpRoot");
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("UserRecoverAp"));
				// 3 + 2 = 5 AP, still one short of the 6 needed.
				Assert.Equal(5, Peltevex.Game.PlayerInfo.Model.AP);
				Assert.Equal(0, Peltevex.Game.PlayerInfo.Model.User.cp);
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(30);

				Press(Row(102), "btnQuest");   // still one AP short, and no gems left
				Engine.Run(30);
				PressUnder("trsBtn3CpRoot");
				Engine.Run(30);
				// With no gems, the gem button gives the gem-shortage message, whose yellow button
				// opens the purchase.
				Assert.Contains("game_fail_cp_msg", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));   // to the gem purchase
				Engine.Run(30);
				var purchase = Views<Peltevex.Game.Recover.Purchase.View>().Single();
				Press(purchase.GetComponentInChildren<Peltevex.Common.UI.ButtonBack>(), "btn");
				Engine.Run(30);
				Assert.Empty(Views<Peltevex.Game.Recover.Purchase.View>());
				// Leaving the purchase without buying changes neither gems nor AP.
				Assert.Equal(0, Peltevex.Game.PlayerInfo.Model.User.cp);
				Assert.Equal(5, Peltevex.Game.PlayerInfo.Model.AP);
			}
		}

		[Fact]
		public void ApComesBackOnePointEachSpanUpToItsMax()
		{
			if (Booted.Fresh(this)) return;
			// the server's clock, and AP 10 of 50 whose next point was due 400 s ago, at 180 s a point
			Edit("Map", json => json.Replace("\"res_code\": 0,", "\"res_code\": 0, \"server_time\": 1700000000000,").Replace("\"ap\": 50,", "\"ap\": 10, \"ap_rec_ts\": 1699999600000,"));
			using (var game = ToMap())
			{
				Engine.Run(60);
				Assert.Equal(13, Peltevex.Game.PlayerInfo.Model.AP);   // due at -400, -220 and -40 s
				long rest = Peltevex.Game.StaminaTimer.RestTimeAp;   // the next at +140 s, then 36 more spans
				// 13 + 1 + 36 reaches the max of 50, so full AP is 140 + 36 × 180 = 6620 s away,
				// in ms. The lower limit allows up to 10 s to pass during the run.
				Assert.InRange(rest, (140 + 36 * 180 - 10) * 1000L, (140 + 36 * 180) * 1000L);
			}
		}

		[Fact]
		public void ALockedHelperIsRefusedAndTheQuestCanGoWithoutOne()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToHelper())
			{
				Assert.True(Host.BootScene.Press("itemViewExp/btnLock"));   // Ren's row is locked
				Engine.Run(30);
				// The locked row keeps the case on Helper with the lock message. The row without a
				// helper then enters the battle with helper 0.
				Assert.Equal("Helper", Booted.Current);
				Assert.Contains("helper_lock_msg", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("itemView/btn"));   // the row without a helper
				Assert.True(game.RunTo("BattleQuestParty", 300));
				Engine.Run(10);
				Assert.True(Host.BootScene.Press("battle_quest_party_ui/btnBattle"));
				UntilLoad();
				Assert.Equal("0", game.Server.Last("BattleEntry").Get("helper"));
			}
		}

		[Fact]
		public void BpShortForAPvpFightIsRestoredWithGems()
		{
			if (Booted.Fresh(this)) return;
			Edit("Map", json => json.Replace("\"pp\": 5,", "\"pp\": 0,"));
			using (var game = ToMap("ev_map", "Map.Panel"))
			{
				Assert.True(Host.BootScene.Press("map_btn/btnPVP"));
				Assert.True(game.RunTo("Pvp", 900));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("pvp_fight_item(Clone)(Clone)/btn"));   // Rook, for 1 BP
				Engine.Run(30);
				// Short of BP, the fight row opens the recovery dialog instead of sending the
				// briefing request.
				Assert.Null(game.Server.Last("PvpBriefing"));
				Assert.Contains("game_fail_pvp_stamina_title", Booted.Texts());
				PressUnder("trsBtn3CpRoot");
				Engine.Run(30);
				// The gem button sends UserRecoverBp, after which pp is 5 and 15 gems remain.
				Assert.NotNull(game.Server.Last("UserRecoverBp"));
				Assert.Equal(5, Peltevex.Game.PlayerInfo.Model.User.pp);   // UserRecoverBp.json's val
				Assert.Equal(15, Peltevex.Game.PlayerInfo.Model.User.cp);
			}
		}
	}
}
