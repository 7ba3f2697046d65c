/*
 * Runs the skill point result screen. OnStart builds the View and an info message once.
 * StartControl then links the View's close and animation-end callbacks to the Scene's navigation
 * and starts the result animation, and StopControl detaches the close handler again. On a tutorial
 * run, the end of the animation also starts a drama: its taps are passed to the View, and its end
 * leaves through the Scene's tutorial exit. A mode object created in Awake is advanced from Update
 * every frame.
 */
namespace Peltevex.Scenes.SkillPoint.SkillPointResult
{
	public class Control : UnityEngine.MonoBehaviour
	{
		private enum State
		{
			None,
			Init,
			Wait,
			Term
		}

		private Scene scene_ = null;
		private View view_ = null;
		private TALVORA.Common.Mode mode_ = null;

		public Control() {}

		public void OnInit()
		{
		}

		public void OnStart()
		{
			Game.MainMenu.Control.Remove ();
			// The null check stops a second OnStart from building a duplicate view and info
			// message.
			if (view_ == null)
			{
				view_ = View.Create (scene_.argument.prevDevil, scene_.argument.resultDevil);
				Peltevex.Common.UI.InfoView.Create (TALVORA.Text.Manager.GetText ("learn_point_result_msg"), group:"skill_point_result");

				mode_.set (State.Wait);
			}
		}

		/// <summary>
		/// 操作開始時に呼び出される
		/// </summary>
		public void StartControl()
		{
			view_.onClickClose = () =>
			{
				scene_.OnSkillPointNextScene ();
			};
			view_.onAnimationEndAction = () =>
			{
				if(scene_.argument.isTutorial)
				{
					// Index 0 is the only drama step used here; OnTutorialTap passes the same
					// index to the View.
					int idx = 0;
					view_.OnDramaStart (idx, View.DramaType.Tutorial);
					Game.Drama.ViewOnDrama.Create(scene_.argument.igt, "005", (is_skip) =>
						{
							this.OnTutorialEnd(idx);
						}, this.OnTutorialTap);
				}

				// Back is turned on only once the animation has finished, on both tutorial and
				// normal runs; Scene.OnStopControl turns it off again.
				scene_.enableBack = true;
			};
			view_.StartAnimation(scene_.argument.prevDevil, scene_.argument.resultDevil);
		}

		/// <summary>
		/// 操作終了時に呼び出される
		/// </summary>
		public void StopControl()
		{
			view_.onClickClose = null;
		}

		public void OnEnd()
		{
		}
			
		private void OnTutorialTap(string tag)
		{
			int idx = 0;
			view_.InvokeDramaTap (idx, tag);
		}

		private void OnTutorialEnd(int idx)
		{
			this.scene_.OnNextSceneTutorial (scene_.argument.tutorialPrefix);
		}

		private void Init_Init()
		{
		}

		private void Wait_Init()
		{
		}

		private void Wait_Proc()
		{
		}

		private void Term_Init()
		{
			scene_.OnNextScene ();
			mode_.set (State.None);
		}

		//Unityスクリプト
		private void Awake()
		{
			mode_ = TALVORA.Common.Mode.create<State> (this);
			mode_.set(State.None);
		}

		private void Start()
		{
		}

		private void Update()
		{
			mode_.proc ();
		}

		private void OnDestroy()
		{
		}
	}
}
