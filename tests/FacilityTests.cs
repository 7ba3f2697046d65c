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

		static void Execute(Component button)
		{
			UnityEngine.EventSystems.ExecuteEvents.Execute(button.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
		}

		// Each building leads to its own scene (their jobs are those scenes' own).
		[Theory]
		[InlineData(1, "Gacha")]
		[InlineData(2, "Buildup")]
		[InlineData(3, "Fusion")]
		[InlineData(4, "Society")]
		[InlineData(5, "Pictures")]
		[InlineData(6, "Shop")]
		[InlineData(9, "Blend")]
		[InlineData(11, "Dispatch")]
		[InlineData(12, "Daily")]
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
		public void TheFullMineIsHarvestedIntoThePlayersMacca()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFacility())
			{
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
			}
		}

		[Fact]
		public void AnEmptyMineOpensItsLevelUpWhichPaysForTheNextLevel()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFacility())
			{
				Enter(7);   // harvested first
				Engine.Run(120);
				Enter(7);
				Engine.Run(30);
				Assert.Contains("3000 Macca", Booted.Texts());
				Assert.Contains("250 Macca an hour", Booted.Texts());
				// the level rows' entry clips, each of which starts the next
				foreach (var item in UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Upgrade.ItemView>().OrderBy(v => v.ItemLevel)) Booted.ClipEnds(item);
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));
				Engine.Run(30);
				Assert.Contains("facility_ug_confirm_title", Booted.Texts());
				Assert.Null(game.Server.Last("FacilityLevelUp"));
				Execute(UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>().GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.transform.parent.name == "btn_res_s"));
				Engine.Run(30);
				Assert.Equal("7", game.Server.Last("FacilityLevelUp").Get("id"));
				Assert.Equal(9600, Peltevex.Game.PlayerInfo.Model.User.mc);
				Assert.Contains("5000 Macca", Booted.Texts());   // level 4 is next
				Assert.Contains("facility_ug_item_current_level", Booted.Texts());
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
	}
}
