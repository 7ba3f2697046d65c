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
		static void Click(Component view, string field)
		{
			UnityEngine.EventSystems.ExecuteEvents.Execute(((UnityEngine.UI.Button)Art.Field(view, field)).gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
			Engine.Run(30);
		}

		// Presses the back button of that view.
		static void Back(Component view)
		{
			Art.Press(view.GetComponentInChildren<Peltevex.Common.UI.ButtonBack>(), "btn");
			Engine.Run(30);
		}

		static T Find<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }

		// Taps the first shown icon of that devil.
		static void Tap(long uniq)
		{
			Art.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().First(v => v.gameObject.activeInHierarchy && v.Devil != null && v.Devil.uniq == uniq));
			Engine.Run(10);
		}

		// A tap on the screen (the touch manager's).
		static void TapScreen()
		{
			Input.SetMouseButton(0, true);
			Engine.Run(1);
			Input.SetMouseButton(0, false);
			Engine.Run(1);
		}

		static void Dump(string what)
		{
			Console.WriteLine(what + " CURRENT " + Booted.Current);
			Console.WriteLine("BUTTONS " + string.Join(",", Host.BootScene.Buttons()));
			Console.WriteLine("TEXTS " + string.Join("|", Booted.Texts().Where(t => t != "")));
		}

		// The icons shown in the lists, by uniq.
		static long[] Shown()
		{
			return UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().Where(v => v.gameObject.activeInHierarchy && v.Devil != null).Select(v => v.Devil.uniq).Distinct().OrderBy(u => u).ToArray();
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

		[Fact]
		public void TwoPickedDevilsFuseIntoWhatTheChartGives()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFusion())
			{
				var menu = Find<Peltevex.Scenes.Fusion.View>();
				Click(menu, "btnTwo");
				Click(menu, "btnIngredient");
				Assert.True(game.RunTo("Fusion.Double.FromIngredient", 300));
				Engine.Run(30);
				var list = Find<Peltevex.Scenes.Fusion.Double.FromIngredient.View>();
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
				Assert.Equal(new long[] { 503, 504, 505, 506, 507 }, Shown());
			}
		}
	}
}
