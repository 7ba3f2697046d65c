using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The battle's tail: the cheat counts sent to the server, the talk-auto setting, the tutorial battle.
	public class BattleTutorialTests
	{
		static UnityEngine.UI.Toggle Toggle(Peltevex.Scenes.Battle.UI.AutoTalk.View view, string setting, string item)
		{
			return ((Peltevex.Scenes.Battle.UI.AutoTalk.View.Setting.Item)Art.Field(Art.Field(view, setting), item)).Tgl;
		}

		static void Tap(Component toggle)
		{
			UnityEngine.EventSystems.ExecuteEvents.Execute(toggle.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
		}

		[Fact]
		public void TheMenusTalkAutoSettingPicksNormalAndRareTalkAndIsRemembered()
		{
			if (Booted.Fresh(this)) return;
			using (var game = BattleTests.ToCommand())
			{
				Assert.True(Host.BootScene.Press("battle_menu/btnTalkAuto_"));
				Assert.True(game.RunTo("Battle.UI.AutoTalk", 60));
				var view = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Battle.UI.AutoTalk.View>();
				Assert.Contains("battle_auto_talk_n_title", Booted.Texts(view));
				Assert.True(Toggle(view, "setNormal_", "itemManual_").isOn);   // the saved setting: none yet, manual
				Assert.True(Host.BootScene.Press("button_back/btn"));
				Engine.Run(5);
				Assert.Equal("Battle.UI.AutoTalk", Booted.Current);   // no close before the entry clip ends
				view.GetComponentInChildren<Peltevex.Scenes.Battle.UI.AutoTalk.DlgAnimEvent>().SendMessage("OnEntry");   // the entry clip's event
				Tap(Toggle(view, "setNormal_", "itemIgnore_"));
				Tap(Toggle(view, "setRare_", "itemAuto_"));
				Assert.True(Host.BootScene.Press("button_back/btn"));
				Engine.Run(5);
				view.GetComponentInChildren<Peltevex.Scenes.Battle.UI.AutoTalk.DlgAnimEvent>().SendMessage("OnOut");   // the out clip's event
				Assert.True(game.RunTo("Battle", 60));
				Assert.Equal(Peltevex.Scenes.Battle.AutoMode.TalkAutoType.Ignore, Peltevex.Scenes.Battle.AutoMode.TalkNormal);
				Assert.Equal(Peltevex.Scenes.Battle.AutoMode.TalkAutoType.Auto, Peltevex.Scenes.Battle.AutoMode.TalkRare);
				Assert.Equal(2, Peltevex.Common.Static.getPrefInt(Peltevex.Common.Static.PrefKey.BattleNormalTalkAuto, 0));
				Assert.Equal(1, Peltevex.Common.Static.getPrefInt(Peltevex.Common.Static.PrefKey.BattleRareTalkAuto, 0));
				Assert.Null(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Battle.UI.AutoTalk.View>());
				Assert.True(Host.BootScene.Press("battle_btn_pass/btn_"));   // the battle goes on
				Assert.True(BattleTests.Play(() => Peltevex.Scenes.Battle.BattleCommon.Singleton<Peltevex.Scenes.Battle.GameManager>.Instance.Model.PlayerGroup.PressTurn.Count == 5, 300));
			}
		}

		// The tutorial's dramas: each shows its path; 003 and 005 then wait for a tap on the battle's tutorial target 1 (attack) or 2 (skill).
		static string Script(string path)
		{
			var tap = path.EndsWith("003") ? "tgt_node_1" : path.EndsWith("005") ? "tgt_node_2" : null;
			return "{\"res_code\":0,\"texts\":[{\"id\":1,\"text\":\"" + path + "\"}],\"commands\":[{\"command\":4,\"param0\":\"1\"}"
				+ (tap == null ? "" : ",{\"command\":19,\"param0\":\"" + tap + "\",\"param1\":\"0\"}") + "]}";
		}

		// A new account at the tutorial's step 2: Title's start sends TutorialBattleEntry, drama 002 is skipped, Load goes on to the battle.
		static Booted ToTutorialBattle()
		{
			Booted.Replies = s => s.Reply("Login", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "Login.json"))
				.Replace("\"tutorial_step\": 0", "\"tutorial_step\": 2, \"tutorial_prefix\": \"tutorial/\""));
			var game = LoginTests.ToTitle();
			game.Server.Reply("Drama", r => Script(r.Get("path")));
			StoryTests.Art();
			BattleTests.Stage();
			BattleTests.BattleUi();
			// the result prefab's four devil rows of the first summoner
			Art.Prefab("Prefabs/Result/result_solo").GetComponent<Peltevex.Scenes.Result.ViewSolo>();
			Art.Slots<Peltevex.Scenes.Result.View>("Prefabs/Result/result_solo", "devilRoot4_1", 4);
			Assert.True(Host.BootScene.Press("title_ui/btnStart"));
			Assert.True(game.RunTo("Drama", 3000));
			Assert.True(Engine.RunUntil(() => Host.BootScene.Press("drama_menu_btn/buttonSkip_"), 300));
			BattleTests.Models("0002", "0004", "slime", "goblin");
			Assert.True(Engine.RunUntil(() => BattleTests.State() == "BattleStart", 900));
			BattleTests.Cameras();
			return game;
		}

		// The missing art: the start presentation's clip events (summon start, status, battle start, end), the battle UI's
		// entry clips, and the summon sequence clip's events (a devil out of each gate, then the last cut) with its end blend.
		static void Clips()
		{
			var control = BattleTests.Battle();
			var start = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Battle.UI.BattleStartView>();
			if (start != null && !start.IsEnd()) foreach (var id in new[] { 4, 0, 3, 1 }) Booted.ClipEnds(start, id);
			if (BattleTests.State() == "BattleStart")
			{
				Booted.ClipEnds(control.ViewUI.Pressturn);
				control.ViewUI.Menu.AnimEvent.OnEntryEnd();
				foreach (var e in UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Battle.UI.AnimEvent.BtnAuto>()) e.SendMessage("OnEntry");
				foreach (var e in UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Battle.UI.AnimEvent.BtnSpeed>()) e.SendMessage("OnEntry");
			}
			var seq = (Peltevex.Scenes.Battle.SummonSequence)Art.Field(control, "summonSequence_");
			if (seq == null || seq.OnLateUpdate == null || seq.IsLastCut) return;
			var curve = new AnimationCurve();
			curve.AddKey(new Keyframe(0, 1));
			BattleTests.Set(seq, "cameraEndInterpolate", curve);
			for (int i = 0; i < seq.devilCount; i++) seq.SendMessage("SummonDevil", i);
			seq.SendMessage("BeginLastCut");
		}

		// Plays the battle as the player would: reads each drama on (a tap now and then), taps the target a tutorial points
		// at, and attacks at each free command; watch sees each new state.
		static bool Fight(Func<bool> done, Action<string> watch, int frames)
		{
			int frame = 0;
			string last = null;
			return Engine.RunUntil(() =>
			{
				if (BattleTests.Battle() == null) return done();
				Clips();
				var state = BattleTests.State();
				if (state != last) watch(last = state);
				var drama = UnityEngine.Object.FindObjectOfType<Peltevex.Game.Drama.DramaPlayer>();
				var wipe = UnityEngine.Object.FindObjectOfType<Peltevex.Game.Tutorial.Wipe>();
				if (++frame % 20 == 0 && drama != null)
				{
					UnityEngine.EventSystems.ExecuteEvents.Execute(drama.TouchArea.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
					UnityEngine.EventSystems.ExecuteEvents.Execute(drama.TouchArea.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);
				}
				if (frame % 20 == 10 && wipe != null)
				{
					((Animator)Art.Field(wipe, "anim")).Play("tuto_wipe_stay");   // the wipe's clip reaches its stay state
					UnityEngine.EventSystems.ExecuteEvents.Execute(((Component)Art.Field(wipe, "btn")).gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
				}
				if (frame % 30 == 15 && state == "PlayerCommand" && drama == null && BattleTests.Battle().ViewUI.isCommandInitialized())
					Host.BootScene.Press("battle_btn_attack/btn_");
				return done();
			}, frames);
		}

		// Steps the result's pages with its next button until it leaves; the missing art: each page's clip reaches its stay state, and so do the devils' rows.
		static bool ResultPages(Func<bool> done)
		{
			int frame = 0;
			return Engine.RunUntil(() =>
			{
				var view = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Result.View>();
				if (view != null && ++frame % 20 == 0)
				{
					int page = (int)Art.Field(view, "index");
					if (page >= 1 && page <= 3) ((Animator)Art.Field(view, "anim")).Play("result_solo_" + "abc"[page - 1] + "_stay");
					foreach (var devil in UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Result.DevilView>()) ((Animator)Art.Field(devil, "anim")).Play("result_chara_stay");
				}
				if (view != null && frame % 20 == 10) Host.BootScene.Press("result_solo/btnNext");
				return done();
			}, 1200);
		}

		[Fact]
		public void TheTutorialBattleGuidesTheFirstAttackAndSkillReportsItsWavesAndEndsOnTheMapThroughTheOpening()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToTutorialBattle())
			{
				int acts = 0, enemyActs = 0, turn = 0;
				var lilimMp = new System.Collections.Generic.List<int>();
				int[] wave1 = null;
				Assert.True(Fight(() => Booted.Current == "Result", state =>
				{
					if (state == "PlayerAction") acts++;
					if (state == "EnemyAction") enemyActs++;
					if (state == "ConnectNextWave" || state == "Result") turn = Peltevex.Scenes.Battle.BattleCommon.Singleton<Peltevex.Scenes.Battle.GameManager>.Instance.Wave.Turn;
					if (state == "PlayerCommand" && wave1 != null) lilimMp.Add(BattleTests.Model().PlayerGroup[0].MP);
					if (state != "ConnectNextWave") return;
					wave1 = new[] { turn, acts, enemyActs };
					acts = enemyActs = 0;
				}, 6000));
				// the tutorial's dramas: 003 before the first command (its tap attacks), 004 before the second, 005 and 007 in the second wave (005's tap casts the first skill, Hex), 009 before the result
				Assert.Equal(new[] { "tutorial/002", "tutorial/003", "tutorial/004", "tutorial/005", "tutorial/007", "tutorial/009" }, game.Server.Requests.Where(r => r.Name == "Drama").Select(r => r.Get("path")));
				// at the second wave's first command Lilim's MP is filled (by her maximum, past it) for the guided Hex, which spends 5
				Assert.True(lilimMp[0] > 130);   // her maximum
				Assert.Equal(5, lilimMp[0] - lilimMp[1]);
				var next = game.Server.Last("TutorialBattleNext");
				Assert.Equal("1", next.Get("wave"));
				Assert.Equal(wave1.Select(n => n.ToString()), new[] { next.Get("turn"), next.Get("p_act"), next.Get("e_act") });
				var result = game.Server.Last("TutorialBattleResult");
				Assert.Equal(new[] { turn, acts, enemyActs }.Select(n => n.ToString()), new[] { result.Get("turn"), result.Get("p_act"), result.Get("e_act") });
				Assert.Equal(new[] { "0", "0" }, new[] { result.Get("mem_cnt"), result.Get("dtcr_err") });
				Assert.Equal(new[] { "1", "118" }, new[] { result.Get("result"), result.Get("max_damage") });   // a win; the largest hit, Hex on the first goblin
				var scenes = new System.Collections.Generic.List<string>();
				string[] kodama = null;
				Assert.True(ResultPages(() =>
				{
					if (scenes.LastOrDefault() != Booted.Current) scenes.Add(Booted.Current);
					var row = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Result.DevilView>().FirstOrDefault(d => Booted.Texts(d).Contains("Kodama"));
					if (row != null) kodama = Booted.Texts(row);
					return Booted.Current == "Map";
				}));
				Assert.Contains("9", kodama);   // Kodama's row reached level 9 with its new HP
				Assert.Contains("118", kodama);
				Assert.Equal(new[] { "Result", "Opening", "Map" }, scenes);
			}
		}

		// The battle's cheat counts for the server (mem_cnt, dtcr_err): each detection of an obscured value altered in memory
		// counts for the wave and the whole battle; a detector that stopped with nothing counted is an error.
		[Fact]
		public void AnAlteredObscuredValueIsCountedForTheServerAndAStoppedDetectorIsAnError()
		{
			if (Booted.Fresh(this)) return;
			using (var game = new Booted())
			{
				Peltevex.Scenes.Battle.BattleCommon.ObscuredRandomCryptoKey();   // as each battle entry does
				var cheat = Peltevex.Scenes.Battle.BattleCommon.Singleton<Peltevex.Scenes.Battle.Cheat.DataManager>.Instance;
				Assert.Equal(new[] { 0, 0 }, new[] { cheat.CreateInfo().mem_cnt, cheat.CreateInfo().dtcr_err });
				CodeStage.AntiCheat.ObscuredTypes.ObscuredInt hp = 230;
				object memory = hp;
				memory.GetType().GetField("hiddenValue", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(memory, 9999);   // a memory editor's write
				hp = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)memory;
				Assert.NotEqual(230, (int)hp);
				Assert.Equal(new[] { 1, 1, 0 }, new[] { cheat.CreateInfo().mem_cnt, cheat.GetCheatCountWave(), cheat.CreateInfo().dtcr_err });
				cheat.ClearWave();
				Assert.Equal(new[] { 1, 0 }, new[] { cheat.CreateInfo().mem_cnt, cheat.GetCheatCountWave() });

				Peltevex.Scenes.Battle.BattleCommon.ObscuredRandomCryptoKey();   // the next battle's entry
				cheat = Peltevex.Scenes.Battle.BattleCommon.Singleton<Peltevex.Scenes.Battle.Cheat.DataManager>.Instance;
				CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector.StopDetection();
				Assert.Equal(new[] { 0, 1 }, new[] { cheat.CreateInfo().mem_cnt, cheat.CreateInfo().dtcr_err });
			}
		}
	}
}
