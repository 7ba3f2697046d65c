using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Shop, Gacha and Facility, reached from Home's footer once the Notice pop-up is closed.
	public class ScreensDTests
	{
		static void Footer(Booted game, string button)
		{
			game.CloseNotice();
			Assert.True(Host.BootScene.Press("main_menu/" + button));
		}

		[Fact]
		public void ShopShowsTabsAndGemsAndOpensTheGemPurchase()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				Footer(game, "btnShop");
				Assert.True(game.RunTo("Shop", 900));
				Engine.Run(60);
				Assert.NotNull(game.Server.Last("Shop"));
				Assert.Contains("300", Booted.Texts());   // usr.cp in the resource bar
				Assert.Contains("shop_tab_item", Booted.Texts());

				Assert.True(Host.BootScene.Press("shop_ui/btn_gem"));
				Engine.Run(30);
				Assert.Contains("purchase_dialog/btnCommerce", Host.BootScene.Buttons());
				Assert.Equal("Shop", Booted.Current);
			}
		}

		[Fact]
		public void GachaDrawsAfterConfirmAndMovesToTheDrawScene()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				Footer(game, "btnGacha");
				Assert.True(game.RunTo("Gacha", 900));
				Engine.Run(60);
				Assert.Contains("Devil Summon", Booted.Texts());

				Assert.True(Host.BootScene.Press("btnViewExec/btn"));   // single draw: the confirm dialog
				Engine.Run(30);
				Assert.Contains("gacha_confirm_ok", Booted.Texts());
				Assert.Null(game.Server.Last("GachaExec"));
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));     // its OK
				Assert.True(game.RunTo("GachaScene", 900));
				Assert.Equal("21", game.Server.Last("GachaExec").Get("id"));
				Assert.Equal("0", game.Server.Last("GachaExec").Get("multi"));
			}
		}

		[Fact]
		public void FacilityShowsTheTownsWords()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				Footer(game, "btnFacility");
				Assert.True(game.RunTo("Facility", 900));
				Engine.Run(60);
				Assert.NotNull(game.Server.Last("Facility"));
				Assert.Contains("Welcome back to the town.", Booted.Texts());
				Assert.Contains("facility_ui/btnReport", Host.BootScene.Buttons());
			}
		}
	}
}
