using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Parts that the screens start only on their own cases: an in-game tutorial (Game/Tutorial), the game master's message at login (Game/GMDialog), the chat log's rows,
	// Home's season rewards, prize of the day, draw notice and event badge, the devil detail's help, the gate's moon schedule, the
	// tutorial's last step in the town, the park's drop list.
	public class LooseTests
	{
		// The club chat's guide (in-game tutorial 112) that the log plays once while the server lists it at login.
		[Fact]
		public void TheChatLogPlaysTheClubGuideTheServerListsAndReportsItRead()
		{
			if (Booted.Fresh(this)) return;
			Booted.Replies = s => s.Reply("Login", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "Login.json"))
				.Replace("\"tutorial_step\": 0", "\"tutorial_step\": 0, \"igt_list\": [112]"));
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				game.Server.Reply("Drama", "{\"res_code\":0,\"names\":[],\"charas\":[],\"texts\":[{\"id\":1,\"text\":\"This is your club's room.\"}],"
					+ "\"commands\":[{\"command\":4,\"param0\":\"1\"}]}");
				Assert.True(Host.BootScene.Press("chat_notice_item/btn_notice"));
				Assert.True(Engine.RunUntil(() => game.Server.Last("Drama") != null, 300));
				Assert.Equal("112", game.Server.Last("IngameTutorialCheck").Get("igt_id"));
				Assert.Equal("igt/guild/001", game.Server.Last("Drama").Get("path"));
				Assert.True(Engine.RunUntil(() => Booted.Texts().Any(t => t.Contains("This is your club's room.")), 600));
				int frame = 0;
				Assert.True(Engine.RunUntil(() => { if (++frame % 20 == 0) Tap(); return game.Server.Last("IngameTutorialEnd") != null; }, 1200));
				var end = game.Server.Last("IngameTutorialEnd");
				Assert.Equal("112", end.Get("tutorial_id"));
				Assert.Equal("0", end.Get("is_skip"));
				Assert.False(Peltevex.Common.Context.IsInGameTutorialList(112));
				Assert.NotNull(UnityEngine.Object.FindObjectOfType<Peltevex.Game.ChatLog.View>());   // the log stays open under its guide
			}
		}

		// A message of the game master's at login holds the start until its box is ticked and it is closed.
		[Fact]
		public void AGameMastersMessageAtLoginClosesOnlyOnceItsBoxIsTicked()
		{
			if (Booted.Fresh(this)) return;
			Booted.Replies = s => s.Reply("Login", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "Login.json"))
				.Replace("\"tutorial_step\": 0", "\"tutorial_step\": 0, \"gm_msg\": \"Servers close at 15:00.\""));
			using (var game = LoginTests.ToTitle())
			{
				Assert.True(Host.BootScene.Press("title_ui/btnStart"));
				Assert.True(Engine.RunUntil(() => Booted.Texts().Contains("Servers close at 15:00."), 600));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(60);
				Assert.Null(game.Server.Last("GetBaseData"));   // the close button waits for the box
				Assert.True(Host.BootScene.Press("gm_dialog/tgl"));
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("Home", 3000));
				Assert.NotNull(game.Server.Last("GetBaseData"));
			}
		}

		// The chat log's rows (Game/ChatLog.ItemView): another's line in the others' balloon, one's own in one's own; a tap on a
		// sender opens their profile.
		[Fact]
		public void TheChatLogListsTheRoomsLinesAndASendersTapOpensTheirProfile()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				// the log's rows (art): their heights in the list's height, and their prefab, a cell view with its two balloons
				var table = (Peltevex.Game.ChatLog.TableView)Art.Field(Art.Prefab("Prefabs/ChatLog/chat_log_ui").GetComponent<Peltevex.Game.ChatLog.View>(), "tableView");
				foreach (var size in new[] { "boxSize", "chSize" }) typeof(Peltevex.Game.ChatLog.TableView).GetField(size, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(table, 100f);
				table.CachedScrollRect.viewport.sizeDelta = new Vector2(600, 800);
				var cell = (GameObject)Art.Field(table, "cellBase");
				cell.AddComponent<Peltevex.Game.ChatLog.ItemView>();
				Art.Slots<Peltevex.Game.ChatLog.ItemView>(cell, "balloonViewArray", 2);
				game.Server.Reply("Chat", "{\"res_code\":0,\"interval\":20,\"channel\":1,\"chat\":["
					+ "{\"uid\":11,\"cat\":\"w\",\"user_id\":100002,\"user\":\"Akane\",\"level\":12,\"icon_id\":1,\"msg\":\"Hello there\",\"msg_ts\":1,\"msg_type\":0},"
					+ "{\"uid\":12,\"cat\":\"w\",\"user_id\":100001,\"user\":\"Player\",\"level\":12,\"icon_id\":1,\"msg\":\"Hi Akane\",\"msg_ts\":2,\"msg_type\":0}]}");
				Assert.True(Engine.RunUntil(() => Peltevex.Sys.Chat.ChatManager.Instance.MessageList.Any(m => m.msg == "Hi Akane"), 30 * 21));
				Assert.True(Host.BootScene.Press("chat_notice_item/btn_notice"));
				Engine.Run(30);
				var balloons = UnityEngine.Object.FindObjectsOfType<Peltevex.Game.ChatLog.BalloonView>();
				var akane = balloons.Single(b => Booted.Texts(b).Contains("Hello there"));
				var own = balloons.Single(b => Booted.Texts(b).Contains("Hi Akane"));
				Assert.Contains("Akane", Booted.Texts(akane));
				Assert.StartsWith("balloonViewArray0", akane.name);   // the others' balloon
				Assert.StartsWith("balloonViewArray1", own.name);   // one's own
				Art.Press(akane, "user_btn");
				Assert.True(Engine.RunUntil(() => game.Server.Last("PlayerSimple") != null, 300));
				Assert.Equal("100002", game.Server.Last("PlayerSimple").Get("user_id"));
			}
		}

		// A season's rank reward at Home (Scenes/Home/PvpTierView, PvpRankItem, PvpRewardItemsView): the dialog after the news shows
		// the rank, the message and the prize; a tap plays it out and Home goes on.
		[Fact]
		public void HomeShowsTheSeasonsRankRewardAndATapClosesIt()
		{
			if (Booted.Fresh(this)) return;
			var home = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "Home.json")).TrimEnd();
			Booted.Replies = s => s.Reply("Home", home.Substring(0, home.LastIndexOf('}'))
				+ ", \"rank_reward\": {\"rank\": 7, \"msg\": \"You placed 7th this season.\", \"rewards\": [{\"type\": 2, \"id\": 1000, \"num\": 3}]}}");
			using (var game = LoginTests.ToHome())
			{
				Art.Slots<Peltevex.Scenes.Home.PvpRewardItemsView>("Prefabs/Home/tier_reward_one_item", "trsItems", 1);   // the prize's slot (art)
				game.CloseNotice();
				Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Home.PvpTierView>() != null, 300));
				var view = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Home.PvpTierView>();
				Assert.Contains("You placed 7th this season.", Booted.Texts(view));
				Assert.Contains("7", Booted.Texts(view.GetComponentInChildren<Peltevex.Scenes.Home.PvpRankItem>()));
				Assert.NotNull(view.GetComponentInChildren<Peltevex.Scenes.Home.PvpRewardItemsView>().GetComponentInChildren<Peltevex.Game.Prize.View>());
				Art.Press(view, "wall");
				Booted.ClipEnds(view);   // the out clip's event (art)
				Engine.Run(10);
				Assert.True(view == null);
			}
		}

		// A season's tier reward at Home (Scenes/Home/PvpTierView's tier path): the dialog shows the master data's tier with the
		// points and the message, and a tap plays it out.
		[Fact]
		public void HomeShowsTheSeasonsTierRewardAndATapClosesIt()
		{
			if (Booted.Fresh(this)) return;
			var home = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "Home.json")).TrimEnd();
			Booted.Replies = s => s.Reply("Home", home.Substring(0, home.LastIndexOf('}'))
				+ ", \"tier_reward\": {\"tier\": 3, \"ranking_point\": 1600, \"msg\": \"You reached Silver I.\", \"rewards\": [{\"type\": 2, \"id\": 1000, \"num\": 3}]}}");
			using (var game = LoginTests.ToHome())
			{
				Art.Slots<Peltevex.Scenes.Home.PvpRewardItemsView>("Prefabs/Home/tier_reward_one_item", "trsItems", 1);   // the prize's slot (art)
				game.CloseNotice();
				Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Home.PvpTierView>() != null, 300));
				var view = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Home.PvpTierView>();
				Assert.Contains("You reached Silver I.", Booted.Texts(view));
				Assert.Contains("1600", Booted.Texts(view.GetComponentInChildren<Peltevex.Game.Pvp.IconTierView>()));
				Assert.NotNull(view.GetComponentInChildren<Peltevex.Game.Prize.View>());
				Art.Press(view, "wall");
				Booted.ClipEnds(view);   // the out clip's event (art)
				Engine.Run(10);
				Assert.True(view == null);
			}
		}

		// A tier that the master data does not list (Scenes/Home/PvpTierView) gets no tier icon, and a tap still closes its dialog.
		[Fact]
		public void ATierRewardOfAnUnlistedTierStillClosesWithATap()
		{
			if (Booted.Fresh(this)) return;
			var home = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "Home.json")).TrimEnd();
			Booted.Replies = s => s.Reply("Home", home.Substring(0, home.LastIndexOf('}'))
				+ ", \"tier_reward\": {\"tier\": 99, \"ranking_point\": 1600, \"msg\": \"You reached a new tier.\"}}");
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Home.PvpTierView>() != null, 300));
				var view = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Home.PvpTierView>();
				Art.Press(view, "wall");
				Booted.ClipEnds(view);   // the out clip's event (art)
				Engine.Run(10);
				Assert.True(view == null);
			}
		}

		// A bought pack's prize of the day at Home (Game/RewardDialog.View): its dialog after the news holds the prize, and its close
		// button plays it out.
		[Fact]
		public void HomeGivesABoughtPacksPrizeOfTheDayInTheRewardDialog()
		{
			if (Booted.Fresh(this)) return;
			var home = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "Home.json")).TrimEnd();
			Booted.Replies = s => s.Reply("Home", home.Substring(0, home.LastIndexOf('}'))
				+ ", \"daily_prizes\": [{\"name\": \"Gem Pack\", \"prize\": [{\"type\": 2, \"id\": 1000, \"num\": 3}], \"term_end_ts\": 4102444800000}]}");
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Peltevex.Game.RewardDialog.View>() != null, 300));
				var view = UnityEngine.Object.FindObjectOfType<Peltevex.Game.RewardDialog.View>();
				Assert.Contains("3", Booted.Texts(view.GetComponentInChildren<Peltevex.Game.Prize.View>()));
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Booted.ClipEnds(view);   // the out clip's event (art)
				Engine.Run(10);
				Assert.True(view == null);
			}
		}

		// A limited draw's notice at Home (Scenes/Home/NoticeOffer): the offer of the Home reply shows its time left, and a tap opens
		// the draws.
		[Fact]
		public void HomesLimitedDrawNoticeShowsItsTimeLeftAndOpensTheDraws()
		{
			if (Booted.Fresh(this)) return;
			var home = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "Home.json")).TrimEnd();
			Booted.Replies = s => s.Reply("Home", home.Substring(0, home.LastIndexOf('}'))
				+ ", \"ofr_gch\": {\"ofr_name\": \"Night draw\", \"img\": \"\", \"end_ts\": 4102444800000}}");
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				var notice = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Home.NoticeOffer>();
				Assert.Contains(Booted.Texts(notice), t => t.Length > 0);   // the days left
				Art.Press(notice, "btn");
				Assert.True(game.RunTo("Gacha", 900));
			}
		}

		// The devil detail's help marks (Game/Devil/HelpView): held, a mark shows its note over a wall; let go, the note plays out.
		[Fact]
		public void TheDevilDetailsHelpShowsWhileItsMarkIsHeld()
		{
			if (Booted.Fresh(this)) return;
			using (var game = DevilTests.ToDevil("30"))
			{
				var detail = UnityEngine.Object.FindObjectOfType<Peltevex.Game.Devil.View>();
				var mark = ((Component)Art.Field(detail, "evtHelpResist")).gameObject;
				var wall = (GameObject)Art.Field(detail, "goHelpWall");
				UnityEngine.EventSystems.ExecuteEvents.Execute(mark, null, UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
				var help = UnityEngine.Object.FindObjectOfType<Peltevex.Game.Devil.HelpView>();
				Assert.Same(Art.Field(detail, "trsHelpResistRoot"), help.transform.parent);
				Assert.True(wall.activeSelf);
				UnityEngine.EventSystems.ExecuteEvents.Execute(mark, null, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);
				Booted.ClipEnds(help);   // the out clip's event (art)
				Engine.Run(5);
				Assert.True(help == null);
				Assert.False(wall.activeSelf);
			}
		}

		// The gate's moon schedule (Game/Dungeon/MoonScheduleView): a tap on the gate's moon lists the ages ahead that bring an
		// effect (the full moon on the way up and on the way down), and its close button shuts it.
		[Fact]
		public void TheGatesMoonListsTheAgesAheadWithTheirEffects()
		{
			if (Booted.Fresh(this)) return;
			using (var game = DungeonTests.ToPanel())
			{
				Assert.True(Host.BootScene.Press("map_btn/btnGD"));
				DungeonArt.To(game, "DungeonSelect");
				Art.Press(UnityEngine.Object.FindObjectOfType<Peltevex.Game.Dungeon.MoonView>(), "btn");
				var schedule = UnityEngine.Object.FindObjectOfType<Peltevex.Game.Dungeon.MoonScheduleView>();
				var rows = schedule.GetComponentsInChildren<Peltevex.Game.Dungeon.MoonScheduleItemView>();
				Assert.Equal(2, rows.Length);
				Assert.All(rows, r => Assert.Contains("Traps hit harder", Booted.Texts(r)));
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(5);
				Assert.True(schedule == null);
			}
		}

		// The tutorial's step 6 comes back to the town through TutorialFacility (Http/Tutorial): drama 018 points at the menu's
		// open button, 019 follows, and its end reports the tutorial done (TutorialFinish).
		[Fact]
		public void TheTutorialsLastStepOpensTheTownThroughTutorialFacilityAndEndsWithTutorialFinish()
		{
			if (Booted.Fresh(this)) return;
			Booted.Replies = s => s.Reply("Login", MapTests.Json("Login").Replace("\"tutorial_step\": 0", "\"tutorial_step\": 6, \"tutorial_prefix\": \"tutorial/\""));
			using (var game = LoginTests.ToTitle())
			{
				game.Server.Reply("Drama", r => "{\"res_code\":0,\"texts\":[{\"id\":1,\"text\":\"" + r.Get("path") + "\"}],\"commands\":[{\"command\":4,\"param0\":\"1\"}"
					+ (r.Get("path").EndsWith("018") ? ",{\"command\":19,\"param0\":\"tgt_node_0\",\"param1\":\"0\"}" : "") + "]}");
				StoryTests.Art();
				Assert.True(Host.BootScene.Press("title_ui/btnStart"));
				Assert.True(game.RunTo("Facility", 3000));
				Assert.NotNull(game.Server.Last("TutorialFacility"));
				Assert.Null(game.Server.Last("Facility"));
				int frame = 0;
				Assert.True(Engine.RunUntil(() => { if (++frame % 20 == 0) Tap(); if (frame % 20 == 10) Wipe(); return game.Server.Last("TutorialFinish") != null; }, 2400));
				Assert.EndsWith("019", game.Server.Last("Drama").Get("path"));
				Assert.Equal("0", game.Server.Last("TutorialFinish").Get("step"));
			}
		}

		// Home's event shortcut (Game/Home/ShortCutControl) badges the event that the Home reply's list of badges (Http/EventMission/SCBadge) marks.
		[Fact]
		public void HomesEventShortcutShowsTheBadgeTheServerMarks()
		{
			if (Booted.Fresh(this)) return;
			Booted.Replies = s => s.Reply("Home", MapTests.Json("Home").Replace("\"is_daily_badge\": true", "\"is_daily_badge\": true, \"event_badges\": [{\"id\": 901, \"is_badge\": true}]"));
			using (var game = LoginTests.ToHome())
			{
				var view = UnityEngine.Object.FindObjectOfType<Peltevex.Game.Home.EventMissionView>();
				Assert.True(((Transform)Art.Field(view, "trsBadge")).gameObject.activeSelf);
			}
		}

		// The park's drop list (Scenes/Park/DropListView, DropItemView): the level's first quest's prize for the whole area and
		// each area's boss with its prize; its back button closes it.
		[Fact]
		public void TheParksDropListShowsTheAreasPrizeAndItsBossAndClosesOnBack()
		{
			if (Booted.Fresh(this)) return;
			using (var game = MapTests.ToMap("ev_map", "Map.Panel"))
			{
				game.Server.Reply("Park", MapTests.Json("Park").Replace("\"num\": 500 } }", "\"num\": 500 } },"
					+ " { \"id\": 810102, \"name\": \"Keeper's Den\", \"level\": 1, \"devil\": { \"id\": 30, \"lv\": 20, \"rarity\": 3 }, \"clear_reward\": { \"type\": 2, \"id\": 200, \"num\": 300 } }"));
				var map = DungeonArt.Prefab<Peltevex.Scenes.Park.View>("Prefabs/Park/park_ui");   // the park map's area slot and level tabs (art)
				DungeonArt.Slots(map, "selectablesBase", 3);
				DungeonArt.Slots(map, "areaArray", 1);
				DungeonArt.Field<Peltevex.Scenes.Park.View.ParkArea[]>(map, "areaArray")[0].id = 1;
				Art.Slots<Peltevex.Scenes.Park.DropListView>("Prefabs/Park/park_drop_list", "commonRoot", 1);   // the list's row for the whole area (art)
				Assert.True(Host.BootScene.Press("map_btn/btnTower"));
				DungeonArt.To(game, "Park");
				Assert.True(Host.BootScene.Press("park_ui/btnDrop"));
				Engine.Run(10);
				var items = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Park.DropItemView>();
				Assert.Equal(2, items.Length);
				Assert.Contains(items, i => Booted.Texts(i).Any(t => t.Contains("Plaza Patrol")));
				var boss = items.Single(i => Booted.Texts(i).Contains("Keeper's Den"));
				Assert.Contains("Gate Plaza", Booted.Texts(boss));
				Art.Press(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Park.DropListView>(), "btn");   // its back button
				Engine.Run(10);
				Assert.Null(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Park.DropListView>());
				Assert.Equal("Park", Booted.Current);
			}
		}

		// A tap on the target a tutorial drama points at, through its wipe.
		static void Wipe()
		{
			var wipe = UnityEngine.Object.FindObjectOfType<Peltevex.Game.Tutorial.Wipe>();
			if (wipe == null) return;
			((Animator)Art.Field(wipe, "anim")).Play("tuto_wipe_stay");   // the wipe's clip reaches its stay state (art)
			UnityEngine.EventSystems.ExecuteEvents.Execute(((Component)Art.Field(wipe, "btn")).gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
		}

		internal static void Tap()
		{
			var player = UnityEngine.Object.FindObjectOfType<Peltevex.Game.Drama.DramaPlayer>();
			if (player == null) return;
			UnityEngine.EventSystems.ExecuteEvents.Execute(player.TouchArea.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
			UnityEngine.EventSystems.ExecuteEvents.Execute(player.TouchArea.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);
		}
	}
}
