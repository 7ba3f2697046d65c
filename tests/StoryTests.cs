using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Peltevex.Game.Drama;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Story: the tutorial's dramas and naming from a new account, a quest's story drama, re-reading and the drama viewer tool.
	public class StoryTests
	{
		// The example world's script (Host/replies/Drama.json) with the commands a case adds or changes.
		static string Script(Action<JsonObject> change)
		{
			var script = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "Drama.json"))).AsObject();
			change(script);
			return script.ToJsonString();
		}

		static JsonNode Command(int command, string param0)
		{
			return JsonNode.Parse("{\"command\":" + command + ",\"param0\":\"" + param0 + "\"}");
		}

		// The missing art is supplied here: the drama prefab's three portrait slots (right, left, centre) and tutorial
		// message roots, the choice panel's rows of slots, the tutorial pointers' texts, the text log's row, the tutorial's
		// tagged target (the drama menu button) and the naming screen's name label, which the prefab makes the field's text.
		internal static void Art()
		{
			var player = Prefab<DramaPlayer>("Drama/drama_ui");
			Set(player, "actor_", Parts(player, "actor_", 3).Select(t => t.GetComponent<DramaActor>()).ToArray());
			Set(player, "TutorialSYSMSGRoot_", Parts(player, "sysmsg", 2));
			var question = Prefab<DramaSelect>("Drama/drama_question");
			var rows = new[] { "trs_one", "trs_two", "trs_three", "trs_four" };
			for (int r = 0; r < rows.Length; r++) Set(question, rows[r], Parts(question, rows[r], r + 1));
			Set(Prefab<PointView>("Drama/point"), "txts", Parts(Prefab<PointView>("Drama/point"), "txt", 2).Select(t => t.gameObject).ToArray());
			Set(Prefab<TouchView>("Drama/touch"), "txts", Parts(Prefab<TouchView>("Drama/touch"), "txt", 4).Select(t => t.gameObject).ToArray());
			Get<UnityEngine.UI.Button>(Prefab<DramaMenu>("Drama/drama_menu_btn"), "buttonMenu_").tag = "tutorial_menu";
			Get<GameObject>(Get<DramaTextLogTable>(Prefab<DramaTextLog>("Drama/drama_text_log"), "tableView"), "cellBase").AddComponent<DramaTextLogRoot>();
			var naming = Prefab<Peltevex.Scenes.Naming.View>("Naming/naming_ui");
			Get<UnityEngine.UI.InputField>(naming, "defName").textComponent = Get<UnityEngine.UI.Text>(naming, "nameTxt");
		}

		static T Prefab<T>(string path) where T : Component
		{
			return ((GameObject)Resources.Load("Prefabs/" + path)).GetComponent<T>();
		}

		static Transform[] Parts(Component prefab, string name, int n)
		{
			return Enumerable.Range(0, n).Select(i => prefab.transform.Find(name + i)).ToArray();
		}

		static System.Reflection.FieldInfo Field(object o, string name)
		{
			for (var t = o.GetType(); ; t = t.BaseType)
			{
				var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
		}

		static T Get<T>(object o, string field)
		{
			return (T)Field(o, field).GetValue(o);
		}

		static void Set(object o, string field, object value)
		{
			Field(o, field).SetValue(o, value);
		}

		static DramaPlayer Player()
		{
			return UnityEngine.Object.FindObjectOfType<DramaPlayer>();
		}

		// A tap on the drama's screen.
		static void Tap()
		{
			var area = Player().TouchArea.gameObject;
			UnityEngine.EventSystems.ExecuteEvents.Execute(area, null, UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
			UnityEngine.EventSystems.ExecuteEvents.Execute(area, null, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);
		}

		// Taps the drama on every few frames until the condition holds.
		static bool ReadUntil(Func<bool> done, int maxFrames = 1200)
		{
			int frame = 0;
			return Engine.RunUntil(() => { if (++frame % 20 == 0 && Player() != null) Tap(); return done(); }, maxFrames);
		}

		static bool Shows(string text)
		{
			return Booted.Texts().Any(t => t.Contains(text));
		}

		// Picks choice n (1-based). The missing art is supplied here: the panel's controller is in its stay state and the
		// picked button's controller reaches its out state, as their clips would.
		static void Choose(int n)
		{
			var panel = UnityEngine.Object.FindObjectOfType<DramaSelect>();
			Get<Animator>(panel, "anim").Play("drama_choices_stay");
			var item = panel.GetComponentsInChildren<DramaSelectItem>()[n - 1];
			UnityEngine.EventSystems.ExecuteEvents.Execute(Get<UnityEngine.UI.Button>(item, "btn").gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
			Engine.Run(2);
			Get<Animator>(item, "anim").Play("drama_choice_button_out");
			Engine.Run(2);
		}

		// A new account: Login's tutorial step 1 with the server's tutorial prefix and random names.
		static Booted NewAccount()
		{
			Booted.Replies = s => s.Reply("Login", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "Login.json"))
				.Replace("\"tutorial_step\": 0", "\"tutorial_step\": 1, \"tutorial_prefix\": \"tutorial/\", \"rand_names\": [\"Aki\"]"));
			return LoginTests.ToTitle();
		}

		[Fact]
		public void TutorialPlaysDrama001NamesThePlayerAndSkipsDrama002ToTheBattle()
		{
			if (Booted.Fresh(this)) return;
			using (var game = NewAccount())
			{
				Art();
				// the tutorial's script: a system message and a tap on the menu button before the story; its choice is one a skip may pass
				game.Server.Reply("Drama", Script(s =>
				{
					s["texts"].AsArray().Add(JsonNode.Parse("{\"id\":8,\"text\":\"Tap the menu.\"}"));
					var commands = s["commands"].AsArray();
					commands.Insert(0, Command(20, "8"));
					commands.Insert(1, Command(17, "menu"));
					commands.Insert(2, Command(18, ""));
					commands.Insert(3, Command(19, "menu"));
					commands.First(c => (int)c["command"] == 7)["param0"] = "";
				}));
				Assert.True(Host.BootScene.Press("title_ui/btnStart"));
				Assert.True(game.RunTo("Drama", 3000));
				Assert.Equal("tutorial/001", game.Server.Last("Drama").Get("path"));

				DramaTutorialSYSMSG message = null;
				Assert.True(Engine.RunUntil(() => (message = UnityEngine.Object.FindObjectOfType<DramaTutorialSYSMSG>()) != null, 300));
				Assert.Contains("Tap the menu.", Booted.Texts(message));
				Get<Animator>(message, "anim").Play("drama_sysmsg_stay");   // the message's clip reaches its stay state
				Peltevex.Game.Tutorial.Wipe wipe = null;
				Assert.True(ReadUntil(() => (wipe = UnityEngine.Object.FindObjectOfType<Peltevex.Game.Tutorial.Wipe>()) != null, 300));
				Assert.Null(UnityEngine.Object.FindObjectOfType<DramaTutorialSYSMSG>());
				Assert.NotNull(UnityEngine.Object.FindObjectOfType<PointView>());   // the focus points at the menu button
				Get<Animator>(wipe, "anim").Play("tuto_wipe_stay");   // the wipe's clip reaches its stay state: the focus ends
				Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<TouchView>() != null, 60));   // then the tap on it
				wipe = UnityEngine.Object.FindObjectOfType<Peltevex.Game.Tutorial.Wipe>();
				Engine.Run(20);
				Assert.False(Shows("The city was quiet"));   // waits for the tap on the target
				Get<Animator>(wipe, "anim").Play("tuto_wipe_stay");   // the wipe's clip reaches its stay state
				UnityEngine.EventSystems.ExecuteEvents.Execute(Get<UnityEngine.UI.Button>(wipe, "btn").gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);

				Assert.True(ReadUntil(() => Shows("The city was quiet that night."), 300));
				Assert.NotNull(Get<UnityEngine.UI.RawImage>(Player(), "background_").texture);   // the script's background and music
				Assert.True(TALVORA.CRI.Sound.BGM.Player.Playing);
				Assert.True(ReadUntil(() => Shows("Wake up.\nThe gate is open."), 300));   // <BR> is a line break
				Assert.Contains("Nemu", Booted.Texts());
				Assert.True(ReadUntil(() => Shows("Who are you?"), 300));
				Assert.Contains("Kaito", Booted.Texts());

				Assert.True(Host.BootScene.Press("drama_menu_btn/buttonLog_"));   // the text log lists what was read
				Engine.Run(5);
				var log = Booted.Texts(UnityEngine.Object.FindObjectOfType<DramaTextLog>());
				Assert.Contains("The city was quiet that night.", log);
				Assert.Contains("Nemu", log);
				Assert.True(Host.BootScene.Press("button_back/btn"));
				Engine.Run(5);
				Assert.Null(UnityEngine.Object.FindObjectOfType<DramaTextLog>());

				Assert.True(ReadUntil(() => UnityEngine.Object.FindObjectOfType<DramaSelect>() != null, 300));
				Assert.Contains("Go through", Booted.Texts());
				Assert.Contains("Stay here", Booted.Texts());
				Choose(2);
				Assert.True(ReadUntil(() => Shows("Then wait for the dawn."), 300));
				Assert.False(Shows("Then follow me."));
				Assert.True(ReadUntil(() => Booted.Current == "Naming", 900));
				var end = game.Server.Last("DramaEnd");
				Assert.Equal("tutorial/001", end.Get("path"));
				Assert.Equal("101", end.Get("id"));
				Assert.Equal("2", end.Get("select"));

				Assert.True(game.RunTo("Naming"));
				Engine.Run(10);
				Assert.True(Host.BootScene.Press("naming_ui/btn_male"));
				Engine.Run(5);
				Assert.True(Host.BootScene.Press("naming_ui/btn_next"));   // no name yet: refused
				Engine.Run(5);
				Assert.Contains("naming_no_name", Booted.Texts());
				Assert.Null(game.Server.Last("TutorialUserCreate"));
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(5);
				var name = UnityEngine.Object.FindObjectOfType<UnityEngine.UI.InputField>();
				name.ActivateInputField();
				name.text = "Rin";
				name.DeactivateInputField();
				Assert.True(Host.BootScene.Press("naming_ui/btn_next"));
				Engine.Run(5);
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));   // the check dialog's OK
				Assert.True(game.RunTo("Drama", 900));
				var create = game.Server.Last("TutorialUserCreate");
				Assert.Equal("Rin", create.Get("name"));
				Assert.Equal("0", create.Get("gender"));
				Assert.NotNull(game.Server.Last("TutorialBattleEntry"));
				Assert.Equal("tutorial/002", game.Server.Last("Drama").Get("path"));

				Assert.True(Engine.RunUntil(() => Host.BootScene.Press("drama_menu_btn/buttonSkip_"), 300));
				Assert.True(Engine.RunUntil(() => Booted.Current == "Load", 900));
				Assert.Equal(1, game.Server.Requests.Count(r => r.Name == "DramaEnd"));   // nothing chosen in the skipped drama
				var load = Get<Peltevex.Scenes.Load.Model>(TALVORA.Scene.Manager.CurrentScene, "model_");   // loads for the battle it goes on to
				Assert.Equal("Battle", load.sceneId);
				var battle = (Peltevex.Scenes.Battle.Argument)load.attr.arg;
				Assert.Equal(1, battle.id);   // TutorialUserCreate's tutorial quest
				Assert.IsType<Peltevex.Http.Tutorial.TutorialBattleEntryResponse>(battle.response);
			}
		}

		// The missing art is supplied here: the read-back screen's category tiles (story, dungeon, character, tutorial,
		// event) and the slots of its rows, and the chapter list's row prefab with its two slots.
		static void ReadBackArt()
		{
			var top = Prefab<Peltevex.Scenes.ReadBack.View>("DramaReadBack/read_back_ui");
			Set(top, "categories", Enumerable.Range(1, 5).Select(i => new Peltevex.Scenes.ReadBack.Model.Category { id = i, ab_text = "readback_category" + i, ab_text_cap = "readback_category" + i }).ToArray());
			var line = Prefab<Peltevex.Scenes.ReadBack.LineView>("DramaReadBack/read_back_line");
			Set(line, "trsContentArray", Parts(line, "slot", 2));
			var chapters = Prefab<Peltevex.Scenes.ReadBack.Chapter.View>("DramaReadBack/read_back_chapter_ui");
			var row = Get<GameObject>(Get<Peltevex.Scenes.ReadBack.Chapter.ReuseScrollEx>(chapters, "rscr"), "itemPrefab").GetComponent<Peltevex.Scenes.ReadBack.Chapter.LineView>();
			Set(row, "trsContentArray", Parts(row, "slot", 2));
		}

		[Fact]
		public void ReadBackListsAChaptersDramasAndReplaysOneBackToTheList()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				Art();
				ReadBackArt();
				// the story map's mode panel, added over Home as the map adds it; its read-back button
				Peltevex.Sys.Scene.Manager.Add("Map.Panel", new Peltevex.Scenes.Map.Panel.Argument(new Peltevex.Http.Map.SCQuick(), new Peltevex.Http.Map.SCGateDungeon(), new Peltevex.Http.Map.SCDungeon[0], null));
				Assert.True(game.RunTo("Map.Panel"));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("map_btn/btnReadBack"));
				Assert.True(game.RunTo("ReadBack"));
				Engine.Run(10);
				Assert.True(Host.BootScene.Press("read_back_item/btn"));   // the first category: the story
				Engine.Run(10);
				Assert.Equal("1", game.Server.Last("ReadBack").Get("id"));
				Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.ReadBack.View>());   // the list's out clip ends
				Assert.True(game.RunTo("ReadBack.Chapter"));
				Engine.Run(10);
				Assert.Contains("Chapter 1", Booted.Texts());
				Assert.Contains("The gate", Booted.Texts());

				Assert.True(Host.BootScene.Press("read_back_chapter_item_m/btn"));
				Engine.Run(5);
				Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.ReadBack.Chapter.View>());   // the chapters' out clip ends
				Assert.True(game.RunTo("ReadBack.DramaList"));
				Engine.Run(10);
				var dramas = UnityEngine.Object.FindObjectsOfType<Peltevex.Game.DramaReadBack.ItemView>();
				Assert.Equal(2, dramas.Length);   // the chapter's two dramas of the reply
				UnityEngine.EventSystems.ExecuteEvents.Execute(Get<UnityEngine.UI.Button>(dramas[1], "btn").gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
				Assert.True(game.RunTo("Drama"));
				Assert.Equal("story/main/002", game.Server.Last("Drama").Get("path"));
				Assert.True(ReadUntil(() => UnityEngine.Object.FindObjectOfType<DramaSelect>() != null, 900));
				Choose(1);
				Assert.True(ReadUntil(() => Shows("Then follow me."), 300));
				Assert.True(ReadUntil(() => Booted.Current == "ReadBack.DramaList", 900));   // a replay goes back to the list
				Assert.Equal("1", game.Server.Last("DramaEnd").Get("select"));
				Assert.Null(game.Server.Last("DramaQuest"));
			}
		}

		// A story quest's drama, started by the quest list's own handler for the quest it lists; the quest list is added
		// over Home as the map's panel adds it, with one story quest (category 10) whose drama is in the example world.
		static Peltevex.Http.Quest.SCQuestStory StartStoryQuest(Booted game)
		{
			game.CloseNotice();
			Art();
			var dungeon = new Peltevex.Http.Map.SCDungeon(new TALVORA.Common.Json.Reader(
				"{\"id\":1,\"name\":\"Akiba\",\"is_opn\":true,\"qsts\":[{\"id\":11,\"name\":\"Prologue\",\"ctgr\":10,\"ap\":0,\"is_opn\":true,\"drm\":\"story/main/001\"}]}"));
			var area = new Peltevex.Scenes.Map.Argument(null, null, 0, 0, false, null, null, false, false, false, -1, 0);
			Peltevex.Sys.Scene.Manager.Add("Map.QuestList", new Peltevex.Scenes.Map.QuestList.Argument(dungeon, "Akiba", 0, area));
			Assert.True(game.RunTo("Map.QuestList"));
			Engine.Run(30);
			UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Map.QuestList.View>().onQuest(dungeon.qsts[0]);
			return dungeon.qsts[0];
		}

		[Fact]
		public void StoryQuestDramaSkipsToItsChoiceThenReportsTheQuestAndTheChoiceAndGoesToTheMap()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				StartStoryQuest(game);
				Assert.True(game.RunTo("Drama"));
				Assert.Equal("story/main/001", game.Server.Last("Drama").Get("path"));
				Assert.True(ReadUntil(() => Shows("Wake up."), 600));
				Assert.True(Host.BootScene.Press("drama_menu_btn/buttonSkip_"));
				Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<DramaSelect>() != null, 300));   // a skip stops at a choice the player must make
				Assert.False(Shows("Then follow me."));
				Choose(2);
				Assert.True(ReadUntil(() => Shows("Then wait for the dawn."), 300));
				Assert.True(ReadUntil(() => game.Server.Last("DramaEnd") != null, 900));
				Assert.Equal("11", game.Server.Last("DramaQuest").Get("quest_id"));
				Assert.NotNull(game.Server.Last("Map"));   // then the map the quest list came from
				var end = game.Server.Last("DramaEnd");
				Assert.Equal("story/main/001", end.Get("path"));
				Assert.Equal("101", end.Get("id"));
				Assert.Equal("2", end.Get("select"));
			}
		}

		[Fact]
		public void AutoReadsOnWithoutTapsAndIsRemembered()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				StartStoryQuest(game);
				Assert.True(game.RunTo("Drama"));
				Assert.True(Engine.RunUntil(() => Shows("The city was quiet that night."), 300));
				Engine.Run(200);
				Assert.False(Shows("Wake up."));   // without auto a line waits for a tap
				Assert.True(Host.BootScene.Press("drama_menu_btn/buttonAuto_"));
				Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<DramaSelect>() != null, 1500));
				Assert.True(Peltevex.Common.Static.getPrefBool(Peltevex.Common.Static.PrefKey.DramaAuto));
			}
		}

		[Fact]
		public void ADramaTheServerRefusesGoesBackToTheTitle()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.Server.Reply("Drama", "{\"res_code\":1,\"msg\":\"No such drama.\"}");
				StartStoryQuest(game);
				Assert.True(Engine.RunUntil(() => Shows("No such drama."), 300));   // the server's message
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("Title", 900));
				Assert.Null(game.Server.Last("DramaQuest"));
			}
		}

		// Each command a script can name reaches the Command class of that name; a number no command has is passed over.
		[Fact]
		public void EachScriptCommandReachesItsCommandClass()
		{
			foreach (var name in Peltevex.Http.Drama.SCCommand.CommandNames)
			{
				var command = new Peltevex.Http.Drama.SCCommand { command = Peltevex.Http.Drama.SCCommand.stringToCommand(name) };
				Assert.Equal("Command" + name.Replace("_", ""), DramaContext.Create(command).GetType().Name);
			}
			Assert.IsType<CommandNOP>(DramaContext.Create(new Peltevex.Http.Drama.SCCommand { command = 99 }));
		}

		// The drama viewer tool as its own scene holds it: the game's boot objects, and one object with the viewer's
		// screens (server choice, login, drama list). Its server is set through its own setter, to the stand-in.
		[Fact]
		public void DramaViewerLogsInListsTheDramasAndPlaysOne()
		{
			if (Booted.Fresh(this)) return;
			using (var game = new Booted())
			{
				Art();
				var viewer = UnityEngine.Object.Instantiate((GameObject)Resources.Load("DramaViewer")).GetComponent<Peltevex.Tools.DramaViewer.BaseScene>();
				Engine.Run(30);
				typeof(Peltevex.Tools.DramaViewer.ServerSelect).GetMethod("SetServer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.Invoke(viewer.server_select_, new object[] { game.Server.Address });
				Assert.True(Engine.RunUntil(() => !viewer.server_select_.gameObject.activeSelf, 300));
				Assert.NotNull(game.Server.Last("GetUrl"));
				game.Server.AddKey(TALVORA.Http.Manager.DefaultEncryptKey);   // the key the viewer's login screen sets
				viewer.login_.loginInput.text = "100001";
				UnityEngine.EventSystems.ExecuteEvents.Execute(viewer.login_.buttonLogin.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
				Assert.True(Engine.RunUntil(() => viewer.drama_select_.btn_text_.text == "Play: /story/main/001", 900));
				Assert.Equal("100001", game.Server.Last("DbgLogin").Get("account"));
				Assert.NotNull(game.Server.Last("DramaFetchAll"));
				Assert.Contains("tutorial", Booted.Texts());   // the categories, the first one's chapters and the first chapter's dramas
				Assert.Contains("main", Booted.Texts());
				var scene = viewer.drama_select_.GetComponentsInChildren<Peltevex.Tools.DramaViewer.DramaSelect.ScrollItem>().First(i => i.name_ == "002");
				UnityEngine.EventSystems.ExecuteEvents.Execute(scene.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
				Assert.Equal("Play: /story/main/002", viewer.drama_select_.btn_text_.text);
				UnityEngine.EventSystems.ExecuteEvents.Execute(viewer.drama_select_.buttonPlay_.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
				Assert.True(Engine.RunUntil(() => game.Server.Last("Drama") != null, 300));
				Assert.Equal("story/main/002", game.Server.Last("Drama").Get("path"));
				Assert.True(ReadUntil(() => UnityEngine.Object.FindObjectOfType<DramaSelect>() != null, 900));
				Choose(1);
				Assert.True(ReadUntil(() => viewer.drama_select_.gameObject.activeSelf, 900));   // the list again
			}
		}
	}
}
