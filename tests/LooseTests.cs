using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Parts that the screens start only on their own cases: an in-game tutorial (Game/Tutorial), the game master's message at login (Game/GMDialog).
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

		static void Tap()
		{
			var player = UnityEngine.Object.FindObjectOfType<Peltevex.Game.Drama.DramaPlayer>();
			if (player == null) return;
			UnityEngine.EventSystems.ExecuteEvents.Execute(player.TouchArea.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
			UnityEngine.EventSystems.ExecuteEvents.Execute(player.TouchArea.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);
		}
	}
}
