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
			return Object.FindObjectsOfType<UnityEngine.UI.Button>().FirstOrDefault(b => b.transform.parent.parent.name == root);
		}

		static bool TapThrough(string root, string next)
		{
			Assert.True(Engine.RunUntil(() => GdprButton(root) != null && GdprButton(root).interactable, 300));
			ExecuteEvents.Execute(GdprButton(root).gameObject, null, ExecuteEvents.pointerClickHandler);
			return Engine.RunUntil(() => Booted.Current == next, 300);
		}

		[Fact]
		public void CautionTapAsksConsentDeclineGoesToLogoAgreeStoresVersionAndGoesToBenchmark()
		{
			if (Booted.Fresh(this)) return;
			using (var game = new Booted())
			{
				Assert.True(game.RunTo("Caution", 900));
				Assert.True(Engine.RunUntil(() => { Host.BootScene.Press("btn"); return Booted.Current == "Gdpr"; }, 300));
				Assert.True(TapThrough("trsBtnRootNg", "Logo"));
				Assert.Equal("", Static.GdprVersion);

				// not agreed: the next tap on Caution asks again
				Assert.True(game.RunTo("Caution", 900));
				Assert.True(Engine.RunUntil(() => { Host.BootScene.Press("btn"); return Booted.Current == "Gdpr"; }, 300));
				Assert.True(TapThrough("trsBtnRootOk", "Benchmark"));
				Assert.Equal("1", Static.GdprVersion);
			}
		}
	}
}
