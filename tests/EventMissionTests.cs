/*
 * Drives the booted game through the festival event's screens and Home's challenge tasks, pressing
 * buttons by path or by view and checking what the scenes show and which requests reached
 * game.Server. Each test first calls Booted.Fresh and returns if it reports true, then enters
 * through ToEvent, ToHomeWithTask or LoginTests.ToHome. Open moves from the event's top to one of
 * its menus. Checks read the last request of a kind from game.Server and the visible texts from
 * Booted.Texts, so the engine is run for some steps after each press before anything is asserted.
 * Scene changes are caught by a handler added to Scene.Manager.onChange before the press that
 * causes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The festival event (master data event 901) from Home's shortcut, and Home's challenge tasks.
	public class EventMissionTests
	{
		/// <summary>
		/// Leaves the game on the event's top: Home's notice is closed first so the shortcut can be
		/// pressed, and the final 30 steps let the top fill in its texts before a test reads them.
		/// </summary>
		static Booted ToEvent()
		{
			var game = LoginTests.ToHome();
			game.CloseNotice();
			Assert.True(Host.BootScene.Press("mission_induction_event/btn"));
			// RunTo returns false if the scene isn't reached within its limit of 900, and the
			// Assert then fails the test here.
			Assert.True(game.RunTo("EventMission", 900));
			Engine.Run(30);
			return game;
		}

		// The top's menu button of that kind, pressed, and the scene it leads to reached.
		static void Open(Booted game, string menu, string scene)
		{
			// Art.With finds the ButtonView that shows this menu's text, and the press goes to its
			// child named "btn".
			Art.Press(Art.With<Peltevex.Scenes.EventMission.ButtonView>(menu), "btn");
			Assert.True(game.RunTo(scene, 900));
			Engine.Run(30);
		}

		// The top shows its menus and shards; a mission under way with a jump leads to where it is done, an achieved one is received, a received one shows complete.
		[Fact]
		public void HomesShortcutOpensTheEventWhoseMissionsShowTheirStateAreReceivedAndJump()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToEvent())
			{
				Assert.Equal("901", game.Server.Last("EventMission").Get("event_id"));
				var top = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.EventMission.View>();
				// Each menu button's first text, in the order FindObjectsOfType returns the
				// buttons.
				Assert.Equal(new[] { "event_mission_top_mission", "event_mission_top_shop", "event_mission_top_reward" },
					UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.EventMission.ButtonView>().Select(b => Booted.Texts(b)[0]));
				Assert.Contains("Gather moon shards in the festival's missions.", Booted.Texts(top));
				Assert.Contains("120", Booted.Texts(top));   // shards held
				Assert.Contains("450", Booted.Texts(top));   // shards gathered in all

				Open(game, "event_mission_top_mission", "EventMission.Mission");
				Assert.Equal("901", game.Server.Last("EventMissionMissionGet").Get("event_id"));
				var done = Art.With<Peltevex.Scenes.EventMission.Mission.ItemView>("Enter the festival");
				// A mission already received shows its complete mark and hides its jump button.
				Assert.True(((Component)Art.Field(done, "trsComplete")).gameObject.activeSelf);
				Assert.False(((Component)Art.Field(done, "trsGo")).gameObject.activeSelf);
				var daily = Art.With<Peltevex.Scenes.EventMission.Mission.ItemView>("Win three battles today");
				Assert.True(((Component)Art.Field(daily, "trsGet")).gameObject.activeSelf);
				// Receiving sends EventMissionMissionExec with this mission's id, 1, and shows how
				// many shards it paid.
				Art.Press(daily, "btnGet");
				Engine.Run(30);
				Assert.Equal("1", game.Server.Last("EventMissionMissionExec").Get("id"));
				Assert.Contains("You received 30 moon shards.", Booted.Texts());
				// The row is fetched again after receiving, and now shows complete instead of get.
				daily = Art.With<Peltevex.Scenes.EventMission.Mission.ItemView>("Win three battles today");
				Assert.True(((Component)Art.Field(daily, "trsComplete")).gameObject.activeSelf);
				Assert.False(((Component)Art.Field(daily, "trsGet")).gameObject.activeSelf);

				var changes = new List<string>();
				// The handler is added before the jump so that the scene change is recorded.
				// Exactly one change, to Map, is expected.
				Peltevex.Sys.Scene.Manager.onChange += (s, attr) => changes.Add(s);
				Art.Press(Art.With<Peltevex.Scenes.EventMission.Mission.ItemView>("Clear five festival quests"), "btnGo");
				Engine.Run(2);
				Assert.Equal(new[] { "Map" }, changes);   // its jump id 20
			}
		}

		[Fact]
		public void AReachedShardRewardIsClaimed()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToEvent())
			{
				Open(game, "event_mission_top_reward", "EventMission.Reward");
				// The 400-shard row can be claimed because the top showed 450 shards gathered.
				// Claiming it sends uniq 12.
				var reached = Art.With<Peltevex.Scenes.EventMission.Reward.ItemView>("400");
				Art.Press(reached, "btnGet");
				Engine.Run(30);
				Assert.Equal("12", game.Server.Last("EventMissionRewardExec").Get("uniq"));
				Assert.Contains("The reward was sent to your present box.", Booted.Texts());
			}
		}

		[Fact]
		public void TheEventShopTradesShardsForAnItem()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToEvent())
			{
				Open(game, "event_mission_top_shop", "EventMission.Shop");
				FacilityTests.PressIn(Art.With<Peltevex.Scenes.EventMission.Shop.ItemView>("One potion."), "btn_res_s");   // 120 shards buy one
				Engine.Run(30);
				FacilityTests.PressIn(UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.PaymentDialog>().First(v => v.gameObject.activeInHierarchy), "btn_res_s");
				Engine.Run(30);
				Assert.Equal("501", game.Server.Last("EventMissionShopExec").Get("uniq"));
				Assert.Equal("1", game.Server.Last("EventMissionShopExec").Get("num"));
				Assert.Contains("You traded 100 moon shards.", Booted.Texts());
			}
		}

		// A sold-out item is refused; one the shards buy several of asks how many first.
		[Fact]
		public void TheEventShopsLimitsAndCountsDecideHowMuchIsBought()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToEvent())
			{
				Open(game, "event_mission_top_shop", "EventMission.Shop");
				// The gear box's one trade is already used, so a fly text refuses it and no
				// request is sent.
				FacilityTests.PressIn(Art.With<Peltevex.Scenes.EventMission.Shop.ItemView>("One gear box."), "btn_res_s");   // 1 of 1 bought
				Assert.True(FacilityTests.Flies("game_less_exchange_limit"));
				FacilityTests.PressIn(Art.With<Peltevex.Scenes.EventMission.Shop.ItemView>("Five growth stones."), "btn_res_s");   // 20 each: 6 of 120 shards
				Engine.Run(30);
				Assert.Contains("event_mission_top_shop_exchange_msg", Booted.Texts());
				Assert.NotNull(UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.NumSelectDialog>());
				Assert.Null(game.Server.Last("EventMissionShopExec"));
			}
		}

		[Fact]
		public void TheEventsStoriesAreListedAndOnePlays()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToEvent())
			{
				Assert.True(Host.BootScene.Press("event_top_ui/btnDrama"));
				Assert.True(game.RunTo("EventMission.DramaList", 900));
				Engine.Run(30);
				Assert.Equal("901", game.Server.Last("EventDramaList").Get("event_id"));
				Assert.Contains("Chapter 2: Silver tide", Booted.Texts());
				var changes = new List<string>();
				// The scene's argument is cast to Drama.Argument so that its path can be recorded
				// alongside the scene name.
				Peltevex.Sys.Scene.Manager.onChange += (s, attr) => changes.Add(s + ":" + ((Peltevex.Scenes.Drama.Argument)attr.arg).path);
				Art.Press(Art.With<Peltevex.Game.DramaReadBack.ItemView>("Chapter 1: The moon rises"), "btn");
				Engine.Run(2);
				// Chapter 1 of event 901 plays the drama at path event/901_01.
				Assert.Equal(new[] { "Drama:event/901_01" }, changes);
			}
		}

		[Fact]
		public void TheEventsPageOpensInAWebView()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToEvent())
			{
				Assert.True(Host.BootScene.Press("event_top_ui/btnInfo"));
				Assert.True(game.RunTo("EventMission.WebView", 900));
				Engine.Run(30);
				// The page's URL is the stub server's own address plus event/901.html.
				Assert.Equal(game.Server.Address + "event/901.html", UnityEngine.Object.FindObjectOfType<Peltevex.Game.WebView.View>().GetComponent<UniWebView>().url);
			}
		}

		// Home with its first challenge task achieved (the world's is under way).
		static Booted ToHomeWithTask()
		{
			// String.Replace rewrites every match in Home's JSON. The task at 0 of 1 with state 0
			// becomes 1 of 1 with state 1, and the reward count goes from 0 to 1.
			Booted.Replies = s => s.Reply("Home", MapTests.Json("Home").Replace("\"state\": 0, \"numer\": 0, \"denom\": 1", "\"state\": 1, \"numer\": 1, \"denom\": 1")
				.Replace("\"challenge_task_reward_num\": 0", "\"challenge_task_reward_num\": 1"));
			var game = LoginTests.ToHome();
			game.CloseNotice();
			// Ending the task view's opening clip lets it take presses.
			Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Game.ChallengeTask.TaskView>());   // the task's opening clip
			Engine.Run(10);
			return game;
		}

		[Fact]
		public void AnAchievedChallengeTaskIsReceivedAndTheNextOneShows()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToHomeWithTask())
			{
				var task = UnityEngine.Object.FindObjectOfType<Peltevex.Game.ChallengeTask.TaskView>();
				Assert.Contains("Clear your first quest", Booted.Texts(task));
				Art.Press(task, "btnReceive");
				Engine.Run(10);
				Assert.Equal("31", game.Server.Last("ChallengeTaskReceive").Get("id"));
				Booted.ClipEnds(task);   // its closing clip
				Engine.Run(10);
				Assert.Contains("challenge_task_task_clear", Booted.Texts());
				// Closing the clear message with btn_m_blue brings in the next task. Single then
				// fails if more than one TaskView remains.
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(10);
				task = UnityEngine.Object.FindObjectsOfType<Peltevex.Game.ChallengeTask.TaskView>().Single();
				Assert.Contains("Fuse a devil", Booted.Texts(task));
			}
		}

		[Fact]
		public void TheChallengeTasksAreListedWithTheirStates()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				var task = UnityEngine.Object.FindObjectOfType<Peltevex.Game.ChallengeTask.TaskView>();
				// The task view's opening clip must end before its list button is pressed.
				Booted.ClipEnds(task);
				Engine.Run(10);
				Art.Press(task, "btnQuestList");
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("ChallengeTask"));
				var rows = UnityEngine.Object.FindObjectOfType<Peltevex.Game.ChallengeTask.ListView>().GetComponentsInChildren<Peltevex.Game.ChallengeTask.ItemView>();
				Assert.Equal(new[] { "Clear your first quest", "Fuse a devil", "Name yourself" }, rows.Select(r => Booted.Texts(r)[0]));
				// Only "Name yourself" has its received root shown. The two tasks above it are not
				// yet received.
				Assert.Equal(new[] { false, false, true }, rows.Select(r => ((GameObject)Art.Field(r, "goReceivedRoot")).activeSelf));
			}
		}
	}
}
