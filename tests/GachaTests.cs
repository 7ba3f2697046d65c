using System.Linq;
using UnityEngine;
using Xunit;
using Peltevex.Scenes.GachaScene;

namespace Tests
{
	// The gacha from Home's footer: its list (Gacha.json: 21 gems, 22 medals, 23 shards), the lineup page, the shard
	// exchange, and a draw's reveal and result list.
	public class GachaTests
	{
		static Booted ToGacha()
		{
			var game = LoginTests.ToHome();
			// The draw scene's 3-D stage (art): the "gacha" scene's root tagged "scene", holding the reveal's View3D and its lit background mesh.
			Art.Slots<View3D>("gacha", "fadeMeshes", 1);
			((Renderer[])Art.Field(Art.Prefab("gacha").GetComponent<View3D>(), "fadeMeshes"))[0].material.SetFloat("_SelfIllumination", 1f);
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "gacha") Object.Instantiate(Art.Prefab("gacha").GetComponent<View3D>()).tag = "scene"; };
			game.CloseNotice();
			Assert.True(Host.BootScene.Press("main_menu/btnGacha"));
			Assert.True(game.RunTo("Gacha", 900));
			Engine.Run(60);
			return game;
		}

		// The end of a clip of the reveal (art): its receiver gets the clip's event.
		static void ClipEnds(Component view, string receiver, int id = 0)
		{
			((Peltevex.Common.Animation.EventReceiver)Art.Field(view, receiver)).OnAnimationEvent(id);
			Engine.Run(10);
		}

		[Fact]
		public void DrawRevealsEachDevilThenListsThemAndGoesBackToTheList()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToGacha())
			{
				Assert.Contains("Devil Summon", Booted.Texts());
				Assert.True(Host.BootScene.Press("btnViewExec/btn"));   // single draw: the confirm dialog
				Engine.Run(30);
				Assert.Contains("gacha_confirm_ok", Booted.Texts());
				Assert.Null(game.Server.Last("GachaExec"));
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));   // its OK
				Assert.True(game.RunTo("GachaScene", 900));
				Assert.Equal(new[] { "21", "0" }, new[] { "id", "multi" }.Select(game.Server.Last("GachaExec").Get));
				Engine.Run(30);
				Booted.ClipEnds(Object.FindObjectOfType<View3D>(), 1);   // the 3-D summoning clip's end (art)
				var view = Object.FindObjectOfType<View>();
				foreach (var greeting in new[] { "I shall keep you company.", "The forest greets you." })   // GachaExec.json: Lilim, then Kodama
				{
					ClipEnds(view, "anim_event");   // the devil's entry clip
					Assert.Contains(greeting, Booted.Texts());
					Assert.True(Host.BootScene.Press("gacha_result_ui/btn_next_wall"));
					ClipEnds(view, "anim_anim_event");   // its exit clip
				}
				Assert.True(game.RunTo("GachaScene.GachaResult", 300));
				var list = Object.FindObjectOfType<Peltevex.Scenes.GachaScene.GachaResult.View>();
				Assert.Equal(new long[] { 507, 508 }, list.GetComponentsInChildren<Peltevex.Game.Devil.IconSBtnView>().Select(i => i.Devil.uniq));
				Assert.NotNull(Peltevex.Game.DevilList.Model.GetDevil(508));   // now owned
				Assert.True(Host.BootScene.Press("gacha_10exec_premier_result_list_ui/btn"));
				Assert.True(game.RunTo("Gacha", 600));
			}
		}

		// The first devil's summoning dims the stage's background over the cutscene (2 s, to half).
		[Fact]
		public void SummoningDimsTheStageOverItsCutscene()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToGacha())
			{
				Assert.True(Host.BootScene.Press("btnViewExec/btn"));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));
				Assert.True(game.RunTo("GachaScene", 900));
				Engine.Run(90);
				var mesh = ((Renderer[])Art.Field(Object.FindObjectOfType<View3D>(), "fadeMeshes"))[0];
				Assert.Equal(0.5f, mesh.material.GetFloat("_SelfIllumination"), 1);
			}
		}

		[Fact]
		public void LineupOpensTheDrawsPageAndClosesBack()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToGacha())
			{
				Assert.True(Host.BootScene.Press("gacha_premium_item(Clone)(Clone)/btnDetail"));
				Assert.True(game.RunTo("GachaLineup", 300));
				var page = Object.FindObjectOfType<Peltevex.Game.WebView.View>().GetComponent<UniWebView>();
				Assert.Equal(game.Server.Address + "webview/GachaLineupView.do?id=21&lang=" + Peltevex.Common.Static.LanguageServerCode, page.url);
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("Gacha", 300));
			}
		}

		[Fact]
		public void ExchangeTurnsShardsIntoADevil()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToGacha())
			{
				DevilTests.Tab(2);   // the exchange tab
				Assert.Contains("25", Booted.Texts());   // shards owned
				Assert.True(Host.BootScene.Press("btnViewExec/btn"));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));
				Engine.Run(60);
				Assert.Equal("23", game.Server.Last("ExchangeExec").Get("id"));
				Assert.Contains("gacha_exchange_exec_msg", Booted.Texts());
				Assert.Contains("15", Booted.Texts());   // 25 less the 10 spent
				Assert.Equal(6, Peltevex.Game.DevilList.Model.GetDevil(509).id);   // the Valkyrie is owned
			}
		}

		[Fact]
		public void MedalDrawPlaysItsRevealAtOnceAndListsTheDevils()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToGacha())
			{
				Art.Slots<Peltevex.Scenes.GachaScene.GachaResult.View>("Prefabs/GachaScene/gacha_10exec_prize_result_ui", "trs_devils", 10);   // the list's ten places (art)
				DevilTests.Tab(1);   // the medal tab
				Assert.True(Host.BootScene.Press("btnViewExec/btn"));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));
				Assert.True(game.RunTo("GachaScene", 900));
				Assert.Equal("22", game.Server.Last("GachaExec").Get("id"));
				Engine.Run(30);
				Booted.ClipEnds(Object.FindObjectOfType<View3D>(), 2);   // the 3-D clip's end (art)
				Assert.True(game.RunTo("GachaScene.GachaResult", 300));
				var list = Object.FindObjectOfType<Peltevex.Scenes.GachaScene.GachaResult.View>();
				Assert.Equal(new long[] { 507, 508 }, list.GetComponentsInChildren<Peltevex.Game.Devil.IconSBtnView>().Select(i => i.Devil.uniq));
			}
		}
	}
}
