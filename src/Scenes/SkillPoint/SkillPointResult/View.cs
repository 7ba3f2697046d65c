/*
 * Shows a devil's skill points before and after, and plays the result sequence. Create loads the
 * prefab into the skill_point_result group and fills in the texts. StartAnimation then runs a
 * coroutine that triggers the entry animation and waits half a second. It then adds the success
 * message and the next button, and finally fires onAnimationEndAction. The next button leads to
 * onClickClose. The drama methods tag the close button so the tutorial can point at it.
 */
namespace Peltevex.Scenes.SkillPoint.SkillPointResult
{
	public class View : Utility.MVC.View
	{
		[UnityEngine.SerializeField]
		private UnityEngine.Transform trnMsgRoot = null;
		[UnityEngine.SerializeField]
		private UnityEngine.Transform trnCloseRoot = null;

		[UnityEngine.SerializeField]
		private UnityEngine.Animator sceneAnim = null;

		[UnityEngine.SerializeField]
		private UnityEngine.UI.Text txtGetSkillPoint = null;
		[UnityEngine.SerializeField]
		private UnityEngine.UI.Text txtBeforeSkillPoint = null;
		[UnityEngine.SerializeField]
		private UnityEngine.UI.Text txtAfterSkillPoint = null;
		[UnityEngine.SerializeField]
		private UnityEngine.UI.Text txtPlusSkillPoint = null;

		public System.Action onClickClose = null;

		/// <summary>
		/// 自身を生成します。
		/// </summary>
		public static View Create(Http.Devil.SCDevil before, Http.Devil.SCDevil after)
		{
			View view = Sys.UI.Manager.Create<View> ("Prefabs/SkillPoint/skill_point_result_ui", group: "skill_point_result");
			view.Setup (before, after);
			return view;
		}

		public void StartAnimation(Http.Devil.SCDevil prevDevil, Http.Devil.SCDevil resultDevil)
		{
			StartCoroutine(this.ResultDispProc(prevDevil, resultDevil));
		}

		public System.Action onAnimationEndAction = null;

		/// <summary>
		/// セットアップ
		/// </summary>
		private void Setup(Http.Devil.SCDevil prevDevil, Http.Devil.SCDevil resultDevil)
		{
			Sys.Sound.Voice.Player.Play (Game.Facility.Serif.CueSheetName, Game.Facility.Serif.GetBuildupResultVoice(0));
			
			this.Initialize (prevDevil, resultDevil);
		}

		/// <summary>
		/// クリックコールバック
		/// </summary>
		private void OnClickClose()
		{
			if (this.onClickClose != null)
			{
				this.onClickClose ();
			}
		}

		private void Initialize(Http.Devil.SCDevil before, Http.Devil.SCDevil after)
		{
			// The points gained are after.spt minus before.spt. For example, 3 before and 8 after
			// shows 5 here, and the plus text is formatted from the same 5.
			this.txtGetSkillPoint.text = (after.spt - before.spt).ToString ();
			this.txtBeforeSkillPoint.text = before.spt.ToString();
			this.txtAfterSkillPoint.text = after.spt.ToString ();
			this.txtPlusSkillPoint.text = TALVORA.Text.Manager.GetText ("game_plus_num", after.spt - before.spt);
		}

		private void MessageSetup()
		{
			string path = "Prefabs/Buildup/msg_success";
			UnityEngine.GameObject prefab = Sys.UI.Manager.Create (path, this.trnMsgRoot, group: "skill_point_result");
			prefab.GetComponentInChildren<UnityEngine.Animator> ().SetTrigger ("entry");

			// The text is found by path under trnMsgRoot, so this relies on the msg_success prefab
			// keeping that hierarchy.
			UnityEngine.UI.Text txt = this.trnMsgRoot.transform.Find ("msg_success/base/txt_success").GetComponent<UnityEngine.UI.Text> ();
			txt.text = TALVORA.Text.Manager.GetText ("learn_point_get");
		}

		private System.Collections.IEnumerator ResultDispProc(Http.Devil.SCDevil before, Http.Devil.SCDevil after)
		{
			this.sceneAnim.SetTrigger("entry");
			yield return new UnityEngine.WaitForSeconds (0.5f);
			this.MessageSetup ();

			// The next button appears only after the delay, so onClickClose cannot be reached
			// before the message shows.
			var btn = Common.UI.ButtonNext.Create (trnCloseRoot);
			btn.onClick = () =>
			{
				this.OnClickClose();
			};

			// The callback is read when the coroutine gets here, so it must be set before
			// StartAnimation, as Control does.
			if(onAnimationEndAction != null)
			{
				onAnimationEndAction ();
			}
		}

		public enum DramaType
		{
			Normal,
			Tutorial,
		}

		public void OnDramaStart(int idx, DramaType type)
		{
			// The Normal hooks are empty, so only the Tutorial case does any work.
			switch(type)
			{
			case DramaType.Normal:
				this.OnNormaDramaStart (idx);
				break;
			case DramaType.Tutorial:
				this.OnTutorialDramaStart (idx);
				break;
			}
		}

		public void OnDramaEnd(int idx, DramaType type)
		{
			switch(type)
			{
			case DramaType.Normal:
				this.OnNormaDramaEnd (idx);
				break;
			case DramaType.Tutorial:
				this.OnTutorialDramaEnd (idx);
				break;
			default:
				break;
			}
		}

		public void OnNormaDramaStart(int idx)
		{
		}

		public void OnNormaDramaEnd(int idx)
		{
		}

		public void OnTutorialDramaStart(int idx)
		{
			// Only the first Button found under trnCloseRoot gets the tag the drama looks for.
			this.trnCloseRoot.GetComponentInChildren<UnityEngine.UI.Button>().tag = "tutorial_tgt_node_0";
		}
		public void InvokeDramaTap(int idx, string tag)
		{
			// Only the tag set in OnTutorialDramaStart is handled; any other tag is ignored.
			switch (tag)
			{
			case "tutorial_tgt_node_0":
				this.trnCloseRoot.tag = "Untagged";
				break;
			default:
				break;
			}
		}

		public void OnTutorialDramaEnd(int idx)
		{
		}
	}
}
