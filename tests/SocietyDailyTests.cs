/*
 * Drives the academy and daily-stall screens end to end through the booted game. Each test builds
 * its starting scene with one of the static helpers, presses buttons by path or by row text, and
 * advances frames with Engine.Run. It then checks the requests the server recorded, the texts on
 * screen and the player model. ToSociety enters building 4, and ToDailyPrize enters building 12
 * after an optional DailyShop reply. ToDailyShop runs the roulette's clip events on top of
 * ToDailyPrize, and the shop tests call CloseResult before they wait for Daily.Shop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The academy (Society) and the daily stall (Daily), entered from the town's buildings 4 and 12.
	public class SocietyDailyTests
	{
		/// <summary>
		/// Returns the booted game already in Society, waiting up to 900 frames for the scene, with
		/// its controller forced to the idle state. Every academy test except the tutorial case
		/// starts here.
		/// </summary>
		static Booted ToSociety()
		{
			var game = FacilityTests.ToFacility();
			FacilityTests.Enter(4);
			Assert.True(game.RunTo("Society", 900));
			Engine.Run(30);
			// the academy's controller reaches its idle state once the entry clip has played
			((Animator)Art.Field(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Society.View>(), "anim")).Play("society_ui_stay");
			Engine.Run(30);
			return game;
		}

		/// <summary>
		/// Takes the first T whose object is active in the hierarchy, so a hidden instance of the
		/// same type is passed over. First throws when none is active, which fails the test.
		/// </summary>
		static T Shown<T>() where T : Component
		{
			return UnityEngine.Object.FindObjectsOfType<T>().First(v => v.gameObject.activeInHierarchy);
		}

		[Fact]
		public void AMissionsPrizeIsReceivedAndTheSummonerItOpensIsAnnounced()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToSociety())
			{
				Assert.Contains("society_msg", Booted.Texts());
				Assert.True(Host.BootScene.Press("society_ui/btnMission"));
				Assert.True(game.RunTo("Society.Mission", 900));
				Engine.Run(30);
				// Rows are found by their visible text. The row must offer mission_text_can before
				// its clear button is pressed.
				var row = Art.With<Peltevex.Scenes.Society.Mission.ItemView>("Clear the first quest");
				Assert.Contains("mission_text_can", Booted.Texts(row));
				Art.Press(row, "clear_btn");
				Engine.Run(30);
				// The receive request names the mission by id, 10 for this row.
				Assert.Equal("10", game.Server.Last("MissionReceive").Get("id"));
				Assert.Contains("mission_receive", Booted.Texts());
				var dialog = Shown<Peltevex.Game.Prize.Dialog>();
				// The prize dialog is closed by its blue button and then its clip end, and only
				// after that does the summoner announcement appear.
				FacilityTests.PressIn(dialog, "btn_m_blue");
				Booted.ClipEnds(dialog);
				Engine.Run(30);
				Assert.Contains("summoner_opn_mission", Booted.Texts());   // summoner 2 opened by the mission
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(30);
				// The row is looked up again rather than reused, then checked for the completion
				// cover and for the missing receive text.
				row = Art.With<Peltevex.Scenes.Society.Mission.ItemView>("Clear the first quest");
				Assert.True(((GameObject)Art.Field(row, "complete_cover")).activeSelf);
				Assert.DoesNotContain("mission_text_can", Booted.Texts(row));
			}
		}

		// Unfinished order missions lead to where they are done; received ones are covered; the daily tab lists its own.
		[Fact]
		public void MissionRowsFollowTheirStateAndTab()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToSociety())
			{
				Assert.True(Host.BootScene.Press("society_ui/btnMission"));
				Assert.True(game.RunTo("Society.Mission", 900));
				Engine.Run(30);
				// The daily mission is absent on tab 0. On tab 1 it is already covered as
				// received, and the order mission from tab 0 is gone.
				Assert.DoesNotContain("Win three battles", Booted.Texts());
				DevilTests.Tab(1);
				var done = Art.With<Peltevex.Scenes.Society.Mission.ItemView>("Win three battles");
				Assert.True(((GameObject)Art.Field(done, "complete_cover")).activeSelf);
				Assert.DoesNotContain("Clear the first quest", Booted.Texts());
				DevilTests.Tab(0);
				// Recording starts only after the tabs are switched back, so the one change
				// captured is the move button's.
				var changes = new List<string>();
				Peltevex.Sys.Scene.Manager.onChange += (s, attr) => changes.Add(s);
				Art.Press(Art.With<Peltevex.Scenes.Society.Mission.ItemView>("Fuse a devil"), "move_btn");
				Engine.Run(2);
				Assert.Equal(new[] { "Facility" }, changes);   // its transition 30
			}
		}

		[Fact]
		public void TheNextRankIsTakenWithEnoughFame()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToSociety())
			{
				Assert.True(Host.BootScene.Press("society_ui/btnRankup"));
				Assert.True(game.RunTo("Society.Rankup", 900));
				Engine.Run(30);
				// Rank 2's prize is listed before the rank-up and gone after it, and the player
				// model's rank name then reads Apprentice.
				Assert.Contains("Potion", Booted.Texts());   // rank 2's prize
				Assert.True(Host.BootScene.Press("btn_rankup"));
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("SocietyRankupExec"));
				Assert.Equal("Apprentice", Peltevex.Game.PlayerInfo.Model.User.rnknm);
				Assert.DoesNotContain("Potion", Booted.Texts());
			}
		}

		[Fact]
		public void TheAcademysExchangeTradesFameForItemsWithinItsLimits()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToSociety())
			{
				Assert.True(Host.BootScene.Press("society_ui/btnExchange"));
				Assert.True(game.RunTo("Exchange", 900));
				Engine.Run(30);
				// Fame starts at 120. The potions later leave 20, so they cost 100, while the gear
				// box at 300 is out of reach.
				Assert.Equal(120, Peltevex.Game.PlayerInfo.Model.User.fame);
				// a sold-out item or one dearer than the fame held is not offered
				FacilityTests.PressIn(Art.With<Peltevex.Scenes.Exchange.ItemView>("Five growth stones."), "btn_res_s");   // 2 of 2 bought
				Assert.True(FacilityTests.Flies("game_less_exchange_limit"));
				FacilityTests.PressIn(Art.With<Peltevex.Scenes.Exchange.ItemView>("One gear box."), "btn_res_s");   // 300 fame of 120
				Assert.True(FacilityTests.Flies("game_less_fame"));
				// Neither refusal opened a payment dialog; each only flew its message.
				Assert.Empty(UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.PaymentDialog>());
				FacilityTests.PressIn(Art.With<Peltevex.Scenes.Exchange.ItemView>("Three potions."), "btn_res_s");
				Engine.Run(30);
				// Pressing the potions opens the payment dialog, and no exchange request is sent
				// until that dialog's own button is pressed.
				Assert.Null(game.Server.Last("SocietyExchangeExec"));
				FacilityTests.PressIn(Shown<Peltevex.Common.UI.PaymentDialog>(), "btn_res_s");
				Engine.Run(30);
				// The request names the ware by its uniq, 201 for the three potions.
				Assert.Equal("201", game.Server.Last("SocietyExchangeExec").Get("uniq"));
				Assert.Contains("society_exchange_end", Booted.Texts());
				Assert.Equal(20, Peltevex.Game.PlayerInfo.Model.User.fame);
			}
		}

		[Fact]
		public void ThePvpTabTradesPvpPointsThroughTheBuyDialog()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToSociety())
			{
				Assert.True(Host.BootScene.Press("society_ui/btnExchange"));
				Assert.True(game.RunTo("Exchange", 900));
				Engine.Run(30);
				DevilTests.Tab(1);
				// Switching to tab 1 fetches the PvP wares with a PvpExchange request.
				Assert.NotNull(game.Server.Last("PvpExchange"));
				Assert.Equal(120, Peltevex.Game.PlayerInfo.Model.User.pvppt);
				FacilityTests.PressIn(Art.With<Peltevex.Scenes.Exchange.ItemView>("Ten growth stones."), "btn_res_s");   // 1 of 1 this week
				Assert.True(FacilityTests.Flies("game_less_exchange_limit"));
				FacilityTests.PressIn(Art.With<Peltevex.Scenes.Exchange.ItemView>("Two potions."), "btn_res_s");
				// Unlike the fame tab, this purchase passes through the BuyDialog scene and then
				// returns to Exchange.
				Assert.True(game.RunTo("BuyDialog", 300));
				Engine.Run(30);
				FacilityTests.PressIn(Shown<Peltevex.Common.UI.PaymentDialog>(), "btn_res_s");
				Assert.True(game.RunTo("Exchange", 300));
				Engine.Run(30);
				Assert.Equal("301", game.Server.Last("PvpExchangeExec").Get("uniq"));
				Assert.Contains("shop_exchange_dialog_title", Booted.Texts());
				// 120 PvP points less the two potions' price leaves 20, so the potions cost 100
				// points.
				Assert.Equal(20, Peltevex.Game.PlayerInfo.Model.User.pvppt);
			}
		}

		// A PvP tab that the server answers with the season's end (32008) sends the player to the map, not to the title.
		[Fact]
		public void ThePvpTabAfterTheSeasonGoesToTheMap()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToSociety())
			{
				Assert.True(Host.BootScene.Press("society_ui/btnExchange"));
				Assert.True(game.RunTo("Exchange", 900));
				Engine.Run(30);
				// The reply is set before the tab is switched, so the PvpExchange request the tab
				// sends receives the error.
				game.Server.Reply("PvpExchange", "{\"res_code\": 32008, \"msg\": \"The season is over.\"}");
				var changes = new List<string>();
				Peltevex.Sys.Scene.Manager.onChange += (s, attr) => changes.Add(s);
				DevilTests.Tab(1);
				var dialog = Shown<Peltevex.Common.UI.Dialog.View>();
				// The error dialog's first button is pressed by its path, and the only scene
				// change recorded is to Map.
				Assert.True(Host.BootScene.Press(dialog.Buttons[0].name + "/btn"));
				Engine.Run(30);
				Assert.Equal(new[] { "Map" }, changes);
			}
		}

		// The tutorial's step 5 starts in the academy, which asks for its tutorial state and plays drama 014.
		[Fact]
		public void TheTutorialEntersTheAcademyThroughTutorialSociety()
		{
			if (Booted.Fresh(this)) return;
			// Login's reply is rewritten to tutorial step 5 with a tutorial prefix. Booted.Replies
			// is set before LoginTests.ToTitle, so the login already receives the rewritten reply.
			Booted.Replies = s => s.Reply("Login", MapTests.Json("Login").Replace("\"tutorial_step\": 0", "\"tutorial_step\": 5, \"tutorial_prefix\": \"tutorial/\""));
			using (var game = LoginTests.ToTitle())
			{
				Art.Slots<Peltevex.Scenes.Society.View>("Prefabs/Society/society_ui", "tutorial_items", 3);   // the tutorial's targets: mission, exchange, rank-up
				Assert.True(Host.BootScene.Press("title_ui/btnStart"));
				Assert.True(game.RunTo("Society", 3000));
				Engine.Run(30);
				((Animator)Art.Field(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Society.View>(), "anim")).Play("society_ui_stay");
				Engine.Run(30);
				// In the tutorial the academy sends TutorialSociety and never the plain Society
				// request.
				Assert.NotNull(game.Server.Last("TutorialSociety"));
				Assert.Null(game.Server.Last("Society"));
				Assert.EndsWith("014", game.Server.Last("Drama").Get("path"));
			}
		}

		/// <summary>
		/// A non-null reply replaces the DailyShop answer before the stall is entered, so a case
		/// can change one ware or the refresh price. Null keeps the default reply.
		/// </summary>
		static Booted ToDailyPrize(string dailyShop = null)
		{
			var game = FacilityTests.ToFacility();
			if (dailyShop != null) game.Server.Reply("DailyShop", dailyShop);
			Art.Slots<Peltevex.Scenes.Daily.Prize.View>("Prefabs/Daily/Prize/daily_prize_ui", "prizes", 8);   // the roulette's eight slots
			FacilityTests.Enter(12);
			Assert.True(game.RunTo("Daily.Prize", 900));
			Engine.Run(30);
			return game;
		}

		/// <summary>
		/// Builds on ToDailyPrize with the default shop reply and returns with the roulette's
		/// result view open.
		/// </summary>
		static Booted ToDailyShop()
		{
			var game = ToDailyPrize();
			var roulette = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Daily.Prize.View>();
			Booted.ClipEnds(roulette, 0);   // the stop clip's events: the winning slot lights, the roulette ends
			Booted.ClipEnds(roulette, 1);
			Engine.Run(30);
			return game;
		}

		/// <summary>
		/// Closes the result view by its blue button and then its clip end. The shop tests wait for
		/// Daily.Shop only after this.
		/// </summary>
		static void CloseResult()
		{
			var result = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Daily.Prize.ResultView>();
			FacilityTests.PressIn(result, "btn_m_blue");
			Booted.ClipEnds(result);
		}

		[Fact]
		public void TheRouletteStopsOnTheDaysPrizeAndTheShopFollows()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToDailyShop())
			{
				var result = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Daily.Prize.ResultView>();
				Assert.Contains("Gems", Booted.Texts(result));   // slot 2 of the eight
				Assert.Contains("10", Booted.Texts(result));
				CloseResult();
				Assert.True(game.RunTo("Daily.Shop", 900));
			}
		}

		[Fact]
		public void TheDailyShopSellsAnItemForMacca()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToDailyShop())
			{
				CloseResult();
				Assert.True(game.RunTo("Daily.Shop", 900));
				Engine.Run(30);
				FacilityTests.PressIn(Art.With<Peltevex.Scenes.Daily.Shop.ItemView>("Potion"), "btn_res_s");
				Engine.Run(30);
				FacilityTests.PressIn(Shown<Peltevex.Common.UI.PaymentDialog>(), "btn_res_s");
				Engine.Run(30);
				// The purchase is recorded by ware uniq 401, and the player's macca reads 10500
				// afterwards.
				Assert.Equal("401", game.Server.Last("DailyShopBuy").Get("uniq"));
				Assert.Equal(10500, Peltevex.Game.PlayerInfo.Model.User.mc);
				Assert.Contains("daily_shop_bought_msg", Booted.Texts());
			}
		}

		[Fact]
		public void TheDailyShopsWaresAreRefreshedForGems()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToDailyShop())
			{
				CloseResult();
				Assert.True(game.RunTo("Daily.Shop", 900));
				Engine.Run(30);
				// The stall's update button only opens a confirmation, and the dialog's own update
				// button sends DailyShopUpdate.
				Assert.True(Host.BootScene.Press("daily_shop_ui/btnUpdate"));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("daily_shop_dialog/btnUpdate"));
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("DailyShopUpdate"));
				// After the refresh the gems read 250, and Neutral relic is among the new wares.
				Assert.Equal(250, Peltevex.Game.PlayerInfo.Model.User.cp);
				Assert.Contains("Neutral relic", Booted.Texts());
			}
		}

		// A gear ware the server sends without its gem opens nothing, and the shop's other details still open.
		[Fact]
		public void AGearWareWithoutItsGemLeavesTheOtherDetailsOpen()
		{
			if (Booted.Fresh(this)) return;
			// Ware 404's type and id are swapped in the DailyShop reply before the stall is
			// entered.
			using (var game = ToDailyPrize(MapTests.Json("DailyShop").Replace("\"uniq\": 404, \"type\": 11, \"id\": 1100", "\"uniq\": 404, \"type\": 6, \"id\": 3001")))
			{
				var roulette = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Daily.Prize.View>();
				// Only the roulette's ending event is run here; the result view still opens
				// without the slot-lighting event 0.
				Booted.ClipEnds(roulette, 1);
				Engine.Run(30);
				CloseResult();
				Assert.True(game.RunTo("Daily.Shop", 900));
				Engine.Run(30);
				Art.Tap(Art.With<Peltevex.Scenes.Daily.Shop.ItemView>("Warrior Crest"));
				Engine.Run(30);
				// The tap leaves the scene at Daily.Shop, and the Potion tap afterwards shows that
				// other details still reach ItemSimple.
				Assert.Equal("Daily.Shop", Booted.Current);
				Art.Tap(Art.With<Peltevex.Scenes.Daily.Shop.ItemView>("Potion"));
				Assert.True(game.RunTo("ItemSimple", 300));
			}
		}

		// Too few gems for the refresh open the gem purchase instead of asking the server.
		[Fact]
		public void ARefreshDearerThanTheGemsHeldOpensTheGemPurchase()
		{
			if (Booted.Fresh(this)) return;
			// With the default price of 50, a refresh leaves 250 gems, so 300 are held. A price of
			// 500 exceeds that.
			using (var game = ToDailyPrize(MapTests.Json("DailyShop").Replace("\"update_price\": 50", "\"update_price\": 500")))
			{
				var roulette = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Daily.Prize.View>();
				Booted.ClipEnds(roulette, 1);
				Engine.Run(30);
				CloseResult();
				Assert.True(game.RunTo("Daily.Shop", 900));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("daily_shop_ui/btnUpdate"));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("daily_shop_dialog/btnUpdate"));
				Engine.Run(30);
				// The refresh is refused locally, with no DailyShopUpdate recorded.
				Assert.Null(game.Server.Last("DailyShopUpdate"));
				Assert.Contains("game_fail_cp_msg", Booted.Texts());   // the gem purchase's question
			}
		}
	}
}
