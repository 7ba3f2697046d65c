using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The main menu and the screens it leads to, reached from Home's footer after the Notice pop-up closes.
	// The menu's buttons sit in its prefab's array (missing here), so a test raises the view's own onClickBtn.
	public class ScreensBTests
	{
		static void ToMenu(Booted game)
		{
			game.CloseNotice();
			Assert.True(Host.BootScene.Press("main_menu/btnMenu"));
			Assert.True(Playing(game, "Menu"));
		}

		// RunTo returns once the scene is current; its control starts when the wipe has uncovered it.
		static bool Playing(Booted game, string sceneId)
		{
			return Engine.RunUntil(() => game.RunTo(sceneId, 1) && TALVORA.Scene.Manager.CurrentScene.state == TALVORA.Scene.Base.State.Play, 900);
		}

		static void Choose(Peltevex.Scenes.Menu.Control.NextScene button)
		{
			Object.FindObjectOfType<Peltevex.Scenes.Menu.View>().onClickBtn((int)button);
		}

		[Fact]
		public void MenuShowsItsInfoAndGoesBackHome()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				ToMenu(game);
				Assert.Contains(TALVORA.Text.Manager.GetText("menu_msg"), Booted.Texts());
				Assert.True(Host.BootScene.Press("button_back/btn"));
				Assert.True(game.RunTo("Home", 600));
			}
		}

		[Fact]
		public void ProfileShowsUserInfoAndRenames()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				ToMenu(game);
				Choose(Peltevex.Scenes.Menu.Control.NextScene.Profile);
				Assert.True(Playing(game, "Profile"));
				Assert.NotNull(game.Server.Last("UserInfo"));
				Assert.Contains(TALVORA.Text.Manager.GetText("profile_record_story_value", 23), Booted.Texts());
				var name = Object.FindObjectsOfType<UnityEngine.UI.InputField>().First(f => f.name == "inpName");
				Assert.Equal("Player", name.text);
				name.text = "Newname";
				name.onEndEdit.Invoke("Newname");
				Engine.Run(30);
				Assert.Equal("Newname", game.Server.Last("UserRename").Get("name"));
				Assert.Equal("Newname", Peltevex.Game.PlayerInfo.Model.User.name);
			}
		}

		[Fact]
		public void SettingShowsServerSettingsAndSavesThemOnBack()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				ToMenu(game);
				Choose(Peltevex.Scenes.Menu.Control.NextScene.Option);
				Assert.True(Playing(game, "Setting"));
				var tabs = Object.FindObjectOfType<Peltevex.Scenes.Setting.View>().GetComponentInChildren<Peltevex.Common.UI.Tab>(true);
				tabs.GetComponentsInChildren<UnityEngine.UI.Toggle>(true).Where(t => t.name == "tgl").ElementAt(1).isOn = true;   // the Sound tab
				var bgm = Object.FindObjectsOfType<UnityEngine.UI.Slider>().First(s => s.name == "slider_bgm_sound");
				Assert.Equal(1f, bgm.value);   // the missing prefab's slider keeps Unity's 0..1 range
				bgm.value = 0f;
				Assert.True(Host.BootScene.Press("button_back/btn"));
				Assert.True(Playing(game, "Menu"));
				var save = game.Server.Last("SettingSave");
				Assert.Equal("0", save.Get("volume_bgm"));
				Assert.Equal("1", save.Get("push_ap"));
				Assert.Equal("0", save.Get("push_pp"));
				Assert.Equal("2", save.Get("text_speed"));
			}
		}

		[Fact]
		public void SettingSaveFailureOffersRetryAndLeavesWithoutSaving()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.Server.Reply("SettingSave", "{\"res_code\": 1201, \"msg\": \"server error\"}");
				ToMenu(game);
				Choose(Peltevex.Scenes.Menu.Control.NextScene.Option);
				Assert.True(Playing(game, "Setting"));
				Assert.True(Host.BootScene.Press("button_back/btn"));
				Peltevex.Common.UI.Dialog.View dialog = null;
				Assert.True(Engine.RunUntil(() => (dialog = Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>()) != null, 300));
				Assert.Contains(TALVORA.Text.Manager.GetText("setting_connect_failure_txt"), dialog.GetComponentsInChildren<UnityEngine.UI.Text>(true).Select(t => t.text));
				Assert.True(Host.BootScene.Press(dialog.Buttons[1].name + "/btn"));   // retry sends again
				var first = dialog;
				Assert.True(Engine.RunUntil(() => (dialog = Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>()) != null && dialog != first, 300));
				Assert.Equal(2, game.Server.Requests.Count(q => q.Name == "SettingSave"));
				Assert.True(Host.BootScene.Press(dialog.Buttons[0].name + "/btn"));   // end leaves
				Assert.True(Playing(game, "Menu"));
				Assert.Equal(2, game.Server.Requests.Count(q => q.Name == "SettingSave"));
			}
		}
	}
}
