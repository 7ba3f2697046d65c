/*
 * Walks the special-dungeon screens reached from the map panel's button. ToList opens the
 * awakening category's dungeon list, and ToQuest, called after it, opens Trial of Fire's quest
 * screen. Each press is followed by DungeonArt.To with the scene it leads to, so the steps follow
 * the order of the scenes. The checks read the server's recorded requests, texts on screen, button
 * paths and private fields of the views.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The special dungeons from the map panel's button (Home's footer map opens the panel), on the example world's categories, trials and quests.
	public class SpecialDungeonTests
	{
		/// <summary>
		/// Goes from the map panel's special dungeon button through the category screen into the
		/// category whose row reads "Trials that awaken your devils.", ending on
		/// SpecialDungeonList.
		/// </summary>
		static Booted ToList()
		{
			var game = MapTests.ToMap("ev_map", "Map.Panel");
			Assert.True(Host.BootScene.Press("map_btn/btnDB"));   // the map panel's special dungeons
			DungeonArt.To(game, "SpecialDungeon");
			DungeonArt.Press<Peltevex.Game.SpecialDungeon.DungeonTypeItemView>("Trials that awaken your devils.");
			DungeonArt.To(game, "SpecialDungeonList");
			return game;
		}

		/// <summary>
		/// Expects the list from ToList. It picks Trial of Fire, runs the quest screen's entry clip
		/// event, and gives five frames before texts are read.
		/// </summary>
		static void ToQuest(Booted game)
		{
			DungeonArt.Press<Peltevex.Game.SpecialDungeon.DungeonItemView>("Trial of Fire");
			DungeonArt.To(game, "SpecialDungeonQuest");
			Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.SpecialDungeonQuest.View>());   // the entry clip's event fills the quest list
			Engine.Run(5);
		}

		[Fact]
		public void CategoryTrialQuestHelperAndPartyLeadIntoABattle()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToList())
			{
				// The list request carries type 1 for the category picked.
				Assert.Equal("1", game.Server.Last("SpecialDungeonList").Get("type"));
				ToQuest(game);
				Assert.Contains("Trial of Fire I", Booted.Texts());

				// The quest row's button leads to the helper choice. The Helper, Party and
				// BattleEntry requests all carry quest 920101.
				Assert.True(Host.BootScene.Press("itemPrefab(Clone)/btnQuest"));
				DungeonArt.To(game, "SpecialDungeonHelper");
				Assert.Equal("920101", game.Server.Last("Helper").Get("quest_id"));
				Assert.Contains("Aoi", Booted.Texts());
				// The party screen's row of enemy icons, one for the trial's one enemy.
				DungeonArt.Slots(DungeonArt.Prefab<Peltevex.Scenes.BattleSpecialDungeonParty.View>("Prefabs/BattleSpecialDungeonParty/battle_special_dungeon_party_ui"), "trsDevilRoot", 1);
				Assert.True(Host.BootScene.Press("itemViewExp/btn"));
				DungeonArt.To(game, "BattleSpecialDungeonParty");
				Assert.Equal("920101", game.Server.Last("Party").Get("quest_id"));

				// The load request is captured before the battle press, so load() afterwards names
				// the scene that was requested.
				var load = DungeonArt.LoadRequested();
				Assert.True(Host.BootScene.Press("battle_special_dungeon_party_ui/btnBattle"));
				Engine.Run(30);
				var entry = game.Server.Last("BattleEntry");
				Assert.Equal("920101", entry.Get("stage"));
				// The helper sent is 200002, the one picked from the helper list.
				Assert.Equal("1", entry.Get("main_smn"));   // the leader's party
				Assert.Equal("200002", entry.Get("helper"));
				Assert.Equal("Battle", load());
			}
		}

		// A trial for devils of grade 20 and below and of the Angels' race (3): Valkyrie (506, grade 45, race 3) breaks the grade
		// limit, so the party marks her and the devil list greys her out; Angel (503, grade 10) meets both.
		[Fact]
		public void ADevilOverTheGradeLimitIsMarkedThoughItsRaceIsAllowed()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToList())
			{
				ToQuest(game);
				Assert.True(Host.BootScene.Press("itemPrefab(Clone)/btnQuest"));
				DungeonArt.To(game, "SpecialDungeonHelper");
				DungeonArt.Slots(DungeonArt.Prefab<Peltevex.Scenes.BattleSpecialDungeonParty.View>("Prefabs/BattleSpecialDungeonParty/battle_special_dungeon_party_ui"), "trsDevilRoot", 1);
				// The Party reply is read from the replies folder and given a grade limit of 20
				// and a race list of [3]. It is set before the helper press that sends Party.
				game.Server.Reply("Party", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "Party.json"))
					.Replace("\"res_code\": 0,", "\"res_code\": 0, \"limit_grade\": 20, \"limit_race_ids\": [3],"));
				Assert.True(Host.BootScene.Press("itemViewExp/btn"));
				DungeonArt.To(game, "BattleSpecialDungeonParty");
				var slots = UnityEngine.Object.FindObjectsOfType<Peltevex.Game.BattleParty.DevilView>();
				// Party slots are told apart by their level text, and marked reports whether a
				// slot's go_ng marker is active.
				Func<string, bool> marked = lv => ((GameObject)Art.Field(slots.First(v => ((UnityEngine.UI.Text)Art.Field(v, "txtLv")).text == lv), "go_ng")).activeSelf;
				Assert.True(marked("40"));   // Valkyrie
				Assert.False(marked("20"));   // Angel

				// Tapping Pixie's slot at level 12 opens the devil choice. There each icon's
				// private valid flag is read by the devil's uniq.
				DungeonArt.Tap(slots.First(v => ((UnityEngine.UI.Text)Art.Field(v, "txtLv")).text == "12"));   // Pixie's slot
				DungeonArt.To(game, "BattleDevilSelect");
				var icons = UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().Where(v => v.Devil != null).ToArray();
				Assert.False((bool)Art.Field(icons.First(v => v.Devil.uniq == 506), "valid"));
				Assert.True((bool)Art.Field(icons.First(v => v.Devil.uniq == 503), "valid"));
			}
		}

		[Fact]
		public void AJumpToATrialNoLongerListedOpensTheFirstTrial()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				// Transition 27 leads to SpecialDungeonQuest. Given trial 999, which the list
				// lacks, it still shows Trial of Fire's quests.
				Peltevex.Game.Transition.Change(new Peltevex.Http.Game.SCTransition { id = 27, param = new[] { "999" } });   // a trial id the list no longer has
				DungeonArt.To(game, "SpecialDungeonQuest");
				Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.SpecialDungeonQuest.View>());   // the entry clip's event fills the quest list
				Engine.Run(5);
				Assert.Contains("Trial of Fire I", Booted.Texts());
			}
		}

		[Fact]
		public void ClosedCategoryOpensItsLockDialog()
		{
			if (Booted.Fresh(this)) return;
			using (var game = MapTests.ToMap("ev_map", "Map.Panel"))
			{
				Assert.True(Host.BootScene.Press("map_btn/btnDB"));   // the map panel's special dungeons
				DungeonArt.To(game, "SpecialDungeon");
				// A closed category opens its lock dialog instead of the list. Closing it returns
				// to SpecialDungeon without any SpecialDungeonList request.
				DungeonArt.Press<Peltevex.Game.SpecialDungeon.DungeonTypeItemView>("Sealed records.");
				DungeonArt.To(game, "SpecialDungeon.LockDialog");
				Assert.Contains("special_dungeon_lock_close_title_sd_category_3", Booted.Texts());
				Assert.True(Host.BootScene.Press("lock_dialog_ui/btnClose"));
				DungeonArt.To(game, "SpecialDungeon");
				Assert.Null(game.Server.Last("SpecialDungeonList"));
			}
		}

		[Fact]
		public void AwakeningCommandIsUsedAndOpensTheClosedTrial()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToList())
			{
				// One list button before the command and two after it: Trial of Light's row gains
				// its button once the reply marks it open.
				Assert.Single(Host.BootScene.Buttons().Where(b => b == "special_dungeon_list_item/btn"));   // Trial of Light is closed
				DungeonArt.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Prize.View>().First(v => v.transform.parent.name == "trs_awaken_item"));
				Engine.Run(10);
				Assert.Contains("item_list_use_check", Booted.Texts());

				// The ItemUse reply lists both trials as open and is set before the confirm press
				// sends the request.
				game.Server.Reply("ItemUse", "{\"res_code\":0,\"num\":0,\"time_awaken_comannd\":4102444800000,\"dungeons\":["
					+ "{\"id\":201,\"name\":\"Trial of Fire\",\"is_open\":true,\"quests\":[]},{\"id\":203,\"name\":\"Trial of Light\",\"is_open\":true,\"quests\":[]}]}");
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));
				Engine.Run(30);
				var use = game.Server.Last("ItemUse");
				// The command is used as item 3200, one at a time.
				Assert.Equal(new[] { "3200", "1" }, new[] { use.Get("id"), use.Get("num") });
				Assert.Contains("special_dungeon_use_awaken_command_used", Booted.Texts());
				Assert.Equal(2, Host.BootScene.Buttons().Count(b => b == "special_dungeon_list_item/btn"));
			}
		}

		[Fact]
		public void QuestSettingIsSavedAndItsUseRankingShown()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToList())
			{
				ToQuest(game);
				Assert.True(Host.BootScene.Press("special_dungeon_quest_ui/btnSetting"));
				DungeonArt.To(game, "SpecialDungeonQuest.Setting");
				var setting = UnityEngine.Object.FindObjectOfType<Peltevex.Game.Setting.Graphic.View>();
				// The setting view's first button returns to the quest screen, and a SettingSave
				// request is recorded.
				Assert.True(Host.BootScene.Press(setting.Buttons[0].name + "/btn"));
				DungeonArt.To(game, "SpecialDungeonQuest");
				Assert.NotNull(game.Server.Last("SettingSave"));

				// The quest row's usage button opens DevilUseRanking for that quest.
				Assert.True(Host.BootScene.Press("itemPrefab(Clone)/btnUsage"));
				DungeonArt.To(game, "DevilUseRanking");
				Assert.Contains("25", Booted.Texts());   // the one devil in the quest's usages: Angel, lv 25
			}
		}
	}
}
