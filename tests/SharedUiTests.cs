/*
 * Drives the shared UI pieces of a booted game by stepping frames through Engine and asserting on
 * the scene and on the requests the server records. It covers the common dialog raised by a failed
 * reply or a broken catalogue, and its close button retrying. It also covers the sound players'
 * sources, a scene change's wipe, the battle toast and the long-press component. Three tests start
 * from Boot. The other three build Booted themselves and set their replies and files before any
 * frame runs.
 */
using System.Linq;
using Peltevex.Common.Animation;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Dialog = Peltevex.Common.UI.Dialog;

namespace Tests
{
	// The shared UI every screen uses, on a game booted to Caution. The host's Clips play the wipe's and the
	// dialog's clips, as it does in a run.
	public class SharedUiTests
	{
		static Booted Boot()
		{
			var game = new Booted();
			// 900 is the frame limit; the test fails if Caution is not reached within it.
			Assert.True(game.RunTo("Caution", 900));
			return game;
		}

		[Fact]
		public void ServerErrorOpensErrorDialogWhoseCloseRetries()
		{
			if (Booted.Fresh(this)) return;
			using (var game = new Booted())
			{
				// A non-zero res_code; the assert below expects the dialog to show the reply's msg
				// text.
				game.Server.Reply("LoadInfo", "{\"res_code\": 1201, \"msg\": \"server error\"}");
				Dialog.View view = null;
				Assert.True(Engine.RunUntil(() => (view = Object.FindObjectOfType<Dialog.View>()) != null, 600));
				Assert.Contains("server error", Booted.Texts(view));
				// Dropping the canned reply and clearing the request log means a LoadInfo found
				// after the press can only come from the retry.
				game.Server.Unreply("LoadInfo");
				game.Server.ClearRequests();
				// Buttons[0] is the dialog's first button; the path is its object's name followed
				// by its btn child.
				Assert.True(Host.BootScene.Press(view.Buttons[0].name + "/btn"));
				Assert.True(game.RunTo("Caution", 900));
				Assert.NotNull(game.Server.Last("LoadInfo"));
			}
		}

		[Fact]
		public void BrokenCatalogueRetriedOnceItIsWholeFinishesTheStart()
		{
			if (Booted.Fresh(this)) return;
			using (var game = new Booted())
			{
				var langs = new[] { "ja/", "en/", "zh_hant/" };
				// An empty array for every language's catalogue, which the dialog reports with the
				// common_ab_parse text.
				foreach (var lang in langs) game.Server.Place(lang + "catalog.json", "[]");
				Dialog.View view = null;
				Assert.True(Engine.RunUntil(() => (view = Object.FindObjectOfType<Dialog.View>()) != null, 600));
				Assert.Contains(TALVORA.Text.Manager.GetText("common_ab_parse"), Booted.Texts(view));
				// Each catalogue is put back from the server's data folder before the press, so
				// the retried start can reach IsDone.
				foreach (var lang in langs) game.Server.Place(lang + "catalog.json", System.IO.File.ReadAllText(System.IO.Path.Combine(game.Server.DataFolder, lang + "catalog.json")));
				Assert.True(Host.BootScene.Press(view.Buttons[0].name + "/btn"));
				Assert.True(Engine.RunUntil(() => Peltevex.Common.Initializer.Instance.IsDone, 900));
			}
		}

		static CriAtomSource[] Sources(string name)
		{
			return GameObject.Find(name).GetComponents<CriAtomSource>();
		}

		[Fact]
		public void BgmSeAndVoiceStartSwitchAndStopTheirCues()
		{
			if (Booted.Fresh(this)) return;
			using (var game = new Booted())
			{
				foreach (var lang in new[] { "ja/", "en/", "zh_hant/" })
				{
					// A catalogue that lists one voice pair for the name x, with one-byte files
					// for the download to fetch.
					game.Server.Place(lang + "catalog.json", "{\"version\": \"1\", \"data\": [{\"name\": \"vo_chr_x.acb\"}, {\"name\": \"vo_chr_x.awb\"}]}");
					game.Server.Place(lang + "vo_chr_x.acb", new byte[] { 1 });
					game.Server.Place(lang + "vo_chr_x.awb", new byte[] { 2 });
				}
				Assert.True(game.RunTo("Caution", 900));

				Peltevex.Sys.Sound.BGM.Player.Play("bgm_a");
				Peltevex.Sys.Sound.BGM.Player.CrossFade("bgm_b");
				Engine.Run(60);
				// After the crossfade and 60 frames, bgm_b must be the only cue sheet still
				// playing.
				Assert.Equal(new[] { "bgm_b" }, Sources("bgm_source").Where(s => s.status == CriAtomSource.Status.Playing).Select(s => s.cueSheet));
				Peltevex.Sys.Sound.BGM.Player.Stop();
				Assert.DoesNotContain(Sources("bgm_source"), s => s.status == CriAtomSource.Status.Playing);

				Peltevex.Common.SE.Play(Peltevex.Common.SE.Cue.DecideNormal);
				Assert.Contains(Sources("se_source"), s => s.cueName == "sys_dec_nrm" && s.status == CriAtomSource.Status.Playing);

				// The download gets 60 frames before the sheet is added and party_001 is played
				// from it.
				TALVORA.Ab.Manager.Download(Peltevex.Game.Summoner.Voice.GetData("x"));
				Engine.Run(60);
				Peltevex.Game.Summoner.Voice.AddCueSheet("x");
				Peltevex.Game.Summoner.Voice.Play("party_001");
				Assert.Contains(Sources("voice_source"), s => s.cueName == "party_001" && s.status == CriAtomSource.Status.Playing);
				Peltevex.Sys.Sound.Voice.Player.Stop();
				Assert.DoesNotContain(Sources("voice_source"), s => s.status == CriAtomSource.Status.Playing);
			}
		}

