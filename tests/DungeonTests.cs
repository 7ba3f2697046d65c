using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
	// What the dungeon, special dungeon, park and PvP tests share: the art a prefab would hold, and taps on parts that are not buttons.
	static class DungeonArt
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static T Prefab<T>(string path) where T : Component
		{
			return ((GameObject)Resources.Load(path)).GetComponent<T>();
		}

		static FieldInfo Info(object o, string field)
		{
			for (var t = o.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, Any);
				if (f != null) return f;
			}
			throw new ArgumentException(field);
		}

		public static T Field<T>(object o, string field)
		{
			return (T)Info(o, field).GetValue(o);
		}

		public static void Set(object o, string field, object value)
		{
			Info(o, field).SetValue(o, value);
		}

		// n blank parts for an array a prefab holds (slots, models, entries of parts).
		public static void Slots(Component c, string field, int n)
		{
			var f = Info(c, field);
			var type = f.FieldType.GetElementType();
			var slots = Array.CreateInstance(type, n);
			for (int i = 0; i < n; i++) slots.SetValue(Part(type, field + i, c.transform), i);
			f.SetValue(c, slots);
		}

		static object Part(Type type, string name, Transform parent)
		{
			if (typeof(UnityEngine.Object).IsAssignableFrom(type))
			{
				var g = new GameObject(name);
				g.transform.SetParent(parent);
				return type == typeof(GameObject) ? g : type == typeof(Transform) ? g.transform : (object)g.AddComponent(type);
			}
			var entry = Activator.CreateInstance(type, true);
			foreach (var f in type.GetFields(Any))
				if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) f.SetValue(entry, Part(f.FieldType, f.Name, parent));
			return entry;
		}

		// A tap on the first press area (a devil or summoner slot, an item) of a view.
		public static void Tap(Component view)
		{
			Click(view.GetComponentInChildren<Peltevex.Common.UI.LongPressEvent>(true).gameObject);
		}

		public static void Click(GameObject target)
		{
			ExecuteEvents.Execute(target, null, ExecuteEvents.pointerClickHandler);
		}

		// Presses the last active button of the view of that type that shows the text (any, when null).
		public static void Press<T>(string text) where T : Component
		{
			var view = UnityEngine.Object.FindObjectsOfType<T>().First(v => text == null || Booted.Texts(v).Contains(text));
			Click(view.GetComponentsInChildren<UnityEngine.UI.Button>().Last().gameObject);
		}

		// Presses the active button whose label (a text beside it) reads so.
		public static void PressLabelled(string label)
		{
			var button = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().First(b => b.gameObject.activeInHierarchy && Booted.Texts(b.transform.parent).Contains(label));
			Click(button.gameObject);
		}

		// Selects tab i of the tab bar of that name.
		public static void Toggle(string tabs, int i)
		{
			var bar = UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.Tab>().First(t => t.name == tabs);
			Click(bar.GetComponentsInChildren<UnityEngine.UI.Toggle>(true)[i].gameObject);
		}

		// Runs to that scene and on until it has control.
		public static void To(Booted game, string sceneId)
		{
			Assert.True(game.RunTo(sceneId, 900));
			Engine.Run(30);
		}

		// The scene the Load scene is asked to go on to, once a change to Load is requested.
		public static Func<string> LoadRequested()
		{
			string next = null;
			Peltevex.Sys.Scene.Manager.onChange += (id, attr) =>
			{
				if (id == "Load" && next == null) next = ((Peltevex.Scenes.Load.Argument)attr.arg).sceneId;
			};
			return () => next;
		}
	}

	// The aura gate, from Map.Panel's gate button (Home's footer map opens the panel).
	public class DungeonTests
	{
		internal static Booted ToPanel(bool playing = false)
		{
			if (playing) Booted.Replies = server => server.Reply("Map", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "Map.json")).Replace("\"is_ply\": false", "\"is_ply\": true"));
			var game = MapTests.ToMap("ev_map", "Map.Panel");
			Stage();
			return game;
		}

		// The missing art: the party screen's two party slots, the floor UI's move-mode pair and four party slots, and the floor's
		// 3-D stage scene (its object tagged "scene" holding the dungeon, whose stage holds one model of each kind).
		static void Stage()
		{
			DungeonArt.Slots(DungeonArt.Prefab<Peltevex.Scenes.BattleDungeonParty.View>("Prefabs/BattleDungeonParty/battle_dungeon_party_ui"), "trsRootArray", 2);
			var ui = DungeonArt.Prefab<Peltevex.Scenes.Dungeon.View>("Prefabs/Dungeon/dungeon_ui");
			DungeonArt.Slots(ui, "objMoveMode", 2);
			DungeonArt.Slots(ui, "partyAnim", 4);
			DungeonArt.Slots(ui, "partyLongPress", 4);
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (scene.name != "gd_stage_01") return;
				var asset = (GameObject)Resources.Load("Stages/gd_stage_01");
				var stage = DungeonArt.Field<Peltevex.Scenes.Dungeon.Stage>(asset.GetComponent<Peltevex.Scenes.Dungeon.Dungeon>(), "stage");
				foreach (var models in new[] { "wallMdl", "roomWallDoubleMdl", "roomWallSingleMdl", "doorMdl", "floorMdl", "pathMdl", "cornerMdl", "pillarMdl", "lightMdl" })
					DungeonArt.Slots(stage, models, 1);
				UnityEngine.Object.Instantiate(asset).tag = "scene";
			};
		}

		internal static Booted ToFloor(Action<System.Text.Json.Nodes.JsonNode> floor = null)
		{
			var game = ToPanel();
			if (floor != null) Entry(game, floor);
			Assert.True(Host.BootScene.Press("map_btn/btnGD"));
			DungeonArt.To(game, "DungeonSelect");
			Assert.True(Host.BootScene.Press("dungeon_select_item/btnBattle"));
			DungeonArt.To(game, "BattleDungeonParty");
			Assert.True(Host.BootScene.Press("battle_dungeon_party_ui/btnBattle"));
			DungeonArt.To(game, "Dungeon");
			Engine.Run(60);
			return game;
		}

		static Peltevex.Scenes.Dungeon.Dungeon Floor()
		{
			return UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Dungeon.Dungeon>();
		}

		static int[] At(Peltevex.Scenes.Dungeon.Dungeon floor)
		{
			return new[] { DungeonArt.Field<int>(floor, "pos_x"), DungeonArt.Field<int>(floor, "pos_y") };
		}

		[Fact]
		public void GateFromThePanelShowsItsStageInfoAndEntersAFloorWithTheTwoParties()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToPanel())
			{
				Assert.True(Host.BootScene.Press("map_btn/btnGD"));
				DungeonArt.To(game, "DungeonSelect");
				Assert.Equal("1", game.Server.Last("GateDungeon").Get("id"));
				Assert.True(Host.BootScene.Press("itemPrefab(Clone)/btnInfo"));
				DungeonArt.To(game, "DungeonSelect.Info");
				Assert.Contains("The outer halls of the gate.", Booted.Texts());
				DungeonArt.Press<Peltevex.Scenes.DungeonSelect.Info.View>(null);
				Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.DungeonSelect.Info.View>());   // the closing clip's event
				DungeonArt.To(game, "DungeonSelect");

				Assert.True(Host.BootScene.Press("dungeon_select_item/btnBattle"));
				DungeonArt.To(game, "BattleDungeonParty");
				Assert.Contains("Mentor", Booted.Texts());   // the sub party beside the leader's
				Assert.True(Host.BootScene.Press("battle_dungeon_party_ui/btnBattle"));
				DungeonArt.To(game, "Dungeon");
				var entry = game.Server.Last("GateDungeonFloorEntry");
				Assert.Equal(new[] { "1", "1", "1", "3" }, new[] { entry.Get("id"), entry.Get("floor"), entry.Get("main_smn"), entry.Get("sub_smn") });
				Assert.Equal(new[] { 1, 1 }, At(Floor()));   // map_pos 4 of the 3x3 floor
				Assert.Contains("dungeon_ui/btnUp", Host.BootScene.Buttons());
			}
		}

		// The example floor with one tile's flags changed (walls, doors) or a devil's hp, for a rule's case.
		static void Entry(Booted game, Action<System.Text.Json.Nodes.JsonNode> change)
		{
			var reply = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "GateDungeonFloorEntry.json")));
			change(reply["ctx"]);
			game.Server.Reply("GateDungeonFloorEntry", reply.ToJsonString());
		}

		static Peltevex.Http.Devil.SCDevil Devil(long uniq)
		{
			return DungeonArt.Field<Peltevex.Scenes.Dungeon.Model>(Floor(), "model").floorCtx.devils.First(d => d.uniq == uniq);
		}

		[Fact]
		public void BattleTileSendsTheEncounterAndEntersTheGateBattle()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFloor())
			{
				var load = DungeonArt.LoadRequested();
				Assert.True(Host.BootScene.Press("dungeon_ui/btnLeft"));   // the tile west of the start holds a battle
				Engine.RunUntil(() => load() != null, 600);
				var update = game.Server.Last("GateDungeonFloorUpdate");
				Assert.Equal(new[] { "3", "2" }, new[] { update.Get("map_pos"), update.Get("event_type") });
				var entry = game.Server.Last("GateDungeonBattleEntry");
				Assert.Equal(new[] { "3", "1", "3" }, new[] { entry.Get("pos"), entry.Get("main_smn"), entry.Get("sub_smn") });
				Assert.Equal("Battle", load());
			}
		}

		[Fact]
		public void PartyHealIsOfferedAtItsCostAndHealsTheMainParty()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFloor(ctx => { ctx["devils"][0]["hp"] = 20; ctx["devils"][1]["hp"] = 30; }))   // 501 (main party) and 502 (sub party)
			{
				Assert.True(Host.BootScene.Press("dungeon_ui/btnPartyHeal"));
				DungeonArt.To(game, "Dungeon.UI.HealDialog");
				Assert.Contains("5", Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>()));   // heal_party: 5 soul points
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));   // cancel
				DungeonArt.To(game, "Dungeon");
				Assert.Null(game.Server.Last("GateDungeonHeal"));

				Assert.True(Host.BootScene.Press("dungeon_ui/btnPartyHeal"));
				DungeonArt.To(game, "Dungeon.UI.HealDialog");
				Assert.True(Host.BootScene.Press("btn_m_red/btn"));
				DungeonArt.To(game, "Dungeon");
				var heal = game.Server.Last("GateDungeonHeal");
				Assert.Equal(new[] { "1", "1" }, new[] { heal.Get("front_smn"), heal.Get("heal_type") });
				Assert.Contains("dungeon_all_revive", Booted.Texts());
				Assert.Equal(Devil(501).hptotal, Devil(501).hp);
				Assert.Equal(30, Devil(502).hp);
				Assert.Equal(95, Peltevex.Game.PlayerInfo.Model.User.cp);

				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(30);
				var timer = DungeonArt.Field<Peltevex.Game.RestTimeView>(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Dungeon.View>(), "restTimeView");
				DungeonArt.Set(timer, "time", 1L);   // the closing time arrives
				Assert.True(Engine.RunUntil(() => Booted.Texts().Contains("dungeon_closed"), 300));
			}
		}

		[Fact]
		public void DamageFloorTakesItsRatioOfEachMainDevilsMaxHpButLeavesOne()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFloor(ctx => ctx["devils"][2]["hp"] = 10))   // 503, in the main party
			{
				game.Server.Reply("GateDungeonFloorUpdate", "{\"res_code\":0,\"update\":[],\"damage_ratio\":25,\"dp\":4,\"dpmx\":5,\"hlnews\":[{\"priority\":1,\"floor\":2,\"news\":\"A gatekeeper stirs.\"}]}");
				Assert.True(Host.BootScene.Press("dungeon_ui/btnRight"));   // the tile east of the start is a damage floor
				Engine.RunUntil(() => game.Server.Last("GateDungeonFloorUpdate") != null, 300);
				Engine.Run(60);
				Assert.Equal(new[] { 2, 1 }, At(Floor()));
				var update = game.Server.Last("GateDungeonFloorUpdate");
				Assert.Equal(new[] { "5", "9" }, new[] { update.Get("map_pos"), update.Get("event_type") });
				Assert.Equal(120 - 30, Devil(501).hp);   // 25% of 120
				Assert.Equal(1, Devil(503).hp);
				Assert.Equal(110, Devil(502).hp);   // the sub party is not hit
				Assert.Contains("A gatekeeper stirs.", Booted.Texts());   // the news the update brought, on the ticker
			}
		}

		[Fact]
		public void WallsStopAStepWithoutCostAndDoorsLetItThrough()
		{
			if (Booted.Fresh(this)) return;
			// The start tile walled to the east and with a door to the south; the tile south of it a plain floor.
			using (var game = ToFloor(ctx => { ctx["floor"]["unit"][4] = (1L << 19) | (1L << 5) | (1L << 2); ctx["floor"]["unit"][7] = 1L << 19; }))
			{
				var floor = Floor();
				Assert.True(Host.BootScene.Press("dungeon_ui/btnRight"));
				Engine.Run(120);
				Assert.Equal(new[] { 1, 1 }, At(floor));
				Assert.Equal(5, Peltevex.Game.PlayerInfo.Model.Dp);

				Assert.True(Host.BootScene.Press("dungeon_ui/btnRight"));   // facing east now, the right turn faces the door
				Engine.Run(120);
				Assert.Equal(new[] { 1, 2 }, At(floor));
				Assert.Equal(4, Peltevex.Game.PlayerInfo.Model.Dp);
			}
		}

		[Fact]
		public void FloorScreenSuspendsTheRunForTheMap()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFloor())
			{
				string next = null;
				Peltevex.Sys.Scene.Manager.onChange += (id, attr) => next = id;
				Assert.True(Host.BootScene.Press("dungeon_ui/btnFloor"));
				DungeonArt.To(game, "Dungeon.Floor");
				Assert.True(Host.BootScene.Press("dungeon_floor_select_ui/exitBtn"));
				DungeonArt.To(game, "Dialog");
				DungeonArt.PressLabelled("dungeon_leave_dlg_suspend");
				Engine.RunUntil(() => next == "Map", 300);
				var suspend = game.Server.Last("GateDungeonSuspend");
				Assert.Equal(new[] { "4", "0", "5", "1" }, new[] { suspend.Get("map_pos"), suspend.Get("map_dir"), suspend.Get("dp"), suspend.Get("front_smn") });
				Assert.Null(game.Server.Last("GateDungeonResult"));
			}
		}

		[Fact]
		public void FloorScreenQuitShowsTheRunsResultBeforeTheMap()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFloor())
			{
				string next = null;
				Peltevex.Sys.Scene.Manager.onChange += (id, attr) => next = id;
				Assert.True(Host.BootScene.Press("dungeon_ui/btnFloor"));
				DungeonArt.To(game, "Dungeon.Floor");
				Assert.True(Host.BootScene.Press("dungeon_floor_select_ui/exitBtn"));
				DungeonArt.To(game, "Dialog");
				DungeonArt.PressLabelled("dungeon_leave_dlg_quit");
				Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Peltevex.Game.Dungeon.ResultView>() != null, 300);
				Assert.Equal("1", game.Server.Last("GateDungeonResult").Get("result_type"));   // abandoned
				Assert.Contains("38", Booted.Texts());   // the run's total steps
				Assert.Null(next);
				DungeonArt.PressLabelled("OK");
				Engine.Run(2);
				Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Game.Dungeon.ResultView>());   // the closing clip's event
				Engine.RunUntil(() => next != null, 300);
				Assert.Equal("Map", next);
			}
		}

		// The floor list's scroll refills a row as it scrolls: the next stage's three floors, then the first stage's two again.
		[Fact]
		public void FloorListRowRefilledForAnotherStageShowsThatStagesFloors()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFloor(ctx =>
			{
				var next = ctx["dungeon"]["stages"][0].DeepClone();
				next["floors"].AsArray().Add(next["floors"][1].DeepClone());
				for (int i = 0; i < 3; i++) next["floors"][i]["num"] = i + 3;
				ctx["dungeon"]["stages"].AsArray().Add(next);
			}))
			{
				var art = DungeonArt.Field<TALVORA.uGUI.ReuseScroll>(DungeonArt.Prefab<Peltevex.Scenes.Dungeon.Floor.View>("Prefabs/Dungeon/Floor/dungeon_floor_select_ui"), "reuseScroll");
				art.GetComponent<UnityEngine.UI.ScrollRect>().viewport.sizeDelta = new Vector2(0, 100);   // the art's viewport, one row of 100 high, and no spare row
				DungeonArt.Set(art, "extraNum", 0);
				Assert.True(Host.BootScene.Press("dungeon_ui/btnFloor"));
				DungeonArt.To(game, "Dungeon.Floor");
				var scroll = DungeonArt.Field<TALVORA.uGUI.ReuseScroll>(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Dungeon.Floor.View>(), "reuseScroll");
				var row = scroll.ItemList.Single();
				Assert.Equal(2, row.GetComponentsInChildren<Peltevex.Scenes.Dungeon.Floor.FloorItemView>().Length);
				scroll.ContentRoot.anchoredPosition = new Vector2(0, 100);
				Engine.Run(2);
				Assert.Equal(3, row.GetComponentsInChildren<Peltevex.Scenes.Dungeon.Floor.FloorItemView>().Length);
				scroll.ContentRoot.anchoredPosition = Vector2.zero;
				Engine.Run(2);
				Assert.Equal(2, row.GetComponentsInChildren<Peltevex.Scenes.Dungeon.Floor.FloorItemView>().Length);
			}
		}

		[Fact]
		public void SuspendedRunResumesFromThePanel()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToPanel(true))
			{
				Assert.True(Host.BootScene.Press("map_btn/btnGD"));
				DungeonArt.To(game, "Dungeon");
				Engine.Run(60);
				Assert.NotNull(game.Server.Last("GateDungeonFloorResume"));
				Assert.Null(game.Server.Last("GateDungeonFloorEntry"));
				Assert.Equal(new[] { 1, 1 }, At(Floor()));
			}
		}

		[Fact]
		public void RankingShowsTheStagesTopAndThePlayersRank()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFloor())
			{
				Assert.True(Host.BootScene.Press("dungeon_ui/btnRanking"));
				Engine.Run(60);
				Assert.NotNull(game.Server.Last("GateDungeonRanking"));
				Assert.Contains("Warden", Booted.Texts());   // the stage's top and the damage dealt
				Assert.Contains("5200", Booted.Texts());
				Assert.Contains("800", Booted.Texts());   // the player's own damage
				Assert.Contains("Defeat the gatekeeper", Booted.Texts());
			}
		}

		[Fact]
		public void TrapFloorStartsAKeyTimerThatReportsThePositionWhenItRunsOut()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFloor(ctx => ctx["floor"]["unit"][5] = (1L << 19) | (1L << 46)))   // a trap floor east of the start
			{
				long end = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 1500;
				game.Server.Reply("GateDungeonFloorUpdate", "{\"res_code\":0,\"update\":[],\"dp\":4,\"dpmx\":5,\"new_trap_info\":{\"desc\":\"\",\"end_time\":" + end + ",\"key_now\":1,\"key_max\":3}}");
				Assert.True(Host.BootScene.Press("dungeon_ui/btnRight"));
				Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Dungeon.TrapTimerView>() != null, 300));
				var timer = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Dungeon.TrapTimerView>();
				Assert.Equal("19", game.Server.Last("GateDungeonFloorUpdate").Get("event_type"));   // the new trap event
				Assert.Contains("1", Booted.Texts(timer));
				Assert.Contains("/3", Booted.Texts(timer));

				game.Server.ClearRequests();
				System.Threading.Thread.Sleep(1600);
				var anim = DungeonArt.Field<Animator>(timer, "anim");
				Assert.True(Engine.RunUntil(() => anim.played.LastOrDefault() == "out", 60));
				anim.Play("dungeon_trap_timer_ui_out");   // the state the out trigger leads to in the timer's controller
				Assert.True(Engine.RunUntil(() => game.Server.Last("GateDungeonFloorUpdate") != null, 300));
				Assert.Equal(new[] { "5", "1" }, new[] { game.Server.Last("GateDungeonFloorUpdate").Get("map_pos"), game.Server.Last("GateDungeonFloorUpdate").Get("event_type") });
				Assert.True(timer == null);
			}
		}

		[Fact]
		public void DarkZoneCostsNoExtraPointsWhenAPartyDevilsSkillAvoidsIt()
		{
			if (Booted.Fresh(this)) return;
			// A dark zone east of the start; Cerberus (505, in the party) holds skill 120, the floor's dark-avoiding skill.
			using (var game = ToFloor(ctx => { ctx["floor"]["unit"][5] = (1L << 19) | (1L << 15); ctx["darkzone_dmg"] = 2; ctx["skill_avoid_dark"] = new System.Text.Json.Nodes.JsonArray(120); }))
			{
				var icon = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Dungeon.PassiveSkillView>();   // the skill's icon on the floor UI
				Assert.NotNull(icon);
				Assert.True(Host.BootScene.Press("dungeon_ui/btnRight"));
				Engine.Run(120);
				Assert.Equal(new[] { 2, 1 }, At(Floor()));
				Assert.Equal(4, Peltevex.Game.PlayerInfo.Model.Dp);   // the step's point only
				Assert.Contains("skill", DungeonArt.Field<Animator>(icon, "anim").played);
				Assert.Null(game.Server.Last("GateDungeonFloorUpdate"));
			}
		}
	}
}
