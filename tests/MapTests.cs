/*
 * Drives the map scenes end to end on a booted client with a scripted server. Each test logs in to
 * Home, installs place objects into the map prefab, presses buttons by name and runs the engine
 * until the expected scene is current. ToMap does the login, art and footer press; ToQuestList
 * builds on it by opening area 1 and finishing the list's entry clip; Views and Row then find the
 * live rows. Assertions read both the on-screen texts and the requests the server recorded.
 * Booted.Replies, and Json text edited with Replace, change canned replies and must be set before
 * the game boots.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The story map, its mode panel and the quest lists, from Home's footer (Map.json: three areas, the first current).
	public class MapTests
	{
		/// <summary>
		/// Instance members of any visibility, so reflection reaches private fields such as
		/// dungeonArray, goClear, goLock and model_; static fields are not matched.
		/// </summary>
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// The missing art is supplied here: the map prefab's places of the areas 1-3.
		public static void MapArt()
		{
			// The change is made to the loaded prefab asset, not to a scene instance, so it has to
			// happen before the Map scene is built from it; ToMap and the tests call this before
			// opening the map.
			var prefab = (GameObject)Resources.Load("Prefabs/Map/map_bg");
			var field = typeof(Peltevex.Scenes.Map.View).GetField("dungeonArray", Any);
			// The element type is read from the field itself so the array's runtime type matches
			// the field and the SetValue below accepts it; three entries, one for each area.
			var places = Array.CreateInstance(field.FieldType.GetElementType(), 3);
			for (int i = 0; i < places.Length; i++)
			{
				// Ids are one-based: index 0 becomes area 1 with a transform named "area1",
				// parented under the prefab.
				var place = new Peltevex.Scenes.Map.View.Dungeon { id = i + 1, trs = new GameObject("area" + (i + 1)).transform };
				place.trs.SetParent(prefab.transform);
				places.SetValue(place, i);
			}
			// Replaces the whole array on the prefab's Map.View.
			field.SetValue(prefab.GetComponent<Peltevex.Scenes.Map.View>(), places);
		}

		// Home's footer: "ev_story" opens the story map, "ev_map" the map with its mode panel.
		public static Booted ToMap(string footer = "ev_story", string scene = "Map")
		{
			// The footer and scene defaults pair up: "ev_story" lands on "Map", while callers
			// passing "ev_map" wait for "Map.Panel".
			var game = LoginTests.ToHome();
			game.CloseNotice();
			MapArt();
			Assert.True(Host.BootScene.Press("main_menu/" + footer));
			Assert.True(game.RunTo(scene, 900));
			// Extra engine steps let the scene build its views before callers look them up.
			Engine.Run(30);
			return game;
		}

		// Presses the button of that name inside a view.
		public static void Press(Component view, string button)
		{
			// Only buttons under this view are searched, inactive ones included and then filtered
			// to those active in the hierarchy, so a hidden copy of the same name is skipped;
			// First throws when none matches. No engine steps follow, so callers run the engine
			// themselves.
			var b = view.GetComponentsInChildren<UnityEngine.UI.Button>(true).First(x => x.name == button && x.gameObject.activeInHierarchy);
			UnityEngine.EventSystems.ExecuteEvents.Execute(b.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
		}

		public static T[] Views<T>() where T : Component
		{
			// FindObjectsOfType returns active objects in no set order, which is why tests sort
			// the results or use Single.
			return UnityEngine.Object.FindObjectsOfType<T>();
		}

		// The quest list of the current area, its rows built as its entry clip's event would build them.
		public static Booted ToQuestList()
		{
			var game = ToMap();
			// Area 1 is Map.json's current area; Single throws if the map shows that area twice or
			// not at all.
			Press(Views<Peltevex.Scenes.Map.ItemView>().Single(v => v.Dungeon.id == 1), "btn");
			Assert.True(game.RunTo("Map.QuestList", 300));
			Booted.ClipEnds(Views<Peltevex.Scenes.Map.QuestList.View>().Single());
			Engine.Run(10);
			return game;
		}

		public static Peltevex.Game.QuestList.Normal.ItemView Row(int quest)
		{
			// Single throws when no row, or more than one row, carries the quest id.
			return Views<Peltevex.Game.QuestList.Normal.ItemView>().Single(v => v.Quest.id == quest);
		}

		[Fact]
		public void StoryListsTheAreasAndTheCurrentAreasQuestsMarkedClearedOrLocked()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMap())
			{
				Assert.NotNull(game.Server.Last("Map"));
				var areas = Views<Peltevex.Scenes.Map.ItemView>();
				// Ordered by area id because the view search gives no order; area 2 shows the
				// unknown-area text instead of a name.
				Assert.Equal(new[] { "Old Town", "map_area_unknown", "Bonds" }, areas.OrderBy(a => a.Dungeon.id).Select(a => Booted.Texts(a)[0]));
				Assert.False(areas.Single(a => a.Dungeon.id == 2).GetComponentInChildren<UnityEngine.UI.Button>(true).interactable);   // Riverside is not open yet

				Press(areas.Single(a => a.Dungeon.id == 1), "btn");
				Assert.True(game.RunTo("Map.QuestList", 300));
				Booted.ClipEnds(Views<Peltevex.Scenes.Map.QuestList.View>().Single());
				Engine.Run(10);
				Assert.Equal(new[] { 101, 102, 103 }, Views<Peltevex.Game.QuestList.Normal.ItemView>().Select(v => v.Quest.id).OrderBy(i => i));
				Assert.Contains("Into the alleys", Booted.Texts());

				// the rows mark the cleared and the locked quests, and a locked one does not start
				Func<int, string, bool> shown = (quest, mark) => ((GameObject)typeof(Peltevex.Game.QuestList.Normal.ItemView).GetField(mark, Any).GetValue(Row(quest))).activeSelf;
				Assert.True(shown(101, "goClear"));
				Assert.False(shown(102, "goClear"));
				Assert.True(shown(103, "goLock"));
				Assert.False(shown(102, "goLock"));
				Assert.False(shown(101, "goLock"));

				// Quest 103 is the locked row: the check is that the scene stays on the list and
				// no Helper request reaches the server.
				Press(Row(103), "btnQuest");
				Engine.Run(30);
				Assert.Equal("Map.QuestList", Booted.Current);
				Assert.Null(game.Server.Last("Helper"));
			}
		}

		[Fact]
		public void AStoryLinkToAQuestNoAreaListsOpensTheLastAreaWithQuests()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				MapArt();
				// The param names a quest id that no area lists.
				Peltevex.Game.Transition.Change(new Peltevex.Http.Game.SCTransition { id = 21, param = new[] { "999" } });
				Assert.True(game.RunTo("Map.QuestList", 900));   // Old Town: the closed area's list is empty
			}
		}

		[Fact]
		public void TheTutorialMapListsItsAreasButLeavesThemClosedToTaps()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				MapArt();
				// where the tutorial battle's result leads (Result.Control → Opening → Map)
				var attr = Peltevex.Sys.Scene.Attribute.NoReturnFade;
				// With this argument the scene requests TutorialMap instead of Map, as the
				// assertions below check.
				attr.arg = new Peltevex.Scenes.Map.Argument(null, null, 0, 0, false, null, null, true);
				Peltevex.Sys.Scene.Manager.Change("Map", attr);
				Assert.True(game.RunTo("Map", 900));
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("TutorialMap"));
				Assert.Null(game.Server.Last("Map"));
				Assert.Equal("Old Town", Booted.Texts(Views<Peltevex.Scenes.Map.ItemView>().Single())[0]);

				Press(Views<Peltevex.Scenes.Map.ItemView>().Single(), "btn");
				Engine.Run(60);
				// A tap on the tutorial's area leaves the scene on Map.
				Assert.Equal("Map", Booted.Current);
				Assert.NotNull(UnityEngine.GameObject.Find("OnDrama"));   // the map's tutorial drama 011 once the story area is in focus
			}
		}

		[Fact]
		public void StoryOnThePanelGoesBackToTheStoryMapAndAPlayingGateMustBeQuitFirst()
		{
			if (Booted.Fresh(this)) return;
			// Set before ToMap so even the first Map reply reports a gate in play; if Map.json
			// lacked the exact substring, Replace would leave the reply unchanged and the dialog
			// check would fail.
			Booted.Replies = server => server.Reply("Map", Json("Map").Replace("\"is_ply\": false", "\"is_ply\": true"));
			using (var game = ToMap("ev_map", "Map.Panel"))
			{
				Assert.True(Host.BootScene.Press("map_btn/btnStory"));
				Engine.Run(30);
				Assert.Contains("map_gate_dungeon_playing", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));   // quit the gate
				Engine.Run(60);
				Assert.Equal("5", game.Server.Last("GateDungeonResult").Get("result_type"));
				Assert.Contains("38", Booted.Texts());   // the steps walked in the gate, in its result
				// Quitting the gate shows its result over the panel without changing scene.
				Assert.Equal("Map.Panel", Booted.Current);

				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));   // the result's OK
				Booted.ClipEnds(Views<Peltevex.Game.Dungeon.ResultView>().Single());
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("map_btn/btnStory"));
				Assert.True(game.RunTo("Map", 300));
			}
		}

		[Fact]
		public void TheQuickListTakesTheLatestStoryQuestBackToItsAreasQuestList()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMap())
			{
				Assert.True(Host.BootScene.Press("map_bg/btnQuickList"));
				Assert.True(game.RunTo("Map.QuickList", 300));
				Engine.Run(10);
				Press(Row(102), "btnQuest");   // Map.json's qck.story
				Assert.True(game.RunTo("Map.QuestList", 900));
				// Two Map requests: one when the map opened and one more on the way to the quest
				// list.
				Assert.Equal(2, game.Server.Requests.Count(r => r.Name == "Map"));
				// Reads the current scene's private model_; the cast and GetValue require the
				// current scene to be a QuestList.Scene, which RunTo has just ensured.
				var list = (Peltevex.Scenes.Map.QuestList.Model)typeof(Peltevex.Scenes.Map.QuestList.Scene).GetField("model_", Any).GetValue(TALVORA.Scene.Manager.CurrentScene);
				Assert.Equal(1, list.Dungeon.id);
				Assert.Equal(102, list.QuestID);
			}
		}

		[Fact]
		public void TheCharacterAreaListsTheSummonersQuestsAndOpensAnOpenOnesList()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMap())
			{
				// Area 3 opens CharaQuestList rather than a plain quest list.
				Press(Views<Peltevex.Scenes.Map.ItemView>().Single(v => v.Dungeon.id == 3), "btn");
				Assert.True(game.RunTo("Map.CharaQuestList", 300));
				Engine.Run(10);
				var summoners = Views<Peltevex.Game.CharaQuestList.ItemView>();
				Assert.Equal(2, summoners.Length);
				Assert.Contains("Mentor", Booted.Texts());

				Press(summoners.Single(v => Booted.Texts(v).Contains("Mentor")), "btnQuest");
				Assert.True(game.RunTo("Map.QuestList", 300));
				Booted.ClipEnds(Views<Peltevex.Scenes.Map.QuestList.View>().Single());
				Engine.Run(10);
				Assert.Equal(301, Views<Peltevex.Game.QuestList.Normal.ItemView>().Single().Quest.id);
			}
		}

		[Fact]
		public void TheQuestListsSettingSavesOnCloseAndStoresTheChoice()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToQuestList())
			{
				Assert.True(Host.BootScene.Press("quest_list_ui/btnSetting"));
				Assert.True(game.RunTo("Map.Setting", 300));
				Engine.Run(10);
				// The second argument is the default used when nothing is stored; it starts true
				// here.
				Assert.True(Peltevex.Common.Static.getPrefBool(Peltevex.Common.Static.PrefKey.DramaSkip, true));
				// Setting isOn by code turns the toggle off as a user tap would before the close
				// button saves.
				Views<Peltevex.Scenes.Map.Setting.View>().Single().GetComponentsInChildren<UnityEngine.UI.Toggle>(true).First(t => t.name == "tglDramaRead").isOn = false;
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("Map.QuestList", 300));
				// The switched-off choice is sent to the server as "0" and also written to the
				// local preference.
				Assert.Equal("0", game.Server.Last("SettingSave").Get("skip_readed"));
				Assert.False(Peltevex.Common.Static.getPrefBool(Peltevex.Common.Static.PrefKey.DramaSkip, true));
			}
		}

		[Fact]
		public void DropsShowTheAreasDevilsGearAndItems()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToQuestList())
			{
				Assert.True(Host.BootScene.Press("quest_list_ui/btnDrop"));
				Assert.True(game.RunTo("Drop", 300));
				Engine.Run(10);
				var texts = Booted.Texts();
				Assert.Contains("Fairies and spirits haunt the old town.", texts);
				Assert.Contains("Warrior", texts);   // the gear series that drops
				// Counts only drop views holding an active devil icon, so the two devils are told
				// apart from other drop rows.
				Assert.Equal(2, Views<Peltevex.Scenes.Drop.DevilView>().Count(v => v.GetComponentInChildren<Peltevex.Game.Devil.IconSView>() != null));
			}
		}

		[Fact]
		public void AGateTutorialTheMapBringsPlaysOnThePanel()
		{
			if (Booted.Fresh(this)) return;
			Booted.Replies = server =>
			{
				// Login and Map replies both carry gate id 1211, one in igt_list and one as
				// igt_dng.
				server.Reply("Login", Json("Login").Replace("\"tutorial_step\": 0,", "\"tutorial_step\": 0, \"igt_list\": [1211],"));
				server.Reply("Map", Json("Map").Replace("\"tips_lv\": 1,", "\"tips_lv\": 1, \"igt_dng\": { \"id\": 1211 },"));
			};
			using (var game = ToMap("ev_map", "Map.Panel"))
			{
				Assert.NotNull(UnityEngine.GameObject.Find("OnDrama"));
			}
		}

		public static string Json(string name)
		{
			// Reads replies/<name>.json next to the test binaries; File.ReadAllText throws when
			// the file is missing. Callers edit the returned text with Replace before placing it
			// as a reply.
			return System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", name + ".json"));
		}
	}
}
