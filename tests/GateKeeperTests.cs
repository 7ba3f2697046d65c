using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The gatekeeper: a raid-boss tile on a gate floor, its confirm, the gate battle and the supporters' shared damage (GateKeeperSupportDamage).
	public class GateKeeperTests
	{
		// The gatekeeper's battle: the quest battle's party against the Slime as the keeper (enemy type 2), in one wave of a 20-turn limit.
		static string Entry()
		{
			var entry = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "BattleEntry.json"))
				.Replace("\"wave_max\": 2", "\"wave_max\": 1").Replace("\"gk_limit_turn\": 0", "\"gk_limit_turn\": 20");
			int i = entry.IndexOf("\"enemy_type\": 0");
			return entry.Substring(0, i) + "\"enemy_type\": 2" + entry.Substring(i + 15);
		}

		static void Tap()
		{
			Input.SetMouseButton(0, true);
			Engine.Step();
			Input.SetMouseButton(0, false);
			Engine.Run(10);
		}

		// From the floor's raid-boss tile through its confirm into the gatekeeper's battle, through its start presentation.
		static Booted ToKeeper()
		{
			// the missing art: the gatekeeper's floor model's camera target node, once the floor has loaded its bundle
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (scene.name == "gd_stage_01") new GameObject("camera_target").transform.SetParent(((GameObject)TALVORA.Ab.Manager.LoadAsset("dvl_mdl_0005.prefab")).transform);
			};
			var game = DungeonTests.ToFloor(ctx => ctx["floor"]["unit"][5] = (1L << 19) | (1L << 38));   // a raid boss east of the start
			game.Server.Reply("GateDungeonBattleEntry", Entry());
			DungeonArt.Slots(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Dungeon.View>().eventView, "questionRoot", 2);   // the missing art: the confirm's two answer places
			BattleTests.Stage();
			BattleTests.BattleUi();
			Assert.True(Host.BootScene.Press("dungeon_ui/btnRight"));
			Assert.True(Engine.RunUntil(() => Booted.Texts().Contains("dungeon_raid_battle_info"), 300));
			Tap();
			DungeonArt.Click(UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Dungeon.UI.DungeonButtonView>().Single(v => Booted.Texts(v).Contains("dungeon_raid_battle_yes")).GetComponentInChildren<UnityEngine.UI.Button>().gameObject);
			Assert.True(Engine.RunUntil(() => game.Server.Last("GateDungeonBattleEntry") != null, 300));
			// the gatekeeper's event and battle
			Assert.Equal(new[] { "5", "6", "4" }, new[] { game.Server.Last("GateDungeonFloorUpdate").Get("map_pos"), game.Server.Last("GateDungeonFloorUpdate").Get("event_type"), game.Server.Last("GateDungeonBattleEntry").Get("battle_type") });
			BattleTests.Models("0002", "0004", "slime", "goblin");
			Assert.True(Engine.RunUntil(() => BattleTests.State() == "BattleStart", 900));
			BattleTests.Cameras();
			Assert.True(BattleTests.Play(() => BattleTests.State() == "WaveStart", 300));
			Engine.Run(120);
			// the missing art: the entry clips' events of the press turns and the menu, auto and speed buttons, which the gatekeeper's start waits for
			((Animator)BattleTests.Part(BattleTests.Battle().ViewUI.Pressturn, "animator_")).GetComponent<Peltevex.Common.Animation.EventReceiver>().OnAnimationEvent(0);
			UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Battle.UI.AnimEvent.Menu>().OnEntryEnd();
			UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Battle.UI.AnimEvent.BtnAuto>().SendMessage("OnEntry");
			UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Battle.UI.AnimEvent.BtnSpeed>().SendMessage("OnEntry");
			Assert.True(BattleTests.Model().EnemyGroup[0].IsGateKeeper);
			return game;
		}

		[Fact]
		public void WhenThePressTurnsAreSpentTheSupportersDamageFromGateKeeperSupportDamageHitsTheKeeper()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToKeeper())
			try
			{
				var keeper = BattleTests.Model().EnemyGroup[0];
				var coop = BattleTests.Battle().ViewUI.GKUserTurn;
				// the missing art: the shared turn's two supporter places, each with its animator and end event
				DungeonArt.Slots(coop, "userRoots", 2);
				DungeonArt.Slots(coop, "userAnimators", 2);
				var ends = DungeonArt.Field<Animator[]>(coop, "userAnimators").Select(a => a.gameObject.AddComponent<Peltevex.Scenes.Battle.UI.GkPlayerInfoRootEvent>()).ToArray();

				Assert.True(BattleTests.Pass(() => game.Server.Last("GateKeeperSupportDamage") != null, 3000));
				Assert.Equal(0, BattleTests.Model().PlayerGroup.PressTurn.Count);
				Assert.Equal(keeper.HPMax, keeper.HP);
				Assert.True(BattleTests.Play(() => BattleTests.State() == "CooperativeDamage" && coop.gameObject.activeSelf, 300));
				Engine.Run(30);
				coop.GetComponentInChildren<Peltevex.Scenes.Battle.UI.GkCoopTrunEvent>(true).onUserAnimationBegin();   // the missing art: the shared turn's title clip's event
				// each supporter's strike ends with its clip's event (missing art); the last one deals the damage the reply names
				Assert.True(BattleTests.Play(() => { foreach (var e in ends.Where(e => e.onEnd != null)) { var end = e.onEnd; e.onEnd = null; end(); } return keeper.HP < keeper.HPMax; }, 900));
				Assert.Equal(200 - 150, keeper.HP);
				Assert.Equal(150, Peltevex.Scenes.Battle.BattleCommon.Singleton<Peltevex.Scenes.Battle.GameManager>.Instance.Data.GD.CoopDamageSum);
				Assert.True(BattleTests.Play(() => BattleTests.State() == "EnemyStart", 600));   // the shared turn closes the player's turn
			}
			finally { BattleTests.EndInside(); }
		}

		[Fact]
		public void WithNoSupportersThePlayersTurnSimplyEndsAndTheKeeperIsNotHit()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToKeeper())
			try
			{
				game.Server.Reply("GateKeeperSupportDamage", "{\"res_code\":0,\"users\":[],\"damage\":150}");
				var states = new System.Collections.Generic.HashSet<string>();
				Assert.True(BattleTests.Pass(() => { states.Add(BattleTests.State()); return BattleTests.State() == "EnemyStart"; }, 3000));
				Assert.NotNull(game.Server.Last("GateKeeperSupportDamage"));
				Assert.DoesNotContain("CooperativeDamage", states);
				var keeper = BattleTests.Model().EnemyGroup[0];
				Assert.Equal(keeper.HPMax, keeper.HP);
				Assert.Equal(0, Peltevex.Scenes.Battle.BattleCommon.Singleton<Peltevex.Scenes.Battle.GameManager>.Instance.Data.GD.CoopDamageSum);
			}
			finally { BattleTests.EndInside(); }
		}
	}
}
