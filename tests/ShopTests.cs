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
			var game = LoginTests.ToHome();
			OfferArt("Prefabs/Offer/offer_dialog_one", 1);
			game.CloseNotice();
			Assert.True(Host.BootScene.Press("main_menu/btnShop"));
			Assert.True(game.RunTo("Shop", 900));
			Engine.Run(60);
			return game;
		}

		// The pack dialog's slots (art): a part for each pack, with its prize patterns of one to three places.
		public static void OfferArt(string prefab, int packs)
		{
			var go = Art.Prefab(prefab);
			Art.Slots<Peltevex.Game.Offer.View>(go, "items", packs);
			foreach (var item in (Peltevex.Game.Offer.View.DialogItem[])Art.Field(go.GetComponent<Peltevex.Game.Offer.View>(), "items"))
			{
				item.go_prize = Place(go, "go_prize").gameObject;
				item.trs_pattern = Enumerable.Range(1, 3).Select(n => new Peltevex.Game.Offer.View.TrsPattern { trs_prize = Enumerable.Range(0, n)
					.Select(i => new Peltevex.Game.Offer.View.TrsPrize { trs = Place(go, "prize"), name = Place(go, "name").gameObject.AddComponent<UnityEngine.UI.Text>() }).ToArray() }).ToArray();
			}
		}

		static Transform Place(GameObject parent, string name)
		{
			var place = new GameObject(name).transform;
			place.SetParent(parent.transform);
			return place;
		}

		static void Tab(int i)
		{
			var tab = UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.Tab>().Single(t => t.gameObject.activeInHierarchy);
			var tabs = (Peltevex.Common.UI.Tab.Data[])Art.Field(tab, "tabs");
			foreach (var t in tabs.Where((t, j) => j != i)) t.tgl.isOn = false;
			tabs[i].tgl.isOn = true;
			Engine.Run(30);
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
				Tab(1);
				Assert.Equal(new[] { "AP potion", "Growth stones", "Gear box" }, Names());
				Tab(2);
				Assert.Equal(new[] { "Farm plot" }, Names());
			}
		}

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
				Tab(1);
				Art.Press(Art.With<Peltevex.Game.Shop.ItemView>("AP potion"), "btn");
				Assert.True(game.RunTo("Shop.PackBuy", 300));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("btn_res_l/btn"));
				Engine.Run(30);
				game.Server.ClearRequests();
				Buy<Peltevex.Common.UI.PaymentDialog>();
				Assert.Equal("12", game.Server.Last("ShopBuy").Get("uniq"));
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
				Tab(2);
				Art.Press(Art.With<Peltevex.Game.Shop.ItemView>("Farm plot"), "btn");
				Assert.True(game.RunTo("BuyDialog", 300));
				Engine.Run(30);
				Buy<Peltevex.Common.UI.PaymentDialog>();
				Assert.Equal("15", game.Server.Last("ShopBuy").Get("uniq"));
				Assert.Equal("0", game.Server.Last("ShopBuy").Get("offer_flag"));
				Assert.Equal(270, Peltevex.Game.PlayerInfo.Model.User.cp);
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));   // the bought dialog
				Assert.True(game.RunTo("Shop", 300));
			}
		}

		// The gem purchase from the shop, by a player whose age is on record (Login's is_age_entry) or not.
		static Booted ToGems(bool ageEntered = true)
		{
			if (ageEntered) Booted.Replies = server => server.Reply("Login", System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "replies", "Login.json")).Replace("{", "{ \"is_age_entry\": true,"));
			var game = ToShop();
			Assert.True(Host.BootScene.Press("shop_ui/btn_gem"));
			Engine.Run(30);
			return game;
		}

		static void BuyGems()
		{
			Art.Press(Art.With<Peltevex.Game.Recover.Purchase.ItemView>("100 gems"), "btn");
			Engine.Run(60);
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
				Assert.Equal("standin-purchase-1", Billing.Store.Started.Single().Value);   // the store was asked with the server's purchase id
				Assert.Null(game.Server.Last("CompleteIapPurchaseGoogle"));   // no receipt
				Assert.Equal(300, Peltevex.Game.PlayerInfo.Model.User.cp);
				Assert.DoesNotContain("purchase_success", Booted.Texts());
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
				game.Server.Reply("CompleteIapPurchaseGoogle", "{ \"res_code\": 30002, \"msg\": \"This receipt was not accepted.\" }");
				BuyGems();
				Assert.Contains("standin-order-1", game.Server.Last("CompleteIapPurchaseGoogle").Get("receipt_data"));
				Assert.Contains("This receipt was not accepted.", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(30);
				Assert.Empty(Billing.Store.Consumed);   // the store keeps the purchase
				Assert.Equal(300, Peltevex.Game.PlayerInfo.Model.User.cp);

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
				Assert.Equal(5000, Peltevex.Common.Context.purchaseLimit);
				Assert.Null(game.Server.Last("StartIapPurchaseGoogle"));   // the age entry buys nothing
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(30);

				game.Server.Reply("StartIapPurchaseGoogle", "{ \"res_code\": 0, \"need_parental_confirm\": 1, \"item_id\": \"gems_100\", \"uniq_id\": \"standin-purchase-2\" }");
				game.Server.Reply("ConfirmIapUnderAge", "{ \"res_code\": 30001, \"msg\": \"A parent must agree first.\" }");
				BuyGems();
				Assert.Equal("standin-purchase-2", game.Server.Last("ConfirmIapUnderAge").Get("uuid"));
				Assert.Contains("A parent must agree first.", Booted.Texts());
				Assert.Empty(Billing.Store.Started);   // the store is not asked
			}
		}
	}
}