		[Fact]
		public void SceneChangePlaysItsWipeInAndOut()
		{
			if (Booted.Fresh(this)) return;
			using (var game = Boot())
			{
				Peltevex.Common.Static.GdprVersion = "1";
				Peltevex.Common.Static.Benchmark = true;
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("caution_ui/btn"));
				Assert.True(game.RunTo("Title", 900));
				var title = TALVORA.Scene.Manager.CurrentScene;
				Peltevex.Sys.Scene.Manager.Change("Title", new Peltevex.Sys.Scene.Attribute { wipe = Peltevex.Sys.Scene.Wipe.Vortex });
				// Single fails the test unless exactly one wipe's name starts with vortex_wipe.
				var wipe = Object.FindObjectsOfType<Peltevex.Common.SceneWipe>().Single(w => w.name.StartsWith("vortex_wipe"));
				var anim = wipe.GetComponentInChildren<Animator>(true);
				Assert.True(Engine.RunUntil(() => anim.played.Contains("out"), 120));
				// entry must come before out and neither may repeat; clips with other names are
				// ignored.
				Assert.Equal(new[] { "entry", "out" }, anim.played.Where(p => p == "entry" || p == "out"));
				Assert.NotSame(title, TALVORA.Scene.Manager.CurrentScene);
				// One more frame runs before IsDone is checked.
				Engine.Run(1);
				Assert.True(wipe.IsDone);
				// The scene-change sound is matched by cue id, not by cue name.
				Assert.Contains(Sources("se_source"), s => s.player.CueId == (int)Peltevex.Sound.SE_SYS_CMN.SYS_SCN_CHANGE);
			}
		}

		[Fact]
		public void ToastShowsEachAddedItem()
		{
			if (Booted.Fresh(this)) return;
			using (var game = Boot())
			{
				var toast = Peltevex.Scenes.Battle.UI.BattleInfo.create(null, "battle", "battle_info", "Prefabs/Battle/UI/");
				toast.initialize(0.2f, 40f);
				toast.addItem("first");
				toast.addItem("second");
				Engine.Run(10);
				// GetComponentsInChildren returns hierarchy order, so the texts must appear in the
				// order they were added.
				var shown = toast.root_.GetComponentsInChildren<Peltevex.Scenes.Battle.UI.BattleInfoItem>().Select(i => i.text_.text);
				Assert.Equal(new[] { "first", "second" }, shown);
			}
		}

		[Fact]
		public void LongPressFiresAfterHalfASecond()
		{
			if (Booted.Fresh(this)) return;
			using (var game = Boot())
			{
				int fired = 0, clicked = 0;
				var press = new GameObject("pressable").AddComponent<Peltevex.Common.UI.LongPressEvent>();
				press.onLongPress.AddListener(() => fired++);
				press.onClick.AddListener(() => clicked++);
				var data = new PointerEventData(EventSystem.current);
				ExecuteEvents.Execute(press.gameObject, data, ExecuteEvents.pointerDownHandler);
				// After 10 frames nothing has fired yet, but the long-press view is already
				// showing.
				Engine.Run(10);
				Assert.Equal(0, fired);
				Assert.True(Peltevex.Common.UI.LongPressView.IsView);
				// 30 more frames, 40 in all, and the long press has fired exactly once.
				Engine.Run(30);
				Assert.Equal(1, fired);
				ExecuteEvents.Execute(press.gameObject, data, ExecuteEvents.pointerUpHandler);
				Assert.False(Peltevex.Common.UI.LongPressView.IsView);
				// Once the long press has fired, this click must not reach onClick.
				ExecuteEvents.Execute(press.gameObject, data, ExecuteEvents.pointerClickHandler);   // the release's click
				Assert.Equal(0, clicked);
			}
		}
	}
}
