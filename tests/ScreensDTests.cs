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
				game.Server.Reply("Shop", "{\"res_code\":0,\"banners\":[],\"product_items\":[" +
					"{\"uniq\":11,\"name\":\"Farm land\",\"price\":120,\"list_type\":3,\"prizes\":[{\"type\":1,\"id\":0,\"num\":10}]}," +
					"{\"uniq\":12,\"name\":\"AP potion\",\"price\":30,\"list_type\":2,\"prizes\":[{\"type\":2,\"id\":5,\"num\":1}]}]," +
					"\"usr\":{\"cp\":7}}");
				Footer(game, "btnShop");
				Assert.True(game.RunTo("Shop", 900));
				Engine.Run(60);
				Assert.NotNull(game.Server.Last("Shop"));
				Assert.Contains("7", Booted.Texts());   // usr.cp in the resource bar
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
				game.Server.Reply("Gacha", "{\"res_code\":0,\"gachas\":[" +
					"{\"id\":21,\"name\":\"Summon A\",\"category\":1,\"desc\":\"Draw one\",\"material\":{\"type\":1,\"id\":0,\"num\":5,\"own\":50}}]," +
					"\"usr\":{\"cp\":50}}");
				game.Server.Reply("GachaExec", "{\"res_code\":0,\"devils\":[{\"id\":301,\"uniq\":9001,\"lv\":1}],\"usr\":{\"cp\":45}}");
				Footer(game, "btnGacha");
				Assert.True(game.RunTo("Gacha", 900));
				Engine.Run(60);
				Assert.Contains("Summon A", Booted.Texts());
				Assert.Contains("50", Booted.Texts());   // material.own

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
				game.Server.Reply("Facility", "{\"res_code\":0,\"facs\":[{\"id\":1,\"name\":\"Farm\",\"type\":1,\"is_open\":true,\"level\":1,\"lv_max\":5}]," +
					"\"charas\":[{\"pos_id\":1,\"img\":\"male\"}],\"words\":{\"msg\":\"Welcome\",\"voice\":\"\"}}");
				Footer(game, "btnFacility");
				Assert.True(game.RunTo("Facility", 900));
				Engine.Run(60);
				Assert.NotNull(game.Server.Last("Facility"));
				Assert.Contains("Welcome", Booted.Texts());
				Assert.Contains("facility_ui/btnReport", Host.BootScene.Buttons());
			}
		}
	}
}
