/*
 * Drives the map panel's PvP and park buttons through the booted client against canned server
 * replies, then checks what each screen shows and which fields each request sent. ToPanel opens
 * the map panel, Pvp presses its PvP button and waits for the Pvp scene, and ToPvp chains the two.
 * Cases that must change prefabs or replies first start from ToPanel, make those changes, and only
 * then press the button that opens the scene. Each case reads the server's last request of a kind
 * to check what was sent.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The park and PvP from the map panel's buttons (Home's footer map opens the panel), on the example world's replies.
	public class ParkPvpTests
	{
		/// <summary>
		/// Uses the ev_map map and waits for the Map.Panel scene; the park case makes the same call
		/// inline.
		/// </summary>
		static Booted ToPanel()
		{
			return MapTests.ToMap("ev_map", "Map.Panel");
		}

		static Booted ToPvp()
		{
			return Pvp(ToPanel());
		}

		/// <summary>
		/// Returns the same game it was given, so a case can change prefabs or replies on the panel
		/// first and then continue from the Pvp scene.
		/// </summary>
		static Booted Pvp(Booted game)
		{
			Assert.True(Host.BootScene.Press("map_btn/btnPVP"));   // the map panel's PvP
			DungeonArt.To(game, "Pvp");
			return game;
		}

		[Fact]
		public void PvpOpponentBriefingStartsAPvpBattle()
		{
			// A true result ends the case here without driving the game; every case below opens
			// the same way.
			if (Booted.Fresh(this)) return;
			using (var game = ToPvp())
			{
				Assert.Contains("Rook", Booted.Texts());   // PvpOpponentGet's opponent
				Assert.Contains("1250", Booted.Texts());   // the player's ranking points
				// The opponent row's name carries two (Clone) suffixes, so the button path must
				// keep both.
				Assert.True(Host.BootScene.Press("pvp_fight_item(Clone)(Clone)/btn"));
				DungeonArt.To(game, "Pvp.Briefing");
				// The briefing asks for the opponent shown on the row, and asks for the party
				// screen under menu id 127, where Home's party screen sends 70.
				Assert.Equal("200001", game.Server.Last("PvpBriefing").Get("user_id"));
				Assert.Equal("127", game.Server.Last("Party").Get("menu_id"));

				// Taken before the press, so that calling load() afterwards gives the scene whose
				// loading the press asked for.
				var load = DungeonArt.LoadRequested();
				Assert.True(Host.BootScene.Press("pvp_party_ui/btnBattle"));
				Engine.Run(30);
				var entry = game.Server.Last("PvpBattleEntry");
				Assert.Equal("200001", entry.Get("user_id"));
				Assert.Equal("1", entry.Get("main_smn"));   // the leader's party (Party.json)
				Assert.Equal("1", entry.Get("main_idx"));
				// 0 here marks a real fight rather than a defence test.
				Assert.Equal("0", entry.Get("is_defense_test"));
				Assert.Equal("Battle", load());
				Assert.Equal(4, Peltevex.Game.PlayerInfo.Model.User.pp);   // 5 less the opponent's use_point
			}
		}

		[Fact]
		public void PvpRivalLogAndRankingTabsLoadTheirLists()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToPanel())
			{
				// The list items' devil slots and the ranking tab's types, as the prefabs hold them.
				DungeonArt.Slots(DungeonArt.Prefab<Peltevex.Scenes.Pvp.ItemRivalView>("Prefabs/Pvp/pvp_rival"), "devils", 4);
				DungeonArt.Slots(DungeonArt.Prefab<Peltevex.Scenes.Pvp.ItemLogView>("Prefabs/Pvp/pvp_log"), "devils", 4);
				DungeonArt.Slots(DungeonArt.Prefab<Peltevex.Scenes.Pvp.ItemRankingView>("Prefabs/Pvp/pvp_ranking"), "devils", 4);
				// The four ranking types are SeasonHigh and the three values that follow it, built
				// by enum arithmetic, so they rely on those members being numbered one after
				// another.
				var types = Peltevex.Scenes.Pvp.View.RankingType.SeasonHigh;
				DungeonArt.Set(DungeonArt.Prefab<Peltevex.Scenes.Pvp.View>("Prefabs/Pvp/pvp_ui"), "rankingTypes", new[] { types, types + 1, types + 2, types + 3 });
				Pvp(game);

				// Toggle index 1 of tab_four opens the rival list, 2 the battle log and 3 the
				// ranking; each switch sends its own list request, which the 30 frames let finish.
				DungeonArt.Toggle("tab_four", 1);
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("PvpRivalGet"));
				Assert.Contains("Lady of the Arena", Booted.Texts());

				DungeonArt.Toggle("tab_four", 2);
				Engine.Run(30);
				Assert.Contains("Vex", Booted.Texts());
				// Opening the log row's party sends PvpLogPartyGet with the row's uniq_id.
				Assert.True(Host.BootScene.Press("pvp_log(Clone)(Clone)/btnChallengedParty"));
				DungeonArt.To(game, "Pvp.ChallengedParty");
				Assert.Equal("7001", game.Server.Last("PvpLogPartyGet").Get("uniq_id"));
				Assert.Contains("Pixie", Booted.Texts());   // the party the opponent met
				Assert.True(Host.BootScene.Press("button_back/btn"));
				DungeonArt.To(game, "Pvp");
				// The log tab's key text on screen again shows that back restores the tab the
				// player left, not the first tab.
				Assert.Contains("pvp_info_log", Booted.Texts());   // back on the log tab it left from

				DungeonArt.Toggle("tab_four", 3);
				Engine.Run(30);
				var season = game.Server.Last("PvpSeasonRankingGet");
				// The season ranking is asked for over the range start 1 to end 10.
				Assert.Equal(new[] { "1", "10" }, new[] { season.Get("start"), season.Get("end") });
				Assert.Contains("Crown", Booted.Texts());
				// The inner tabRanking toggle at index 3 switches to the history list, which is a
				// separate request from the season one.
				DungeonArt.Toggle("tabRanking", 3);
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("PvpHistoryRankingGet"));
				Assert.Contains("Old Champion", Booted.Texts());
			}
		}

		[Fact]
		public void PvpDefenceTeamIsChosenAndSavedOnLeaving()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToPvp())
			{
				Assert.True(Host.BootScene.Press("pvp_ui/btnDefenseDeck"));
				DungeonArt.To(game, "Pvp.Defense");
				// Opening the defence deck fetches the current defence party before any change is
				// made.
				Assert.NotNull(game.Server.Last("PvpDefenseParty"));

				// The second DevilView found is the slot that receives Kodama; the saved list
				// below has 502 in that position.
				DungeonArt.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Edit.DevilView>()[1]);
				DungeonArt.To(game, "Pvp.DefenseDevilSelect");
				DungeonArt.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().First(v => Booted.Texts(v).Contains("8")));   // Kodama, lv 8
				DungeonArt.To(game, "Pvp.Defense");
				Assert.Contains("Kodama", Booted.Texts());

				// Tapping the summoner row opens the summoner list, where the Mentor row is picked
				// and later sent as 303.
				DungeonArt.Tap(UnityEngine.Object.FindObjectOfType<Peltevex.Game.SummonerList.ItemSummonerView>());
				DungeonArt.To(game, "Pvp.DefenseSummonerList");
				DungeonArt.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.SummonerList.ItemSummonerView>().First(v => Booted.Texts(v).Contains("Mentor")));
				DungeonArt.To(game, "Pvp.Defense");

				// Nothing is saved while picking, so the set request stays absent until back is
				// pressed.
				Assert.Null(game.Server.Last("PvpDefensePartySet"));
				Assert.True(Host.BootScene.Press("button_back/btn"));
				DungeonArt.To(game, "Pvp");
				var set = game.Server.Last("PvpDefensePartySet");
				Assert.Equal("303", set.Get("summoner"));
				// Four devil slots are sent, with empty ones as 0: 501 is kept first and Kodama's
				// 502 is second.
				Assert.Equal(new[] { "501", "502", "0", "0" }, set.GetAll("devil"));
			}
		}

		[Fact]
		public void PvpDefenceRefusesASecondCopyOfADevilAndAnEmptyTeam()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToPvp())
			{
				// A second Pixie (id 1) beside the placed one, and nothing else.
				game.Server.Reply("PvpDefenseParty", "{\"res_code\":0,\"devil_max\":100,\"devils\":[{\"id\":1,\"uniq\":501,\"lv\":12,\"skl\":[],\"mgtms\":[]},"
					+ "{\"id\":1,\"uniq\":509,\"lv\":3,\"skl\":[],\"mgtms\":[]}],\"summoners\":[{\"id\":1,\"uniq\":301,\"level\":9,\"skl\":[],\"lineup\":[]}],"
					+ "\"party\":{\"summoner\":1,\"data\":[{\"idx\":1,\"devils\":[501,0,0,0]}]}}");
				// The reply set above replaces PvpDefenseParty's reply. This deck therefore has
				// one summoner, Pixie 501 at level 12 already placed, and a second Pixie 509 at
				// level 3 outside the team.
				Assert.True(Host.BootScene.Press("pvp_ui/btnDefenseDeck"));
				DungeonArt.To(game, "Pvp.Defense");

				DungeonArt.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Edit.DevilView>()[1]);
				DungeonArt.To(game, "Pvp.DefenseDevilSelect");
				// Level 3 picks the second copy, uniq 509. Its id 1 matches the placed Pixie, so a
				// dialog refuses it instead of returning to the deck.
				DungeonArt.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().First(v => Booted.Texts(v).Contains("3")));
				DungeonArt.To(game, "Dialog");
				Assert.Contains("pvp_same_devil", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));
				DungeonArt.To(game, "Pvp.Defense");

				// Picking the placed devil again empties its slot; the empty team is not saved.
				DungeonArt.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Edit.DevilView>()[0]);
				DungeonArt.To(game, "Pvp.DefenseDevilSelect");
				// Level 12 is 501, the devil already in slot 0, so picking it takes it out and
				// leaves all four slots empty.
				DungeonArt.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().First(v => Booted.Texts(v).Contains("12")));
				DungeonArt.To(game, "Pvp.Defense");
				Assert.True(Host.BootScene.Press("button_back/btn"));
				DungeonArt.To(game, "Dialog");
				Assert.Contains("pvp_empty_party", Booted.Texts());
				// With the empty-team dialog shown, leaving does not send the set request.
				Assert.Null(game.Server.Last("PvpDefensePartySet"));
			}
		}

		[Fact]
		public void PvpRewardListShowsEachTierFromTheTopWithTheCursorOnThePlayersTier()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToPanel())
			{
				// Only the reward list of the example Pvp reply changes: four tiers with rank 0
				// and no rewards. The Replace has no effect if that exact empty-list text is
				// absent.
				game.Server.Reply("Pvp", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "Pvp.json"))
					.Replace("\"reward_list\": []", "\"reward_list\": [{\"tier\":1,\"rank\":0,\"rewards\":[]},{\"tier\":2,\"rank\":0,\"rewards\":[]},{\"tier\":3,\"rank\":0,\"rewards\":[]},{\"tier\":4,\"rank\":0,\"rewards\":[]}]"));
				Pvp(game);
				Assert.True(Host.BootScene.Press("pvp_ui/btnRewardList"));
				Engine.Run(10);

				var rows = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Pvp.RewardDlg.ItemRewardView>();
				// Rows run from tier 4 at the top down to tier 1; the reply carries no names, so
				// the names shown come from the tier ids alone.
				Assert.Equal(new[] { "Gold I", "Silver I", "Bronze II", "Bronze I" }, rows.Select(r => DungeonArt.Field<UnityEngine.UI.Text>(r, "txtTierName").text));
				// Each row's IconTierView shows a point value per tier; the 1250 ranking points
				// seen in the briefing case fall between Bronze II's 1000 and Silver I's 1500.
				Assert.Equal(new[] { "2000", "1500", "1000", "0" }, rows.Select(r => DungeonArt.Field<UnityEngine.UI.Text>(r.GetComponentInChildren<Peltevex.Game.Pvp.IconTierView>(), "txtPointValue").text));
				// The player's tier (2, Bronze II) alone carries the cursor.
				Assert.Equal(new[] { false, false, true, false }, rows.Select(r => DungeonArt.Field<Transform>(r, "trsCursorRoot").childCount > 0));
			}
		}

		[Fact]
		public void ParkAreaQuestRankingAndPartyWithItsSummonerStartABattle()
		{
			if (Booted.Fresh(this)) return;
			// The park prefab must be changed before btnTower is pressed, so this case starts at
			// the panel instead of going through Pvp.
			using (var game = MapTests.ToMap("ev_map", "Map.Panel"))
			{
				// The park map's area slots and level tab bases, as its prefab holds them.
				var map = DungeonArt.Prefab<Peltevex.Scenes.Park.View>("Prefabs/Park/park_ui");
				// Three level-tab bases and one area slot are built on the prefab. The area gets
				// id 1, which the ParkRanking request later carries as area_id.
				DungeonArt.Slots(map, "selectablesBase", 3);
				DungeonArt.Slots(map, "areaArray", 1);
				DungeonArt.Field<Peltevex.Scenes.Park.View.ParkArea[]>(map, "areaArray")[0].id = 1;
				Assert.True(Host.BootScene.Press("map_btn/btnTower"));   // the map panel's park
				DungeonArt.To(game, "Park");
				Assert.Contains("Gate Plaza", Booted.Texts());

				Assert.True(Host.BootScene.Press("park_area/btn"));
				DungeonArt.To(game, "Park.QuestList");
				Assert.Contains("Plaza Patrol", Booted.Texts());
				// The quest row's info button opens the devil-use ranking for that area and quest,
				// which lists two entries from the example reply.
				Assert.True(Host.BootScene.Press("itemPrefab(Clone)/btnInfo"));
				DungeonArt.To(game, "DevilUseRanking");
				var ranking = game.Server.Last("ParkRanking");
				Assert.Equal(new[] { "1", "810101" }, new[] { ranking.Get("area_id"), ranking.Get("quest_id") });
				Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.DevilUseRanking.ItemView>().Length);
				Assert.True(Host.BootScene.Press("button_back/btn"));
				DungeonArt.To(game, "Park.QuestList");

				Assert.True(Host.BootScene.Press("itemPrefab(Clone)/btnQuest"));
				DungeonArt.To(game, "BattleParkParty");
				// The summoner row opens the summoner choice; Mentor is picked there, and the
				// entry later sends 303 for it.
				DungeonArt.Tap(UnityEngine.Object.FindObjectOfType<Peltevex.Game.SummonerList.ItemSummonerView>());
				DungeonArt.To(game, "BattleParkParty.SelectSummoner");
				DungeonArt.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.SummonerList.ItemSummonerView>().First(v => Booted.Texts(v).Contains("Mentor")));
				DungeonArt.To(game, "BattleParkParty");
				DungeonArt.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Edit.DevilView>()[0]);
				DungeonArt.To(game, "BattleDevilSelect");
				DungeonArt.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().First(v => Booted.Texts(v).Contains("30")));   // Cerberus
				DungeonArt.To(game, "BattleParkParty");
				Assert.Contains("Cerberus", Booted.Texts());

				var load = DungeonArt.LoadRequested();
				Assert.True(Host.BootScene.Press("btn_res_l/btn"));
				Engine.Run(30);
				var entry = game.Server.Last("BattleEntry");
				Assert.Equal("810101", entry.Get("stage"));
				Assert.Equal("303", entry.Get("smn_id"));
				// card_ids has five entries here, against four devil slots on the PvP side;
				// Cerberus 505 takes the first and the rest stay 0.
				Assert.Equal(new[] { "505", "0", "0", "0", "0" }, entry.GetAll("card_ids"));
				Assert.Equal("Battle", load());
			}
		}
	}
}
