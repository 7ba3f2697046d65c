using System;
using System.Linq;
using Peltevex.Common;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Screens reached from Home: the News pop-up Home adds after login, the inventory and the present box.
	public class ScreensATests
	{
		[Fact]
		public void HomeAddsTheNewsPageWhichClosesBackToHome()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				Assert.Equal("Notice", Booted.Current);
				var page = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Notice.View>().GetComponent<UniWebView>();
				Assert.Equal(Static.NoticeURL + "all/", page.url);
				Assert.True(page.Visible);
				Assert.Equal("JSESSIONID=standin-session-1", page.HeaderFields["cookie"]);
				game.CloseNotice();
				Assert.Null(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Notice.View>());
				Assert.Contains("main_menu/btnItem", Host.BootScene.Buttons());
			}
		}

		[Fact]
		public void ItemButtonListsTheOwnedItemsAndUsesOne()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				Assert.True(Host.BootScene.Press("main_menu/btnItem"));
				Assert.True(game.RunTo("ItemList", 600));
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("ItemList"));
				var row = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.ItemList.ItemView>().First(v => Booted.Texts(v).Contains("Potion"));
				Assert.Contains("Heals", Booted.Texts(row));   // name and description from the master data, count from the reply
				Assert.Contains("3", Booted.Texts(row));
				Art.Press(row, "use_btn");
				Engine.Run(5);
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));   // the use dialog's decide button
				Engine.Run(30);
				var use = game.Server.Last("ItemUse");
				Assert.Equal("1000", use.Get("id"));
				Assert.Equal("1", use.Get("num"));
				var done = UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>();
				Assert.True(Host.BootScene.Press(done.Buttons[0].name + "/btn"));   // the "used" message closes
				Engine.Run(5);
				Assert.Contains("2", Booted.Texts(row));   // one used: the row's count drops
				Assert.DoesNotContain("3", Booted.Texts(row));
			}
		}

		[Fact]
		public void PresentBoxClaimsAllButGearBoxes()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				Assert.True(Host.BootScene.Press("home_ui/btn"));   // Home's first corner button: the present box
				Assert.True(game.RunTo("Present", 600));
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("PresentList"));
				var allGet = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().First(b => b.name == "btn_all_get");
				Assert.True(allGet.interactable);
				var row = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Present.ItemView>().First(v => Booted.Texts(v).Contains("Potion"));
				Assert.Contains("5", Booted.Texts(row));   // the item's name from the master data, the count from the reply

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
	}
}
