/*
 * Drives the shop's scenes end to end: each test that runs boots to Home through LoginTests,
 * queues server replies or store outcomes, presses buttons by their paths, runs engine frames and
 * then checks the requests the server recorded, User.cp and the texts on screen. ToShop, ToGems
 * and HomeWith set up the starting state. OfferArt, CardArt, Patterns and Place fill prefab slots
 * by reflection, so they must run before the dialog or card that uses those slots is created.
 * Booted.Replies must be set before the boot it changes, and game.Server.Reply before the request
 * it answers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The shop from Home's footer (Shop.json: a gem pack, three items, a farm plot) and the gem purchase, whose store
	// is the billing stand-in (stubs/Billing: unpaid unless a test says otherwise).
	public class ShopTests
	{
		static Booted ToShop()
		{
			// OfferArt runs before CloseNotice because closing the notice can bring up Home's
			// offer pop-up, which needs the pack dialog's slots already in place.
			var game = LoginTests.ToHome();
			OfferArt("Prefabs/Offer/offer_dialog_one", 1);
			game.CloseNotice();
			Assert.True(Host.BootScene.Press("main_menu/btnShop"));
			Assert.True(game.RunTo("Shop", 900));
			Engine.Run(60);
			return game;
		}

		// The pack dialog's slots (art): a part for each pack, with its prize patterns.
		public static void OfferArt(string prefab, int packs)
		{
			var go = Art.Prefab(prefab);
			Art.Slots<Peltevex.Game.Offer.View>(go, "items", packs);
			// The items array is read back through Art.Field because it may be non-public; it
			// holds the entries Slots just made.
			foreach (var item in (Peltevex.Game.Offer.View.DialogItem[])Art.Field(go.GetComponent<Peltevex.Game.Offer.View>(), "items"))
			{
				item.go_prize = Place(go, "go_prize").gameObject;
				item.trs_pattern = (Peltevex.Game.Offer.View.TrsPattern[])Patterns(typeof(Peltevex.Game.Offer.View.TrsPattern), go);
			}
		}

		// A special offer card's prize patterns (art).
		static void CardArt()
		{
			var card = Art.Prefab("Prefabs/SpecialOffer/special_offer_item").GetComponent<Peltevex.Scenes.SpecialOffer.ItemView>();
			// The lookup asks only for non-public instance fields, so trs_pattern must be private
			// or protected on ItemView, or GetField returns null.
			typeof(Peltevex.Scenes.SpecialOffer.ItemView).GetField("trs_pattern", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.SetValue(card, Patterns(typeof(Peltevex.Scenes.SpecialOffer.ItemView.TrsPattern), card.gameObject));
		}

		// A prefab's prize patterns (art): pattern n holds n+1 places, each a transform with its name.
		static System.Array Patterns(System.Type pattern, GameObject go)
		{
			// The pattern type must have a public array field trs_prize, whose element type has
			// public fields trs and name.
			var field = pattern.GetField("trs_prize");
			var prize = field.FieldType.GetElementType();
			var patterns = System.Array.CreateInstance(pattern, 3);
			for (int n = 0; n < 3; n++)
			{
				var places = System.Array.CreateInstance(prize, n + 1);
				for (int i = 0; i <= n; i++)
				{
					var place = System.Activator.CreateInstance(prize);
					prize.GetField("trs").SetValue(place, Place(go, "prize"));
					prize.GetField("name").SetValue(place, Place(go, "name").gameObject.AddComponent<UnityEngine.UI.Text>());
					places.SetValue(place, i);
				}
				patterns.SetValue(System.Activator.CreateInstance(pattern), n);
				field.SetValue(patterns.GetValue(n), places);
			}
			return patterns;
		}

		/// <summary>
		/// A bare GameObject with a plain Transform, parented under the prefab; callers use it only
		/// as a place or to carry a Text.
		/// </summary>
		static Transform Place(GameObject parent, string name)
		{
			var place = new GameObject(name).transform;
			place.SetParent(parent.transform);
			return place;
		}

		// The shown dialog of that type: its buy button.
		static void Buy<T>() where T : Component
		{
			Art.Press(Object.FindObjectsOfType<T>().Last(v => v.gameObject.activeInHierarchy), "btn");
			Engine.Run(60);
		}

		[Fact]
		public void ListsEachTabsProducts()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToShop())
			{
				Assert.Contains("Gem pack", Booted.Texts());
				Assert.Contains("300", Booted.Texts());   // usr.cp in the resource bar
				DevilTests.Tab(1);
				Assert.Equal(new[] { "AP potion", "Growth stones", "Gear box" }, Names());
				DevilTests.Tab(2);
				Assert.Equal(new[] { "Farm plot" }, Names());
			}
		}

		/// <summary>
		/// Reads txtName through reflection because the field may be non-public; the order is
		/// whatever FindObjectsOfType returns, which the asserts rely on.
		/// </summary>
		static string[] Names()
		{
			return Object.FindObjectsOfType<Peltevex.Game.Shop.ItemView>().Where(v => v.gameObject.activeInHierarchy).Select(v => ((UnityEngine.UI.Text)Art.Field(v, "txtName")).text).ToArray();
		}

		[Fact]
		public void PackBoughtWithGemsGoesBackToTheShopReloaded()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToShop())
			{
				DevilTests.Tab(1);
				Art.Press(Art.With<Peltevex.Game.Shop.ItemView>("AP potion"), "btn");
				Assert.True(game.RunTo("Shop.PackBuy", 300));
				Engine.Run(30);
				// btn_res_l on the pack screen opens the payment dialog that Buy then confirms.
				Assert.True(Host.BootScene.Press("btn_res_l/btn"));
				Engine.Run(30);
				// Clearing here means the Last("Shop") check at the end sees only a list request
				// made after the purchase, not the one from opening the shop.
				game.Server.ClearRequests();
				Buy<Peltevex.Common.UI.PaymentDialog>();
				Assert.Equal("12", game.Server.Last("ShopBuy").Get("uniq"));
				// cp goes from 300 at the start to 270, the value the ShopBuy reply carries.
				Assert.Equal(270, Peltevex.Game.PlayerInfo.Model.User.cp);   // ShopBuy.json
				Assert.Contains("shop_buy_dialog_msg", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("Shop", 300));
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("Shop"));   // the list again, after a purchase
			}
		}

		[Fact]
		public void FarmItemBoughtThroughTheBuyDialog()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToShop())
			{
				DevilTests.Tab(2);
				Art.Press(Art.With<Peltevex.Game.Shop.ItemView>("Farm plot"), "btn");
				Assert.True(game.RunTo("BuyDialog", 300));
				Engine.Run(30);
				Buy<Peltevex.Common.UI.PaymentDialog>();
				Assert.Equal("15", game.Server.Last("ShopBuy").Get("uniq"));
				// 0 for an ordinary shop item; the special offer and Home's offer pop-up send 1.
				Assert.Equal("0", game.Server.Last("ShopBuy").Get("offer_flag"));
				Assert.Equal(270, Peltevex.Game.PlayerInfo.Model.User.cp);
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));   // the bought dialog
				Assert.True(game.RunTo("Shop", 300));
			}
		}

		// The payment dialog's panel is sized by the description it shows (455, plus what the text takes beyond 83), not by the
		// prefab's sample text.
		[Fact]
		public void ThePaymentDialogsPanelFitsItsDescription()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToShop())
			{
				// the missing art: the prefab's description holds a sample text of ten lines
				var sample = (TALVORA.uGUI.TextHyphenation)Art.Field(Art.Prefab("Prefabs/Dialog/payment_dialog").GetComponent<Peltevex.Common.UI.PaymentDialog>(), "txt_desc");
				// Ten lines make the prefab's text much taller than 83, so if the panel were sized
				// from the sample instead of the shown description the height below would not
				// match.
				sample.TxtComp.text = string.Join("\n", Enumerable.Repeat("Sample", 10));
				DevilTests.Tab(2);
				Art.Press(Art.With<Peltevex.Game.Shop.ItemView>("Farm plot"), "btn");
				Assert.True(game.RunTo("BuyDialog", 300));
				Engine.Run(30);
				var dialog = Object.FindObjectsOfType<Peltevex.Common.UI.PaymentDialog>().Last(v => v.gameObject.activeInHierarchy);
				var desc = ((TALVORA.uGUI.TextHyphenation)Art.Field(dialog, "txt_desc")).TxtComp;
				// Example: a description whose preferredHeight is 120 gives 455 + (120 - 83) =
				// 492; any height of 83 or less gives 455.
				Assert.Equal(455 + Mathf.Max(0, desc.preferredHeight - 83), ((UnityEngine.UI.Image)Art.Field(dialog, "imgBase")).rectTransform.sizeDelta.y);
			}
		}

		// The gem purchase from the shop, by a player whose age is on record (Login's is_age_entry) or not.
		static Booted ToGems(bool ageEntered = true)
		{
			// Only the age-entered path changes Login's reply; ToGems(false) keeps the default
			// Login reply, so the age prompt appears on purchase. Replies is set before ToShop
			// because the login happens there.
			if (ageEntered) Booted.Replies = server => server.Reply("Login", With("Login", "is_age_entry", "true"));
			var game = ToShop();
			Assert.True(Host.BootScene.Press("shop_ui/btn_gem"));
			Engine.Run(30);
			return game;
		}

		static void BuyGems()
		{
			// Presses the buy button on the row showing "100 gems"; 60 frames cover the start
			// request, the store's answer and any completion request.
			Art.Press(Art.With<Peltevex.Game.Recover.Purchase.ItemView>("100 gems"), "btn");
			Engine.Run(60);
		}

		// The PvP tab's trade through the BuyDialog (PvpExchangeExec) runs in SocietyDailyTests; the shop opens the same exchange.
		[Fact]
		public void ExchangeOpensFromTheShopOnTheSocietysTab()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToShop())
			{
				Assert.True(Host.BootScene.Press("shop_ui/btn_exchange"));
				Assert.True(game.RunTo("Exchange", 600));
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("SocietyExchange"));   // lock 40 (PvP) is open
				Assert.Null(game.Server.Last("PvpExchange"));
				Assert.True(Host.BootScene.Press("button_back/btn"));
				Assert.True(game.RunTo("Shop", 600));
			}
		}

		// With lock 40 set the shop opens the exchange on its PvP tab; the season's end (32008) there sends the player to the map, not to the title.
		[Fact]
		public void ExchangeOnThePvpTabAfterTheSeasonGoesToTheMap()
		{
			if (Booted.Fresh(this)) return;
			// 1L << 39 is 549755813888, which sets only bit 39 of lock_flag. The field is spliced
			// in right after "res_code": 0, so Home.json must hold exactly that text; if it
			// doesn't, Replace changes nothing and the exchange opens on the other tab.
			Booted.Replies = s => s.Reply("Home", MapTests.Json("Home").Replace("\"res_code\": 0,", "\"res_code\": 0, \"lock_flag\": " + (1L << 39) + ","));
			using (var game = ToShop())
			{
				game.Server.Reply("PvpExchange", "{\"res_code\": 32008, \"msg\": \"The season is over.\"}");
				var changes = new System.Collections.Generic.List<string>();
				// Subscribed after ToShop, so changes records only the scene changes from the
				// exchange press onward: Exchange, then Map after the error dialog.
				Peltevex.Sys.Scene.Manager.onChange += (s, attr) => changes.Add(s);
				Assert.True(Host.BootScene.Press("shop_ui/btn_exchange"));
				Peltevex.Common.UI.Dialog.View dialog = null;
				// The predicate stores the found dialog while it waits, for up to 600 frames.
				Assert.True(Engine.RunUntil(() => (dialog = UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>()) != null, 600));
				Assert.True(Host.BootScene.Press(dialog.Buttons[0].name + "/btn"));
				Engine.Run(30);
				Assert.Equal(new[] { "Exchange", "Map" }, changes);
			}
		}

		[Fact]
		public void GemsAreNotBoughtWhileTheStoreIsUnpaid()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToGems())
			{
				BuyGems();
				var start = game.Server.Last("StartIapPurchaseGoogle");
				Assert.Equal(new[] { "gems_100", "2", "2" }, new[] { start.Get("product_id"), start.Get("platform"), start.Get("store") });
				// Single() requires exactly one store start; its Value is the uniq_id from the
				// StartIapPurchaseGoogle reply.
				Assert.Equal("standin-purchase-1", Billing.Store.Started.Single().Value);   // the store was asked with the server's purchase id
				Assert.Null(game.Server.Last("CompleteIapPurchaseGoogle"));   // no receipt
				Assert.Equal(300, Peltevex.Game.PlayerInfo.Model.User.cp);
				Assert.DoesNotContain("purchase_success", Booted.Texts());
				// A second start after the unpaid one shows the list still takes a purchase;
				// Started then holds two entries.
				BuyGems();   // the list takes a purchase again
				Assert.Equal(2, Billing.Store.Started.Count);
			}
		}

		[Fact]
		public void ACancelInTheStoreAbortsThePurchaseOnTheServer()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToGems())
			{
				// The outcome is set before BuyGems so the store's first answer is a cancel, which
				// leads to AbortIapPurchaseGoogle instead of completion.
				Billing.Store.Answer = Billing.Store.Outcome.Cancelled;
				BuyGems();
				Assert.Equal("gems_100", game.Server.Last("AbortIapPurchaseGoogle").Get("product_id"));
				Assert.Null(game.Server.Last("CompleteIapPurchaseGoogle"));
				Assert.Contains("purchase_dialog/btnCommerce", Host.BootScene.Buttons());   // back on the list
			}
		}

		[Fact]
		public void TheServerChecksTheReceiptOfAPaidPurchase()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToGems())
			{
				Billing.Store.Answer = Billing.Store.Outcome.Paid;
				// Queued before the purchase, so the first completion request gets the rejection.
				game.Server.Reply("CompleteIapPurchaseGoogle", "{ \"res_code\": 30002, \"msg\": \"This receipt was not accepted.\" }");
				BuyGems();
				Assert.Contains("standin-order-1", game.Server.Last("CompleteIapPurchaseGoogle").Get("receipt_data"));
				Assert.Contains("This receipt was not accepted.", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(30);
				Assert.Empty(Billing.Store.Consumed);   // the store keeps the purchase
				Assert.Equal(300, Peltevex.Game.PlayerInfo.Model.User.cp);

				// With the receipt accepted, cp becomes the reply's 400 and only this second order
				// is consumed; the first, rejected order stays unconsumed.
				game.Server.Reply("CompleteIapPurchaseGoogle", "{ \"res_code\": 0, \"cp\": 400, \"cp_destination\": 0 }");
				BuyGems();
				Assert.Equal(new[] { "standin-order-2" }, Billing.Store.Consumed);
				Assert.Equal(400, Peltevex.Game.PlayerInfo.Model.User.cp);
				Assert.Contains("purchase_success", Booted.Texts());
			}
		}

		[Fact]
		public void AnUnderAgePlayerEntersTheAgeAndNeedsTheServersConsent()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToGems(false))
			{
				BuyGems();
				Assert.Contains("purchase_age_need_entry", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));
				Engine.Run(30);
				var age = Object.FindObjectOfType<Peltevex.Game.Recover.Purchase.Age.View>();
				((UnityEngine.UI.InputField)Art.Field(age, "inpYear")).text = "2012";
				((UnityEngine.UI.InputField)Art.Field(age, "inpMonth")).text = "4";
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));
				Engine.Run(30);
				var entry = game.Server.Last("UserAgeChangeExec");
				Assert.Equal(new[] { "2012", "4", "1" }, new[] { entry.Get("year"), entry.Get("month"), entry.Get("day") });
				Assert.Contains("purchase_age_complete", Booted.Texts());
				// purchaseLimit is checked as it stands after the age entry completes.
				Assert.Equal(5000, Peltevex.Common.Context.purchaseLimit);
				Assert.Null(game.Server.Last("StartIapPurchaseGoogle"));   // the age entry buys nothing
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(30);

				// need_parental_confirm 1 makes the client send ConfirmIapUnderAge with this
				// uniq_id as uuid instead of asking the store.
				game.Server.Reply("StartIapPurchaseGoogle", "{ \"res_code\": 0, \"need_parental_confirm\": 1, \"item_id\": \"gems_100\", \"uniq_id\": \"standin-purchase-2\" }");
				game.Server.Reply("ConfirmIapUnderAge", "{ \"res_code\": 30001, \"msg\": \"A parent must agree first.\" }");
				BuyGems();
				Assert.Equal("standin-purchase-2", game.Server.Last("ConfirmIapUnderAge").Get("uuid"));
				Assert.Contains("A parent must agree first.", Booted.Texts());
				Assert.Empty(Billing.Store.Started);   // the store is not asked
			}
		}

		[Fact]
		public void SpecialOfferSellsAPackAndListsTheGrowthOffer()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToShop())
			{
				// CardArt runs before the special shop opens so every card built from the prefab
				// has its prize patterns.
				CardArt();
				Assert.True(Host.BootScene.Press("button_special_shop/btn"));   // Shop.json's is_ofr
				Assert.True(game.RunTo("SpecialOffer", 300));
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("SpecialShop"));
				Assert.Contains("Fusion ticket", Booted.Texts());   // the kit's prizes
				Assert.Contains("200", Booted.Texts());   // the growth pass's reward at rank 20
				Art.Press(Art.With<Peltevex.Scenes.SpecialOffer.ItemView>("Fusion ticket"), "btn");
				Engine.Run(30);
				Buy<Peltevex.Common.UI.PaymentDialog>();
				// offer_flag 1 marks a purchase from the special offer, unlike the plain shop's 0.
				Assert.Equal(new[] { "31", "1" }, new[] { game.Server.Last("ShopBuy").Get("uniq"), game.Server.Last("ShopBuy").Get("offer_flag") });
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("Shop", 300));
				Assert.Equal(270, Peltevex.Game.PlayerInfo.Model.User.cp);
			}
		}

		// A pack's devil whose prize param names an archetype (arc:2) shows that arche's skill in its awakened slot.
		[Fact]
		public void APacksDevilShowsTheSkillOfTheArchetypeItsPrizeNames()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToShop())
			{
				CardArt();
				// The reply is queued before the button press so this single pack, whose only
				// prize is devil 1 with param arc:2, replaces the default list.
				game.Server.Reply("SpecialShop", "{\"res_code\":0,\"packs\":[{\"uniq\":32,\"name\":\"Fairy kit\",\"img\":\"pack_32\",\"desc\":\"A Pixie of law.\",\"price\":50,"
					+ "\"price_type\":1,\"list_type\":1,\"end_ts\":0,\"prizes\":[{\"type\":1,\"id\":1,\"num\":1,\"param\":\"arc:2\"}]}],\"growup_offer\":[]}");
				Assert.True(Host.BootScene.Press("button_special_shop/btn"));
				Assert.True(game.RunTo("SpecialOffer", 300));
				Engine.Run(30);
				// Single() requires exactly one icon holding devil 1, the pack's Pixie.
				var pixie = Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().Single(v => v.Devil != null && v.Devil.id == 1).Devil;
				Assert.Equal(new[] { 104, 110, 28040 }, pixie.skl.Select(s => s.id));   // Pixie's awakened slot (102) holds its arche of type 2
			}
		}

		// The world's reply with one more field.
		static string With(string reply, string field, string json)
		{
			return "{ \"" + field + "\": " + json + "," + System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "replies", reply + ".json")).TrimStart().Substring(1);
		}

		static Booted HomeWith(string field, string json)
		{
			// Set before ToHome so the Home reply at boot already carries the extra field; callers
			// still close the notice themselves.
			Booted.Replies = server => server.Reply("Home", With("Home", field, json));
			return LoginTests.ToHome();
		}

		[Fact]
		public void SpecialOfferOpensFromHomesButtonAndClosesBack()
		{
			if (Booted.Fresh(this)) return;
			using (var game = HomeWith("is_ofr", "true"))
			{
				CardArt();
				game.CloseNotice();
				Assert.True(Host.BootScene.Press("button_special_shop/btn"));   // shown with Home's is_ofr
				Assert.True(game.RunTo("SpecialOffer", 300));
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("SpecialShop"));
				Assert.True(Host.BootScene.Press("button_back/btn"));
				Assert.True(game.RunTo("Home", 300));
			}
		}

		[Fact]
		public void HomesRecommendedPackOpensThePackPurchase()
		{
			if (Booted.Fresh(this)) return;
			// reccomend_item is spelled as the reply's field; with it, closing the notice leads
			// straight to Shop.PackBuy.
			using (var game = HomeWith("reccomend_item", "{ \"uniq\": 13, \"name\": \"Growth stones\", \"img\": \"item_22100\", \"desc\": \"Five growth stones.\", \"price\": 500, \"price_type\": 2, \"list_type\": 2, \"prizes\": [ { \"type\": 2, \"id\": 22100, \"num\": 5 } ] }"))
			{
				OfferArt("Prefabs/Offer/offer_dialog_one", 1);
				game.CloseNotice();
				Assert.True(game.RunTo("Shop.PackBuy", 300));
				Engine.Run(30);
				Assert.Contains("Five growth stones.", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_res_l/btn"));
				Engine.Run(30);
				Buy<Peltevex.Common.UI.PaymentDialog>();   // paid in Macca
				Assert.Equal("13", game.Server.Last("ShopBuy").Get("uniq"));
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("Home", 300));
			}
		}

		// A pack with more prizes (4) than the dialog has patterns (3) shows the first three.
		[Fact]
		public void APackWithMorePrizesThanPatternsShowsAsManyAsTheyHold()
		{
			if (Booted.Fresh(this)) return;
			// Four prizes against three patterns, so the fourth, id 24100, has no place to show.
			using (var game = HomeWith("reccomend_item", "{ \"uniq\": 13, \"name\": \"Item set\", \"img\": \"item_22100\", \"desc\": \"Four kinds of items.\", \"price\": 500, \"price_type\": 2, \"list_type\": 2, \"prizes\": [ { \"type\": 2, \"id\": 1000, \"num\": 1 }, { \"type\": 2, \"id\": 9300, \"num\": 1 }, { \"type\": 2, \"id\": 22100, \"num\": 1 }, { \"type\": 2, \"id\": 24100, \"num\": 1 } ] }"))
			{
				OfferArt("Prefabs/Offer/offer_dialog_one", 1);
				game.CloseNotice();
				Assert.True(game.RunTo("Shop.PackBuy", 300));
				Engine.Run(30);
				Assert.Contains("Growth stone", Booted.Texts());   // the third prize
				Assert.DoesNotContain("Skill stone", Booted.Texts());   // the fourth has no place
				Assert.True(Host.BootScene.Press("btn_res_l/btn"));
				Engine.Run(30);
				Buy<Peltevex.Common.UI.PaymentDialog>();
				Assert.Equal("13", game.Server.Last("ShopBuy").Get("uniq"));
			}
		}

		[Fact]
		public void HomesOfferPopUpSellsItsPackForGems()
		{
			if (Booted.Fresh(this)) return;
			// Home's offer field makes the pack pop-up appear once the notice is closed; OfferArt
			// below must come before that close.
			using (var game = HomeWith("offer", "{ \"name\": \"Welcome offer\", \"type\": 1, \"pcks\": [ { \"uniq\": 51, \"name\": \"Starter kit\", \"desc\": \"Stones to grow a devil.\", \"img\": \"pack_51\", \"price\": 30, \"price_type\": 1, \"end_ts\": 0, \"prizes\": [ { \"type\": 2, \"id\": 22100, \"num\": 3 } ] } ] }"))
			{
				OfferArt("Prefabs/Offer/offer_dialog_one", 1);
				game.CloseNotice();
				Assert.Contains("Stones to grow a devil.", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_res_l/btn"));
				Engine.Run(30);
				Buy<Peltevex.Common.UI.PaymentDialog>();
				Assert.Equal(new[] { "51", "1" }, new[] { game.Server.Last("ShopBuy").Get("uniq"), game.Server.Last("ShopBuy").Get("offer_flag") });
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(30);
				Assert.Equal(270, Peltevex.Game.PlayerInfo.Model.User.cp);
				// The pop-up's View is gone once the bought dialog is dismissed.
				Assert.Null(Object.FindObjectOfType<Peltevex.Game.Offer.View>());   // the pop-up is closed
			}
		}
	}
}
