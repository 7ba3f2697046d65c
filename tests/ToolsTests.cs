using System;
using System.IO;
using System.Linq;
using Peltevex._Test;
using Peltevex.Game;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Tools, test scenes and the debug menu: each is loaded by the engine from a scene of its own, which holds
	// the component (made here as that scene would) and feeds its messages and immediate-mode GUI.
	public class ToolsTests
	{
		// A tool's own scene, loaded instead of the game's boot scene.
		static void ToolScene()
		{
			Engine.Reset();
			Engine.DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		}

		// Missing art: a devil model, its head 2 above its root and its camera_target where its attributes keep it.
		static GameObject Devil()
		{
			var model = (GameObject)Resources.Load("Models/Devil/devil");
			model.GetComponent<DevilAttributes>().head_.localPosition = new Vector3(0, 2, 0);
			new GameObject("camera_target").transform.SetParent(model.transform, false);
			model.transform.Find("camera_target").localPosition = new Vector3(0, 2f / 3, 0);
			return model;
		}

		[Fact]
		public void DebugMenuOpensOnAnErrorSwitchesTabsAndItsFlagStopsTheJump()
		{
			if (Booted.Fresh(this)) return;
			ToolScene();
			var menu = new GameObject(TALVORA.DebugMenu.Manager.Name).AddComponent<TALVORA.DebugMenu.Manager>();
			menu.gameObject.AddComponent<Peltevex.DebugMenu.Initializer>();
			Engine.Run(2);
			Assert.False(menu.enabled);
			Assert.Null(menu.GetComponent<Peltevex.DebugMenu.Initializer>());   // it takes itself off on its first frame
			Debug.Log("plain line");
			Debug.LogError("broken part");
			Engine.Run(1);
			Assert.True(menu.enabled);   // the error opened the menu on the error tab
			Assert.Contains(GUI.Shown, s => s.Contains("broken part") && !s.Contains("plain line"));
			GUI.Press("Debug Log [Log]");
			Engine.Run(2);
			Assert.Contains(GUI.Shown, s => s.Contains("plain line"));
			foreach (var label in new[] { "Root", "System", "デバッグログ", "エラー時のログ強制表示を無効化" })
			{
				GUI.Press(label);
				Engine.Run(1);
			}
			Assert.Contains(" / Root / System / デバッグログ", GUI.Shown);
			Assert.True(TALVORA.DebugMenu.Manager.Flag.GetFlag(TALVORA.DebugMenu.FlagType.DisableLogAutoDisp));
			Debug.LogError("another");
			Engine.Run(1);
			Assert.Equal(0, menu.TabIndex);   // the flag keeps the menu on its tab
		}

		// The screenshot uploader beside the game: Home hands it the player's name, a shake captures the screen and
		// sends it with a token fetched first, to the address it is given (the server stand-in's).
		[Fact]
		public void UploaderSendsAShakenScreenshotWithAFreshTokenToItsServer()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				TALVORA.DevCap.Manager.uploadURL = game.Server.Address + "devcap/Upload.do";
				game.Server.Reply("Upload", r => r.Method == "GET" ? "token-7" : "saved");   // the capture server's side
				new GameObject("DevCap").AddComponent<TALVORA.DevCap.Manager>();
				Input.acceleration = new Vector3(0, 3, 0);
				Engine.Run(5);
				Input.acceleration = new Vector3(0, 0, -1);
				Engine.Run(10);
				var sent = game.Server.Requests.Where(r => r.Name == "Upload").ToArray();
				Assert.Equal(new[] { "GET", "POST" }, sent.Select(r => r.Method));
				Assert.Equal("token-7", sent[1].Get("csrfmiddlewaretoken"));
				Assert.Equal(Peltevex.Game.PlayerInfo.Model.User.name, sent[1].Get("UserName"));
				Assert.Equal("640", sent[1].Get("Width"));
				Assert.StartsWith("\x89PNG", sent[1].Get("Capture"));
			}
		}

		[Fact]
		public void UploaderWithoutAnAddressRemovesItself()
		{
			if (Booted.Fresh(this)) return;
			ToolScene();
			var devCap = new GameObject("DevCap").AddComponent<TALVORA.DevCap.Manager>();
			Engine.Run(1);
			Assert.True(devCap == null);
		}

		[Fact]
		public void HomeFormationPutsAHeadOnEachSlotAndCyclesTheCameraThroughTheirTargets()
		{
			if (Booted.Fresh(this)) return;
			ToolScene();
			var slots = new[] { new Vector3(0, 1, 0), new Vector3(3, 1, 0) }.Select(p => { var t = new GameObject("pos").transform; t.position = p; return t; }).ToArray();
			var cameras = new[] { new GameObject("cam0", typeof(Camera)).GetComponent<Camera>(), new GameObject("cam1", typeof(Camera)).GetComponent<Camera>() };
			var formation = new GameObject("formation").AddComponent<HomeDevilFormation>();
			formation.devils = new[] { Devil() };
			formation.pos = slots;
			formation.cameras = cameras;
			formation.cameraOffsetPos = new[] { new Vector3(0, 0, -2), new Vector3(0, 0, -2) };
			formation.uiAnims = new[] { new GameObject("ui", typeof(Animator)).GetComponent<Animator>() };
			formation.sceneName = "home_stage";
			formation.cameraType = HomeDevilFormation.CameraType.InFrontOfDevilHead;
			formation.cameraIsRandomTarget = true;
			formation.cameraChangeInterval = 1f;
			formation.cameraChangeOffsetZ = new Vector2(2, 2);
			formation.cameraChangeFOV = new Vector2(40, 40);
			cameras[0].fieldOfView = 60;
			Engine.Run(5);
			Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("home_stage").isLoaded);
			Assert.Equal("entry", formation.uiAnims[0].played.Single());
			for (int i = 0; i < 2; i++)
			{
				var devil = slots[i].GetComponentInChildren<DevilAttributes>();
				Assert.Equal(slots[i].position, devil.head_.position);
				Assert.Equal(slots[i].position + new Vector3(0, 0, -2), cameras[i].transform.position);
			}
			var first = slots[0].GetComponentInChildren<DevilAttributes>();
			Engine.Run(30);   // a second: the camera moves to the first devil's target
			Assert.Equal(40f, cameras[0].fieldOfView);
			Assert.Equal(2f, Vector3.Distance(first.cameraTarget_.position, cameras[0].transform.position), 3);
			Engine.Run(60);   // past the last devil, back to where it stood
			Assert.Equal(60f, cameras[0].fieldOfView);
			GUI.Press("devil");
			Engine.Run(5);
			Assert.True(first == null);
			Assert.All(slots, s => Assert.Equal(1, s.childCount));
		}

		[Fact]
		public void SceneChangerLoadsTheNextSceneAndWrapsAround()
		{
			if (Booted.Fresh(this)) return;
			ToolScene();
			var changer = new GameObject("changer").AddComponent<Assets.Application.Scenes._Test.HomeDevilFomation.Scripts.SceneChanger>();
			changer.scenes = new[] { "formation_a", "formation_b" };
			Engine.Run(1);
			foreach (var name in new[] { "formation_b", "formation_a" })
			{
				GUI.Press("Next");
				Engine.Run(2);
				Assert.Equal(name, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			}
			Assert.True(changer != null);
		}

		// Missing art: the devil's particle effect and its mesh with a height-gradation material.
		[Fact]
		public void ScaleTestKeysRescaleTheDevilsGradationAndEffectsOnce()
		{
			if (Booted.Fresh(this)) return;
			ToolScene();
			var devil = UnityEngine.Object.Instantiate(Devil());
			devil.transform.position = new Vector3(0, 0.5f, 0);
			devil.transform.localScale = new Vector3(2, 2, 2);
			var effect = new GameObject("aura", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			effect.transform.SetParent(devil.transform);
			var mesh = new GameObject("body", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
			mesh.transform.SetParent(devil.transform);
			mesh.sharedMaterial = new Material((Shader)null);
			mesh.sharedMaterial.SetFloat("_HeightGrad", 1.5f);
			new GameObject("test").AddComponent<_DevilScaleTest>().devil = devil;
			Engine.Run(1);
			Input.PressKey(KeyCode.Alpha2);
			Engine.Run(1);
			Assert.Equal(3f, mesh.materials[0].GetFloat("_HeightGrad"));
			Assert.Equal(0.5f, mesh.materials[0].GetFloat("_HeightGradBase"));
			for (int i = 0; i < 3; i++)
			{
				Input.PressKey(KeyCode.Alpha1);
				Engine.Run(1);
				Assert.Equal(2f, effect.main.startSizeMultiplier);   // a second press finds no new scale
			}
		}
	
		[Fact]
		public void CameraEditorPreviewsItsClipOnDummyUnits()
		{
			if (Booted.Fresh(this)) return;
			ToolScene();
			var camera = new GameObject("Main Camera", typeof(Camera));
			camera.tag = "MainCamera";
			camera.transform.SetParent(new GameObject("rig").transform);
			var editor = new GameObject("CameraEditor").AddComponent<Peltevex.Tools.CameraEditor>();
			// Missing art: the editor scene's battle view with its five slots a side.
			var view = UnityEngine.Object.Instantiate((GameObject)Resources.Load("Prefabs/Battle/view")).GetComponent<Peltevex.Scenes.Battle.View>();
			view.transform.SetParent(editor.transform);
			Func<float, Transform[]> slots = z => Enumerable.Range(0, 5).Select(i => { var t = new GameObject("pos" + i).transform; t.SetParent(view.transform); t.localPosition = new Vector3(2 * i - 4, 0, z); return t; }).ToArray();
			view.playerPositions_ = slots(-3);
			view.enemyPositions_ = slots(3);
			var devil = Devil();
			editor.playerUnitPrefabs_ = new[] { devil, devil, null, null, null };
			editor.enemyUnitPrefabs_ = new[] { devil, devil, devil, null, null };
			editor.deadParty_ = new bool[5];
			editor.deadEnemy_ = new bool[5];
			editor.bsRadius_ = new float[5];
			editor.cameraType_ = "preview";
			editor.targetPC_ = Peltevex.Tools.CameraEditor.TargetPC.PC1;
			editor.targetEnemy_VP_ = Peltevex.Tools.CameraEditor.TargetEnemy_VP.ENEMY2;
			// Missing art: the clip (a camera over the chosen player's shoulder, on the chosen enemy, its view fitted to all enemies).
			var node = new Peltevex.Scenes.Battle.CameraAnimation.Node { origin_ = 2, target_ = 3, originOffset_ = new Vector3(0, 1, -2), fitTarget_ = 1, fovyMax_ = 90 };
			editor.CameraManager.add("preview").add(node);
			Engine.Run(3);
			Assert.Equal(view.playerPositions_[1], view.playerUnits_[1].transform.parent);
			Assert.Null(view.playerUnits_[2]);
			Assert.Equal(view.playerPositions_[1].position + new Vector3(0, 1, -2), camera.transform.position);
			var look = view.enemyVPs_[2].position - camera.transform.position;
			Assert.Equal(0f, Vector3.Angle(look, camera.transform.forward), 2);
			float all = camera.GetComponent<Camera>().fieldOfView;
			editor.deadEnemy_[0] = true;
			Engine.Run(1);
			Assert.False(view.enemyUnits_[0].activeSelf);
			Assert.InRange(camera.GetComponent<Camera>().fieldOfView, 1f, all - 1);   // the dead one leaves the fit
			editor.targetPC_ = Peltevex.Tools.CameraEditor.TargetPC.PC0;
			Engine.Run(1);
			Assert.Equal(view.playerPositions_[0].position + new Vector3(0, 1, -2), camera.transform.position);
		}

		// Missing art: the battle UI's summoner panel and its status row (five slots and the MP pop-up).
		[Fact]
		public void CameraEditorGuiOptionLaysOutAStillBattleUi()
		{
			if (Booted.Fresh(this)) return;
			ToolScene();
			var ui = (GameObject)Resources.Load("Prefabs/Battle/UI/battle_ui");
			foreach (var path in new[] { "summoner", "status", "status/00", "status/01", "status/02", "status/03", "status/04", "status/mp_pop" })
			{
				int slash = path.LastIndexOf('/');
				new GameObject(path.Substring(slash + 1)).transform.SetParent(slash < 0 ? ui.transform : ui.transform.Find(path.Substring(0, slash)), false);
			}
			var host = new GameObject("CameraEditorGUIOption");
			host.SetActive(false);
			var option = host.AddComponent<Peltevex.Tools.CameraEditorGUIOption>();
			option.pBattleUI = ui;
			option.pStatus = (GameObject)Resources.Load("Prefabs/Battle/UI/battle_chara_status");
			option.showGUI = true;
			host.SetActive(true);
			var copy = GameObject.Find("battle_ui(Clone)");
			Assert.Empty(copy.GetComponentsInChildren<Peltevex.Scenes.Battle.UI.CommandView>(true));   // the live command view is taken out
			Assert.False(copy.transform.Find("status/mp_pop").gameObject.activeSelf);
			var slots = new[] { "00", "01", "02", "03", "04" }.Select(n => copy.transform.Find("status/" + n).GetChild(0).GetComponentInChildren<Animator>()).ToArray();
			Assert.Equal(new[] { "active", "entry", "entry", "entry", "entry" }, slots.Select(a => a.played.Single()));
		}
	}
}
