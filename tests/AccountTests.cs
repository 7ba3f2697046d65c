/*
 * Tests the account and system screens by driving the running game frame by frame. Helpers reach
 * the Title, Home or Menu scene and press buttons by their object path, and each test then checks
 * what game.Server recorded, what Static holds and the texts on screen. Dialog waits for the
 * topmost plain dialog and Close presses one of its buttons, so a test that raises a dialog closes
 * it before pressing anything behind it. Playing waits for both the scene switch and the scene's
 * Play state, and ToMenu builds on LoginTests.ToHome. Each test returns at once when
 * Booted.Fresh(this) is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peltevex.Common;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Account and system screens from Title and the main menu: transfers, the profile, settings, web pages, the opening movie, downloads.
	public class AccountTests
	{
		/// <summary>
		/// Takes the first live component of type T whose object has that name; First throws when
		/// none matches, so a missing field fails the test right here.
		/// </summary>
		static T Find<T>(string name) where T : Component
		{
			return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name);
		}

		// The dialog on top and its texts.
		static Peltevex.Common.UI.Dialog.View Dialog()
		{
			Peltevex.Common.UI.Dialog.View dialog = null;
			// Polls for up to 300 frames. The exact-type check skips subclasses of Dialog.View,
			// and LastOrDefault takes the last one found as the dialog on top; Assert.True fails
			// the test if none appears.
			Assert.True(Engine.RunUntil(() => (dialog = UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.Dialog.View>().LastOrDefault(d => d.GetType() == typeof(Peltevex.Common.UI.Dialog.View))) != null, 300));
			return dialog;
		}

		/// <summary>
		/// button indexes dialog.Buttons: 0 by default, and the tests pass 1 for the OK or retry
		/// answer.
		/// </summary>
		static void Close(Peltevex.Common.UI.Dialog.View dialog, int button = 0)
		{
			// Presses the "btn" child under the chosen button's object, then runs ten frames so
			// the dialog's close takes effect before the next step.
			Assert.True(Host.BootScene.Press(dialog.Buttons[button].name + "/btn"));
			Engine.Run(10);
		}

		static Booted ToMenu()
		{
			var game = LoginTests.ToHome();
			// Home's notice is closed before the main menu button is pressed, and Playing then
			// waits for Menu to reach its Play state.
			game.CloseNotice();
			Assert.True(Host.BootScene.Press("main_menu/btnMenu"));
			Playing(game, "Menu");
			return game;
		}

		static void Playing(Booted game, string sceneId)
		{
			// RunTo is given one frame per poll, so within 900 frames both the scene switch and
			// the scene manager's Play state must hold; reaching the scene id alone is not enough
			// for later presses.
			Assert.True(Engine.RunUntil(() => game.RunTo(sceneId, 1) && TALVORA.Scene.Manager.CurrentScene.state == TALVORA.Scene.Base.State.Play, 900));
		}

		// The menu's buttons sit in its prefab's array (missing here): the view's own handler is raised.
		static void Choose(Peltevex.Scenes.Menu.Control.NextScene button)
		{
			// Calls the view's handler with the enum's int value, going around the button objects
			// entirely.
			UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Menu.View>().onClickBtn((int)button);
		}

		[Fact]
		public void TitleTransferRestoresTheAccountWithIdAndPasswordButNotWithFacebook()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToTitle())
			{
				Assert.True(Host.BootScene.Press("title_ui/btnAccountTransfer"));
				Engine.Run(30);
				Assert.Equal("Transfer", Booted.Current);
				Assert.True(Host.BootScene.Press("transfer_title_ui/btnFacebook"));
				// The Facebook path must end in an error dialog with no AccountTransferFacebook
				// request sent.
				var failed = Dialog();   // the stand-in signs nobody in to Facebook
				Assert.Contains(TALVORA.Text.Manager.GetText("transfer_facebook_error_msg"), Booted.Texts(failed));
				Assert.Null(game.Server.Last("AccountTransferFacebook"));
				Close(failed);
				// A successful press shows the closed dialog gave input back to the transfer
				// screen.
				Assert.True(Host.BootScene.Press("transfer_title_ui/btnID"));   // control is back
				Find<UnityEngine.UI.InputField>("inpID").text = "JW4NB8CZ3P";
				Find<UnityEngine.UI.InputField>("inpPW").text = "secret12";
				Assert.True(Host.BootScene.Press("transfer_title_ui/btnTransfer"));
				var dialog = Dialog();
				var sent = game.Server.Last("AccountTransfer");
				Assert.Equal("JW4NB8CZ3P", sent.Get("transfer_id"));
				// The password goes out as Static.GetPasswordDigest of the typed text, and the
				// request is encrypted with the HTTP manager's default key.
				Assert.Equal(Static.GetPasswordDigest("secret12"), sent.Get("password"));
				Assert.Equal(TALVORA.Http.Manager.DefaultEncryptKey, sent.Key);
				Assert.Equal("100002", Static.Account);   // the restored account is stored for the next login
				Assert.Equal("standin-uuid-100002", Static.UUID);
				Assert.Contains(TALVORA.Text.Manager.GetText("transfer_account_complete_msg"), Booted.Texts(dialog));
				Close(dialog);
				// Closing the completion dialog returns to Title.
				Assert.True(game.RunTo("Title", 300));
			}
		}

		[Fact]
		public void MenuTransferEntryRegistersAPasswordOfSixCharactersOrMoreForTheAccountsId()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMenu())
			{
				Choose(Peltevex.Scenes.Menu.Control.NextScene.Transfer);
				Playing(game, "TransferEntry");
				Assert.Contains("QX7RT2M9KD", Booted.Texts());   // the ID RegistAccount handed out
				// "abc12" has five characters, one short of the six-character minimum, so the next
				// press must raise a refusal and send nothing.
				Find<UnityEngine.UI.InputField>("inpPassword").text = "abc12";
				Assert.True(Host.BootScene.Press("data_transfer_ui/btnEntry"));
				var refused = Dialog();   // fewer than six characters
				Assert.Contains(TALVORA.Text.Manager.GetText("transfer_setting_error_pw_msg"), Booted.Texts(refused));
				Assert.Null(game.Server.Last("AccountTransferPasswordRegist"));
				Close(refused);
				Find<UnityEngine.UI.InputField>("inpPassword").text = "secret12";
				Assert.True(Host.BootScene.Press("data_transfer_ui/btnEntry"));
				var dialog = Dialog();
				var sent = game.Server.Last("AccountTransferPasswordRegist");
				// The expected values pair up in order with the field names read through sent.Get,
				// so both arrays must keep the same order; the uuid and secure id are tied to
				// account 100001.
				Assert.Equal(new[] { "100001", "QX7RT2M9KD", Static.GetPasswordDigest("secret12"), "standin-uuid-100001", Static.GetSecureID("100001") },
					new[] { "account", "transfer_id", "password", "uuid", "secure_id" }.Select(sent.Get));
				// The plain password is kept locally, while the request carried only its digest.
				Assert.Equal("secret12", Static.TransferPassword);
				Assert.Contains(TALVORA.Text.Manager.GetText("transfer_setting_complete_msg"), Booted.Texts(dialog));
				Close(dialog);
				Playing(game, "Menu");
			}
		}

		// Each page the menu adds loads its address (or, for the copyright, its text) in the web view and closes back to the menu; its links open theirs outside; its back goes Home.
		[Fact]
		public void MenuWebPagesAndLinksOpenTheirAddressesAndTheMenuGoesBackHome()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMenu())
			{
				Assert.Contains(TALVORA.Text.Manager.GetText("menu_msg"), Booted.Texts());
				var pages = new[] {
					Tuple.Create(Peltevex.Scenes.Menu.Control.NextScene.Rule, "Rule", Static.RuleURL),
					Tuple.Create(Peltevex.Scenes.Menu.Control.NextScene.Credit, "Credit", Static.CreditURL),
					Tuple.Create(Peltevex.Scenes.Menu.Control.NextScene.Help, "Help", Static.HelpURL + "basic/"),
					Tuple.Create(Peltevex.Scenes.Menu.Control.NextScene.Copyright, "Copyright", "") };
				Assert.StartsWith(game.Server.Address + "web/", Static.RuleURL);   // GetUrl's web_url
				foreach (var page in pages)
				{
					Choose(page.Item1);
					Playing(game, page.Item2);
					var web = UnityEngine.Object.FindObjectOfType<Peltevex.Common.WebView.View>().GetComponent<UniWebView>();
					Assert.Equal(page.Item3, web.url);
					if (page.Item3 == "") Assert.Equal(TALVORA.Text.Manager.GetText("copyright_html_for_android"), web.LoadedHtml);   // a page of text
					Engine.Run(30);
					// After 30 frames the loaded page must be visible, not just requested.
					Assert.True(web.Visible);   // shown once loaded
					Assert.True(Host.BootScene.Press("btn_m_blue/btn"));   // its close button
					Playing(game, "Menu");
				}

				var opened = new List<string>();   // the invite and GDPR pages open outside the game
				// Collects opened addresses from the log; 21 is the length of the prefix
				// "Application.OpenURL: ", so Substring leaves just the address.
				Application.logMessageReceived += (line, stack, type) => { if (line.StartsWith("Application.OpenURL: ")) opened.Add(line.Substring(21)); };
				Choose(Peltevex.Scenes.Menu.Control.NextScene.Invite);
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("AtomInvite"));
				// Exactly one address must have been opened, the invite address the AtomInvite
				// reply gave.
				Assert.Equal(new[] { game.Server.Address + "invite/100001" }, opened);   // the address the server handed out
				Choose(Peltevex.Scenes.Menu.Control.NextScene.Gdpr);   // control came back; the GDPR page carries the account and ad id
				// For example the url must read GdprURL + "?guid=100001&adid=" + the current ad
				// id.
				Assert.Equal(Static.GdprURL + "?guid=100001&adid=" + Static.adid, opened.Last());
				Assert.Equal(game.Server.Address + "gdpr/", Static.GdprURL);
				Assert.True(Host.BootScene.Press("button_back/btn"));
				// The menu's back button leads to Home, not to Title.
				Assert.True(game.RunTo("Home", 600));
			}
		}

		[Fact]
		public void MenuTitleGoesBackToTitleWithNothingToReturnTo()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMenu())
			{
				Choose(Peltevex.Scenes.Menu.Control.NextScene.Title);
				Assert.True(game.RunTo("Title", 900));
				// Going to Title from the menu leaves no scene to come back to.
				Assert.False(TALVORA.Scene.Manager.IsBackScene);
				Engine.Run(30);
				// After 30 frames Title's start button must be among the pressable buttons.
				Assert.Contains("title_ui/btnStart", Host.BootScene.Buttons());
			}
		}

		[Fact]
		public void MenuOpeningPlaysTheMovieAndReturnsToTheMenuAtItsEnd()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMenu())
			{
				Choose(Peltevex.Scenes.Menu.Control.NextScene.Opening);
				Assert.True(game.RunTo("Opening", 600));
				var movie = UnityEngine.Object.FindObjectOfType<UnityEngine.Video.VideoPlayer>();
				// The movie is played from the opening file under the streaming assets path.
				Assert.Equal(Application.streamingAssetsPath + "/opening.mp4", movie.url);
				Playing(game, "Menu");   // the stand-in's movie ends as soon as it plays
				// The screen orientation must be portrait again once the menu is back.
				Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);   // turned back upright before leaving
			}
		}

		[Fact]
		public void TitleDownloadFetchesEveryBundleNotYetStoredAfterTheConfirm()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToTitle())
			{
				// Gives the download prefab's gauge its ten slots before the scene loads it.
				Art.Slots<Peltevex.Scenes.Download.View>("Prefabs/Download/download_ui", "imgGaugeArray", 10);   // the gauge's ten segments
				Assert.True(Host.BootScene.Press("title_ui/btnDownload"));
				Assert.True(game.RunTo("Download", 600));
				// Ends the view's entry clip so the confirm dialog can show.
				Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Download.View>());   // the view's entry clip
				var confirm = Dialog();
				// The confirm text is formatted with the "all" label and a size of "0.1".
				Assert.Contains(TALVORA.Text.Manager.GetText("load_confirm_msg", TALVORA.Text.Manager.GetText("load_confirm_msg_all"), "0.1"), Booted.Texts(confirm));
				// Nothing is fetched before the player confirms.
				Assert.Null(game.Server.Last("en/login_bonus_reguler.txt"));
				Close(confirm, 1);   // OK
				var done = Dialog();
				Assert.Contains(TALVORA.Text.Manager.GetText("load_complete_main"), Booted.Texts(done));
				Assert.NotNull(game.Server.Last("en/login_bonus_reguler.txt"));
				// The fetched file must exist under AssetPath after the download.
				Assert.True(System.IO.File.Exists(TALVORA.Ab.Manager.AssetPath + "en/login_bonus_reguler.txt"));   // stored for later runs
				Assert.True(Static.DownloadAll);
				Close(done);
				Assert.True(game.RunTo("Title", 600));
			}
		}

		[Fact]
		public void ProfileShowsUserInfoAndSendsTheNameCommentAndGreetingButNoEmptyName()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMenu())
			{
				Choose(Peltevex.Scenes.Menu.Control.NextScene.Profile);
				Playing(game, "Profile");
				Assert.NotNull(game.Server.Last("UserInfo"));
				// The story record text is formatted with the value 23 from the UserInfo reply.
				Assert.Contains(TALVORA.Text.Manager.GetText("profile_record_story_value", 23), Booted.Texts());
				Assert.Equal("Player", Find<UnityEngine.UI.InputField>("inpName").text);
				// An empty name sends no UserRename and leaves the screen usable.
				Social.Type("inpName", "", 30);
				Assert.Null(game.Server.Last("UserRename"));
				Social.Type("inpName", "Keeper", 30);   // control stayed: a name is sent
				Assert.Equal("Keeper", game.Server.Last("UserRename").Get("name"));
				// The local user model takes the new name too.
				Assert.Equal("Keeper", Peltevex.Game.PlayerInfo.Model.User.name);

				Assert.Equal("Looking for friends.", Find<UnityEngine.UI.InputField>("inpComment").text);   // UserInfo's comment
				Social.Type("inpComment", "Trading souls", 30);
				Assert.Equal("Trading souls", game.Server.Last("UserComment").Get("msg"));
				var tabs = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Profile.View>().GetComponentInChildren<Peltevex.Common.UI.Tab>(true);
				// The second toggle named "tgl" switches the tab.
				tabs.GetComponentsInChildren<UnityEngine.UI.Toggle>(true).Where(t => t.name == "tgl").ElementAt(1).isOn = true;   // the greetings tab
				Engine.Run(10);
				Assert.Equal("Nice to meet you.", Find<UnityEngine.UI.InputField>("inpMsg").text);
				Social.Type("inpMsg", "See you there", 30);
				var sent = game.Server.Last("UserMessageEdit");
				// The greeting edit goes out with type "1" alongside its message.
				Assert.Equal(new[] { "1", "See you there" }, new[] { sent.Get("type"), sent.Get("msg") });
			}
		}

		[Fact]
		public void SettingShowsServerSettingsAndSavesThemOnBack()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMenu())
			{
				Choose(Peltevex.Scenes.Menu.Control.NextScene.Option);
				Playing(game, "Setting");
				var tabs = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Setting.View>().GetComponentInChildren<Peltevex.Common.UI.Tab>(true);
				tabs.GetComponentsInChildren<UnityEngine.UI.Toggle>(true).Where(t => t.name == "tgl").ElementAt(1).isOn = true;   // the Sound tab
				var bgm = Find<UnityEngine.UI.Slider>("slider_bgm_sound");
				Assert.Equal(1f, bgm.value);   // the missing prefab's slider keeps Unity's 0..1 range
				// Only the music volume changes; the other settings stay as loaded.
				bgm.value = 0f;
				Assert.True(Host.BootScene.Press("button_back/btn"));
				Playing(game, "Menu");
				var save = game.Server.Last("SettingSave");
				// SettingSave is sent on back, with volume_bgm 0 from the moved slider and the
				// other values as loaded.
				Assert.Equal(new[] { "0", "1", "0", "2" }, new[] { "volume_bgm", "push_ap", "push_pp", "text_speed" }.Select(save.Get));
			}
		}

		[Fact]
		public void SettingSaveFailureOffersRetryAndLeavesWithoutSaving()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMenu())
			{
				// Makes SettingSave answer with error code 1201, so every save attempt in this
				// test fails.
				game.Server.Reply("SettingSave", "{\"res_code\": 1201, \"msg\": \"server error\"}");
				Choose(Peltevex.Scenes.Menu.Control.NextScene.Option);
				Playing(game, "Setting");
				Assert.True(Host.BootScene.Press("button_back/btn"));
				var dialog = Dialog();
				Assert.Contains(TALVORA.Text.Manager.GetText("setting_connect_failure_txt"), Booted.Texts(dialog));
				var first = dialog;
				Close(first, 1);   // retry sends again
				// Waits for a new dialog that is not the first one, which the retry raises after
				// its second failure.
				Assert.True(Engine.RunUntil(() => (dialog = UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>()) != null && dialog != first, 300));
				// The retry sent exactly one more SettingSave.
				Assert.Equal(2, game.Server.Requests.Count(q => q.Name == "SettingSave"));
				Close(dialog);   // end leaves
				Playing(game, "Menu");
				// Ending sends no further save before the menu returns.
				Assert.Equal(2, game.Server.Requests.Count(q => q.Name == "SettingSave"));
			}
		}

		[Fact]
		public void ShopsCommerceLawPageOpensItsAddressOnTopOfTheShop()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				Assert.True(Host.BootScene.Press("main_menu/btnShop"));
				Playing(game, "Shop");
				Assert.True(Host.BootScene.Press("shop_ui/btn_gem"));
				Engine.Run(30);
				// The purchase dialog's commerce button opens its page over the shop.
				Assert.True(Host.BootScene.Press("purchase_dialog/btnCommerce"));
				Playing(game, "Commerce");
				var web = UnityEngine.Object.FindObjectOfType<Peltevex.Common.WebView.View>().GetComponent<UniWebView>();
				Assert.Equal(Static.CommerceURL, web.url);
				// CommerceURL must be the server address followed by "web/law/".
				Assert.Equal(game.Server.Address + "web/law/", web.url);
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				// Closing the page returns to the shop.
				Playing(game, "Shop");
			}
		}
	}
}
