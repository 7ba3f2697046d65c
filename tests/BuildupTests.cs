using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Dialog = Peltevex.Common.UI.Dialog;

namespace Tests
{
	// Build-up (devil growth) from Home's footer: the hub and each chain from its menu to the result.
	public class BuildupTests
	{
		// The missing art is supplied here: a prefab's array of n parts (blank objects, or for "-name" empty entries the code fills).
		public static void Slots<T>(string prefab, int n, params string[] fields) where T : Component
		{
			Slots<T>(Art.Prefab(prefab), n, fields);
		}

		public static void Slots<T>(GameObject prefab, int n, params string[] fields) where T : Component
		{
			var view = prefab.GetComponent<T>();
			foreach (var field in fields)
			{
				var f = typeof(T).GetField(field.TrimStart('-'), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
				var type = f.FieldType.GetElementType();
				var slots = Array.CreateInstance(type, n);
				for (int i = 0; i < n && !field.StartsWith("-"); i++)
				{
					var slot = view.transform.Find(field + i).gameObject;   // a blank part of the placeholder prefab
					slots.SetValue(type == typeof(GameObject) ? slot : type == typeof(Transform) ? slot.transform : (object)slot.GetComponent(type), i);
				}
				f.SetValue(view, slots);
			}
		}

		// The missing art is supplied here: a prefab's rows of icon slots, row i holding i + 1 slots.
		public static void Rows<T>(string prefab, string field) where T : Component
		{
			var rows = (Transform[])Art.Field(Art.Prefab(prefab).GetComponent<T>(), field);
			for (int i = 0; i < rows.Length; i++)
				for (int n = rows[i].childCount; n <= i; n++) new GameObject("slot" + n).transform.SetParent(rows[i]);
		}

		// The missing art is supplied here: a list view whose content field is its scroll's content.
		static void Content<T>(string prefab, string content, string scroll) where T : Component
		{
			var view = Art.Prefab(prefab).GetComponent<T>();
			var rect = ((Component)Art.Field(view, scroll)).GetComponent<UnityEngine.UI.ScrollRect>();
			typeof(T).GetField(content, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(view, rect.content);
		}

		// Taps a devil's icon (its pointer handler), the first one of that uniq (the list's before a slot's).
		public static void Tap(long uniq)
		{
			Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().First(v => v.Devil != null && v.Devil.uniq == uniq));
		}

		// Taps an icon or a skill (its pointer handler).
		public static void Tap(Component icon)
		{
			var evt = (Component)Art.Field(icon, "evt");
			UnityEngine.EventSystems.ExecuteEvents.Execute(evt.gameObject, new UnityEngine.EventSystems.PointerEventData(null), UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
			Engine.Run(5);
		}

		// Presses the button of that "parent/name" inside a view (where other screens under it have one of the same name).
		public static void Press(Component view, string name)
		{
			var button = view.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.transform.parent.name + "/" + b.name == name);
			UnityEngine.EventSystems.ExecuteEvents.Execute(button.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
		}

		// The art that the hub and its sub-screens lack.
		public static void BuildupArt()
		{
			// The 3-D stage: buildup.unity's root with its stage script, which the sub-screens find by tag and name.
			var stage = Art.Prefab("Stages/buildup");
			stage.GetComponent<Peltevex.Scenes.Buildup.View3D>();
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "buildup") { var g = UnityEngine.Object.Instantiate(stage); g.name = "buildup"; g.tag = "scene"; } };
			Slots<Peltevex.Scenes.Buildup.View>("Prefabs/Buildup/separate_buildup_ui", 6, "-btns", "-objLock", "-btnLock");
			Slots<Peltevex.Scenes.Buildup.View>("Prefabs/Buildup/separate_buildup_ui", 2, "-nextBtns");
			Content<Peltevex.Scenes.Enhance.View>("Prefabs/Enhance/enhance_ui", "content", "rscr");
			Content<Peltevex.Scenes.Evolve.View>("Prefabs/Evolve/evolve_ui", "content", "rscr");
			Content<Peltevex.Scenes.Awaken.View>("Prefabs/Awaken/awaken_ui", "content", "rscr");
			Content<Peltevex.Scenes.Learn.View>("Prefabs/Learn/learn_ui", "content_devil", "rscr");
			Content<Peltevex.Scenes.Learn.View>("Prefabs/Learn/learn_ui", "content_material", "rscr_mat");
			Content<Peltevex.Scenes.Learn.View>("Prefabs/Learn/learn_ui", "content_skill", "rscr_skill");
			Content<Peltevex.Scenes.SkillPoint.View>("Prefabs/SkillPoint/learn_point_ui", "devilListRoot", "rscr");
			Content<Peltevex.Scenes.DevilSale.View>("Prefabs/DevilSale/devil_sale_ui", "content", "rscr");
			Content<Peltevex.Scenes.Magatama.List.View>("Prefabs/Magatama/magatama_list_ui", "content_maga", "rscr");
			Content<Peltevex.Scenes.Magatama.Equip.View>("Prefabs/Magatama/magatama_equip_ui", "content_maga", "rscr");
		}

		// From Home's footer to the hub, with the art that the hub and its sub-screens lack.
		public static Booted ToBuildup()
		{
			var game = LoginTests.ToHome();
			game.CloseNotice();
			BuildupArt();
			Assert.True(Host.BootScene.Press("main_menu/btnBuildup"));
			Assert.True(game.RunTo("Buildup", 900));
			Engine.Run(30);
			return game;
		}

