/*
 * Checks what Home and the screens it opens do, using recorded requests, asked-for scenes and
 * on-screen texts. ToHome adds each case's fields to the example Home reply before Start is
 * pressed; LoginTests.ToHome, ToItemList and ToPresentTab start from the plain reply. Asked
 * records only the scenes requested after it is called, so tests call it just before the step they
 * check. Art sets up prefab slots and reads private fields and animator state; PlayToTap and
 * Booted.ClipEnds end clips by hand so the flows that wait on them carry on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
	// Home's jobs after login: the arrival pop-ups, the daily login bonus, banners, shortcuts, badges, jumps and feature locks.
	public class HomeTests
	{
		// Logs in with the example world's Home reply plus the fields of this case (today's bonus, an offer ...).
		static Booted ToHome(string home, Action<Booted> before = null)
		{
			// Starts from the title screen so the Home reply can be replaced before Start is
			// pressed.
			var game = LoginTests.ToTitle();
			var world = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "Home.json")).TrimEnd();
			// Cuts the example reply at its last closing brace, then appends ", ", the case's
			// fields and a new brace, adding them to the top-level object: a file {"res_code":0}
			// with home "present_num": 3 becomes {"res_code":0, "present_num": 3}. The file must
			// end in } once trimmed, and home must be non-empty, for the result to stay valid
			// JSON.
			game.Server.Reply("Home", world.Substring(0, world.LastIndexOf('}')) + ", " + home + "}");
			// The callback runs after the reply is set and before Start, so saved prefs and extra
			// replies are in place when Home loads.
			if (before != null) before(game);
			Assert.True(Host.BootScene.Press("title_ui/btnStart"));
			Assert.True(game.RunTo("Home", 3000));
			// After Home is reached within 3000, runs on for 30 more before the case's checks
			// begin.
			Engine.Run(30);
			return game;
		}

		static string Items(int n)
		{
			// Builds n prizes of item 1000 whose counts run from 1 to n; Items(3) gives counts 1,
			// 2 and 3, which the regular page shows as its days' prize counts.
			return "[" + string.Join(",", Enumerable.Range(1, n).Select(i => "{\"type\":2,\"id\":1000,\"num\":" + i + "}")) + "]";
		}

		// The item slots of a login bonus page (its prefab's array).
		static void PageArt<T>(string page) where T : Peltevex.Game.LoginBonus.PageBaseView
		{
			Art.Slots<T>("Prefabs/LoginBonus/" + page, "trsItems", 3);
		}

		// Plays the login bonus until it waits for the tap that turns the page: its clips (entries, stamps) end as the art's would.
		static void PlayToTap()
		{
			// Runs 120 steps; before each one it ends the clips of every LoginBonus.View present,
			// so whatever clip the bonus waits on is over by the next step.
			for (int i = 0; i < 120; i++)
			{
				foreach (var v in UnityEngine.Object.FindObjectsOfType<Peltevex.Game.LoginBonus.View>()) Booted.ClipEnds(v);
				Engine.Step();
			}
		}

		static void Tap(string name)
		{
			// Takes the first active EventTrigger of that name; First throws if none is active.
			var area = UnityEngine.Object.FindObjectsOfType<Peltevex.Utility.EventTrigger>().First(t => t.name == name && t.gameObject.activeInHierarchy);
			// A tap here is a pointer down followed by a pointer up, not a click event.
			ExecuteEvents.Execute(area.gameObject, null, ExecuteEvents.pointerDownHandler);
			ExecuteEvents.Execute(area.gameObject, null, ExecuteEvents.pointerUpHandler);
		}

		// The scenes the program asks for (changed to, or "+" added on top), in order.
		static List<string> Asked()
		{
			var asked = new List<string>();
			// Scene changes are recorded by their id, scenes added on top with a leading +; the
			// list only sees what is asked after this call.
			Peltevex.Sys.Scene.Manager.onChange += (id, attr) => asked.Add(id);
			Peltevex.Sys.Scene.Manager.onAdd += (id, arg) => asked.Add("+" + id);
			return asked;
		}

		[Fact]
		public void ArrivalPopUpsOpenOneAfterAnother()
		{
			if (Booted.Fresh(this)) return;
			// Today is day 1 of the regular bonus with three prizes, and growup_offer_id 5 puts an
			// offer in the queue.
			using (var game = ToHome("\"login_bonus\": {\"regular\": {\"type\":1,\"day\":1,\"items\":" + Items(3) + "}}, \"growup_offer_id\": 5", _ =>
				Peltevex.Common.AR.TalkPlayerPrefs.SaveCompData(3, 1)))   // an AR talk event finished earlier, its reward not yet claimed
			{
				// The stored AR reward (event 3, place 1) is claimed during login.
				Assert.Equal(new[] { "3", "1" }, new[] { game.Server.Last("ARReward").Get("event_id"), game.Server.Last("ARReward").Get("is_place") });
				Assert.Empty(Peltevex.Common.AR.TalkPlayerPrefs.GetCompList());   // claimed: the record goes
				PageArt<Peltevex.Game.LoginBonus.PageRegularView>("login_bonus_regular");
				Assert.Equal("Notice", Booted.Current);   // the news page first, on the session's cookie
				var page = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Notice.View>().GetComponent<UniWebView>();
				Assert.Equal(Peltevex.Common.Static.NoticeURL + "all/", page.url);
				Assert.True(page.Visible);
				// The page carries the session cookie from the login.
				Assert.Equal("JSESSIONID=standin-session-1", page.HeaderFields["cookie"]);
				game.CloseNotice();
				Assert.Null(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Notice.View>());
				Assert.Equal("LoginBonus", Booted.Current);
				// The offer is not requested while the bonus is still waiting.
				Assert.Null(game.Server.Last("GrowupOffer"));

				PlayToTap();
				Tap("touchNextArea");
				// Once the bonus's only page is tapped through, the offer opens next.
				Assert.True(game.RunTo("GrowupOffer", 300));
				Engine.Run(30);
				// The offer is requested with uniq 5 from the Home reply.
				Assert.Equal("5", game.Server.Last("GrowupOffer").Get("uniq"));
				Assert.Contains("Gems at every rank.", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_res_l/btn"));   // its purchase asks the age first
				Engine.Run(30);
				Assert.Contains("purchase_age_need_entry", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(30);
				Assert.Null(UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>());   // the AR reward waits its turn

				Assert.True(Host.BootScene.Press("button_back/btn"));
				// Leaving the offer returns to Home, where the AR reward dialog comes last.
				Assert.True(game.RunTo("Home", 300));
				Engine.Run(10);
				var reward = UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>();
				// Its text is ar_talk_get_reward filled with the item's name.
				Assert.Contains(TALVORA.Text.Manager.GetText("ar_talk_get_reward", "Potion"), Booted.Texts(reward));
				Assert.True(Host.BootScene.Press(reward.Buttons[0].name + "/btn"));
				Engine.Run(30);
				var asked = Asked();
				Assert.True(Host.BootScene.Press("home_ui/btn"));   // the queue is done: Home's buttons lead on
				// Only Present is asked for, so no other pop-up is left to catch the press.
				Assert.Equal(new[] { "Present" }, asked);
			}
		}

		[Fact]
		public void LoginBonusStampsTodayAndItsPagesGoRegularThenEventsThenLimitedBackToHome()
		{
			if (Booted.Fresh(this)) return;
			// Day 2 of the regular bonus, two event bonuses of types 4 and 8, and one limited
			// bonus titled Week one.
			using (var game = ToHome("\"login_bonus\": {\"regular\": {\"type\":1,\"day\":2,\"items\":" + Items(3) + "},"
				+ "\"evts\": [{\"type\":4,\"day\":1,\"items\":" + Items(2) + "},{\"type\":8,\"day\":2,\"items\":" + Items(2) + "}],"
				+ "\"limited\": [{\"type\":1,\"day\":1,\"title\":\"Week one\",\"items\":" + Items(2) + ",\"devil\":{\"id\":1}}]}"))
			{
				PageArt<Peltevex.Game.LoginBonus.PageRegularView>("login_bonus_regular");
				// The event pages appear as login_bonus_comeback and login_bonus_rookie, in the
				// order of the evts list.
				PageArt<Peltevex.Game.LoginBonus.PageEventView>("login_bonus_comeback");
				PageArt<Peltevex.Game.LoginBonus.PageEventView>("login_bonus_rookie");
				PageArt<Peltevex.Game.LoginBonus.PageLimitedView>("login_bonus_limited");
				game.CloseNotice();
				Assert.Equal("LoginBonus", Booted.Current);
				PlayToTap();
				// The regular page that is active under the bonus view; Single throws if there is
				// not exactly one.
				var regular = UnityEngine.Object.FindObjectsOfType<Peltevex.Game.LoginBonus.PageRegularView>().Single(p => p.gameObject.activeInHierarchy && p.GetComponentInParent<Peltevex.Game.LoginBonus.View>() != null);
				var days = regular.GetComponentsInChildren<Peltevex.Game.LoginBonus.ItemView>();
				Assert.Equal(new[] { "1", "2", "3" }, days.Select(d => Booted.Texts(d)[0]));   // each day's prize count
				Assert.Equal(new[] { "entry" }, ((Animator)Art.Field(days[0], "animStamp")).played);   // yesterday's stamp is already there
				Assert.Equal(new[] { "entry" }, ((Animator)Art.Field(days[1], "animStamp")).played);   // today's is stamped now
				Assert.Empty(((Animator)Art.Field(days[2], "animStamp")).played);
				Assert.Equal(new[] { "entry" }, ((Animator)Art.Field(days[2], "animNext")).played);   // tomorrow's is marked next
				var pages = new List<string>();
				// Records each page until the scene leaves LoginBonus or no page is left; from
				// each page only the text Week one is kept, so the other pages are recorded by
				// name alone.
				while (Booted.Current == "LoginBonus")
				{
					PlayToTap();
					var page = UnityEngine.Object.FindObjectsOfType<Peltevex.Game.LoginBonus.PageBaseView>().SingleOrDefault(p => p.GetComponentInParent<Peltevex.Game.LoginBonus.View>() != null);
					// No page under the bonus view means it is closing.
					if (page == null) break;
					pages.Add(page.name + " " + string.Join(",", Booted.Texts(page).Where(t => t == "Week one")));
					Tap("touchNextArea");   // the page turns on a tap
				}
				// Regular first, then the events in list order, then the limited page with its
				// title.
				Assert.Equal(new[] { "login_bonus_regular ", "login_bonus_comeback ", "login_bonus_rookie ", "login_bonus_limited Week one" }, pages);
				Assert.True(game.RunTo("Home", 300));
				// Unity's == reports a destroyed object as null, so this holds once the page is
				// destroyed.
				Assert.True(regular == null);   // the bonus went with its pages
			}
		}

		[Fact]
		public void HomeShowsBadgesAndNoticesAndItsBannersAndShortcutsLeadOn()
		{
			if (Booted.Fresh(this)) return;
			// Three presents and two friend requests feed the two badges; the one banner jumps
			// with id 11.
			using (var game = ToHome("\"present_num\": 3, \"friend_request_count\": 2, \"banners\": [{\"img\":\"b1\",\"trns\":{\"id\":11,\"param\":[]}}]", g =>
			{
				Art.Slots<Peltevex.Scenes.Home.View>("Prefabs/Home/home_ui", "bannerOffIcon", 1);   // the banner's page dots
				// The Notification reply is set in the callback, before Home asks for it.
				g.Server.Reply("Notification", "{\"res_code\":0,\"notifications\":[{\"type\":1,\"value\":5,\"is_active\":true}]}");
			}))
			{
				game.CloseNotice();
				Assert.Equal(new[] { "3", "2" }, UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.Badge>().Select(b => Booted.Texts(b)[0]));   // presents, friend requests
				var notice = UnityEngine.Object.FindObjectOfType<Peltevex.Game.Notifications.Notification>();
				Assert.Equal("1", game.Server.Last("Notification").Get("type"));
				// The notification shows its value 5 followed by the text of
				// home_notification_per.
				Assert.Contains("5" + TALVORA.Text.Manager.GetText("home_notification_per"), Booted.Texts(notice));

				var asked = Asked();
				// Taps the last banner found.
				var banner = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Home.Banner>().Last();
				Art.Tap(banner);
				Assert.True(game.RunTo("Menu", 600));   // the banner's jump id 11
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("button_back/btn"));
				Assert.True(game.RunTo("Home", 600));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("mission_induction_daily/btn"));
				Assert.Equal(new[] { "Menu", "Society.Mission" }, asked);   // Menu went back to Home
				Assert.Equal(1, ((Peltevex.Scenes.Society.Mission.Argument)TALVORA.Scene.Manager.NextScene.attr.arg).first_tab);   // the daily tab
			}
		}

		[Fact]
		public void TransitionIdsOpenTheirScenes()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				var asked = Asked();
				Peltevex.Game.Transition.Change(new Peltevex.Http.Game.SCTransition { id = 11 });
				Assert.True(game.RunTo("Menu", 600));   // a jump really changes scene; from there the rest are asked for
				// Every id from 1 to 200 is tried; ids that open nothing add nothing, so the list
				// holds only those that do, in the order they were tried.
				for (int id = 1; id <= 200; id++)
					Peltevex.Game.Transition.Change(new Peltevex.Http.Game.SCTransition { id = id });
				// The first Menu comes from id 11 before the loop.
				Assert.Equal(new[] { "Menu", "Title", "+Notice", "+Help", "+Rule", "TransferEntry", "Friend", "Present", "Profile", "Setting", "Home", "Menu", "ItemList",
					"Map", "Map", "SpecialDungeon", "Map", "Pvp", "Park", "SpecialDungeonList", "SpecialDungeonList", "SpecialDungeonQuest", "SpecialDungeonQuest",
					"Facility", "Society", "Fusion", "Buildup", "Pictures", "Blend", "Dispatch", "Daily", "Shop",
					"Society.Mission", "Society.Rankup", "Exchange", "Society.Mission", "Society.Mission", "Society.Mission", "Society.Mission",
					"Enhance", "Evolve", "Awaken", "Magatama.SelectDevil", "Learn", "SkillPoint", "DevilSale", "Party", "Gacha", "Magatama.Equip", "Magatama.List" }, asked);
			}
		}

		[Fact]
		public void LockFlagsLockFooterButtonsAndJumps()
		{
			if (Booted.Fresh(this)) return;
			// The flag value is 32 | 8 = 40; bit n - 1 stands for lock id n.
			using (var game = ToHome("\"lock_flag\": " + ((1L << 5) | (1L << 3))))   // lock ids 6 (gacha) and 4 (friends)
			{
				game.CloseNotice();
				var menu = UnityEngine.Object.FindObjectOfType<Peltevex.Game.MainMenu.View>();
				// The lock covers are private fields of the menu view, read by reflection.
				var lockGacha = (GameObject)typeof(Peltevex.Game.MainMenu.View).GetField("goLockGacha", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(menu);
				var lockShop = (GameObject)typeof(Peltevex.Game.MainMenu.View).GetField("goLockShop", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(menu);
				Assert.True(lockGacha.activeSelf);
				// Only the gacha cover is shown; the shop's stays hidden.
				Assert.False(lockShop.activeSelf);
				var asked = Asked();
				Assert.True(Host.BootScene.Press("main_menu/btnGacha"));
				Assert.Contains(TALVORA.Text.Manager.GetText("game_lock_msg"), Booted.Texts());   // the flying message (its fade ends next frame here)
				Engine.Run(10);
				Peltevex.Game.Transition.Change(new Peltevex.Http.Game.SCTransition { id = 80 });
				Peltevex.Game.Transition.Change(new Peltevex.Http.Game.SCTransition { id = 6 });
				// Under these flags, jump ids 80 and 6 ask for no scene.
				Assert.Empty(asked);
				Peltevex.Game.Transition.Change(new Peltevex.Http.Game.SCTransition { id = 38 });   // the shop is open
				// Id 38 still reaches Shop, so the flags block only some jumps and not every one.
				Assert.Equal(new[] { "Shop" }, asked);
			}
		}

		static void ItemTab(Peltevex.Scenes.ItemList.Tab tab)
		{
			// Uses the first Tab group under the item list view and picks the toggle named tgl at
			// the enum's index, so the enum's order must match the toggles' order.
			var tabs = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.ItemList.View>().GetComponentsInChildren<Peltevex.Common.UI.Tab>(true).First();
			tabs.GetComponentsInChildren<UnityEngine.UI.Toggle>(true).Where(t => t.name == "tgl").ElementAt((int)tab).isOn = true;
			Engine.Run(10);
		}

		[Fact]
		public void ItemListUsesAnItemAndItsRowsCountDrops()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToItemList())
			{
				Assert.NotNull(game.Server.Last("ItemList"));
				var row = Art.With<Peltevex.Scenes.ItemList.ItemView>("Potion");
				Assert.Contains("Heals", Booted.Texts(row));   // name and description from the master data, count from the reply
				Assert.Contains("3", Booted.Texts(row));
				Art.Press(row, "use_btn");
				Engine.Run(5);
				// The row's use button opens a dialog whose decide button sends the use with a
				// count of 1.
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));   // the use dialog's decide button
				Engine.Run(30);
				var use = game.Server.Last("ItemUse");
				// Item 1000, used once.
				Assert.Equal(new[] { "1000", "1" }, new[] { use.Get("id"), use.Get("num") });
				var done = UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>();
				Assert.True(Host.BootScene.Press(done.Buttons[0].name + "/btn"));   // the "used" message closes
				Engine.Run(5);
				Assert.Contains("2", Booted.Texts(row));   // one used: the row's count drops
				Assert.DoesNotContain("3", Booted.Texts(row));
			}
		}

		[Fact]
		public void ItemListUsesADevilSoulOnTheChosenDevil()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToItemList())
			{
				ItemTab(Peltevex.Scenes.ItemList.Tab.devil_items);
				Assert.Contains("Summons Pixie when enough are gathered.", Booted.Texts());   // the soul's row
				// The soul's use button leads to choosing a devil.
				Assert.True(Host.BootScene.Press("itemPrefab(Clone)/use_btn"));
				Assert.True(game.RunTo("ItemList.SelectDevil", 600));   // the owned Pixies to choose from
				Engine.Run(30);
				// Exactly one Pixie is active in the list; Single throws otherwise.
				var pixie = UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().Single(v => v.gameObject.activeInHierarchy);
				Art.Tap(pixie);
				Engine.Run(5);
				var count = UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.NumSelectDialog>();
				Assert.True(Host.BootScene.Press("btn_inc"));   // two of the two souls
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));
				Booted.ClipEnds(count);   // the count dialog's closing clip
				Engine.Run(5);
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));   // the confirm dialog's decide
				Engine.Run(30);
				var use = game.Server.Last("DevilSoulUse");
				// The soul use names devil 501 and the count of 2 chosen in the count dialog.
				Assert.Equal(new[] { "501", "2" }, new[] { use.Get("uniq_id"), use.Get("num") });
				var done = UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.Dialog.View>().Last();
				// The result names the devil and the count.
				Assert.Contains(TALVORA.Text.Manager.GetText("item_list_use_soul", "Pixie", 2), Booted.Texts(done));
				Assert.True(Host.BootScene.Press(done.Buttons[0].name + "/btn"));
				// Closing the result returns to the item list.
				Assert.True(game.RunTo("ItemList", 600));
			}
		}

		static Booted ToItemList()
		{
			var game = LoginTests.ToHome();
			game.CloseNotice();
			// Opens the item list from the footer after login, then runs on for 30 before
			// returning.
			Assert.True(Host.BootScene.Press("main_menu/btnItem"));
			Assert.True(game.RunTo("ItemList", 600));
			Engine.Run(30);
			return game;
		}

		static void PressRow(string text)
		{
			// Presses the use button of the item row that shows text.
			Art.Press(Art.With<Peltevex.Scenes.ItemList.ItemView>(text), "use_btn");
		}

		[Fact]
		public void ItemListResetsTheChosenSummonersSkillsWithTheResetOrb()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToItemList())
			{
				PressRow("Reset orb");
				// The reset orb's use leads to choosing a summoner first.
				Assert.True(game.RunTo("ItemList.SelectSummoner", 600));
				Engine.Run(30);
				var summoner = UnityEngine.Object.FindObjectsOfType<Peltevex.Game.SummonerList.ItemSummonerView>().Single(v => v.gameObject.activeInHierarchy);
				Art.Tap(summoner);
				Engine.Run(5);
				Assert.Contains(TALVORA.Text.Manager.GetText("item_list_summoner_skl_reset_use"), Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));   // the confirm dialog's decide
				Engine.Run(30);
				// The reset names summoner 301.
				Assert.Equal("301", game.Server.Last("SummonerSkillReset").Get("uniq_id"));
				var done = UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.Dialog.View>().Last();
				Assert.True(Host.BootScene.Press(done.Buttons[0].name + "/btn"));
				Assert.True(game.RunTo("ItemList", 600));
			}
		}

		[Fact]
		public void ItemListSellsTheChosenCountOfAMaterial()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToItemList())
			{
				ItemTab(Peltevex.Scenes.ItemList.Tab.material_items);
				// For this material, the row's button opens a count dialog straight away, with no
				// devil to choose.
				PressRow("Skill stone");
				Engine.Run(5);
				var count = UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.NumSelectDialog>();
				// btn_inc raises the count from 1 to 2.
				Assert.True(Host.BootScene.Press("btn_inc"));
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));
				Booted.ClipEnds(count);   // the count dialog's closing clip
				Engine.Run(5);
				Assert.Contains(TALVORA.Text.Manager.GetText("game_icon_num", "item_ic_gold", 100), Booted.Texts());   // 2 × 50
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));
				Engine.Run(30);
				var sell = game.Server.Last("ExchangeSell");
				Assert.Equal(new[] { "24100", "2" }, new[] { sell.Get("id"), sell.Get("num") });
				Assert.Equal(12500, Peltevex.Game.PlayerInfo.Model.Macca);   // the reply's macca
				var done = UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.Dialog.View>().Last();
				Assert.Contains(TALVORA.Text.Manager.GetText("item_list_sell", "Skill stone", 2, 500), Booted.Texts(done));
				Assert.Contains("1", Booted.Texts());   // one stone left
			}
		}

		static Booted ToPresentTab(Peltevex.Scenes.Present.View.Tab tab)
		{
			var game = LoginTests.ToHome();
			game.CloseNotice();
			Assert.True(Host.BootScene.Press("home_ui/btn"));   // Home's first corner button: the present box
			Assert.True(game.RunTo("Present", 600));
			Engine.Run(30);
			// Selects the tab after the scene has run on for 30.
			PresentTab(tab);
			return game;
		}

		static void PresentTab(Peltevex.Scenes.Present.View.Tab tab)
		{
			var tabs = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Present.View>().GetComponentsInChildren<Peltevex.Common.UI.Tab>(true).First();
			// Same tab pick as ItemTab, using the toggle index of the present view's enum, but
			// running on for 30 afterwards.
			tabs.GetComponentsInChildren<UnityEngine.UI.Toggle>(true).Where(t => t.name == "tgl").ElementAt((int)tab).isOn = true;
			Engine.Run(30);
		}

		[Fact]
		public void PresentBoxClaimsAllButGearBoxes()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToPresentTab(Peltevex.Scenes.Present.View.Tab.normal))
			{
				Assert.NotNull(game.Server.Last("PresentList"));
				var allGet = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().First(b => b.name == "btn_all_get");
				// The claim-all button is live while something other than a gear box is waiting.
				Assert.True(allGet.interactable);
				Assert.Contains("5", Booted.Texts(Art.With<Peltevex.Scenes.Present.ItemView>("Potion")));   // the item's name from the master data, the count from the reply
				Assert.True(Host.BootScene.Press("present_ui/btn_all_get"));
				Engine.Run(5);
				var confirm = UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>();
				Assert.True(Host.BootScene.Press(confirm.Buttons[1].name + "/btn"));   // OK
				Engine.Run(30);
				var recv = game.Server.Last("PresentRecv");
				Assert.Equal(new[] { "77" }, recv.GetAll("uniq_id"));   // a gear box is opened on its own, never claimed with the rest
				Assert.Equal("0", recv.Get("type"));   // the normal (not social) box

				var prize = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Present.PrizeDialog>();
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));   // the received-prizes dialog closes at its clip's end
				Booted.ClipEnds(prize);
				Engine.Run(5);
				Assert.Null(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Present.PrizeDialog>());
				Assert.False(allGet.interactable);   // only the gear box is left
				Assert.Contains("Gear box", Booted.Texts());
				Assert.DoesNotContain("Potion", Booted.Texts());
				Assert.Equal("Present", Booted.Current);
			}
		}

		// A claim the server refuses without a list of prizes (Scenes/Present/PrizeDialog): the received-prizes dialog opens and says so.
		[Fact]
		public void ARefusedClaimWithNoPrizesOpensTheDialogThatSaysSo()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToPresentTab(Peltevex.Scenes.Present.View.Tab.normal))
			{
				// The refused reply carries is_receive_failed and no list of prizes.
				game.Server.Reply("PresentRecv", "{\"res_code\": 0, \"is_receive_failed\": true}");
				Assert.True(Host.BootScene.Press("present_ui/btn_all_get"));
				Engine.Run(5);
				var confirm = UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>();
				Assert.True(Host.BootScene.Press(confirm.Buttons[1].name + "/btn"));   // OK
				Engine.Run(30);
				var prize = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Present.PrizeDialog>();
				Assert.Contains(TALVORA.Text.Manager.GetText("present_receive_failed"), Booted.Texts(prize));
				// The dialog's animator played its entry clip, so it did open.
				Assert.Contains("entry", ((Animator)Art.Field(prize, "anim")).played);   // the dialog opens
			}
		}

		[Fact]
		public void PresentLogTabShowsEarlierClaimsAndTheSocialTabClaimsAFriendsGift()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToPresentTab(Peltevex.Scenes.Present.View.Tab.log))
			{
				Assert.NotNull(game.Server.Last("PresentLogList"));   // the log tab shows earlier claims
				// The log row is found by its text, a name followed by a line break.
				var row = Art.With<Peltevex.Scenes.Present.ItemView>("Login bonus\n");
				Assert.Contains("2", Booted.Texts(row));
				// The expected time is the same millisecond value turned into local time and
				// formatted with common_time_format, so the check does not depend on the machine's
				// time zone.
				Assert.Contains(TALVORA.Common.Time.UnixTime.ConvertDateTime(Peltevex.Common.Localize.Time.ChangeLocalTime(1765497600000)).ToString(TALVORA.Text.Manager.GetText("common_time_format")), Booted.Texts(row));
				Assert.False(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().First(b => b.name == "btn_all_get").interactable);   // nothing to claim in the log

				PresentTab(Peltevex.Scenes.Present.View.Tab.social);
				// Switching to the social tab requests its own list.
				Assert.NotNull(game.Server.Last("PresentSocialList"));
				// The gift row is found by the text 1.
				var gift = Art.With<Peltevex.Scenes.Present.ItemView>("1");
				Assert.Contains(TALVORA.Text.Manager.GetText("present_support"), Booted.Texts(gift));   // a friend's gift has the support title
				Art.Press(gift, "btnPresent");
				Engine.Run(5);
				var confirm = UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.Dialog.View>().Last();
				Assert.True(Host.BootScene.Press(confirm.Buttons[1].name + "/btn"));   // OK
				Engine.Run(30);
				var recv = game.Server.Last("PresentRecv");
				Assert.Equal(new[] { "91" }, recv.GetAll("uniq_id"));   // that one gift
				Assert.Equal("1", recv.Get("type"));   // from the social box
				// The prize dialog also opens after a claim from the social box.
				Assert.NotNull(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Present.PrizeDialog>());
			}
		}
	}
}
