/*
 * Tests how requests fail and retry, and how the Json Reader parses. Replies from the scripted
 * server trigger an error res_code, a client error from a reply function returning null, and a
 * timeout from one long frame. Each case opens a dialog whose button either leaves the scene or
 * sends the request again. WaitDialog and Close are the shared steps: wait for a dialog other than
 * the previous one, then press one of its buttons. The Reader test needs no boot and parses a
 * literal directly.
 */
using System.Linq;
using Peltevex.Http.Notification;
using UnityEngine;
using Xunit;
using Dialog = Peltevex.Common.UI.Dialog;

namespace Tests
{
	// The network layer the jobs rest on: TALVORA.Http.Request's phases through Peltevex.Common.Connect.Request
	// (by way of Game.Connect, as Home asks for its notifications), its dialogs, and the Json Reader's walk.
	public class NetworkTests
	{
		static Dialog.View WaitDialog(Dialog.View after = null)
		{
			Dialog.View view = null;
			// Skipping the earlier dialog lets a caller wait for the next one while the old view
			// may still exist; the wait is bounded at 900 and fails the assert if no dialog
			// appears.
			Assert.True(Engine.RunUntil(() => (view = Object.FindObjectsOfType<Dialog.View>().LastOrDefault(v => v != after)) != null, 900));
			return view;
		}

		static void Close(Dialog.View view, int button = 0)
		{
			Assert.True(Host.BootScene.Press(view.Buttons[button].name + "/btn"));
			// Two engine steps let the press take effect before the next wait.
			Engine.Run(2);
		}

		[Fact]
		public void ErrorResCodeOpensTheErrorDialogWhoseCloseSendsTitleBackToLogo()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToTitle())
			{
				game.Server.Reply("Login", "{\"res_code\": 10001, \"msg\": \"login refused\"}");
				Assert.True(Host.BootScene.Press("title_ui/btnStart"));
				var view = WaitDialog();
				Assert.Contains("login refused", Booted.Texts(view));
				// The error dialog appears while Title is still current; only its close leads to
				// Logo.
				Assert.Equal("Title", Booted.Current);
				Close(view);
				Assert.True(game.RunTo("Logo", 300));
			}
		}

		[Fact]
		public void ClientErrorAndTimeoutOpenTheRetryDialogAndRetrySucceedsOnceAReplyIsPlaced()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToTitle())
			{
				NotificationResponse got = null;
				int code = -1;
				game.Server.Reply("Notification", _ => null);   // unknown endpoint: 404
				// code starts at -1, so any change shows the callback ran.
				new Peltevex.Game.Notifications.Connect().RequestNotification(1, (res, c) => { got = res; code = c; });
				var view = WaitDialog();
				Assert.Contains(TALVORA.Text.Manager.GetText("common_connect_clienterror"), Booted.Texts(view));
				game.Server.Reply("Notification", "{\"res_code\": 0}");
				Engine.DeltaTime = 6f;   // one frame outlasts the request's 5 s: its reply comes too late
				Close(view);
				view = WaitDialog(view);
				// Restores the normal frame time so the retry that follows is not timed out too.
				Engine.DeltaTime = 1f / 30;
				Assert.Contains(TALVORA.Text.Manager.GetText("common_connect_timeout"), Booted.Texts(view));
				// Neither failed attempt reached the callback.
				Assert.Equal(-1, code);
				game.Server.Reply("Notification", "{\"notifications\": [{\"type\": 3}]}");   // no res_code counts as success
				Close(view);
				Assert.True(Engine.RunUntil(() => code == 0, 300));
				Assert.Equal(3, got.notifications[0].type);
				// Three type-1 requests: the 404, the timed-out retry and the retry that succeeds.
				Assert.Equal(3, game.Server.Requests.Count(r => r.Name == "Notification" && r.Get("type") == "1"));
			}
		}

		[Fact]
		public void FifthFailedAttemptSaysRetriesAreSpentAndStillRetries()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToTitle())
			{
				game.Server.Reply("Notification", _ => null);
				new Peltevex.Game.Notifications.Connect().RequestNotification(1, (res, c) => { });
				Dialog.View shown = null;
				// Four dialogs, for attempts one to four, each with a single retry button.
				for (int i = 1; i < 5; i++)
				{
					shown = WaitDialog(shown);
					Assert.Single(shown.Buttons);
					Close(shown);
				}
				var last = WaitDialog(shown);
				Assert.Contains(TALVORA.Text.Manager.GetText("common_connect_error_retry"), Booted.Texts(last));
				Close(last);
				Engine.Run(5);
				// Six requests: the first attempt, four retries, and the retry sent from the fifth
				// dialog.
				Assert.Equal(6, game.Server.Requests.Count(r => r.Name == "Notification"));
			}
		}

		[Fact]
		public void ReaderWalksNestedObjectsAndArraysAndSkipsUnknownKeys()
		{
			// The unknown keys "extra" and "more" hold nested arrays, objects and a quoted "}",
			// and the Reader must skip all of it; the null entry and the escaped quote test
			// element and string handling.
			var res = new NotificationResponse(new TALVORA.Common.Json.Reader(
				"{\"extra\": {\"a\": [1, {\"b\": [true, null]}], \"c\": \"}\"}, " +
				"\"notifications\": [{\"type\": 2, \"img\": \"x\", \"more\": [[1], {}], \"value\": -7, \"is_active\": true}, null, {\"message\": \"m\\\"q\"}], " +
				"\"res_code\": 4, \"msg\": \"hi\"}"));
			Assert.Equal(4, res.res_code);
			Assert.Equal("hi", res.msg);
			Assert.Equal(3, res.notifications.Length);
			Assert.Equal(2, res.notifications[0].type);
			Assert.Equal("x", res.notifications[0].img);
			Assert.Equal(-7, res.notifications[0].value);
			Assert.True(res.notifications[0].is_active);
			Assert.Null(res.notifications[0].message);   // missing field keeps its default
			Assert.Null(res.notifications[1]);
			Assert.Equal("m\"q", res.notifications[2].message);
		}
	}
}
