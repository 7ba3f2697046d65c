/*
 * Drives the boot flow from the Caution scene through the consent page and the benchmark, checking
 * where each choice leads and what it leaves in Static. Both tests reach Caution with game.RunTo
 * and then press its button. The first test taps the consent page's buttons through TapThrough,
 * which finds them with GdprButton. The second sets the consent version itself before reaching
 * Caution, so it goes straight to the benchmark.
 */
using System.Linq;
using Peltevex.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
	public class GdprBenchmarkTests
	{
		// the Gdpr page's button under the named root (trsBtnRootNg / trsBtnRootOk)
		static UnityEngine.UI.Button GdprButton(string root)
		{
			// Returns the first button whose parent's parent is named root, or null while none
			// exists yet, which is why callers poll it.
			return Object.FindObjectsOfType<UnityEngine.UI.Button>().FirstOrDefault(b => b.transform.parent.parent.name == root);
		}

		static bool TapThrough(string root, string next)
		{
			// Waits, within the limit of 300, until the button exists and is interactable, so the
			// click below reaches a page that can take it.
			Assert.True(Engine.RunUntil(() => GdprButton(root) != null && GdprButton(root).interactable, 300));
			ExecuteEvents.Execute(GdprButton(root).gameObject, null, ExecuteEvents.pointerClickHandler);
			// Returns whether the current scene becomes next within the limit; the callers assert
			// it.
			return Engine.RunUntil(() => Booted.Current == next, 300);
		}

		[Fact]
		public void CautionTapAsksConsentDeclineGoesToLogoAgreeStoresVersionAndGoesToBenchmark()
		{
			if (Booted.Fresh(this)) return;
			using (var game = new Booted())
			{
				Assert.True(game.RunTo("Caution", 900));
				// Presses on every check until the scene is Gdpr, so a press that lands before the
				// button responds is simply repeated.
				Assert.True(Engine.RunUntil(() => { Host.BootScene.Press("btn"); return Booted.Current == "Gdpr"; }, 300));
				Assert.True(TapThrough("trsBtnRootNg", "Logo"));
				Assert.Equal("", Static.GdprVersion);

				// not agreed: the next tap on Caution asks again
				Assert.True(game.RunTo("Caution", 900));
				Assert.True(Engine.RunUntil(() => { Host.BootScene.Press("btn"); return Booted.Current == "Gdpr"; }, 300));
				Assert.True(TapThrough("trsBtnRootOk", "Benchmark"));
				// Agreeing stores "1" as the consent version.
				Assert.Equal("1", Static.GdprVersion);
			}
		}

		// The missing art is supplied here: the stage scene's tagged root, the model prefab's 4 slots, and the
		// clip events (the cutscene's end, -1, and the closing dialog's "out" clip).
		[Fact]
		public void BenchmarkMeasuresStoresQualityAndGoesToTitle()
		{
			if (Booted.Fresh(this)) return;
			using (var game = new Booted())
			{
				UnityEngine.SceneManagement.SceneManager.sceneLoaded += (s, m) => { if (s.name == "btl_stg_akiba_00") new GameObject("stage").tag = "scene_root"; };
				var prefab = (GameObject)Resources.Load("Prefabs/Benchmark/benchmark_model");
				var slots = Enumerable.Range(0, 4).Select(i => new GameObject("slot" + i).transform).ToArray();
				foreach (var t in slots) t.SetParent(prefab.transform);
				// Writes the four slots into the prefab's private array by reflection; the loaded
				// prefab itself is changed, so the ModelView made from it in this run finds them.
				typeof(Peltevex.Scenes.Benchmark.ModelView).GetField("trsDevilRootArray", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.SetValue(prefab.GetComponent<Peltevex.Scenes.Benchmark.ModelView>(), slots);

				Static.GdprVersion = "1";   // agreed earlier (GetUrl.json's gdpr_ver): Caution's tap leads straight to the benchmark
				Assert.True(game.RunTo("Caution", 900));
				Assert.True(Engine.RunUntil(() => { Host.BootScene.Press("btn"); return Booted.Current == "Benchmark"; }, 300));
				Peltevex.Scenes.Benchmark.ModelView mv = null;
				// Keeps the found view in mv once it exists and reports Ready, waiting up to 600.
				Assert.True(Engine.RunUntil(() => (mv = Object.FindObjectOfType<Peltevex.Scenes.Benchmark.ModelView>()) != null && mv.Ready, 600));
				Engine.Run(10);
				// The receiver is searched with inactive children included, so the event fires
				// even if its object is inactive.
				mv.GetComponentInChildren<Peltevex.Common.Animation.EventReceiver>(true).OnAnimationEvent(-1);

				Peltevex.Common.UI.Dialog.View dialog = null;
				Assert.True(Engine.RunUntil(() => (dialog = Object.FindObjectOfType<Peltevex.Common.UI.Dialog.View>()) != null, 60));
				Assert.True(Host.BootScene.Press(dialog.Buttons[0].name + "/btn"));
				dialog.GetComponentInChildren<Peltevex.Common.Animation.EventReceiver>(true).OnAnimationEvent(0);
				Assert.True(game.RunTo("Title", 900));
				// The finished run must leave the High quality level stored and the Benchmark flag
				// set.
				Assert.Equal((int)Peltevex.Utility.ShaderSet.GraphicsQualityLevel.High, Static.GraphicSettingResult);
				Assert.True(Static.Benchmark);
			}
		}
	}
}