		// Presses the hub's menu button that sits under that root and waits for the scene it opens (or the two choices it shows).
		public static void Menu(Booted game, string root, string sceneId)
		{
			var button = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().First(b => b.name == "anim_root" && b.transform.parent.parent.name == root);
			UnityEngine.EventSystems.ExecuteEvents.Execute(button.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
			Assert.True(sceneId == null || game.RunTo(sceneId, 900));
			Engine.Run(30);
		}

		internal static string[] Texts(string name)
		{
			return UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.name == name).Select(t => t.text).ToArray();
		}

		// Whether that message flies by (its fade ends the frame after it shows here).
		public static bool Flies(string key)
		{
			return Booted.Texts().Contains(key) || Engine.RunUntil(() => Booted.Texts().Contains(key), 300);
		}

		public static string Json(string name)
		{
			return System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", name + ".json"));
		}

		[Fact]
		public void HubOpensFromTheFooterShowsItsHelpPageAndGoesBackHome()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				Assert.NotNull(game.Server.Last("Buildup"));
				Assert.Equal(new[] { "buildup_btn_1", "buildup_btn_2", "buildup_btn_3", "buildup_btn_4", "buildup_btn_6", "buildup_btn_7" }, Texts("txt_title").Where(t => t.StartsWith("buildup")).OrderBy(t => t));
				Assert.True(Host.BootScene.Press("buildup/helpBtn"));
				Assert.True(game.RunTo("BuildupHelp", 300));
				Engine.Run(30);
				var page = UnityEngine.Object.FindObjectOfType<Peltevex.Game.WebView.View>().GetComponent<UniWebView>();
				Assert.Equal(Peltevex.Common.Static.HelpURL + "info/index_company.html", page.url);
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("Buildup", 300));
				Engine.Run(30);
				Press(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Buildup.View>(), "button_back/btn");
				Assert.True(game.RunTo("Home", 600));   // back where the footer was pressed
			}
		}

		[Fact]
		public void HubsGuideSaysTheLearnTutorialsLineAfterHerGreeting()
		{
			if (Booted.Fresh(this)) return;
			Booted.Replies = s => s.Reply("Login", Json("Login").Replace("\"res_code\": 0,", "\"res_code\": 0, \"igt_list\": [305],"));
			using (var game = ToBuildup())
			{
				Assert.True(Engine.RunUntil(() => Booted.Texts().Any(t => t.Contains("buildup_entry_learn_001")), 600));   // her model never loads here (art)
			}
		}

		[Fact]
		public void HubGoesBackToTheTitleWhenTheServerRefusesIt()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				game.Server.Reply("Buildup", "{\"res_code\": 1201, \"msg\": \"server error\"}");
				Assert.True(Host.BootScene.Press("main_menu/btnBuildup"));
				Dialog.View dialog = null;
				Assert.True(Engine.RunUntil(() => (dialog = UnityEngine.Object.FindObjectOfType<Dialog.View>()) != null, 600));
				Assert.True(Host.BootScene.Press(dialog.Buttons[0].name + "/btn"));
				Assert.True(game.RunTo("Title", 900));
			}
		}

		[Fact]
		public void JumpIdsOpenTheSubScreensWithTheirDevilAndLockedOnesStayPut()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				BuildupArt();
				game.Server.Reply("Enhance", Json("Enhance").Replace("\"res_code\": 0,", "\"res_code\": 0, \"lock_flag\": " + (1L << 41) + ","));   // lock id 42, devil sale, comes locked
				Peltevex.Game.Transition.Change(new Peltevex.Http.Game.SCTransition { id = 61, param = new[] { "502" } });   // enhance, Kodama as the base
				Assert.True(game.RunTo("Enhance", 900));
				Engine.Run(30);
				Assert.Equal(new[] { "Kodama" }, Texts("txtName"));
				Assert.Equal(new[] { "8" }, Texts("nowLvNumTxt"));
				Peltevex.Game.Transition.Change(new Peltevex.Http.Game.SCTransition { id = 68 });
				Assert.True(Flies(TALVORA.Text.Manager.GetText("game_lock_msg")));
				Engine.Run(30);
				Assert.Equal("Enhance", Booted.Current);
				Slots<Peltevex.Scenes.Evolve.View>("Prefabs/Evolve/evolve_ui", 2, "rarityAnim", "evoRarityRoot");
				Slots<Peltevex.Scenes.Evolve.View>("Prefabs/Evolve/evolve_ui", 5, "ingredientIconButtonRoot", "trsEmptyIcons");
				Slots<Peltevex.Scenes.Awaken.View>("Prefabs/Awaken/awaken_ui", 5, "txtCharaStats", "txtCharaStatsInc", "imgCharaStatsGauge", "imgCharaStatsGaugeEx", "imgCharaStatsIncGauge", "imgCharaStatsIncGaugeEx");
				MagatamaTests.Slots();
				foreach (var (id, scene, uniq, field, name) in new[] { (62, "Evolve", "521", "TxtBaseDevilName", "Pixie"), (63, "Awaken", "501", "txtBaseDevilName", "Pixie"),
					(66, "Learn", "503", "txtName", "Angel"), (67, "SkillPoint", "503", "txtName", "Angel"), (160, "Magatama.Equip", "506", "dvlName", "Valkyrie") })
				{
					Peltevex.Game.Transition.Change(new Peltevex.Http.Game.SCTransition { id = id, param = new[] { uniq } });
					Assert.True(game.RunTo(scene, 900));
					Engine.Run(30);
					Assert.Contains(name, Texts(field));   // the base panel holds the devil the jump names
				}
				Art.Slots<Peltevex.Scenes.Magatama.List.View>("Prefabs/Magatama/magatama_list_ui", "parts", 6);   // the gear list's part tabs
				foreach (var (id, scene) in new[] { (64, "Magatama.SelectDevil"), (161, "Magatama.List") })
				{
					Peltevex.Game.Transition.Change(new Peltevex.Http.Game.SCTransition { id = id });
					Assert.True(game.RunTo(scene, 900));
				}
			}
		}

		// The enhance guide (in-game tutorial 302) takes the hub's back button while it plays and gives it back when it ends.
		[Fact]
		public void TheEnhanceGuideGivesTheBackButtonBackWhenItEnds()
		{
			if (Booted.Fresh(this)) return;
			Booted.Replies = s => s.Reply("Login", Json("Login").Replace("\"tutorial_step\": 0", "\"tutorial_step\": 0, \"igt_list\": [302]"));
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				BuildupArt();
				game.Server.Reply("Buildup", Json("Buildup").Replace("301, 302,", "301,").Replace("\"res_code\": 0,", "\"res_code\": 0, \"igt_enhance\": { \"id\": 302 },"));
				game.Server.Reply("Drama", "{\"res_code\":0,\"names\":[],\"charas\":[],\"texts\":[{\"id\":1,\"text\":\"Feed a devil to another.\"}],\"commands\":[{\"command\":4,\"param0\":\"1\"}]}");
				Assert.True(Host.BootScene.Press("main_menu/btnBuildup"));
				Assert.True(game.RunTo("Buildup", 900));
				Assert.True(Engine.RunUntil(() => Booted.Texts().Any(t => t.Contains("Feed a devil to another.")), 600));
				int frame = 0;
				Assert.True(Engine.RunUntil(() => { if (++frame % 20 == 0) LooseTests.Tap(); return UnityEngine.GameObject.Find("OnDrama") == null; }, 1200));
				Press(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Buildup.View>(), "button_back/btn");
				Assert.True(game.RunTo("Home", 600));
			}
		}

		[Fact]
		public void EnhanceFeedsADevilToTheBaseAndShowsTheResult()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				Art.Prefab("Prefabs/Enhance/enhance_ui").tag = "fusion_ui";   // the list's canvas, which the confirm screen finds by its tag
				Slots<Peltevex.Scenes.Enhance.View>("Prefabs/Enhance/enhance_ui", 5, "btn_root");
				Rows<Peltevex.Scenes.Enhance.Confirm.View>("Prefabs/Enhance/enhance_confirm_ui", "btnRoot");
				Slots<Peltevex.Scenes.Enhance.EnhanceResult.View>("Prefabs/Enhance/enhance_result_ui", 4, "txtBattleStats", "txtBattleStatsInc", "trnBattleStatsUp");
				Slots<Peltevex.Scenes.Enhance.EnhanceResult.View>("Prefabs/Enhance/enhance_result_ui", 5, "txtCharaStats", "txtCharaStatsInc", "imgCharaStatsGauge", "imgCharaStatsGaugeEx", "imgCharaStatsIncGauge", "imgCharaStatsIncGaugeEx");
				Menu(game, "enhance_root", "Enhance");
				Assert.NotNull(game.Server.Last("Enhance"));
				var view = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Enhance.View>();
				((Animator)Art.Field(view, "baseAnim")).Play("buildup_devil_root_wait");   // the base panel's idle state, its controller's default
				Tap(502);
				Tap(511);
				Assert.Equal(new[] { "[cus icon=item_ic_macca]72" }, Texts("costTxt"));   // cost table 10 x level 8 x one devil, less the 10% discount
				Assert.Equal(new[] { "8" }, Texts("nowLvNumTxt"));
				Assert.Equal(new[] { "9" }, Texts("nxtLvNumTxt"));   // 700 + Pixie's 100 x (1 + 4 x 0.1) = 840 EXP
				Assert.True(Host.BootScene.Press("enhance_ui/okBtn"));
				Engine.Run(30);
				Assert.Equal("Enhance.Confirm", Booted.Current);
				game.Server.Reply("EnhanceExec", Json("EnhanceExec").Replace("\"success\": false", "\"success\": true"));   // a great success
				Assert.True(Host.BootScene.Press("enhance_confirm_ui/btnYes"));
				Assert.True(game.RunTo("Enhance.EnhanceResult", 600));
				var exec = game.Server.Last("EnhanceExec");
				Assert.Equal("502", exec.Get("base_devil"));
				Assert.Equal(new[] { "511", "0", "0", "0", "0" }, exec.GetAll("ingredient_devils"));
				Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Enhance.EnhanceResult.View>());
				Engine.Run(300);
				Assert.Equal(new[] { "9" }, Texts("txtLvUpNum"));
				Assert.Contains("enhance_great_success", Booted.Texts());
				Assert.True(Host.BootScene.Press("button_next/btn"));
				Assert.True(game.RunTo("Enhance", 300));
				Engine.Run(30);
				Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>(), v => v.Devil != null && v.Devil.uniq == 511);   // the fodder is gone
				Assert.Equal(new[] { "9" }, Texts("nowLvNumTxt"));
			}
		}

		[Fact]
		public void EnhanceRefusesLockedFodderAnEmptyFeedAndShortMaccaAndCapsTheLevelPreview()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				game.Server.Reply("Enhance", Json("Enhance").Replace("\"rare_tbl\": [100,", "\"rare_tbl\": [100000,")   // a rarity-1 devil feeds far past the cap
					.Replace("\"num\": 12000", "\"num\": 50").Replace("\"uniq\": 504, \"rarity\": 2, \"lv\": 18", "\"uniq\": 504, \"rarity\": 2, \"lv\": 30"));
				Menu(game, "enhance_root", "Enhance");
				((Animator)Art.Field(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Enhance.View>(), "baseAnim")).Play("buildup_devil_root_wait");   // the base panel's idle state, its controller's default
				Assert.True(Host.BootScene.Press("enhance_ui/okBtn"));
				Assert.True(Flies("enhance_select_base"));
				Art.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().First(v => v.Devil != null && v.Devil.uniq == 504));
				Assert.True(Flies("enhance_because_level_max"));   // rarity 2's cap, 30: no base
				Tap(502);
				Art.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().First(v => v.Devil != null && v.Devil.uniq == 503));
				Assert.True(Flies("enhance_because_lock"));   // the locked Angel stays out of the slots
				Assert.True(Host.BootScene.Press("enhance_ui/okBtn"));
				Assert.True(Flies("enhance_select_ingredient"));
				Assert.Equal("Enhance", Booted.Current);
				Tap(511);
				Assert.Equal(new[] { "20" }, Texts("nxtLvNumTxt"));   // rarity 1's level cap
				Assert.True(Host.BootScene.Press("enhance_ui/okBtn"));
				Assert.True(Flies("enhance_money_not_enough"));   // 72 Macca of 50
				Assert.Null(game.Server.Last("EnhanceExec"));
			}
		}

		// Evolve from the hub: Pixie 521 at its level cap, Kodama 502 as fodder, through Confirm's warning to the result's stats.
		static void ToEvolveResult(Booted game)
		{
			Art.Prefab("Prefabs/Evolve/evolve_ui").tag = "fusion_ui";   // the list's canvas, which the confirm screen finds by its tag
			Slots<Peltevex.Scenes.Evolve.View>("Prefabs/Evolve/evolve_ui", 2, "rarityAnim", "evoRarityRoot");
			Slots<Peltevex.Scenes.Evolve.View>("Prefabs/Evolve/evolve_ui", 5, "ingredientIconButtonRoot", "trsEmptyIcons");
			Rows<Peltevex.Scenes.Evolve.Confirm.View>("Prefabs/Evolve/evolve_confirm_ui", "btnRoot");
			Slots<Peltevex.Scenes.Evolve.EvolveResult.View>("Prefabs/Evolve/evolve_result_ui", 4, "txtBattleStats", "txtBattleStatsInc", "trnBattleStatsUp");
			Slots<Peltevex.Scenes.Evolve.EvolveResult.View>("Prefabs/Evolve/evolve_result_ui", 5, "rarityAnim", "rarityAnimEventReceiver", "txtCharaStats", "txtCharaStatsInc", "imgCharaStatsGauge", "imgCharaStatsGaugeEx", "imgCharaStatsIncGauge", "imgCharaStatsIncGaugeEx");
			Menu(game, "evolve_root", "Evolve");
			var view = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Evolve.View>();
			((Animator)Art.Field(view, "devilAnim")).Play("buildup_devil_root_wait");   // the base panel's idle state, its controller's default
			Tap(521);
			Tap(502);
			Assert.Equal(new[] { "[cus icon=item_ic_macca]500" }, Texts("costTxt"));   // cost table 500 x rarity 1
			Assert.True(Host.BootScene.Press("evolve_ui/okBtn"));
			Engine.Run(30);
			Assert.True(Host.BootScene.Press("evolve_confirm_ui/btnYes"));
			Engine.Run(30);
			var warning = UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>();
			Assert.Contains("evolve_devil_warning_msgdevil_warning_party", Booted.Texts(warning));   // Kodama sits in a party
			Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));
			Assert.True(game.RunTo("Evolve.EvolveResult", 600));
			var events = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Evolve.EvolveResult.AnimEventReceiver>();   // the entry clip's events
			events.OnRarityAnimationStartEvent();
			events.OnGaugeAnimationStartEvent();
			events.OnEntryDoneEvent();
			Engine.Run(300);
			Assert.Contains("170", Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Evolve.EvolveResult.View>()));
		}

		[Fact]
		public void EvolveRefusesABaseBelowItsLevelCapTooFewFodderAndShortMacca()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				game.Server.Reply("Evolve", Json("Evolve").Replace("\"num\": 12000", "\"num\": 100"));
				Slots<Peltevex.Scenes.Evolve.View>("Prefabs/Evolve/evolve_ui", 2, "rarityAnim", "evoRarityRoot");
				Slots<Peltevex.Scenes.Evolve.View>("Prefabs/Evolve/evolve_ui", 5, "ingredientIconButtonRoot", "trsEmptyIcons");
				Menu(game, "evolve_root", "Evolve");
				((Animator)Art.Field(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Evolve.View>(), "devilAnim")).Play("buildup_devil_root_wait");   // the base panel's idle state, its controller's default
				Art.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().First(v => v.Devil != null && v.Devil.uniq == 502));
				Assert.True(Flies("evolve_because_level_not_enough"));   // Kodama is level 8 of 20
				Tap(521);
				Assert.True(Host.BootScene.Press("evolve_ui/okBtn"));
				Assert.True(Flies("evolve_select_ingr"));   // rarity 1 needs one fodder
				Tap(502);
				Assert.True(Host.BootScene.Press("evolve_ui/okBtn"));
				Assert.True(Flies("evolve_money_short"));   // 500 Macca of 100
				Engine.Run(30);
				Assert.Equal("Evolve", Booted.Current);
				Assert.Null(game.Server.Last("EvolveExec"));
			}
		}

		[Fact]
		public void DevilSaleRefusesLockedDevilsAndAnEmptySaleAndKeepsAWarnedOneOnCancel()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				game.Server.Reply("DevilSale", Json("DevilSale").Replace("\"parties\": [503]", "\"parties\": [503, 504]"));
				Menu(game, "dvl_sale_root", "DevilSale");
				Art.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().First(v => v.Devil != null && v.Devil.uniq == 503));
				Assert.True(Flies("devil_sale_ng_lock"));
				Assert.True(Host.BootScene.Press("devil_sale_ui/okBtn"));
				Engine.Run(30);
				Assert.Equal("DevilSale", Booted.Current);
				Tap(504);
				Assert.True(Host.BootScene.Press("devil_sale_ui/okBtn"));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("devil_sale_confirm_ui/btnYes"));
				Engine.Run(30);
				var warning = UnityEngine.Object.FindObjectOfType<Dialog.View>();
				Assert.Contains("devil_sale_devil_warning_msgdevil_warning_party", Booted.Texts(warning));   // Lilim sits in a party
				Assert.True(Host.BootScene.Press(warning.Buttons[0].name + "/btn"));   // cancel
				Engine.Run(30);
				Assert.Equal("DevilSale.Confirm", Booted.Current);
				Assert.Null(game.Server.Last("DevilSaleExec"));
			}
		}

		[Fact]
		public void EvolveRaisesAMaxLevelDevilsRarityAndShowsTheResult()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				ToEvolveResult(game);
				Assert.NotNull(game.Server.Last("Evolve"));
				var exec = game.Server.Last("EvolveExec");
				Assert.Equal("521", exec.Get("base_devil"));
				Assert.Equal(new[] { "502" }, exec.GetAll("ingredient_devils"));
				Assert.True(Host.BootScene.Press("button_next/btn"));
				Assert.True(game.RunTo("Evolve", 300));
				Engine.Run(30);
				var icons = UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>();
				Assert.DoesNotContain(icons, v => v.Devil != null && v.Devil.uniq == 502);   // the fodder is gone
				Assert.Equal(2, icons.First(v => v.Devil != null && v.Devil.uniq == 521).Devil.rarity);
			}
		}

		// The bonus page's clips end as the art's would.
		static void PlayBonus()
		{
			for (int i = 0; i < 120; i++)
			{
				foreach (var v in UnityEngine.Object.FindObjectsOfType<Peltevex.Game.LoginBonus.View>()) Booted.ClipEnds(v);
				Engine.Step();
			}
		}

		[Fact]
		public void EvolveWithALimitedBonusPlaysItsPageBeforeGoingBack()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				game.Server.Reply("EvolveExec", Json("EvolveExec").Replace("\"is_review\"",
					"\"limited_bonus\": {\"type\":1,\"day\":1,\"title\":\"Evolved\",\"items\":[{\"type\":2,\"id\":1000,\"num\":1},{\"type\":2,\"id\":1000,\"num\":2}],\"devil\":{\"id\":1}}, \"is_review\""));
				Art.Slots<Peltevex.Game.LoginBonus.PageLimitedView>("Prefabs/LoginBonus/login_bonus_limited", "trsItems", 2);
				ToEvolveResult(game);
				Assert.True(Host.BootScene.Press("button_next/btn"));
				Assert.True(game.RunTo("Evolve.EvolveLimitedBonus", 300));
				PlayBonus();
				Assert.Contains("Evolved", Booted.Texts());
				var area = UnityEngine.Object.FindObjectsOfType<Peltevex.Utility.EventTrigger>().First(t => t.name == "touchNextBackArea");
				UnityEngine.EventSystems.ExecuteEvents.Execute(area.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
				UnityEngine.EventSystems.ExecuteEvents.Execute(area.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);
				PlayBonus();
				Assert.True(game.RunTo("Evolve", 300));   // the bonus page goes back past the result
				Assert.Equal(2, Peltevex.Game.DevilList.Model.OrgDevils.Single(d => d.uniq == 521).rarity);
			}
		}

		// The device's back key on the result leaves as its close button does, through the limited bonus.
		[Fact]
		public void EvolveResultsBackKeyShowsTheLimitedBonusToo()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				game.Server.Reply("EvolveExec", Json("EvolveExec").Replace("\"is_review\"",
					"\"limited_bonus\": {\"type\":1,\"day\":1,\"title\":\"Evolved\",\"items\":[{\"type\":2,\"id\":1000,\"num\":1},{\"type\":2,\"id\":1000,\"num\":2}],\"devil\":{\"id\":1}}, \"is_review\""));
				Art.Slots<Peltevex.Game.LoginBonus.PageLimitedView>("Prefabs/LoginBonus/login_bonus_limited", "trsItems", 2);
				ToEvolveResult(game);
				Input.PressKey(KeyCode.Escape);
				Assert.True(game.RunTo("Evolve.EvolveLimitedBonus", 300));
			}
		}

		// Awaken from the hub: Pixie 501 through that button and the Confirm's yes to the result, and back to the list.
		static void Awaken(Booted game, string button, string yes)
		{
			Art.Prefab("Prefabs/Awaken/awaken_ui").tag = "fusion_ui";   // the list's canvas, which the next screens find by its tag
			Slots<Peltevex.Scenes.Awaken.View>("Prefabs/Awaken/awaken_ui", 5, "txtCharaStats", "txtCharaStatsInc", "imgCharaStatsGauge", "imgCharaStatsGaugeEx", "imgCharaStatsIncGauge", "imgCharaStatsIncGaugeEx");
			Slots<Peltevex.Scenes.Awaken.AwakenResult.View>("Prefabs/Awaken/awaken_result_ui", 4, "txtBattleStats", "txtBattleStatsInc", "trnBattleStatsUp");
			Slots<Peltevex.Scenes.Awaken.AwakenResult.View>("Prefabs/Awaken/awaken_result_ui", 5, "txtCharaStats", "txtCharaStatsInc", "imgCharaStatsGauge", "imgCharaStatsGaugeEx", "imgCharaStatsIncGauge", "imgCharaStatsIncGaugeEx");
			Menu(game, "awaken_root", "Awaken");
			Assert.NotNull(game.Server.Last("Awaken"));
			var view = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Awaken.View>();
			((Animator)Art.Field(view, "devilAnim")).Play("buildup_devil_root_wait");   // the base panel's idle state, its controller's default
			Tap(501);
			Assert.Contains("Flame", Booted.Texts());   // the skill its awakening releases
			Assert.True(Host.BootScene.Press(button));
			Engine.Run(30);
			Assert.Equal("Awaken.Confirm", Booted.Current);
			Assert.True(Host.BootScene.Press(yes));
			Assert.True(game.RunTo("Awaken.AwakenResult", 600));
			Assert.Equal("501", game.Server.Last("AwakenExec").Get("devil"));
			var events = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Awaken.AwakenResult.AnimEventReceiver>();   // the entry clip's events
			events.OnGaugeAnimationStartEvent();
			events.OnEntryDoneEvent();
			Engine.Run(300);
			Assert.Contains("132", Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Awaken.AwakenResult.View>()));
			Assert.True(Host.BootScene.Press("button_next/btn"));
			Assert.True(game.RunTo("Awaken", 300));
			Engine.Run(30);
			Assert.True(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().First(v => v.Devil != null && v.Devil.uniq == 501).Devil.is_awk);
		}

		[Fact]
		public void AwakenSpendsTheRelicsAndShowsTheResult()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				Awaken(game, "awaken_ui/btnAwaken", "btnYes/btn");
				Assert.Equal("0", game.Server.Last("AwakenExec").Get("use_scroll"));
				Assert.Equal(3, Peltevex.Game.PlayerInfo.Model.GetAwakeItem(28010));   // two of the five neutral relics spent
			}
		}

		[Fact]
		public void AwakenWithTheScrollSpendsItInsteadOfTheRelics()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				game.Server.Reply("Awaken", Json("Awaken").Replace("{ \"id\": 28040, \"num\": 1 }", "{ \"id\": 28040, \"num\": 1 }, { \"id\": 4200, \"num\": 1 }"));
				Awaken(game, "awaken_ui/btnAwakenItem", "btn_res_s/btn");   // the scroll's cost button in place of yes
				Assert.Equal("1", game.Server.Last("AwakenExec").Get("use_scroll"));
				Assert.Equal(0, Peltevex.Game.PlayerInfo.Model.GetAwakeItem(4200));
				Assert.Equal(5, Peltevex.Game.PlayerInfo.Model.GetAwakeItem(28010));
			}
		}

		[Fact]
		public void AwakenRefusesWithoutABaseOrItsRelics()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				Slots<Peltevex.Scenes.Awaken.View>("Prefabs/Awaken/awaken_ui", 5, "txtCharaStats", "txtCharaStatsInc", "imgCharaStatsGauge", "imgCharaStatsGaugeEx", "imgCharaStatsIncGauge", "imgCharaStatsIncGaugeEx");
				Menu(game, "awaken_root", "Awaken");
				((Animator)Art.Field(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Awaken.View>(), "devilAnim")).Play("buildup_devil_root_wait");   // the base panel's idle state, its controller's default
				Assert.True(Host.BootScene.Press("awaken_ui/btnAwaken"));
				Assert.True(Flies("awaken_select_base"));
				Assert.True(Host.BootScene.Press("awaken_ui/btnAwakenItem"));
				Assert.True(Flies("awaken_select_base"));
				Tap(503);
				Assert.True(Host.BootScene.Press("awaken_ui/btnAwaken"));
				Assert.True(Flies("awaken_ng"));   // one of the three dark relics
				Assert.True(Host.BootScene.Press("awaken_ui/btnAwakenItem"));
				Assert.True(Flies("awaken_no_secret_item"));
				Engine.Run(30);
				Assert.Equal("Awaken", Booted.Current);
				Assert.Null(game.Server.Last("AwakenExec"));
			}
		}

		[Fact]
		public void LearnTeachesADonorsSkillToTheBaseAndShowsTheResult()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				Art.Prefab("Prefabs/Learn/learn_ui").tag = "fusion_ui";   // the list's canvas, which the next screens find by its tag
				Slots<Peltevex.Scenes.Learn.LearnResult.View>("Prefabs/Learn/learn_result_ui", 3, "goSkills", "goLearnSkills", "iconEffectAnims");
				Menu(game, "learn_root", null);
				Menu(game, "choose_00_root", "Learn");
				Assert.NotNull(game.Server.Last("Learn"));
				var view = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Learn.View>();
				((Animator)Art.Field(view, "devil_anim")).Play("buildup_devil_root_wait");   // the base panel's idle state, its controller's default
				Tap(503);
				Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.SkillItemView>().Single(v => v.Skill.id == 0));   // its empty learning slot
				Assert.True(Host.BootScene.Press("learn_choose_menu_item/btnInherit"));
				Engine.Run(10);
				Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.SkillItemView>().Single(v => v.Skill.id == 107));   // Hex, which the other Angel holds
				Assert.Equal(new[] { "10" }, Texts("aft_pt"));   // 30 points less Hex's 20
				Tap(533);
				var same = UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>();
				Assert.Contains("learn_same_devil_warn", Booted.Texts(same));   // the donor is an Angel too
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));
				Engine.Run(30);
				Assert.Equal("Learn.Confirm", Booted.Current);
				Assert.True(Host.BootScene.Press("learn_confirm_ui/btnYes"));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));   // the donor's own learnt skill is warned of
				Assert.True(game.RunTo("Learn.LearnResult", 600));
				var exec = game.Server.Last("LearnExec");
				Assert.Equal(new[] { "503", "533", "0", "3", "107" }, new[] { "base_devil", "ingredient_devil", "skill_card", "skl_idx", "skl_id" }.Select(exec.Get));
				Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Learn.LearnResult.View>());
				Engine.Run(100);
				Assert.Contains("learn_skill_get", Booted.Texts());
				Assert.True(Host.BootScene.Press("button_next/btn"));
				Assert.True(game.RunTo("Learn", 300));
				Assert.DoesNotContain(Peltevex.Game.DevilList.Model.OrgDevils, d => d.uniq == 533);   // the donor is spent
				Assert.Equal(107, Peltevex.Game.DevilList.Model.OrgDevils.Single(d => d.uniq == 503).skl[2].id);
			}
		}

		[Fact]
		public void LearnRefusesASkillTheBasesPointsDoNotCover()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				game.Server.Reply("Learn", Json("Learn").Replace("\"spt\": 30", "\"spt\": 10"));
				Menu(game, "learn_root", null);
				Menu(game, "choose_00_root", "Learn");
				((Animator)Art.Field(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Learn.View>(), "devil_anim")).Play("buildup_devil_root_wait");   // the base panel's idle state, its controller's default
				Tap(503);
				Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.SkillItemView>().Single(v => v.Skill.id == 0));
				Assert.True(Host.BootScene.Press("learn_choose_menu_item/btnInherit"));
				Engine.Run(10);
				var hex = (Component)Art.Field(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.SkillItemView>().Single(v => v.Skill.id == 107), "evt");
				UnityEngine.EventSystems.ExecuteEvents.Execute(hex.gameObject, new UnityEngine.EventSystems.PointerEventData(null), UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
				Assert.True(Flies("learn_pnt_not_enough"));   // Hex needs 20
			}
		}

		[Fact]
		public void SkillPointTurnsFodderIntoTheBasesSkillPoints()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				Art.Prefab("Prefabs/SkillPoint/learn_point_ui").tag = "fusion_ui";   // the list's canvas, which the next screens find by its tag
				Rows<Peltevex.Scenes.SkillPoint.Confirm.View>("Prefabs/SkillPoint/learn_point_confirm_ui", "btnRoot");
				Menu(game, "learn_root", null);
				Menu(game, "choose_01_root", "SkillPoint");
				Assert.NotNull(game.Server.Last("LearnPointGet"));
				var view = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.SkillPoint.View>();
				((Animator)Art.Field(view, "baseDevilAnim")).Play("buildup_devil_root_wait");   // the base panel's idle state, its controller's default
				Tap(503);
				Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>(), v => v.Devil != null && v.Devil.uniq == 511);   // a Pixie gives an Angel no points: not offered
				Tap(533);
				Tap(504);
				Assert.Equal(new[] { "29" }, Texts("afterSkillPointText"));   // 20, + 5 + grade 10 / 5 for the same devil, + 2 for the same rarity
				Assert.True(Host.BootScene.Press("learn_point_ui/okButton"));
				Engine.Run(30);
				Assert.Equal("SkillPoint.Confirm", Booted.Current);
				Assert.True(Host.BootScene.Press("learn_point_confirm_ui/btnYes"));
				Engine.Run(30);
				Assert.True(game.RunTo("SkillPoint.SkillPointResult", 600));
				Engine.Run(60);
				Assert.Contains("learn_point_get", Booted.Texts());
				var exec = game.Server.Last("LearnPointGetExec");
				Assert.Equal("503", exec.Get("base_devil"));
				Assert.Equal(new[] { "533", "504" }, exec.GetAll("ingredient_devils"));
				Assert.True(Host.BootScene.Press("button_next/btn"));
				Assert.True(game.RunTo("SkillPoint", 300));
				Assert.Equal(new long[] { 503, 511 }, Peltevex.Game.DevilList.Model.OrgDevils.Select(d => d.uniq).OrderBy(u => u));   // the fodder is spent
				Assert.Equal(29, Peltevex.Game.DevilList.Model.OrgDevils.Single(d => d.uniq == 503).spt);
			}
		}

		[Fact]
		public void SkillPointWorksWithoutAMonsterItemList()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				game.Server.Reply("LearnPointGet", Json("LearnPointGet").Replace("\"devil_item\": [],", ""));   // the server sends no monster item list
				Art.Prefab("Prefabs/SkillPoint/learn_point_ui").tag = "fusion_ui";   // the list's canvas, which the next screens find by its tag
				Rows<Peltevex.Scenes.SkillPoint.Confirm.View>("Prefabs/SkillPoint/learn_point_confirm_ui", "btnRoot");
				Menu(game, "learn_root", null);
				Menu(game, "choose_01_root", "SkillPoint");
				var view = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.SkillPoint.View>();
				((Animator)Art.Field(view, "baseDevilAnim")).Play("buildup_devil_root_wait");   // the base panel's idle state, its controller's default
				Tap(503);
				Tap(533);
				Assert.Equal(new[] { "27" }, Texts("afterSkillPointText"));   // 20, + 5 + grade 10 / 5 for the same devil
				Assert.True(Host.BootScene.Press("learn_point_ui/okButton"));
				Engine.Run(30);
				Assert.Equal("SkillPoint.Confirm", Booted.Current);
				Assert.True(Host.BootScene.Press("learn_point_confirm_ui/btnYes"));
				Engine.Run(30);
				Assert.Equal(new[] { "533" }, game.Server.Last("LearnPointGetExec").GetAll("ingredient_devils"));
			}
		}

		[Fact]
		public void DevilSaleSellsTheChosenDevilsForMaccaAndTickets()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				Menu(game, "dvl_sale_root", "DevilSale");
				Assert.NotNull(game.Server.Last("DevilSale"));
				Tap(511);
				Tap(505);
				Assert.Equal(new[] { "+600", "+1" }, Booted.Texts().Where(t => t.StartsWith("+")));   // grade 2: 100; grade 30: 500 and a ticket
				Assert.True(Host.BootScene.Press("devil_sale_ui/okBtn"));
				Engine.Run(30);
				Assert.Equal("DevilSale.Confirm", Booted.Current);
				Assert.True(Host.BootScene.Press("devil_sale_confirm_ui/btnYes"));
				Engine.Run(60);
				Assert.Equal(new[] { "511", "505" }, game.Server.Last("DevilSaleExec").GetAll("devils"));
				Assert.Equal(new[] { "600 Macca", "1 ticket" }, Booted.Texts().Where(t => t.Contains(" ") && !t.StartsWith("[")));   // the prizes dialog
				Assert.Equal(12600, Peltevex.Game.PlayerInfo.Model.User.mc);
				Assert.Equal(1, Peltevex.Game.PlayerInfo.Model.Ticket);
				Assert.Equal(new long[] { 503, 504 }, Peltevex.Game.DevilList.Model.OrgDevils.Select(d => d.uniq).OrderBy(u => u));
			}
		}

		[Fact]
		public void LearnRanksUpASkillFromADonorWithItAndShowsTheLevelResult()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBuildup())
			{
				Art.Prefab("Prefabs/Learn/learn_ui").tag = "fusion_ui";   // the list's canvas, which the next screens find by its tag
				Menu(game, "learn_root", null);
				Menu(game, "choose_00_root", "Learn");
				((Animator)Art.Field(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Learn.View>(), "devil_anim")).Play("buildup_devil_root_wait");   // the base panel's idle state, its controller's default
				Tap(503);
				Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.SkillItemView>().Single(v => v.Skill.id == 110));   // Mend at level 2
				Assert.True(Host.BootScene.Press("learn_choose_menu_item/btnLvUp"));
				Engine.Run(10);
				Assert.Equal(new[] { "20" }, Texts("aft_pt"));   // 30 points less the 10 that level 2 needs
				Tap(534);
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));   // the donor is an Angel too
				Engine.Run(30);
				Assert.Equal("Learn.Confirm", Booted.Current);
				Assert.Contains("MP cost -1", Booted.Texts());   // what level 3 adds
				game.Server.Reply("LearnExec", Json("LearnExec")
					.Replace("{ \"id\": 110, \"lv\": 2 }, { \"id\": 107, \"lv\": 1 }", "{ \"id\": 110, \"lv\": 3 }, { \"id\": 0, \"lv\": 0 }"));
				Assert.True(Host.BootScene.Press("learn_confirm_ui/btnYes"));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));   // the donor's own learnt skill is warned of
				Assert.True(game.RunTo("Learn.LearnLvResult", 600));
				Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Learn.LearnLvResult.View>());
				Engine.Run(100);
				Assert.Contains("learn_skill_lvup", Booted.Texts());
				Assert.Equal(new[] { "503", "534", "2", "110" }, new[] { "base_devil", "ingredient_devil", "skl_idx", "skl_id" }.Select(game.Server.Last("LearnExec").Get));
				Assert.True(Host.BootScene.Press("button_next/btn"));
				Assert.True(game.RunTo("Learn", 300));
				Assert.Equal(3, Peltevex.Game.DevilList.Model.OrgDevils.Single(d => d.uniq == 503).skl[1].lv);
			}
		}
	}
}
