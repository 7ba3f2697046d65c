using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Parts that the screens start only on their own cases: an in-game tutorial (Game/Tutorial), the game master's message at login (Game/GMDialog), the chat log's rows.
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

		static void Tap()
		{
			var player = UnityEngine.Object.FindObjectOfType<Peltevex.Game.Drama.DramaPlayer>();
			if (player == null) return;
			UnityEngine.EventSystems.ExecuteEvents.Execute(player.TouchArea.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
			UnityEngine.EventSystems.ExecuteEvents.Execute(player.TouchArea.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);
		}
	}
}
