/*
 * Opens the single-item popup once per scene and closes it on the back key or a scene back
 * request. The view's onClosed handler, attached only while control is active, leaves the scene. A
 * Mode state machine created in Awake is stepped on every Update, and OnStart moves it to Wait,
 * whose handlers are empty. The control registers with BackKey in OnStart and unregisters in
 * OnDestroy.
 */
using UnityEngine;

using TALVORA.Common;

namespace Peltevex.Scenes.ItemSimple {
	public class Control : MonoBehaviour, TALVORA.Scene.IBackKey {

		private Scene scene_ = null;
		private Model model_ = null;
		private View view_ = null;

		private Mode mode_ = null;
		private enum State {
			None,
			Init,
			Wait,
			Term,
		}

		public void OnInit()
		{
		}

		public void OnStart()
		{
			// Returning early stops a second start from building another view or mounting the back
			// key twice.
			if (null != view_) {
				return;
			}

			TALVORA.Scene.BackKey.Mount (this);

			view_ = View.Create (model_.prize, model_.is_write_free);

			mode_.set (State.Wait);
		}
		
		public void StartControl()
		{
			view_.onClosed = () => {
				scene_.OnNextScene();
			};
		}
		
		public void StopControl()
		{
			view_.onClosed = null;
		}
		
		public void OnEnd()
		{
		}

		public void OnBack()
		{
			view_.Close ();
		}

		public void OnBackKey()
		{
			view_.Close ();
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
			mode_.set (State.None);
		}

		private void Awake()
		{
			mode_ = Mode.create<State> (this);
			mode_.set (State.None);
		}

		private void Update()
		{
			mode_.proc ();
		}

		private void OnDestroy()
		{
			TALVORA.Scene.BackKey.Unmount (this);
		}
	}
}
