using System;
using System.Linq;
using Peltevex.Common;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The battle from a quest party screen: BattleEntry, Load, Battle.
	public class BattleTests
	{
		// From the story map's first quest and its helper Aoi (an Angel) to the party screen, the leader's second party (Lilim, Kodama) chosen.
		static Booted ToParty()
		{
			var game = MapTests.ToQuestList();
			// the missing art: the auto-play button's "on" mark, hidden until the button is set
			((GameObject)Part(((GameObject)Resources.Load("Prefabs/AutoPlay/autoplay_btn")).GetComponent<Peltevex.Game.AutoPlay.ButtonView>(), "goOn")).SetActive(false);
			MapTests.Press(MapTests.Row(102), "btnQuest");
			Assert.True(game.RunTo("Helper", 300));
			Engine.Run(10);
			Assert.True(Host.BootScene.Press("itemViewExp/btn"));
			Assert.True(game.RunTo("BattleQuestParty", 300));
			Engine.Run(10);
			var party = MapTests.Views<Peltevex.Game.BattleParty.ItemView>().Single();
			var rows = (Array)Part(party, "partyIndex");
			((UnityEngine.UI.Toggle)rows.GetValue(1).GetType().GetField("tgl").GetValue(rows.GetValue(1))).isOn = true;
			return game;
		}

		// The missing art: the battle view prefab's unit positions (the formations place them), and the 3-D stage scene's camera (with its child camera), stage view and effect pools.
		internal static void Stage()
		{
			var view = Resources.Load<GameObject>("Prefabs/Battle/view").GetComponent<Peltevex.Scenes.Battle.View>();
			view.playerPositions_ = Enumerable.Range(0, 5).Select(i => new GameObject("player" + i).transform).ToArray();
			view.enemyPositions_ = Enumerable.Range(0, 7).Select(i => new GameObject("enemy" + i).transform).ToArray();   // as many as the enemy formation's slots
			foreach (var t in view.playerPositions_.Concat(view.enemyPositions_)) t.SetParent(view.transform);
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (!scene.name.StartsWith("st_")) return;
				var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
				new GameObject("sub", typeof(Camera)).transform.SetParent(cam.transform);
				new GameObject("stage").AddComponent<Peltevex.Scenes.Battle.ViewStage>().mStgModel = new GameObject("model");
				var effects = new GameObject("effect_manager");
				effects.SetActive(false);
				var manager = effects.AddComponent<Peltevex.Scenes.Battle.Effect.Manager>();
				Set(manager, "isCreateWildCard_", true);
				Set(manager, "poolInfo_", Array.CreateInstance(typeof(Peltevex.Scenes.Battle.Effect.Manager).GetField("poolInfo_", Any).FieldType.GetElementType(), 0));
				effects.SetActive(true);
			};
		}

		// The missing art: each devil model's camera target node and attributes (ground, head, chest), once the Load scene has loaded its bundle.
		internal static void Models(params string[] imgs)
		{
			foreach (var img in imgs)
			{
				Assert.True(Engine.RunUntil(() => TALVORA.Ab.Manager.LoadAsset("dvl_mdl_" + img + ".prefab") != null, 600));
				var model = (GameObject)TALVORA.Ab.Manager.LoadAsset("dvl_mdl_" + img + ".prefab");
				new GameObject("camera_target").transform.SetParent(model.transform);
				model.GetComponent<Peltevex.Game.DevilAttributes>();
			}
		}

		// The missing art: a prefab part's array of n blank slots (transforms, game objects or components).
		static void Slots(object part, string field, int n)
		{
			var f = Field(part, field);
			var type = f.FieldType.GetElementType();
			var slots = Array.CreateInstance(type, n);
			for (int i = 0; i < n; i++)
			{
				var slot = new GameObject(field + i);
				slot.transform.SetParent(((Component)part).transform);
				slots.SetValue(type == typeof(GameObject) ? slot : type == typeof(Transform) ? slot.transform : (object)slot.AddComponent(type), i);
			}
			f.SetValue(part, slots);
		}

		const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;

		// A field of the object's class or of a class it derives from.
		static System.Reflection.FieldInfo Field(object owner, string name)
		{
			for (var t = owner.GetType(); ; t = t.BaseType)
				if (t.GetField(name, Any) != null) return t.GetField(name, Any);
		}

		internal static void Set(object owner, string field, object value)
		{
			Field(owner, field).SetValue(owner, value);
		}

		internal static object Part(object owner, string field)
		{
			return Field(owner, field).GetValue(owner);
		}

		static T Ui<T>(string name) where T : Component
		{
			return ((GameObject)Resources.Load(Peltevex.Scenes.Battle.ResourcePath.createUI(name))).GetComponent<T>();
		}

		// The battle UI prefabs' slot arrays.
		internal static void BattleUi()
		{
			Slots(Part(Ui<Peltevex.Scenes.Battle.UI.View>("battle_ui"), "battleSimpleInfo_"), "mRoots", 5);
			Slots(Ui<Peltevex.Scenes.Battle.UI.Situation.View>("battle_situation"), "playerRoot_", 9);
			Slots(Ui<Peltevex.Scenes.Battle.UI.Situation.View>("battle_situation"), "enemyRoot_", 7);
			Slots(Part(Ui<Peltevex.Scenes.Battle.UI.View>("battle_ui"), "viewStatus"), "transforms_", 5);
			Slots(Ui<Peltevex.Scenes.Battle.UI.View>("battle_ui"), "gobEffTargets_", 5);
			Slots(Ui<Peltevex.Scenes.Battle.UI.CommandView>("battle_command"), "trsSkillItemRootArray", 2);
			// the damage pop-ups' digit rows (number/digit_0r/<place value>) and captions
			foreach (var name in new[] { "normal", "critical", "gkme", "negative", "weakpoint", "healing", "healing_mp" })
			{
				var popup = (GameObject)Resources.Load(Peltevex.Scenes.Battle.ResourcePath.createUI("battle_damage_" + name));
				var number = new GameObject("number").transform;
				number.SetParent(popup.transform);
				for (int r = 1; r <= 5; r++)
				{
					var row = new GameObject("digit_0" + r).transform;
					row.SetParent(number);
					for (int c = 0, place = 1; c < r; c++, place *= 10) new GameObject(place.ToString(), typeof(UnityEngine.UI.Text)).transform.SetParent(row);
				}
				foreach (var t in new[] { "txt_main", "txt_sub" }) new GameObject(t, typeof(UnityEngine.UI.Text)).transform.SetParent(popup.transform);
			}
		}

		// The missing art: the summon sequence clip's events (a devil out of each gate, then the last cut) and its end blend, already at its end.
		static void SummonClip()
		{
			var seq = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Battle.SummonSequence>();
			if (seq == null || seq.IsLastCut) return;
			var curve = new AnimationCurve();
			curve.AddKey(new Keyframe(0, 1));
			Set(seq, "cameraEndInterpolate", curve);
			for (int i = 0; i < seq.devilCount; i++) seq.SendMessage("SummonDevil", i);
			seq.SendMessage("BeginLastCut");
		}

		// Runs the battle until done, with the summon clip's events as the clip would send them.
		internal static bool Play(Func<bool> done, int frames)
		{
			return Engine.RunUntil(() => { if (State() == "WaveStart") SummonClip(); return done(); }, frames);
		}

		// Runs until the next devil's command panel is up.
		internal static bool Command(int frames = 600)
		{
			return Play(() => State() == "PlayerCommand" && Battle().ViewUI.isCommandInitialized(), frames);
		}

		// Each devil passes at its command, until done.
		internal static bool Pass(Func<bool> done, int frames)
		{
			return Play(() => { if (Command(0)) Host.BootScene.Press("battle_btn_pass/btn_"); return done(); }, frames);
		}

		internal static Peltevex.Scenes.Battle.Model Model()
		{
			return Peltevex.Scenes.Battle.BattleCommon.Singleton<Peltevex.Scenes.Battle.GameManager>.Instance.Model;
		}

		// Presses the command panel's button of the acting devil's skill of that name.
		internal static void Skill(string name)
		{
			var view = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Battle.UI.SkillItemView>().Single(v => Booted.Texts(v).Contains(name));
			UnityEngine.EventSystems.ExecuteEvents.Execute(view.GetComponentInChildren<UnityEngine.UI.Button>().gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
		}

		// Taps the screen where the enemy in that slot stands.
		internal static void TapEnemy(int slot)
		{
			var view = Battle().View3D;
			Input.mousePosition = Camera.main.WorldToScreenPoint(view.enemyPositions_[slot].position + Vector3.up * view.TouchAreaOffsetY);
			Input.SetMouseButton(0, true);
			Engine.Step();
			Input.SetMouseButton(0, false);
			Engine.Run(2);
		}

		static Peltevex.Scenes.Battle.Control control;

		internal static Peltevex.Scenes.Battle.Control Battle()
		{
			return control != null ? control : (control = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Battle.Control>());
		}

		internal static string State()
		{
			var c = Battle();
			return c == null ? null : Enum.GetName(typeof(Peltevex.Scenes.Battle.Control).GetNestedType("State", Any), ((TALVORA.Common.Mode)Part(c, "mode_")).get());
		}

		// The party screen's battle button (BattleEntry, then Load → Battle), with the art the stage and views lack.
		static Booted ToBattle()
		{
			var game = ToParty();
			Stage();
			BattleUi();
			Assert.True(Host.BootScene.Press("battle_quest_party_ui/btnBattle"));
			Models("0002", "0003", "0004", "slime", "goblin");
			Assert.True(Engine.RunUntil(() => State() == "BattleStart", 900));
			Cameras();
			return game;
		}

		// The missing art: the battle's camera clips (Resources Animations/Battle/cameras), a still shot each.
		internal static void Cameras()
		{
			var manager = Battle().View3D.viewCameara.Manager;
			foreach (Peltevex.Scenes.Battle.CameraType t in Enum.GetValues(typeof(Peltevex.Scenes.Battle.CameraType)))
				manager.add(Peltevex.Scenes.Battle.CameraTypeName.get(t)).add(new Peltevex.Scenes.Battle.CameraAnimation.Node { originOffset_ = new Vector3(0, 3, -12), fovy_ = 45, fovyMax_ = 90 });
		}

		// A tap skips the start presentation; then the first devil's command waits.
		internal static Booted ToCommand()
		{
			var game = ToBattle();
			Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Battle.UI.BattleStartView>() != null, 300));
			Engine.Run(30);
			Input.SetMouseButton(0, true);
			Engine.Step();
			Input.SetMouseButton(0, false);
			Assert.True(Command());
			return game;
		}

		// A test that ends inside the battle releases what the battle scene's destruction would (Scene.OnDestroyScene), before the engine goes.
		internal static void EndInside()
		{
			Peltevex.Scenes.Battle.BattleCommon.Singleton<Peltevex.Scenes.Battle.GameManager>.Instance.Final();
		}

		[Fact]
		public void QuestEntryLoadsTheBundlesAndStartsTheBattle()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBattle())
			try
			{
				var entry = game.Server.Last("BattleEntry");
				Assert.Equal(new[] { "102", "1", "0", "2", "200002" }, new[] { entry.Get("stage"), entry.Get("main_smn"), entry.Get("sub_smn"), entry.Get("main_idx"), entry.Get("helper") });
				Assert.Equal("0", entry.Get("is_auto"));
				Assert.Equal("Battle", Booted.Current);
				// the Load scene loaded what GetBattleAssetBundle listed from the reply: the stage, the party's and the enemies' models
				foreach (var name in new[] { "st_001.unity", "dvl_mdl_0002.prefab", "dvl_mdl_0003.prefab", "dvl_mdl_0004.prefab", "dvl_mdl_slime.prefab", "vo_chr_male.acb" })
					Assert.True(TALVORA.Ab.Manager.GetData(name).IsLoaded, name);
				var model = Peltevex.Scenes.Battle.BattleCommon.Singleton<Peltevex.Scenes.Battle.GameManager>.Instance.Model;
				Assert.Equal(new[] { "Angel", "Kodama", "Lilim" }, Enumerable.Range(0, model.PlayerGroup.Length).Select(i => model.PlayerGroup[i].Name).OrderBy(n => n));
				Assert.Equal("Slime", model.EnemyGroup[0].Name);
				Assert.Equal(1, model.Wave);
			}
			finally { EndInside(); }
		}

		[Fact]
		public void ATapSkipsTheStartPresentationToTheFirstWave()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToBattle())
			try
			{
				Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Battle.UI.BattleStartView>() != null, 300));
				Engine.Run(30);
				Assert.Equal("BattleStart", State());   // the summon presentation waits on its clips
				Input.SetMouseButton(0, true);
				Engine.Step();
				Input.SetMouseButton(0, false);
				Assert.True(Engine.RunUntil(() => State() == "WaveStart", 60));
				Assert.Null(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Battle.UI.BattleStartView>());
			}
			finally { EndInside(); }
		}

		[Fact]
		public void ThePlayerPicksATargetAndASkillSpendsPressTurnsAndTheEnemiesAct()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToCommand())
			try
			{
				var model = Model();
				Assert.Equal(6, model.PlayerGroup.PressTurn.Count);   // a full icon (2 halves) a devil
				TapEnemy(1);
				Assert.Equal(1, Battle().TargetEnemyIndex);
				Skill("Hex");   // the most agile, Lilim, acts first
				Assert.True(Play(() => State() == "PlayerAction", 10));
				Assert.True(Command());
				Assert.Equal(new[] { 200, 206 }, new[] { model.EnemyGroup[0].HP, model.EnemyGroup[1].HP });
				Assert.Equal(4, model.PlayerGroup.PressTurn.Count);
				Assert.True(Host.BootScene.Press("battle_btn_pass/btn_"));   // Kodama passes: half an icon
				Assert.True(Play(() => model.PlayerGroup.PressTurn.Count == 3, 300));
				// the others pass (the helper Angel acts on its own) until the icons are spent; then the enemies act
				Assert.True(Pass(() => State() == "EnemyStart", 1500));
				Assert.True(Command(900));
				Assert.Equal(2, Peltevex.Scenes.Battle.BattleCommon.Singleton<Peltevex.Scenes.Battle.GameManager>.Instance.Turn);
				Assert.True(Enumerable.Range(0, model.PlayerGroup.Length).Sum(i => model.PlayerGroup[i].HPMax - model.PlayerGroup[i].HP) > 0);
				Assert.Equal(6, model.PlayerGroup.PressTurn.Count);
			}
			finally { EndInside(); }
		}

		[Fact]
		public void AutoFightsTheWaveThroughAndBattleNextCarriesItsCountsToTheNextWave()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToCommand())
			try
			{
				Assert.True(Host.BootScene.Press("battle_btn_auto/btn_"));
				Assert.True(Host.BootScene.Press("battle_btn_speed/mButton"));
				Assert.True(Host.BootScene.Press("battle_btn_speed/mButton"));
				Assert.Equal(2.5f, Time.timeScale);   // the third speed
				int acts = 0, enemyActs = 0;
				string last = null;
				Assert.True(Play(() =>
				{
					var s = State();
					if (s != last && s == "PlayerAction") acts++;
					if (s != last && s == "EnemyAction") enemyActs++;
					last = s;
					return game.Server.Last("BattleNext") != null;
				}, 9000));
				var next = game.Server.Last("BattleNext");
				Assert.Equal(new[] { "102", "1" }, new[] { next.Get("stage"), next.Get("wave") });
				Assert.Equal(new[] { acts, enemyActs }.Select(n => n.ToString()), new[] { next.Get("p_act"), next.Get("e_act") });
				Assert.Equal(Peltevex.Scenes.Battle.BattleCommon.Singleton<Peltevex.Scenes.Battle.GameManager>.Instance.Turn.ToString(), next.Get("turn"));
				Assert.True(Play(() => State() == "PlayerCommand" || State() == "PlayerAction", 900));
				Assert.Equal(2, Model().Wave);
				Assert.Equal(new[] { "Goblin" }, Enumerable.Range(0, Model().EnemyGroup.Length).Select(i => Model().EnemyGroup[i].Name));
			}
			finally { EndInside(); }
		}

		// A quest of one wave: the reply's wave count is all that changes.
		static void OneWave()
		{
			Booted.Replies = server => server.Reply("BattleEntry", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "BattleEntry.json")).Replace("\"wave_max\": 2", "\"wave_max\": 1"));
		}

		// Auto mode at the third speed.
		internal static void Auto()
		{
			Assert.True(Host.BootScene.Press("battle_btn_auto/btn_"));
			Assert.True(Host.BootScene.Press("battle_btn_speed/mButton"));
			Assert.True(Host.BootScene.Press("battle_btn_speed/mButton"));
		}

		// The missing art: an animator controller's move to the state its view waits for.
		internal static void Reach(Component view, string state)
		{
			((Animator)Part(view, "anim")).Play(state);
			Engine.Run(90);
		}

		[Fact]
		public void AWinSendsBattleResultAndTheResultShowsTheRewardsAndLevelUpsThenTheQuestList()
		{
			if (Booted.Fresh(this)) return;
			OneWave();
			using (var game = ToCommand())
			{
				// the missing art: the result's four devil places
				Slots(((GameObject)Resources.Load("Prefabs/Result/result_solo")).GetComponent<Peltevex.Scenes.Result.ViewSolo>(), "devilRoot4_1", 4);
				Auto();
				Assert.True(Play(() => game.RunTo("Result", 1), 9000));
				var sent = game.Server.Last("BattleResult");
				Assert.Equal(new[] { "102", "1", "0", "0" }, new[] { sent.Get("stage"), sent.Get("result"), sent.Get("mem_cnt"), sent.Get("dtcr_err") });
				Engine.Run(30);
				Reach(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Result.View>(), "result_solo_a_stay");
				Assert.Contains("Summoner", Booted.Texts());
				Assert.Contains("280", Booted.Texts());   // the summoner's exp to the next level after the 120 gained
				Assert.True(Host.BootScene.Press("result_solo/btnNext"));
				Engine.Run(10);
				foreach (var devil in UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Result.DevilView>()) Reach(devil, "result_chara_stay");
				var kodama = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Result.DevilView>().Single(v => Booted.Texts(v).Contains("Kodama"));
				Assert.Contains("9", Booted.Texts(kodama));   // a level up from 8
				Assert.NotNull(kodama.GetComponentInChildren<Peltevex.Scenes.Result.LevelUpView>());
				Assert.True(Host.BootScene.Press("result_solo/btnNext"));
				Engine.Run(60);
				Assert.Contains("Sora", Booted.Texts());   // the assist, a stranger: offered friendship
				Assert.True(Host.BootScene.Press("result_assist/btnFriendOffer"));
				Engine.Run(30);
				Assert.Equal("200004", game.Server.Last("FriendOffer").Get("user_id"));
				Assert.True(Host.BootScene.Press("result_solo/btnNext"));
				Assert.True(game.RunTo("Map.QuestList", 600));
			}
		}

		[Fact]
		public void AfterADefeatTheGameOverContinuesForGemsWithBattleContinueAndTheFightGoesOn()
		{
			if (Booted.Fresh(this)) return;
			// enemies far too strong for the party
			Booted.Replies = server => server.Reply("BattleEntry", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "BattleEntry.json")).Replace("\"patk\": 40,", "\"patk\": 900,").Replace("\"patk\": 70,", "\"patk\": 900,"));
			using (var game = ToCommand())
			try
			{
				// the missing art: the continue screen's two answers (no, yes), each a root with its button
				var ask = ((GameObject)Resources.Load("Prefabs/Battle/UI/battle_continue_ui")).GetComponent<Peltevex.Scenes.Battle.GameOver.View>().Event;
				var answers = Array.CreateInstance(Field(ask, "selectBtns_").FieldType.GetElementType(), 2);
				for (int i = 0; i < 2; i++)
				{
					var answer = Activator.CreateInstance(answers.GetType().GetElementType(), true);
					var root = new GameObject(i == 0 ? "no" : "yes");
					root.transform.SetParent(ask.transform);
					Set(answer, "type_", Enum.ToObject(Field(answer, "type_").FieldType, i + 1));
					Set(answer, "root_", root);
					Set(answer, "animator_", root.AddComponent<Animator>());
					Set(answer, "btn_", new GameObject("btn", typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>());
					((Component)Part(answer, "btn_")).transform.SetParent(root.transform);
					Set(answer, "txtDesign_", root.AddComponent<UnityEngine.UI.Text>());
					answers.SetValue(answer, i);
				}
				Set(ask, "selectBtns_", answers);
				Assert.True(Pass(() => State() == "ResultLose", 4000));
				Assert.True(Model().PlayerGroup.isAllDead());
				Engine.Run(60);
				UnityEngine.EventSystems.ExecuteEvents.Execute(Battle().ViewUI.FrontTouchHandler.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);   // a tap past the defeat
				Assert.True(Engine.RunUntil(() => Booted.Current == "Battle.GameOver", 300));
				Engine.Run(30);
				var over = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Battle.GameOver.View>();
				((Animator)Part(over, "animator_")).Play("battle_continue_stay");   // the missing art: the screen's entry clip
				for (int i = 0; i < 2; i++)   // "revive?" and the fallen party, each waits for a tap
				{
					Engine.Run(30);
					Assert.True(Host.BootScene.Press("eventView_/btnWall_"));
				}
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("yes/btn"));
				Assert.True(Engine.RunUntil(() => game.Server.Last("BattleContinue") != null, 120));
				Assert.Equal("0", game.Server.Last("BattleContinue").Get("type"));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("eventView_/btnWall_"));   // "revived"
				Assert.True(Command(900));
				Assert.Equal("Battle", Booted.Current);
				Assert.Equal(295, Peltevex.Game.PlayerInfo.Model.User.cp);
				Assert.True(Enumerable.Range(0, Model().PlayerGroup.Length).All(i => Model().PlayerGroup[i].HP == Model().PlayerGroup[i].HPMax));
			}
			finally { EndInside(); }
		}

		// A tap on the battle screen's background (the talk reads it to go on).
		internal static void TapScreen()
		{
			UnityEngine.EventSystems.ExecuteEvents.Execute(Battle().ViewUI.BackTouchHandler.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);
			Engine.Run(5);
		}

		internal static void Click(Component button)
		{
			UnityEngine.EventSystems.ExecuteEvents.Execute(button.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
		}

		[Fact]
		public void TalkingToTheSlimeAsksAQuestionAndItsAnswerWinsItOverWithBattleTalk()
		{
			if (Booted.Fresh(this)) return;
			// a quest whose Slime can be talked to: the icon over it opens the talk
			Booted.Replies = server => server.Reply("BattleEntry", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "BattleEntry.json")).Replace("\"talk_tgt\": 0,\n  \"talk_start_type\": 0,", "\"talk_tgt\": 1,\n  \"talk_start_type\": 1,"));
			using (var game = ToCommand())
			try
			{
				Slots(Ui<Peltevex.Scenes.Battle.Talk.UI.View>("battle_talk"), "buttonRoot", 5);   // the missing art: the talk's five answer places
				Click(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Battle.UI.TalkIconView>().GetComponentInChildren<UnityEngine.UI.Button>(true));
				Assert.True(Engine.RunUntil(() => game.Server.Last("BattleTalk") != null, 60));
				Assert.Equal(new[] { "1", "0", "1" }, new[] { game.Server.Last("BattleTalk").Get("tgt"), game.Server.Last("BattleTalk").Get("select"), game.Server.Last("BattleTalk").Get("talk_type") });
				Engine.Run(100);   // the greeting, then the camera on the Slime
				TapScreen();   // the line at once
				Assert.Contains("A summoner? What do you want with me?", Booted.Texts());
				TapScreen();
				var join = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Battle.Talk.UI.BattleTalkButton>().Single(b => b.text.text == "Join me.");
				// the Slime's answer to "Join me."
				game.Server.Reply("BattleTalk", "{\"res_code\":0,\"talk_list\":[{\"msg\":\"Fine. I'm yours.\",\"is_character_talk\":true}],\"need_contract\":{\"id\":0,\"num\":0},\"score\":100,\"result\":1}");
				Click(join.button);
				Assert.True(Engine.RunUntil(() => game.Server.Last("BattleTalk").Get("select") == "1", 120));
				Engine.Run(10);
				TapScreen();
				Assert.Contains("Fine. I'm yours.", Booted.Texts());
				TapScreen();
				Assert.True(Command(900));
				Assert.Equal(2, Model().EnemyGroup[0].DefeatType);   // gone over to the party
			}
			finally { EndInside(); }
		}

		[Fact]
		public void APotionFromTheItemMenuHealsTheAllyTappedAndIsCountedAsUsed()
		{
			if (Booted.Fresh(this)) return;
			// a wounded Kodama
			Booted.Replies = server => server.Reply("BattleEntry", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "BattleEntry.json")).Replace("\"hp\": 110,", "\"hp\": 60,"));
			using (var game = ToCommand())
			try
			{
				Assert.True(Host.BootScene.Press("battle_menu/btnItem_"));
				Assert.True(game.RunTo("BattleItem", 60));
				Assert.Contains("Potion", Booted.Texts());
				Click(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.BattleItem.ItemView>().GetComponentInChildren<Peltevex.Common.UI.LongPressEvent>());
				Assert.True(Play(() => State() == "TargetSelectPlayer", 120));   // the potion is for one ally
				Engine.Run(10);
				var kodama = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Battle.UI.StatusItemView>().Single(v => Booted.Texts(v).Contains("Kodama"));
				var touch = (Component)Part(kodama, "eventTrigger");
				UnityEngine.EventSystems.ExecuteEvents.Execute(touch.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
				Click(touch);
				Assert.True(Play(() => State() == "PlayerAction", 30));
				Assert.True(Command());
				Assert.True(Model().PlayerGroup.getUnitByIndex(1).HP > 60);
				Assert.Equal(2, (int)Model().BattleItem.Single().Num);
				Assert.Equal(new[] { "1000:1" }, Model().UseItem.Select(i => i.id + ":" + i.num));   // what BattleNext and BattleResult send as used
			}
			finally { EndInside(); }
		}

		// The missing art: a devil model's attributes (radius 1.1) and a status effect prefab scaled by it, its particles' start size 0.5.
		[Fact]
		public void AStatusEffectScalesItsParticlesStartSizeOnceByTheDevilsRadius()
		{
			if (Booted.Fresh(this)) return;
			using (new Booted())
			{
				var devil = new GameObject("devil", typeof(Peltevex.Game.DevilAttributes));
				devil.GetComponent<Peltevex.Game.DevilAttributes>().radiusBase_ = 1.1f;
				var prefab = new GameObject("eff_status_poison", typeof(Peltevex.Scenes.Battle.EffectStatus));
				Set(prefab.GetComponent<Peltevex.Scenes.Battle.EffectStatus>(), "useScaleStartSize", true);
				Set(prefab.GetComponent<Peltevex.Scenes.Battle.EffectStatus>(), "scaleStartSize", 1f);
				var particles = new GameObject("particles", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
				particles.transform.SetParent(prefab.transform);
				var main = particles.main;
				main.startSize = 0.5f;
				devil.AddComponent<Peltevex.Scenes.Battle.ConditionEffect>().add(1, prefab, Vector3.zero);
				Assert.Equal(1f, devil.GetComponentInChildren<ParticleSystem>(true).main.startSize.constantMax, 4);   // 0.5 * ((1.1 - 0.1) * 1 + 1)
			}
		}

		// The fade of a devil's death and revival (ViewDamageReaction, through Utility/ObjectUtil) on its model: a renderer with one
		// transparent material (_Mode 3) of another shader than the devils' (the missing art).
		static Renderer[] DevilModel(out MeshRenderer renderer)
		{
			renderer = new GameObject("model").AddComponent<MeshRenderer>();
			var glass = new Material(Shader.Find("Standard"));
			glass.SetFloat("_Mode", 3);
			renderer.sharedMaterials = new[] { glass };
			return new Renderer[] { renderer };
		}

		[Fact]
		public void TheFadeGivesAMaterialOfAnotherShaderItsOwnBlendModeBack()
		{
			if (Booted.Fresh(this)) return;
			using (new Booted())
			{
				var renderers = DevilModel(out var renderer);
				Peltevex.Utility.ObjectUtil.restoreMaterials(renderers, Peltevex.Utility.ObjectUtil.setMaterials(renderers, Peltevex.Utility.ObjectUtil.BlendMode.Fade));
				Assert.Equal(3f, renderer.materials[0].GetFloat("_Mode"));
			}
		}

		[Fact]
		public void TheFadesColourReachesTheMaterialsBeforeAnyFadeSetThemUp()
		{
			if (Booted.Fresh(this)) return;
			using (new Booted())
			{
				var renderers = DevilModel(out var renderer);
				Peltevex.Utility.ObjectUtil.setColor(renderers, new Color(1f, 1f, 1f, 0.5f));
				Assert.Equal(0.5f, renderer.materials[0].color.a);
			}
		}

		// A copy of a model's material given its source's blend mode (EffectDeathResurrect, Gimmick, MapObj) before any fade ran.
		[Fact]
		public void AMaterialGetsItsBlendModeBeforeAnyFadeSetThemUp()
		{
			if (Booted.Fresh(this)) return;
			using (new Booted())
			{
				var copy = new Material(Shader.Find("Standard"));
				Peltevex.Utility.ObjectUtil.SetupMaterialWithBlendMode(copy, Peltevex.Utility.ObjectUtil.BlendMode.Transparent);
				Assert.Equal(3f, copy.GetFloat("_Mode"));
			}
		}
	}
}
