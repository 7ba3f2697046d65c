using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Tests.BuildupTests;

namespace Tests
{
	// Gear (magatama) from the build-up hub's gear choice: the devil to equip, the gear list and what they lead to.
	public class MagatamaTests
	{
		// The missing art is supplied here: the equip screen's five part slots and stats, and its two gear dialogs.
		internal static void Slots()
		{
			Slots<Peltevex.Scenes.Magatama.Equip.View>("Prefabs/Magatama/magatama_equip_ui", 5, "txt_title", "txt_value", "txt_plus", "base_maga_root", "maga_icon_anim", "maga_base_anim", "maga_icon", "maga_back",
				"maga_lv_txt", "maga_lv_val", "maga_rare", "maga_btns", "goEmpty", "rimgEmpty");
			Slots<Peltevex.Scenes.Magatama.Equip.View>("Prefabs/Magatama/magatama_equip_ui", 2, "maga_dlg");
		}

		// Presses a view's part button (its prefab's entry i).
		static void Part(Component view, int i)
		{
			var button = (UnityEngine.UI.Button)Art.Field(((Array)Art.Field(view, "parts")).GetValue(i), "btn");
			UnityEngine.EventSystems.ExecuteEvents.Execute(button.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
			Engine.Run(10);
		}

		static void ToList(Booted game)
		{
			Art.Slots<Peltevex.Scenes.Magatama.List.View>("Prefabs/Magatama/magatama_list_ui", "parts", 6);   // the gear list's part tabs (five parts and all)
			Menu(game, "magatama_root", null);
			Menu(game, "choose_01_root", "Magatama.List");
		}

		[Fact]
		public void ListEnhancesAGem()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				ToList(game);
				Assert.Equal("0", game.Server.Last("Magatama").Get("is_equip"));
				Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Magatama.UI.MagaItemView>().First(v => v.Uniq == 705));
				Assert.True(Host.BootScene.Press("maga_dlg/btnEnhance"));
				Engine.Run(30);
				Assert.Equal("Magatama.Enhance", Booted.Current);
				Assert.Contains("[cus icon=item_ic_macca]120", Booted.Texts());   // enhace_cost_1 at level 1
				Assert.Contains("+12", Booted.Texts());   // HP 10 + the next level's 12
				Assert.True(Host.BootScene.Press("magatama_enhance/btnYes"));
				Engine.Run(30);
				var enhance = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Magatama.Enhance.View>();
				Booted.ClipEnds(enhance);
				var clip = (Animator)Art.Field(enhance, "anim");   // the enhance clip's event, then its controller returning to rest
				clip.Play("maga_enhance_confirm_ui_eff_return");
				Engine.Run(2);
				clip.Play("maga_enhance_confirm_ui_stay");
				Engine.Run(60);
				Assert.Equal(new[] { "705", "0" }, new[] { "mgtm", "tut_devil" }.Select(game.Server.Last("MagatamaEnhance").Get));
				Assert.Contains("[cus icon=item_ic_macca]140", Booted.Texts(enhance));   // the next level's cost: the screen stays for another
				Assert.Equal(11900, Peltevex.Game.PlayerInfo.Model.User.mc);
				Press(enhance, "button_back/btn");
				Assert.True(game.RunTo("Magatama.List", 300));
				Engine.Run(30);
				Assert.Equal(new[] { "1", "2", "2", "3", "5" }, Texts("lvVal").OrderBy(t => t));   // the crest's row now at level 2
			}
		}

		// The gem detail: no screen of the code opens it, so it is added over the list as a caller would.
		[Fact]
		public void DetailsDialogGoesWithItsScene()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				ToList(game);
				var maga = ((Peltevex.Scenes.Magatama.Model)Art.Field(TALVORA.Scene.Manager.CurrentScene, "model_")).GetMagatama(705);
				Peltevex.Sys.Scene.Manager.Add("Magatama.Detail", new Peltevex.Scenes.Magatama.Detail.Argument(maga));
				Engine.Run(30);
				Assert.Contains("Warrior Crest", Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Magatama.Detail.View>()));
				Peltevex.Sys.Scene.Manager.Change("Home");
				Assert.True(game.RunTo("Home", 600));
				Assert.Null(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Magatama.Detail.View>());
			}
		}

		[Fact]
		public void ListSellsAGemWithTheSellBonus()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				ToList(game);
				Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Magatama.UI.MagaItemView>().First(v => v.Uniq == 704));
				Assert.True(Host.BootScene.Press("maga_dlg/btnSell"));
				Engine.Run(30);
				Assert.Equal("Magatama.Sell", Booted.Current);
				Assert.Contains("[cus icon=item_ic_macca]220", Booted.Texts());   // price 200 and the 10% sell bonus
				Assert.True(Host.BootScene.Press("magatama_sell/btnYes"));
				Engine.Run(30);
				Assert.Equal(new[] { "704" }, game.Server.Last("MagatamaSell").GetAll("mgtms"));
				var done = UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>();
				Assert.True(Host.BootScene.Press(done.Buttons[0].name + "/btn"));
				Assert.True(game.RunTo("Magatama.List", 300));
				Assert.Equal(12220, Peltevex.Game.PlayerInfo.Model.User.mc);   // the price the server paid
				Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Magatama.UI.MagaItemView>(), v => v.Uniq == 704);
			}
		}

		[Fact]
		public void BundleSaleSellsThePartsUnwornGems()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				ToList(game);
				var list = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Magatama.List.View>();
				((Animator)Art.Field(list, "anim")).Play("maga_sell_mode_off", 2);   // the sell-mode layer's idle state, its controller's default
				Part(list, 0);   // the head tab: the worn crest 701 and the spare 705
				Assert.True(Host.BootScene.Press("magatama_list_ui/sell_mode_btn"));
				Engine.Run(10);
				Assert.True(Host.BootScene.Press("magatama_list_ui/bundlesale_btn"));
				Engine.Run(30);
				Assert.Equal("Magatama.BundleSale", Booted.Current);
				Assert.Contains("[cus icon=item_ic_macca]110", Booted.Texts());   // the spare crest's 100 and the 10% bonus: the worn one is kept
				Assert.Equal(new[] { "magatama_bundlesale_confirm_rarity" }, Texts("txtRarityValue"));   // one line a rarity: the crest's 1 alone
				game.Server.Reply("MagatamaSell", "{\"res_code\":0,\"price\":110}");
				Assert.True(Host.BootScene.Press("magatama_sell/btnYes"));
				Engine.Run(30);
				Assert.Equal(new[] { "705" }, game.Server.Last("MagatamaSell").GetAll("mgtms"));
				var done = UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>();
				Assert.Contains("magatama_sell_result", Booted.Texts(done));
				Assert.True(Host.BootScene.Press(done.Buttons[0].name + "/btn"));
				Assert.True(game.RunTo("Magatama.List", 300));
				Engine.Run(30);
				Assert.Equal(12110, Peltevex.Game.PlayerInfo.Model.User.mc);
				Assert.Equal(new long[] { 701 }, UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Magatama.UI.MagaItemView>().Select(v => v.Uniq));
			}
		}

		[Fact]
		public void SellModeRefusesWornGemsAndBundleSaleWhileGemsAreChosen()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				ToList(game);
				((Animator)Art.Field(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Magatama.List.View>(), "anim")).Play("maga_sell_mode_off", 2);   // the sell-mode layer's idle state, its controller's default
				Assert.True(Host.BootScene.Press("magatama_list_ui/sell_mode_btn"));
				Engine.Run(10);
				Art.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Magatama.UI.MagaItemView>().First(v => v.Uniq == 701));
				Assert.True(Flies("magatama_select_equip_ng"));   // the crest Cerberus wears
				Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Magatama.UI.MagaItemView>().First(v => v.Uniq == 703));
				Assert.True(Host.BootScene.Press("magatama_list_ui/bundlesale_btn"));
				Engine.Run(30);
				Assert.Equal("Magatama.List", Booted.Current);   // a chosen gem sells on its own
				Assert.True(Host.BootScene.Press("magatama_list_ui/sell_btn"));
				Engine.Run(30);
				Assert.Equal("Magatama.Sell", Booted.Current);
				Assert.Contains("[cus icon=item_ic_macca]330", Booted.Texts());   // the bracer's 300 and the 10% bonus
			}
		}

		[Fact]
		public void SeriesEffectListShowsEachSeriesAndClosesBack()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				ToList(game);
				Assert.True(Host.BootScene.Press("magatama_list_ui/set_eff_list_btn"));
				Engine.Run(30);
				Assert.Equal("Magatama.SeriesEffectList", Booted.Current);
				var dialog = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Magatama.SeriesEffectList.View>();
				Assert.Equal(new[] { "Sage", "Warrior" }, Texts("seriesName").OrderBy(t => t));   // the master data's two series
				Press(dialog, "button_back/btn");
				Assert.True(game.RunTo("Magatama.List", 300));
			}
		}

		[Fact]
		public void GearBoxFromTheItemsOpensIntoAGem()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				Assert.True(Host.BootScene.Press("main_menu/btnItem"));
				Assert.True(game.RunTo("ItemList", 600));
				Engine.Run(30);
				var scroll = (TALVORA.uGUI.ReuseScroll)Art.Field(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.ItemList.View>(), "rscrV");
				scroll.GetComponent<UnityEngine.UI.ScrollRect>().content.anchoredPosition = new Vector2(0, 10000);   // scrolled to the list's end
				Engine.Run(5);
				var row = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.ItemList.ItemView>().First(v => Booted.Texts(v).Contains("Gear box"));
				Press(row, "itemPrefab(Clone)/use_btn");
				Engine.Run(30);
				Assert.Equal("MagatamaBox.Confirm", Booted.Current);   // box 5 has no part or series choice
				Assert.False(Host.BootScene.Press("magatama_box_confirm_ui/btn_rate"));   // box 5 is not one sold: no rates to show
				Assert.True(Host.BootScene.Press("magatama_box_confirm_ui/btn_decision"));
				Engine.Run(30);
				var use = game.Server.Last("ItemUse");
				Assert.Equal(new[] { "2000", "1" }, new[] { "id", "num" }.Select(use.Get));
				Assert.Contains("Sage Bracer", Booted.Texts());   // the gem it gave
				Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.MagatamaBox.Confirm.View>());
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));   // close
				Assert.True(game.RunTo("ItemList", 300));
			}
		}

		// The missing art is supplied here: the chosen box's five part buttons and its series rows' two masks.
		static void PartButtons()
		{
			Art.Slots<Peltevex.Scenes.MagatamaBox.View>("Prefabs/MagatamaBox/magatama_box_select_ui", "parts", 5);
			Slots<Peltevex.Scenes.MagatamaBox.LineView>((GameObject)Art.Field(Art.Field(Art.Prefab("Prefabs/MagatamaBox/magatama_box_select_ui").GetComponent<Peltevex.Scenes.MagatamaBox.View>(), "rscr"), "itemPrefab"), 2, "alpha_items");
		}

		[Fact]
		public void ChosenGearBoxFromThePresentsOpensIntoTheChosenPartAndSeries()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				PartButtons();
				Assert.True(Host.BootScene.Press("home_ui/btn"));   // Home's first corner button: the present box
				Assert.True(game.RunTo("Present", 600));
				Engine.Run(30);
				var row = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Present.ItemView>().First(v => Booted.Texts(v).Contains("Chosen gear box"));
				Press(row, "itemPrefab(Clone)/btnPresent");
				Assert.True(game.RunTo("MagatamaBox", 300));   // box 6 lets the part and series be chosen
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("magatama_box_select_ui/btn_rate"));
				Assert.True(game.RunTo("MagatamaBox.Rate", 300));
				var page = UnityEngine.Object.FindObjectOfType<Peltevex.Game.WebView.View>().GetComponent<UniWebView>();
				Assert.StartsWith(TALVORA.Http.Manager.ServerRoot["sim"] + "webview/MagatamaLineupView.do?id=2001&category=2&lang=", page.url);
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("MagatamaBox", 300));
				Assert.True(Host.BootScene.Press("magatama_box_select_ui/btn_decision"));
				Engine.Run(5);
				Assert.Equal("MagatamaBox", Booted.Current);   // refused without a part and a series
				Part(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.MagatamaBox.View>(), 4);   // legs
				var sage = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.MagatamaBox.ItemView>().First(v => (int)Art.Field(v, "series_id") == 2);
				Press(sage, sage.name + "/btn");
				Assert.True(Host.BootScene.Press("magatama_box_select_ui/btn_decision"));
				Engine.Run(30);
				Assert.Equal("MagatamaBox.Confirm", Booted.Current);
				Assert.Contains("Legs", Booted.Texts());
				Assert.Contains("Sage", Booted.Texts());
				Assert.True(Host.BootScene.Press("magatama_box_confirm_ui/btn_rate"));   // the confirm screen's own rates button
				Assert.True(game.RunTo("MagatamaBox.Rate", 300));
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("MagatamaBox.Confirm", 300));
				Assert.True(Host.BootScene.Press("magatama_box_confirm_ui/btn_decision"));
				Engine.Run(30);
				var recv = game.Server.Last("PresentRecv");
				Assert.Equal(new[] { "79", "5", "2" }, new[] { "uniq_id", "part", "series_id" }.Select(recv.Get));
				Assert.Contains("Sage Greaves", Booted.Texts());
				Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.MagatamaBox.Confirm.View>());
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));   // close
				Assert.True(game.RunTo("Present", 300));
			}
		}

		[Fact]
		public void GearBoxFromThePresentsThatBringsNoGemStillClosesBack()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				game.Server.Reply("PresentRecv", "{ \"res_code\": 0, \"present_list\": [], \"rec_list\": [ { \"type\": 2, \"id\": 1000, \"num\": 5 } ], \"is_receive_failed\": false }");   // no entry carries a gem
				Assert.True(Host.BootScene.Press("home_ui/btn"));
				Assert.True(game.RunTo("Present", 600));
				Engine.Run(30);
				var row = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Present.ItemView>().First(v => Booted.Texts(v).Contains("Gear box"));
				Press(row, "itemPrefab(Clone)/btnPresent");
				Assert.True(game.RunTo("MagatamaBox.Confirm", 300));   // box 5 has no part or series choice
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("magatama_box_confirm_ui/btn_decision"));
				Engine.Run(30);
				Assert.Equal("78", game.Server.Last("PresentRecv").Get("uniq_id"));
				Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.MagatamaBox.Confirm.View>());
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));   // close
				Assert.True(game.RunTo("Present", 300));
			}
		}

		// From the hub's gear choice to the equip screen of that devil, with the gear dialog layer idle.
		static void ToEquip(Booted game, long uniq)
		{
			Slots();
			Menu(game, "magatama_root", null);
			Menu(game, "choose_00_root", "Magatama.SelectDevil");
			Tap(uniq);
			Assert.True(game.RunTo("Magatama.Equip", 300));
			Engine.Run(30);
			((Animator)Art.Field(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Magatama.Equip.View>(), "anim")).Play("list_dlg_wait", 1);   // the gear dialog layer's idle state, its controller's default
		}

		[Fact]
		public void EquipSetsAGemInTheChosenDevilsSlot()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				ToEquip(game, 501);
				Assert.Equal("1", game.Server.Last("Magatama").Get("is_equip"));
				Assert.Contains("Pixie", Booted.Texts());
				Assert.True(Host.BootScene.Press("magatama_equip_ui/maga_btns0"));   // the empty head slot lists the head gear not worn
				Engine.Run(10);
				Assert.Equal(new long[] { 705 }, UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Magatama.UI.MagaItemView>().Select(v => v.Uniq));
				Tap(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Magatama.UI.MagaItemView>());
				Assert.Contains("Warrior Crest", Booted.Texts());
				Assert.True(Host.BootScene.Press("maga_dlg1/btnSet"));
				Engine.Run(30);
				Assert.Equal("Magatama.Set", Booted.Current);
				Assert.Equal(new[] { "705" }, game.Server.Last("MagatamaChecked").GetAll("chk_mgtms"));   // the new gear, once seen
				Assert.True(Host.BootScene.Press("magatama_set/btnYes"));
				Assert.True(game.RunTo("Magatama.Equip", 300));
				var set = game.Server.Last("MagatamaSet");
				Assert.Equal(new[] { "501", "1", "705" }, new[] { "devil_uniq", "part", "mgtm" }.Select(set.Get));
				Assert.Contains("130", Booted.Texts());   // Pixie's HP with the crest on
			}
		}

		[Fact]
		public void GearScreensRefuseShortMaccaAndAGemAtItsLevelCap()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				game.Server.Reply("Magatama", Json("Magatama").Replace("\"num\": 12000", "\"num\": 50").Replace("\"uniq\": 702, \"lv\": 5", "\"uniq\": 702, \"lv\": 12"));   // the mail at rarity 2's cap
				ToEquip(game, 506);
				Assert.True(Host.BootScene.Press("magatama_equip_ui/maga_btns3"));
				Engine.Run(10);
				Assert.True(Host.BootScene.Press("maga_dlg0/btnSet"));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("magatama_remove/btnYes"));
				Assert.True(Flies("magatama_remove_money_not_enough"));   // 100 to take it off
				Press(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Magatama.Remove.View>(), "button_back/btn");
				Assert.True(game.RunTo("Magatama.Equip", 300));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("maga_dlg0/btnEnhance"));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("magatama_enhance/btnYes"));
				Assert.True(Flies("magatama_enhance_max_level"));
				Press(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Magatama.Enhance.View>(), "button_back/btn");
				Assert.True(game.RunTo("Magatama.Equip", 300));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("magatama_equip_ui/maga_btns0"));   // the spare crest, 120 to raise
				Engine.Run(10);
				Tap(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Magatama.UI.MagaItemView>());
				Assert.True(Host.BootScene.Press("maga_dlg1/btnEnhance"));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("magatama_enhance/btnYes"));
				Assert.True(Flies("magatama_enhance_money_not_enough"));
				Assert.Null(game.Server.Last("MagatamaRemove"));
				Assert.Null(game.Server.Last("MagatamaEnhance"));
			}
		}

		[Fact]
		public void EquipRemovesAWornGemForItsRarityCost()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				ToEquip(game, 506);
				Assert.True(Host.BootScene.Press("magatama_equip_ui/maga_btns3"));   // the body slot, which wears the rarity-2 mail
				Engine.Run(10);
				Assert.Contains("Warrior Mail", Booted.Texts());
				Assert.True(Host.BootScene.Press("maga_dlg0/btnSet"));   // worn gear: its dialog's set button takes it off
				Engine.Run(30);
				Assert.Equal("Magatama.Remove", Booted.Current);
				Assert.Contains("[cus icon=item_ic_macca]100", Booted.Texts());   // mgtm_prm's remove cost for rarity 2
				Assert.True(Host.BootScene.Press("magatama_remove/btnYes"));
				Assert.True(game.RunTo("Magatama.Equip", 300));
				Engine.Run(30);
				var remove = game.Server.Last("MagatamaRemove");
				Assert.Equal(new[] { "506", "4" }, new[] { "devil_uniq", "part" }.Select(remove.Get));
				Assert.Equal(11900, Peltevex.Game.PlayerInfo.Model.User.mc);
				Assert.Contains("650", Booted.Texts());
			}
		}
	}
}
