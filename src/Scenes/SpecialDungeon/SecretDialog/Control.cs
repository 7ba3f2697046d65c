/*
 * Owns the secret dialog view for its scene. OnStart creates the view once, and StartControl and
 * StopControl attach and detach the close callback that sends the scene back.
 */
namespace Peltevex.Scenes.SpecialDungeon.SecretDialog
{
	public class Control : UnityEngine.MonoBehaviour
	{
		private Scene scene_;

		private View view_;

		// Use this for initialization
		public void OnInit()
		{
		}

		// Use this for initialization
		public void OnStart()
		{
			if(this.view_ == null) {
				this.view_ = View.Create();
			}
		}

		public void StartControl()
		{
			this.view_.onClosed = () => {
				scene_.OnBackScene();
			};
		}

		public void StopControl()
		{
			this.view_.onClosed = null;
		}

		public void OnEnd()
		{
		}
	}
}
