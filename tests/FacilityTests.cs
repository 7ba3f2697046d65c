using System;
using System.Collections.Generic;
using System.Linq;
using Peltevex.Scenes.Facility;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The town from Home's footer (Facility.json: buildings 1-9, 11, 12; the Macca Mine 7 and the Magnetite Well 8 full).
	public class FacilityTests
	{
		// Enters the town from Home; a test may place its own Facility reply first.
		public static Booted ToFacility(string facility = null)
		{
			var game = LoginTests.ToHome();
			if (facility != null) game.Server.Reply("Facility", facility);
			// the town's buildings and its mines' bubbles are its prefab's arrays, in the order of their ids
			var view = Art.Prefab("Prefabs/Facility/facility_ui").GetComponent<View>();
			Art.Slots<View>(view.gameObject, "facs", 12);
			foreach (var (fac, i) in ((View.Facility[])Art.Field(view, "facs")).Select((f, i) => (f, i))) fac.id = (View.BuildingType)(i + 1);
			Art.Slots<View>(view.gameObject, "resourceFacs", 2);
			foreach (var (res, i) in ((View.ResourceFacility[])Art.Field(view, "resourceFacs")).Select((r, i) => (r, i))) res.id = View.BuildingType.MACCA + i;
			Art.Slots<Peltevex.Game.PlayerInfo.ResourceViewAnim>("Prefabs/Common/UI/player_resource_up", "effects", 1);   // the gain pop-up's effect table
			Art.Slots<Peltevex.Scenes.Facility.Report.View>("Prefabs/Facility/report_ui", "pages", 3);   // the report's pages: Magnetite, Macca, AP
			game.CloseNotice();
			Assert.True(Host.BootScene.Press("main_menu/btnFacility"));
			Assert.True(game.RunTo("Facility", 900));
			Engine.Run(90);
			return game;
		}

		// The building of that id.
		public static void Enter(int id)
		{
			Assert.True(Host.BootScene.Press("facs" + (id - 1) + "/btn(Clone)"));
		}

		static View.ResourceFacility Mine(int id)
		{
			return ((View.ResourceFacility[])Art.Field(UnityEngine.Object.FindObjectOfType<View>(), "resourceFacs"))[id - 7];
		}

		public static void Execute(Component button)
		{
			UnityEngine.EventSystems.ExecuteEvents.Execute(button.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
		}

		// A fly text shows that message within a second (it fades at once: its tween is a stand-in).
		public static bool Flies(string text)
		{
			return Engine.RunUntil(() => Booted.Texts().Contains(text), 30);
		}

		// Presses the button under the view whose parent has that name (a resource button "btn_res_s", a dialog's "btn_m_blue").
		public static void PressIn(Component view, string parent)
		{
			Execute(view.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.transform.parent.name == parent));
		}

		// Each building leads to its own scene (their jobs are those scenes' own); Society, Blend, Dispatch and Daily are entered by their own tests.
		[Theory]
		[InlineData(1, "Gacha")]
		[InlineData(2, "Buildup")]
		[InlineData(3, "Fusion")]
		[InlineData(5, "Pictures")]
		[InlineData(6, "Shop")]
		public void EachBuildingLeadsToItsScene(int id, string scene)
		{
			if (Booted.Fresh(this, new object[] { id, scene })) return;
			using (var game = ToFacility())
			{
				var changes = new List<string>();
				Peltevex.Sys.Scene.Manager.onChange += (s, attr) => changes.Add(s);
				Enter(id);
				Engine.Run(2);
				Assert.Equal(new[] { scene }, changes);
			}
		}

		[Fact]
		public void TheFullMineIsHarvestedIntoThePlayersMaccaAndOnceEmptyOpensItsLevelUp()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFacility())
			{
				Assert.Contains("Welcome back to the town.", Booted.Texts());
				Assert.True(Mine(7).isDisp);
				Assert.True(Mine(7).trsMax.gameObject.activeSelf);   // full
				Enter(7);
				Engine.Run(120);
				Assert.Equal("7", game.Server.Last("FacilityHarvest").Get("id"));
				Assert.Equal(12600, Peltevex.Game.PlayerInfo.Model.User.mc);
				Assert.Equal("600", Mine(7).txtNum.text);
				Assert.Contains("+600", Booted.Texts());
				Assert.False(Mine(7).isDisp);
				Engine.Run(90);
				Assert.False(Mine(7).isDisp);   // empty again: no bubble

				Enter(7);   // the empty mine opens its level-up, which pays for the next level
				Engine.Run(30);
				Assert.Contains("3000 Macca", Booted.Texts());
				Assert.Contains("250 Macca an hour", Booted.Texts());
				// the level rows' entry clips, each of which starts the next
				foreach (var item in UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Upgrade.ItemView>().OrderBy(v => v.ItemLevel)) Booted.ClipEnds(item);
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));
				Engine.Run(30);
				Assert.Contains("facility_ug_confirm_title", Booted.Texts());
				Assert.Null(game.Server.Last("FacilityLevelUp"));
				PressIn(UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>(), "btn_res_s");
				Engine.Run(30);
				Assert.Equal("7", game.Server.Last("FacilityLevelUp").Get("id"));
				Assert.Equal(9600, Peltevex.Game.PlayerInfo.Model.User.mc);
				Assert.Contains("5000 Macca", Booted.Texts());   // level 4 is next
				Assert.Contains("facility_ug_item_current_level", Booted.Texts());
			}
		}

		// A level-up to the mine's last level: the reply's mine has no further levels (no upgrade list), and the dialog still closes.
		[Fact]
		public void ALevelUpToTheLastLevelLeavesTheDialogClosable()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFacility(Town(maccaFull: 3 * 3600000)))
			{
				game.Server.Reply("FacilityLevelUp", "{\"res_code\": 0, \"usr\": { \"cp\": 300, \"mc\": 9000, \"mg\": 5000 }, \"fac\": { \"id\": 7, \"name\": \"Macca Mine\", \"type\": 7,"
					+ " \"is_open\": true, \"level\": 3, \"lv_max\": 3, \"max_value_ts\": 0, \"product\": { \"item_id\": 100, \"resource_value\": 250, \"resource_max\": 750, \"map_min_value\": 10 } } }");
				Enter(7);   // empty: its level-up
				Engine.Run(30);
				foreach (var item in UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Upgrade.ItemView>().OrderBy(v => v.ItemLevel)) Booted.ClipEnds(item);
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));
				Engine.Run(30);
				PressIn(UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>(), "btn_res_s");
				Engine.Run(30);
				Assert.Equal("7", game.Server.Last("FacilityLevelUp").Get("id"));
				Assert.True(Host.BootScene.Press("button_back/btn"));
				Engine.Run(2);
				Assert.Equal("out", ((Animator)Art.Field(UnityEngine.Object.FindObjectOfType<Peltevex.Game.Upgrade.View>(), "anim")).played.Last());
			}
		}

		// A Facility reply whose mines fill at these times (ms from now), e.g. a day's report added.
		static string Town(double maccaFull = 0, double magnetiteFull = 0, string more = "")
		{
			long now = TALVORA.Common.Time.Manager.clientTime;
			var json = MapTests.Json("Facility");
			int i = json.IndexOf("\"max_value_ts\": 0"), j = json.IndexOf("\"max_value_ts\": 0", i + 1);
			json = json.Substring(0, j) + "\"max_value_ts\": " + (now + (long)magnetiteFull) + json.Substring(j + 18);
			json = json.Substring(0, i) + "\"max_value_ts\": " + (now + (long)maccaFull) + json.Substring(i + 18);
			return json.Substring(0, json.LastIndexOf('}')) + more + "}";
		}

		const string Report = ", \"report\": { \"date_ts\": 1700000000000, \"mgs\": [ { \"name\": \"Magnetite Well\", \"num\": 120 }, { \"name\": \"Quests\", \"num\": 30 } ],"
			+ " \"mcs\": [ { \"name\": \"Macca Mine\", \"num\": 600 } ], \"aps\": [] }";

		// The stock grows by the hour (200 an hour up to 600 in the mine, 100 up to 300 in the well): under the
		// least amount shown (10) nothing can be collected, above it the bubble shows, full it is marked.
		[Fact]
		public void AMinesStockGrowsByTheHourAndShowsOnceOverItsLeast()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFacility(Town(maccaFull: 3600000, magnetiteFull: 2.95 * 3600000)))
			{
				Assert.True(Mine(7).isDisp);   // 400 of 600
				Assert.False(Mine(7).trsMax.gameObject.activeSelf);
				Assert.False(Mine(8).isDisp);   // 5 of 300
				Enter(8);
				Engine.Run(30);
				Assert.Null(game.Server.Last("FacilityHarvest"));
				Assert.NotNull(UnityEngine.Object.FindObjectOfType<Peltevex.Game.Upgrade.View>());
			}
		}

		[Fact]
		public void ADaysReportOpensByItselfWithItsTotalsAndItsPagesRows()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFacility(Town(more: Report)))
			{
				Assert.Equal("Facility.Report", Booted.Current);
				var report = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Facility.Report.View>();
				var pages = (Peltevex.Scenes.Facility.Report.View.Page[])Art.Field(report, "pages");
				Assert.Equal(new[] { "150", "600", "0" }, pages.Select(p => p.txtValue.text));
				Execute(pages[0].btn);
				Engine.Run(10);
				Assert.Equal(new[] { "Magnetite Well", "120", "Quests", "30", "facility_report_total", "150" }, Booted.Texts(pages[0].pageView).Where(t => t != ""));

				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));   // close
				Booted.ClipEnds(report);
				Assert.True(game.RunTo("Facility", 300));
				Assert.True(Host.BootScene.Press("facility_ui/btnReport"));
				Assert.True(game.RunTo("Facility.Report", 300));
			}
		}

		// A category that the report sends no list for opens with its total alone.
		[Fact]
		public void AReportsCategoryWithNoListOpensWithItsTotalAlone()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFacility(Town(more: Report.Replace(", \"aps\": []", ""))))
			{
				var report = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Facility.Report.View>();
				var pages = (Peltevex.Scenes.Facility.Report.View.Page[])Art.Field(report, "pages");
				Execute(pages[2].btn);
				Engine.Run(10);
				Assert.Equal(new[] { "facility_report_total", "0" }, Booted.Texts(pages[2].pageView).Where(t => t != ""));
			}
		}

		// Ticking "don't show" shows a tip as the report closes; the report then no longer opens by itself.
		[Fact]
		public void TickingNotShowShowsATipAndTheReportNoLongerOpensByItself()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFacility(Town(more: Report)))
			{
				var report = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Facility.Report.View>();
				((UnityEngine.UI.Toggle)Art.Field(report, "tglNotShow")).isOn = true;
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Booted.ClipEnds(report);
				Engine.Run(10);
				Assert.Contains("facility_report_pic_title", Booted.Texts());
				Assert.Equal("Facility.Report", Booted.Current);
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));   // the tip's close
				Assert.True(game.RunTo("Facility", 300));

				Assert.True(Host.BootScene.Press("main_menu/btnHome"));
				Assert.True(game.RunTo("Home", 900));
				Engine.Run(60);
				game.Server.Reply("Facility", Town(more: Report.Replace("1700000000000", "1700086400000")));   // the next day's
				Assert.True(Host.BootScene.Press("main_menu/btnFacility"));
				Assert.True(game.RunTo("Facility", 900));
				Engine.Run(60);
				Assert.Equal("Facility", Booted.Current);
			}
		}

		static Booted ToBlend()
		{
			var game = ToFacility();
			Art.Slots<Peltevex.Scenes.Blend.View>("Prefabs/Blend/blend_ui", "list_root", 2);   // the blend screen's groups: neutral and law relics
			Art.Slots<Peltevex.Scenes.Blend.ListView>("Prefabs/Blend/blend_list_item", "item_root", 3);   // a group's three grades
			Enter(9);
			Assert.True(game.RunTo("Blend", 900));
			Engine.Run(30);
			return game;
		}

		// The relic of that id in the blend screen's groups, chosen.
		static void Choose(int id)
		{
			var item = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Blend.ItemView>().First(v => (int)Art.Field(v, "item_id") == id);
			Execute((Component)Art.Field(item, "item_btn"));
			Engine.Run(30);
		}

		[Fact]
		public void BlendMakesTheChosenRelicFromThreeLesserOnesAndRefusesOneShortOfThem()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBlend())
			{
				Choose(28030);   // three 28020, of which none is held: refused, no confirmation
				PressIn(Art.With<Peltevex.Scenes.Blend.RawView>("blend_upper"), "btn_res_s");
				Assert.True(Flies("game_less_item"));
				Engine.Run(30);
				Assert.Equal("Blend", Booted.Current);

				Choose(28020);
				Assert.Contains("blend_upper", Booted.Texts());   // three 28010 make one
				Assert.Contains("blend_lower", Booted.Texts());   // one 28030 makes three
				PressIn(Art.With<Peltevex.Scenes.Blend.RawView>("blend_upper"), "btn_res_s");
				Assert.True(game.RunTo("Blend.Confirm", 300));
				PressIn(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Blend.Confirm.View>(), "btn_res_s");
				Engine.Run(30);
				Assert.Equal("28010", game.Server.Last("BlendExec").Get("before_item_id"));
				Assert.Equal("28020", game.Server.Last("BlendExec").Get("after_item_id"));
				Assert.Equal(11500, Peltevex.Game.PlayerInfo.Model.User.mc);
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));   // blend_create_end
				Assert.True(game.RunTo("Blend", 300));
				Engine.Run(10);
				var counts = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Blend.ItemView>().Select(v => ((UnityEngine.UI.Text)Art.Field(v, "item_num_text")).text);
				Assert.Equal(new[] { "1", "1", "1", "0", "0", "0" }, counts);
			}
		}

		static Booted ToDispatch(string dispatch = null)
		{
			var game = ToFacility();
			if (dispatch != null) game.Server.Reply("Dispatch", dispatch);
			Enter(11);
			Assert.True(game.RunTo("Dispatch", 900));
			Engine.Run(30);
			return game;
		}

		[Fact]
		public void DispatchCollectsTheFinishedTasksReward()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToDispatch())
			{
				Assert.True(Host.BootScene.Press("dispatch_ui/receive_btn"));
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("DispatchReward"));
				Assert.Contains("[cus icon=item_ic_22100]Growth stone", Booted.Texts());
				Assert.Contains("3", Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Dispatch.View>()));   // the next task's reward: three skill stones
			}
		}

		[Fact]
		public void ADevilChosenForAnEmptySlotIsSentOut()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToDispatch())
			{
				var slots = UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>();
				Assert.Equal(new long[] { 502 }, slots.Where(v => v.Devil != null).Select(v => v.Devil.uniq));
				Art.Tap(slots.First(v => v.Devil == null));
				Assert.True(game.RunTo("Dispatch.SelectDevil", 900));
				Engine.Run(30);
				Art.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().First(v => v.gameObject.activeInHierarchy && v.Devil != null && v.Devil.uniq == 501));
				Assert.True(game.RunTo("Dispatch", 900));
				Engine.Run(30);
				Assert.Equal("501", game.Server.Last("DispatchSet").Get("uniq"));
				Assert.Equal("0", game.Server.Last("DispatchSet").Get("is_remove"));
				Assert.Equal(new long[] { 501, 502 }, UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().Where(v => v.Devil != null).Select(v => v.Devil.uniq).OrderBy(u => u));
			}
		}

		// A task still under way can't be collected; with its notice turned on, the notice is set for when it completes.
		[Fact]
		public void ATaskUnderWayIsNotCollectedAndItsNoticeWaitsForItsEnd()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFacility())
			{
				long end = TALVORA.Common.Time.Manager.clientTime + 2 * 3600000;
				game.Server.Reply("Dispatch", MapTests.Json("Dispatch").Replace("\"exp\": 100, \"exp_max\": 100, \"comp_ts\": 0", "\"exp\": 40, \"exp_max\": 100, \"comp_ts\": " + end));
				Peltevex.Common.Static.setPrefBool(Peltevex.Common.Static.PrefKey.PushDispatchComplete, true);   // the player's notice setting
				Enter(11);
				Assert.True(game.RunTo("Dispatch", 900));
				Engine.Run(30);
				var notice = Sega.PnoteUnity.Pnote.Instance.LocalPushes[(int)Peltevex.Game.Push.Type.DispatchComplete];
				Assert.InRange((notice.time - DateTime.Now).TotalMinutes, 119, 121);
				Assert.True(Host.BootScene.Press("dispatch_ui/receive_btn"));
				Engine.Run(30);
				Assert.Null(game.Server.Last("DispatchReward"));
			}
		}
	}
}
