using System;
using System.Linq;
using Peltevex.Sys.Chat;
using UnityEngine;
using Xunit;
using static Tests.Social;

namespace Tests
{
	// Chat (Sys/Chat/ChatManager, the notice button of Game/Chat and the log of Game/ChatLog) from Home, on
	// Host/replies' Chat*.json: one world room on channel 1, polled every 20 s; the player's club has a guild room.
	public class ChatTests
	{
		const string AkaneSays = "{\"res_code\":0,\"interval\":20,\"channel\":1,\"chat\":[{\"uid\":11,\"cat\":\"w\",\"user_id\":100002,\"user\":\"Akane\",\"level\":12,"
			+ "\"icon_id\":1,\"msg\":\"Hello there\",\"msg_ts\":1,\"msg_type\":0}]}";

		static Booted ToHome()
		{
			var game = LoginTests.ToHome();
			game.CloseNotice();
			return game;
		}

		static string[] Polls(Booted game, string field)
		{
			return game.Server.Requests.Where(r => r.Name == "Chat").Select(r => r.Get(field)).ToArray();
		}

		[Fact]
		public void ChatEntersAfterLoginAndPollsTheWorldRoom()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToHome())
			{
				Assert.NotNull(game.Server.Last("ChatEntry"));
				var start = game.Server.Last("ChatStart");
				Assert.Equal("standin-chat-key", start.Get("key"));   // ChatEntry's key
				Assert.Equal("-1", start.Get("channel"));   // no channel fixed: the server picks one
				Assert.Equal(1, ChatManager.Instance.Channel);   // ChatStart's world room
				Assert.Equal(new[] { "w" }, Polls(game, "category").Distinct());
				Assert.Equal("1", Polls(game, "channel")[0]);   // the first poll names the channel, later ones keep it (-1)
				game.Server.Reply("Chat", AkaneSays);
				game.Server.ClearRequests();
				Assert.True(Engine.RunUntil(() => Polls(game, "channel").Length > 0, 30 * 21));
				game.Server.ClearRequests();
				Engine.Run(30 * 19);
				Assert.Empty(Polls(game, "channel"));   // the reply's interval: 20 s
				Engine.Run(30 * 2);
				Assert.Equal(new[] { "-1" }, Polls(game, "channel"));
				Assert.True(Shows("Hello there"));   // the notice button shows the newest line
				Assert.Equal("Akane", ChatManager.Instance.MessageList.Last().user);
			}
		}

		[Fact]
		public void TheLogPostsToTheWorldAndTheClubRoomButNotAnEmptyLine()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToHome())
			{
				Press("chat_notice_item/btn_notice");
				Assert.NotNull(UnityEngine.Object.FindObjectOfType<Peltevex.Game.ChatLog.View>());
				game.Server.ClearRequests();
				Type("inpTalk", "", 30);
				Assert.Empty(Polls(game, "message"));   // nothing said: no early poll
				Type("inpTalk", "hi all", 30);
				Assert.Equal(new[] { "hi all" }, Polls(game, "message"));   // sent at once, not after 20 s
				Assert.Equal("w", game.Server.Last("Chat").Get("category"));
				Tab(1);   // Home.json: the player is in a club, so the log has a guild tab
				Type("inpTalk", "hello club", 30);
				var said = game.Server.Last("Chat");
				Assert.Equal(new[] { ChatManager.CATEGORY_GUILD, "-1", "hello club" }, new[] { "category", "channel", "message" }.Select(said.Get));
				Press("button_back/btn");
				Assert.Null(UnityEngine.Object.FindObjectOfType<Peltevex.Game.ChatLog.View>());
			}
		}

		[Fact]
		public void PollingPausesOnScreensWithoutChat()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToHome())
			{
				Assert.True(Host.BootScene.Press("home_ui/btn#3"));   // Home's friend button
				To(game, "Friend");
				game.Server.ClearRequests();
				Engine.Run(30 * 25);
				Assert.Empty(Polls(game, "channel"));   // the friend screen has no chat (a running poll would come within its 20 s)
				Assert.True(Host.BootScene.Press("main_menu/btnHome"));
				To(game, "Home");
				Assert.True(Engine.RunUntil(() => Polls(game, "channel").Length > 0, 30 * 21));
			}
		}

		[Fact]
		public void TheLogSwitchesChannelAndAfterFourFailedPollsChatStartsOverInThePinnedOne()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToHome())
			{
				Press("chat_notice_item/btn_notice");
				Type("inpCh", "0", 30);   // no channel 0
				Assert.Null(game.Server.Last("ChatChannelChange"));
				Type("inpCh", "7", 60);
				var change = game.Server.Last("ChatChannelChange");
				Assert.Equal(new[] { "w", "7" }, new[] { "category", "channel" }.Select(change.Get));
				Assert.Equal(2, ChatManager.Instance.Channel);   // the server put the player in channel 2
				Assert.Equal(-1, ChatManager.Instance.MessageList.Last().uid);   // the log marks the switch
				Assert.Equal(2, ChatManager.Instance.MessageList.Last().channel);
				UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Toggle>().Single(t => t.name == "tgl_chfix").isOn = true;   // pinned
				Press("button_back/btn");
				game.Server.Reply("Chat", _ => null);   // the chat server stops answering
				game.Server.ClearRequests();
				Assert.True(Engine.RunUntil(() => game.Server.Last("ChatStart") != null, 30 * 100));   // entered again
				Assert.Equal(4, Polls(game, "channel").Length);   // after the fourth failed poll in a row
				Assert.NotNull(game.Server.Last("ChatEntry"));
				Assert.Equal("2", game.Server.Last("ChatStart").Get("channel"));
				Assert.Contains(ChatManager.Instance.MessageList, m => m.msg == "chat_error_send_server_error" && m.user_id == -1);   // the log tells the player
			}
		}
	}
}
