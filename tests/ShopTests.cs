using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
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
	}
}
