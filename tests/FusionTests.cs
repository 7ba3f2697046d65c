using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Fusion from Home's footer: the menu and each chain from it to the result.
	public class FusionTests
	{
		static Booted ToFusion()
		{
			var game = LoginTests.ToHome();
			game.CloseNotice();
			Stage();
			Scroll<Peltevex.Scenes.Fusion.Double.FromIngredient.View>("Prefabs/Fusion/Double/FromIngredient/from_ingredient_ui");
			Assert.True(Host.BootScene.Press("main_menu/btnFusion"));
			Assert.True(game.RunTo("Fusion", 900));
			Engine.Run(30);
			return game;
		}

		// The 3-D stage (missing art): fusion.unity's root with its stage script, its five devil places and empty clip tables.
		static void Stage()
		{
			var stage = Art.Prefab("Stages/fusion");
			var view = stage.GetComponent<Peltevex.Scenes.Fusion.View3D>();
			Art.Slots<Peltevex.Scenes.Fusion.View3D>(stage, "gimmicks", 5);
			foreach (var f in view.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Where(f => f.FieldType.IsArray && f.GetValue(view) == null))
				f.SetValue(view, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "fusion") { var g = UnityEngine.Object.Instantiate(stage); g.tag = "scene"; } };
		}

		// Missing art: a list prefab whose content is its scroll's content.
		static void Scroll<T>(string prefab) where T : Component
		{
			var view = Art.Prefab(prefab).GetComponent<T>();
			var scroll = ((Component)Art.Field(view, "rscr")).GetComponent<UnityEngine.UI.ScrollRect>();
			typeof(T).GetField("content", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(view, scroll.content);
		}

		// Presses the button that the view holds in that field.
		static void Click(Component view, string field, int frames = 30)
		{
			UnityEngine.EventSystems.ExecuteEvents.Execute(((UnityEngine.UI.Button)Art.Field(view, field)).gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
			Engine.Run(frames);
		}

		// Presses the back button of that view.
		static void Back(Component view)
		{
			Art.Press(view.GetComponentInChildren<Peltevex.Common.UI.ButtonBack>(), "btn");
			Engine.Run(30);
		}

		// Presses the button of that parent/name under the view.
		static void Press(Component view, string path)
		{
			var btn = view.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.transform.parent.name + "/" + b.name == path);
			UnityEngine.EventSystems.ExecuteEvents.Execute(btn.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
			Engine.Run(30);
		}

		static T Find<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }

		// The first shown icon of that devil.
		static Peltevex.Game.Devil.IconSBtnView Icon(long uniq)
		{
			return UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().First(v => v.gameObject.activeInHierarchy && v.Devil != null && v.Devil.uniq == uniq);
		}

		static void Tap(long uniq)
		{
			Art.Tap(Icon(uniq));
			Engine.Run(10);
		}

		// Taps a devil's icon that the list refuses: what the fly text says.
		static string[] Refused(long uniq)
		{
			Art.Tap(Icon(uniq));
			return Said();
		}

		// The fly texts on screen (they fade on the next frames).
		static string[] Said()
		{
			var said = UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.FlyText.Item>().Select(i => i.MsgText).ToArray();
			Engine.Run(10);
			return said;
		}

		// A tap on the screen (the touch manager's).
		static void TapScreen()
		{
			Input.SetMouseButton(0, true);
			Engine.Run(1);
			Input.SetMouseButton(0, false);
			Engine.Run(1);
		}

		// The icons shown in the lists (or in one view), by uniq.
		static long[] Shown(Component view = null)
		{
			return (view == null ? UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>() : view.GetComponentsInChildren<Peltevex.Game.Devil.IconSBtnView>()).Where(v => v.gameObject.activeInHierarchy && v.Devil != null).Select(v => v.Devil.uniq).Distinct().OrderBy(u => u).ToArray();
		}

		// The menu's two-devil choices, then the list to pick ingredients from.
		static Peltevex.Scenes.Fusion.Double.FromIngredient.View ToIngredients(Booted game)
		{
			var menu = Find<Peltevex.Scenes.Fusion.View>();
			Click(menu, "btnTwo");
			Click(menu, "btnIngredient");
			Assert.True(game.RunTo("Fusion.Double.FromIngredient", 300));
			Engine.Run(30);
			return Find<Peltevex.Scenes.Fusion.Double.FromIngredient.View>();
		}

		// The reveal runs out its eleven seconds (its camera clip is art) and a tap on the greeting opens the result.
		static void Reveal(Booted game, string greeting)
		{
			Engine.Run(340);
			Assert.Contains(greeting, Booted.Texts());
			TapScreen();
			Assert.True(game.RunTo("Fusion.FusionResult", 300));
			Engine.Run(30);
		}

		// Two devils picked as ingredients (the race chart at hand) fuse (FusionExec); the result is locked there and leads back to the list.
		[Fact]
		public void TwoPickedDevilsFuseIntoWhatTheChartGives()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFusion())
			{
				var list = ToIngredients(game);
				Click(list, "chartBtn");
				Assert.True(game.RunTo("Fusion.Double.Chart", 300));
				Engine.Run(30);
				var chart = Find<Peltevex.Scenes.Fusion.Double.Chart.View>();
				Assert.Equal(new[] { "Fairy", "Spirit", "Divine", "Night", "Beast", "Deity" }, Booted.Texts((Component)Art.Field(chart, "contentV")));   // the chart's six races, no more
				Assert.Equal(new[] { "", "Beast", "Night", "Divine", "Spirit", "Divine" }, Booted.Texts((Component)Art.Field(chart, "contentGrid")).Take(6));   // Fairy with each
				Back(chart);
				Assert.True(game.RunTo("Fusion.Double.FromIngredient", 300));
				Engine.Run(30);
				Tap(501);
				Tap(502);
				Assert.Contains("Cerberus", Booted.Texts(list));   // Fairy and Spirit make a Beast; grade (2 + 3) / 2 + 1 = 3, so the first Beast from grade 3
				Click(list, "fusionBtn");
				Assert.True(game.RunTo("Fusion.Double.Confirm", 300));
				Engine.Run(30);
				Click(Find<Peltevex.Scenes.Fusion.Double.Confirm.View>(), "btnYes");
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));   // both are in a party: the warning's OK
				Assert.True(game.RunTo("Fusion.Double.DoFusion", 300));
				Assert.Equal(new[] { "501", "502", "5" }, new[] { "uniq_a", "uniq_b", "id" }.Select(game.Server.Last("FusionExec").Get));
				Reveal(game, "I am Cerberus. Henceforth I guard you.");
				Assert.Contains("4730", Booted.Texts());   // 5000 less 160 for a rarity-3 result of rarity-1 devils and (30 - 2.5) x 4 for the grade rise
				UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Toggle>().Single(t => t.name == "tglLock").isOn = true;
				Engine.Run(10);
				Assert.Equal(new[] { "507", "1" }, new[] { "uniq", "is_lock" }.Select(game.Server.Last("DevilLock").Get));
				Assert.True(Host.BootScene.Press("devil_ui/btnExit"));
				Assert.True(game.RunTo("Fusion.Double.FromIngredient", 300));
				Engine.Run(30);
				Assert.Equal(new long[] { 503, 504, 505, 506, 507, 511 }, Shown());
			}
		}

		// A result chosen from what the player's devils can make, its pair with one ingredient swapped, fuses.
		[Fact]
		public void FusingTowardAChosenResultSwapsAnIngredient()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFusion())
			{
				var select = Art.Prefab("Prefabs/Fusion/Double/FromResult/select_result_ui").GetComponent<Peltevex.Scenes.Fusion.Double.FromResult.SelectResult.View>();
				Art.Slots<Peltevex.Scenes.Fusion.Double.FromResult.SelectResult.ItemView>((GameObject)Art.Field(select.Rscr, "itemPrefab"), "changeBtn", 2);   // a pair row's two swap buttons
				Scroll<Peltevex.Scenes.Fusion.Double.FromResult.SelectResult.View>("Prefabs/Fusion/Double/FromResult/select_result_ui");
				var menu = Find<Peltevex.Scenes.Fusion.View>();
				Click(menu, "btnTwo");
				Click(menu, "btnResult");
				Assert.True(game.RunTo("Fusion.Double.FromResult", 300));
				Engine.Run(30);
				Art.Tap(Art.With<Peltevex.Scenes.Fusion.Double.FromResult.ItemView>("Cerberus"));
				Assert.True(game.RunTo("Fusion.Double.FromResult.SelectResult", 300));
				Engine.Run(30);
				var pair = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Fusion.Double.FromResult.SelectResult.ItemView>().Single(v => v.Pair != null && v.Pair.a == 1);   // Pixie and Kodama, besides Kodama and Lilim
				Tap(511);   // the Pixie picked first, the lowest level: swap it
				Assert.True(game.RunTo("Fusion.Double.ChangeDevil", 300));
				Engine.Run(30);
				Assert.Equal(new long[] { 501, 511 }, Shown(Find<Peltevex.Scenes.Fusion.Double.ChangeDevil.View>()));
				Tap(501);
				Assert.True(game.RunTo("Fusion.Double.FromResult.SelectResult", 300));
				Engine.Run(30);
				Assert.Contains("fusion_result_info_comb", Booted.Texts());   // the info bar is back
				((UnityEngine.UI.Toggle)Art.Field(pair, "tglClick")).isOn = true;
				Engine.Run(10);
				Click(Find<Peltevex.Scenes.Fusion.Double.FromResult.SelectResult.View>(), "btnFusion");
				Assert.True(game.RunTo("Fusion.Double.Confirm", 300));
				Engine.Run(30);
				Click(Find<Peltevex.Scenes.Fusion.Double.Confirm.View>(), "btnYes");
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));
				Assert.True(game.RunTo("Fusion.Double.DoFusion", 300));
				Assert.Equal(new[] { "501", "502", "5" }, new[] { "uniq_a", "uniq_b", "id" }.Select(game.Server.Last("FusionExec").Get));
				Reveal(game, "I am Cerberus. Henceforth I guard you.");
				Assert.True(Host.BootScene.Press("devil_ui/btnExit"));
				Assert.True(game.RunTo("Fusion.Double.FromResult", 300));
				Engine.Run(30);
				Assert.Contains("fusion_result_info_1", Booted.Texts());   // the list's info bar is back too
			}
		}

		// A recipe of three (MultiFusionExec), one ingredient swapped; a recipe missing one is refused; the result leads back to the rebuilt recipes.
		[Fact]
		public void MultiFusionUsesARecipeWithASwappedIngredientAndLeadsBack()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFusion())
			{
				Scroll<Peltevex.Scenes.Fusion.Multi.View>("Prefabs/Fusion/Multi/fusion_multi_ui");
				Click(Find<Peltevex.Scenes.Fusion.View>(), "btnMulti");
				Assert.True(game.RunTo("Fusion.Multi", 300));
				Engine.Run(30);
				var odin = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Fusion.Multi.ItemView>().Single(v => v.Recipe != null && v.Recipe.recipe_id == 1001);
				Click(odin, "btnClick", 0);
				Assert.Equal(new[] { "fusion_select_devil" }, Said());   // the core recipe wants a Cerberus, and the one owned is an archetype: its slot stays empty
				Click(UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Fusion.Multi.DevilItemView>().First(v => Shown(v).Contains(511)), "changeBtn");
				Assert.True(game.RunTo("Fusion.Multi.ChangeDevil", 300));
				Engine.Run(30);
				Assert.Equal(new long[] { 501, 511 }, Shown(Find<Peltevex.Scenes.Fusion.Multi.ChangeDevil.View>()));
				Tap(501);
				Assert.True(game.RunTo("Fusion.Multi", 300));
				Engine.Run(30);
				var row = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Fusion.Multi.ItemView>().Single(v => v.Recipe != null && v.Recipe.recipe_id == 1002);
				Click(row, "btnClick");
				Assert.True(game.RunTo("Fusion.Multi.Confirm", 300));
				Engine.Run(30);
				Click(Find<Peltevex.Scenes.Fusion.Multi.Confirm.View>(), "btnYes");
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));
				Assert.True(game.RunTo("Fusion.Multi.DoFusion", 300));
				Assert.Equal("1002", game.Server.Last("MultiFusionExec").Get("recipe_id"));
				Assert.Equal(new[] { "501", "502", "504" }, game.Server.Last("MultiFusionExec").GetAll("uniqs"));
				Reveal(game, "Valkyrie rides at your side.");
				Assert.Contains("fusion_multi_fusion_result_info", Booted.Texts());
				Assert.Contains("4200", Booted.Texts());   // the recipe's 800 spent
				Assert.True(Host.BootScene.Press("devil_ui/btnExit"));
				Assert.True(game.RunTo("Fusion.Multi", 300));
				Engine.Run(30);
				row = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Fusion.Multi.ItemView>().Single(v => v.Recipe != null && v.Recipe.recipe_id == 1002);
				Assert.Equal(new long[] { 0, 511 }, Shown(row));   // the recipe again, from what is left: Kodama and Lilim are gone, their slots empty
			}
		}

		// The menu asks for the player's devils and the lab (Fusion); inside the two-devil choices back returns to the top; the lab's level-up reloads it.
		[Fact]
		public void MenuOpensFromTheFooterAndItsLevelUpReloadsIt()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFusion())
			{
				Assert.NotNull(game.Server.Last("Fusion"));
				var menu = Find<Peltevex.Scenes.Fusion.View>();
				var multi = ((Component)Art.Field(menu, "btnMulti")).gameObject;
				Click(menu, "btnTwo");
				Assert.False(multi.activeSelf);
				Back(menu);
				Assert.Equal("Fusion", Booted.Current);
				Assert.True(multi.activeSelf);

				Assert.True(Host.BootScene.Press("separate_btn_upgade/btnUpgrade"));
				Engine.Run(30);
				var up = Find<Peltevex.Game.Upgrade.View>();
				Booted.ClipEnds(Find<Peltevex.Game.Upgrade.ItemView>());   // the level's entry clip ends
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));
				Engine.Run(30);
				game.Server.Reply("FacilityLevelUp", "{\"res_code\":0,\"usr\":{\"cp\":300,\"mc\":12000,\"mg\":3000},\"fac\":{\"id\":3,\"name\":\"Fusion Lab\",\"type\":3,\"is_open\":true,\"level\":2,\"lv_max\":5,\"upgrade\":[{\"level\":3,\"require_type\":3,\"require_num\":4000,\"require_text\":\"4000 Magnetite\",\"can_upgrade\":true}]}}");
				Press(Find<Peltevex.Common.UI.Dialog.View>(), "btn_res_s/btn");
				Assert.Equal("3", game.Server.Last("FacilityLevelUp").Get("id"));
				Assert.True(Host.BootScene.Press("upgrade_ui/btnTouchWall"));
				Back(up);
				Booted.ClipEnds(up);   // the closing clip ends
				Assert.True(game.RunTo("Fusion", 300));
				Engine.Run(30);
				Assert.Equal(2, game.Server.Requests.Count(r => r.Name == "Fusion"));
				Assert.Contains("3000", Booted.Texts());
			}
		}

		// A devil's how-to that says "fuse two" opens the menu on its two-devil choices; back goes to the top, then back to the devil.
		[Fact]
		public void HowToOpensTheMenuOnTheTwoDevilChoices()
		{
			if (Booted.Fresh(this)) return;
			using (var game = DevilTests.ToDevil("30"))   // Cerberus
			{
				Stage();
				Assert.True(Host.BootScene.Press("devil_ui/btnHowTo"));
				Engine.Run(60);
				var tabs = (Peltevex.Common.UI.Tab.Data[])Art.Field(UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.Tab>().Last(t => t.gameObject.activeInHierarchy), "tabs");
				tabs[0].tgl.isOn = false;
				tabs[2].tgl.isOn = true;   // the fusion tab
				Engine.Run(30);
				Click(Find<Peltevex.Game.DevilHowTo.Fusion.GetItemView>(), "btn_go");
				Assert.True(game.RunTo("Fusion", 900));
				Engine.Run(30);
				var menu = Find<Peltevex.Scenes.Fusion.View>();
				Assert.False(((Component)Art.Field(menu, "btnMulti")).gameObject.activeSelf);
				Back(menu);
				Assert.True(((Component)Art.Field(menu, "btnMulti")).gameObject.activeSelf);
				Back(menu);
				Assert.True(game.RunTo("Devil", 900));   // the detail the how-to was opened over
			}
		}

		// A refused menu (Fusion) returns to the title once its message is closed.
		[Fact]
		public void ARefusedMenuReturnsToTheTitle()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				game.Server.Reply("Fusion", "{\"res_code\":30001,\"msg\":\"The lab is closed.\"}");
				Assert.True(Host.BootScene.Press("main_menu/btnFusion"));
				Engine.Run(60);
				Assert.Contains("The lab is closed.", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("Title", 900));
			}
		}

		// What two picked devils make, as the chart and the grade give it, and the devils a pick refuses.
		[Fact]
		public void PicksFollowTheChartAndTheGradeAndRefuseBusyDevils()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFusion())
			{
				var list = ToIngredients(game);
				Assert.Equal(new[] { "fusion_because_lock" }, Refused(503));
				Assert.Equal(new[] { "fusion_because_helper" }, Refused(506));
				Tap(501);
				Assert.Equal(new[] { "fusion_because_notfound" }, Refused(505));   // Fairy and Beast make a Spirit of grade (2 + 30) / 2 + 1 = 17 or more: none
				Tap(504);
				Assert.Contains("Angel", Booted.Texts(list));   // Fairy and Night make a Divine of grade (2 + 12) / 2 + 1 = 8 or more: the lowest, Angel (10), not Valkyrie (45)
				Assert.Equal(new[] { "fusion_because_select_done" }, Refused(502));
			}
		}

		// The confirm sends nothing when its warning is turned down, and refuses an ingredient locked since it was picked.
		[Fact]
		public void ConfirmRefusesALockedIngredientAndSendsNothingOnCancel()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFusion())
			{
				var list = ToIngredients(game);
				Tap(501);
				Tap(502);
				Click(list, "fusionBtn");
				Assert.True(game.RunTo("Fusion.Double.Confirm", 300));
				Engine.Run(30);
				var confirm = Find<Peltevex.Scenes.Fusion.Double.Confirm.View>();
				Click(confirm, "btnYes");
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));   // the warning's Cancel
				Engine.Run(30);
				Assert.Equal("Fusion.Double.Confirm", Booted.Current);
				Back(confirm);
				Assert.True(game.RunTo("Fusion.Double.FromIngredient", 300));
				Engine.Run(30);

				Art.Tap(Icon(501), true);
				Assert.True(game.RunTo("DevilSimple", 300));
				Engine.Run(30);
				var simple = Find<Peltevex.Scenes.DevilSimple.View>();
				simple.GetComponentsInChildren<UnityEngine.UI.Toggle>().Single(t => t.name == "tglLock").isOn = true;
				Engine.Run(10);
				Assert.Equal(new[] { "501", "1" }, new[] { "uniq", "is_lock" }.Select(game.Server.Last("DevilLock").Get));
				Art.Press(simple.GetComponentInChildren<Peltevex.Common.UI.Wall>(true), "wall");
				Engine.Run(5);
				Booted.ClipEnds(simple);   // the pop-up's closing clip ends
				Assert.True(game.RunTo("Fusion.Double.FromIngredient", 300));
				Engine.Run(30);
				Click(list, "fusionBtn");
				Assert.True(game.RunTo("Fusion.Double.Confirm", 300));
				Engine.Run(30);
				Click(Find<Peltevex.Scenes.Fusion.Double.Confirm.View>(), "btnYes", 0);
				Assert.Equal(new[] { "fusion_because_lock" }, Said());
				Assert.Null(game.Server.Last("FusionExec"));
			}
		}
	}
}
