using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Common;
using TALVORA.Text;
using Peltevex.Http.Map;
using Peltevex.Sys.Scene;
using Peltevex.Game;
using Peltevex.Common;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.Drop
{
	/// <summary>
	/// Control.
	/// </summary>
	public class Control : MonoBehaviour
	{
		/// <summary>
		/// State.
		/// </summary>
		private enum State
		{
			None,
			Init,
			Wait,
			Term,
		}
		/// <summary>
		/// mode.
		/// </summary>
		private Mode mode_;

		/// <summary>
		/// シーン.
		/// </summary>
		private Scene scene_;

		/// <summary>
		/// モデル.
		/// </summary>
		private Model model_;

		/// <summary>
		/// ビュー.
		/// </summary>
		private View view_;

		/// <summary>
		/// 戻るボタン.
		/// </summary>
		private ButtonBack backButton_ = null;

		/// <summary>
		/// Initialize
		/// </summary>
		public void OnInit()
		{
		}

		/// <summary>
		/// OnStart.
		/// </summary>
		public void OnStart()
		{
			// The view is built only once, so calling OnStart again does not duplicate it.
			if (view_ == null) {
				view_ = View.Create (model_.Drop);

				// The back button is parented to the view so it is destroyed with it.
				this.backButton_ = ButtonBack.Create (view_.transform);
				mode_.set (State.Wait);
			}
		}

		/// <summary>
		/// 操作開始
		/// </summary>
		public void StartControl()
		{
			// The back button and a tap on the backdrop both clear the devil handler before
			// closing, so a tap during the close animation cannot open the detail scene.
			backButton_.onClick = delegate {
				this.view_.onClickDevil = null;
				view_.Close();
				scene_.OnNextScene();
			};
			view_.onBack = delegate {
				this.view_.onClickDevil = null;
				view_.Close();
				scene_.OnNextScene();
			};
			view_.onClickDevil = delegate(Peltevex.Http.Devil.SCDevil devil) {
				int devilId = devil.id;
				// The detail scene is opened only for devils found in the master data.
				var bd = Peltevex.Common.Context.FindDevil(devilId);
				if (bd == null) {
					return;
				}
				var arg = new Peltevex.Scenes.DevilSimple.Argument(devil, true);
				// Added as a stacked scene so this drop list stays underneath.
				scene_.OnAddScene("DevilSimple", arg);
			};
		}

		/// <summary>
		/// OnStopControl
		/// </summary>
		public void StopControl()
		{
			// StartControl must have run first, because backButton_ is created in OnStart.
			backButton_.onClick = null;

			view_.onBack = null;
			view_.onClickDevil = null;
		}

		/// <summary>
		/// OnEnd
		/// </summary>
		public void OnEnd()
		{
		}

		/// <summary>
		/// OnBack.
		/// </summary>
		public void OnBack()
		{
			view_.Close ();
		}

		#region StateMethods
		/// <summary>
		/// Init_Init
		/// </summary>
		private void Init_Init()
		{
		}
		/// <summary>
		/// Wait_Init.
		/// </summary>
		private void Wait_Init()
		{
		}
		/// <summary>
		/// Wait_Proc.
		/// </summary>
		private void Wait_Proc()
		{
		}
		/// <summary>
		/// Term_Init.
		/// </summary>
		private void Term_Init()
		{
			// Term is never set in the shown code; if reached it changes the scene once and
			// returns to None.
			scene_.OnNextScene ();

			mode_.set (State.None);
		}
		#endregion	// StateMethods

		/// <summary>
		/// Awake.
		/// </summary>
		private void Awake()
		{
			mode_ = TALVORA.Common.Mode.create<State> (this);
			mode_.set (State.None);
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start()
		{
		}
	
		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
		{
			mode_.proc ();
		}

		/// <summary>
		/// OnDestroy.
		/// </summary>
		private void OnDestroy()
		{
		}
	}
}
