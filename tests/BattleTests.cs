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
		// What the quest party screen does on its battle button (BattleQuestParty.Control.MoveBattle): BattleEntry, then Load → Battle.
		static void Entry(int quest)
		{
			new Peltevex.Scenes.Battle.Connect().RequestEntry(quest, 1, 0, 1, 0, 0, (res, code, msg) =>
			{
				var entry = (Peltevex.Http.Battle.BattleEntryResponse)res;
				var next = Peltevex.Sys.Scene.Attribute.NoReturnNoAnim;
				var arg = new Peltevex.Scenes.Battle.Argument(res, quest, "Area", 1, 0, 0, false, false, false, false);
				arg.SetDrop(true, true);
				arg.SetQuest(1);
				next.arg = arg;
				var attr = Peltevex.Sys.Scene.Attribute.Backable;
				attr.unload = true;
				attr.wipe = Peltevex.Sys.Scene.Wipe.Battle;
				attr.arg = new Peltevex.Scenes.Load.Argument(Peltevex.Game.Load.Model.GetBattleAssetBundle(entry.btl_bd, entry.stage_name, entry.parties,
					entry.enemies, entry.enemy_src, entry.item, entry.helper, entry.smn_skl_support_list), "Battle", next);
				Peltevex.Sys.Scene.Manager.Change("Load", attr, null);
			});
		}

		// The missing art: the battle view prefab's unit positions, and the 3-D stage scene's camera (with its child camera), stage view and effect pools.
		static void Stage()
		{
			var view = Resources.Load<GameObject>("Prefabs/Battle/view").GetComponent<Peltevex.Scenes.Battle.View>();
			view.playerPositions_ = Enumerable.Range(0, 5).Select(i => new GameObject("player" + i).transform).ToArray();
			view.enemyPositions_ = Enumerable.Range(0, 5).Select(i => new GameObject("enemy" + i).transform).ToArray();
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
		static void Models(params string[] imgs)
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
			var f = part.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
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

		static void Set(object owner, string field, object value)
		{
			owner.GetType().GetField(field, Any).SetValue(owner, value);
		}

		static object Part(object owner, string field)
		{
			return owner.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(owner);
		}

		static T Ui<T>(string name) where T : Component
		{
			return ((GameObject)Resources.Load(Peltevex.Scenes.Battle.ResourcePath.createUI(name))).GetComponent<T>();
		}

		// The battle UI prefabs' slot arrays.
		static void BattleUi()
		{
			Slots(Part(Ui<Peltevex.Scenes.Battle.UI.View>("battle_ui"), "battleSimpleInfo_"), "mRoots", 5);
			Slots(Ui<Peltevex.Scenes.Battle.UI.Situation.View>("battle_situation"), "playerRoot_", 9);
			Slots(Ui<Peltevex.Scenes.Battle.UI.Situation.View>("battle_situation"), "enemyRoot_", 7);
			Slots(Part(Ui<Peltevex.Scenes.Battle.UI.View>("battle_ui"), "viewStatus"), "transforms_", 5);
		}

		static Peltevex.Scenes.Battle.Control Battle()
		{
			return UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Battle.Control>();
		}

		static string State()
		{
			var c = Battle();
			return c == null ? null : Enum.GetName(typeof(Peltevex.Scenes.Battle.Control).GetNestedType("State", Any), ((TALVORA.Common.Mode)Part(c, "mode_")).get());
		}

		// From Home to a battle as the quest party screen starts one, with the art the stage and views lack.
		static Booted ToBattle()
		{
			var game = LoginTests.ToHome();
			game.CloseNotice();
			Stage();
			BattleUi();
			Entry(11);
			Models("imp", "oni", "slime");
			Assert.True(Engine.RunUntil(() => State() == "BattleStart", 900));
			return game;
		}

		// A test that ends inside the battle releases what the battle scene's destruction would (Scene.OnDestroyScene), before the engine goes.
		static void EndInside()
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
				Assert.Equal(new[] { "11", "1", "0", "1" }, new[] { entry.Get("stage"), entry.Get("main_smn"), entry.Get("sub_smn"), entry.Get("main_idx") });
				Assert.Equal("0", entry.Get("is_auto"));
				Assert.Equal("Battle", Booted.Current);
				// the Load scene loaded what GetBattleAssetBundle listed from the reply: the stage, the party's and the enemies' models
				foreach (var name in new[] { "st_001.unity", "dvl_mdl_imp.prefab", "dvl_mdl_oni.prefab", "dvl_mdl_slime.prefab", "vo_chr_male.acb" })
					Assert.True(TALVORA.Ab.Manager.GetData(name).IsLoaded, name);
				var model = Peltevex.Scenes.Battle.BattleCommon.Singleton<Peltevex.Scenes.Battle.GameManager>.Instance.Model;
				Assert.Equal(new[] { "Imp", "Imp", "Oni" }, Enumerable.Range(0, model.PlayerGroup.Length).Select(i => model.PlayerGroup[i].Name).OrderBy(n => n));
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
	}
}
