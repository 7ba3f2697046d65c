/*
 * Drives the menu scene's UI. OnStart builds the background, button view, info banner and back
 * button once, and StartControl wires their callbacks to scene transitions. Each button press
 * first stops control, then changes scene, adds an overlay scene, or opens an external page and
 * restarts control itself. StopControl clears both callbacks, so presses made between those steps
 * do nothing.
 */
using UnityEngine;

namespace Peltevex.Scenes.Menu {
	public class Control : MonoBehaviour {
		/// <summary>
		/// Values double as indices into the view's button array, so Profile is button 0 and Widget
		/// is button 12; the order must match the prefab's buttons.
		/// </summary>
		public enum NextScene {
			Unknown = -1,Profile,Option,Help,Transfer,Notice,Invite,Credit,Copyright,Rule,Opening,Support,Title,
			Widget,
			Gdpr,
		}

		private Scene scene_ = null;
		private View view_ = null;
		private Common.UI.ButtonBack btnBack_ = null;

		public void OnInit() {
		}

		public void OnStart() {
			Game.MainMenu.Control.Remove();
			if( view_ == null ) {
				Game.Menu.BG.Create();
				view_ = View.Create();
				// Hides the widget button when the widget isn't available; the index 12 comes from
				// the enum order.
				view_.SetButtonActive( (int)NextScene.Widget,Common.Widget.IsAvailable );
				Common.UI.InfoView.Create( TALVORA.Text.Manager.GetText("menu_msg"),"menu" );
				btnBack_ = Common.UI.ButtonBack.Create( view_.transform,null );
			}
		}

		public void StartControl() {
			btnBack_.onClick = () => { scene_.OnBackScene(); };
			view_.onClickBtn = ( int id ) => {
				// Input is stopped before any branch runs, so every branch that stays on this menu
				// must call OnStartControl again.
				scene_.OnStopControl();
				string next_scene_id = string.Empty;
				Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
				switch( (NextScene)id ) {
					case NextScene.Profile:			next_scene_id = "Profile";		break;
					case NextScene.Option:			next_scene_id = "Setting";		break;
					case NextScene.Help:			scene_.OnAddScene("Help");	return;
					case NextScene.Transfer:		next_scene_id = "TransferEntry";break;
					case NextScene.Notice:			scene_.OnAddScene("Notice");	return;
					case NextScene.Title:				next_scene_id = "Title";
						attr = Sys.Scene.Attribute.NoReturn;
						// The title is reached with no return, and the scene stack is cleared and
						// unloaded.
						attr.clearStack = true;
						attr.unload = true;
						break;
					case NextScene.Invite: {
						// Control restarts only when the invite response arrives, whether or not
						// it carried a URL.
						Connect.RequestAtomInvite((TALVORA.HttpRequest.Atom.AtomInviteResponse _res)=> {
								if( _res != null ){
									Application.OpenURL( _res.invite_url );
								}
								scene_.OnStartControl();
						});
					}
					return;
					case NextScene.Credit:	scene_.OnAddScene("Credit");	return;
					case NextScene.Copyright:		scene_.OnAddScene("Copyright");return;
					case NextScene.Rule:			scene_.OnAddScene("Rule");	return;
					case NextScene.Support: {
						string url = Common.Static.SupportURL;
						Application.OpenURL( url );
						scene_.OnStartControl();
						return;
					}
					case NextScene.Opening:			next_scene_id = "Opening";		break;
					case NextScene.Widget: {
						if( Common.Widget.IsAvailable ) {
							Common.Widget.Show();
							// The close handler restarts control once and then detaches itself.
							Common.Widget.onClosed = ()=> {
								scene_.OnStartControl();
								Common.Widget.onClosed = null;
							};
						} else {
							// An unavailable widget just restarts control, so the press has no
							// effect.
							scene_.OnStartControl();
						}
						return;
					}
					case NextScene.Gdpr: {
						string url = Common.Static.GdprURL;
						string account_id = Common.Static.Account;
						string adid = Common.Static.adid;
						// Example: account "A1" and adid "X" give GdprURL + "?guid=A1&adid=X".
						url = url + "?guid=" + account_id + "&adid=" + adid;
						Application.OpenURL( url );
						scene_.OnStartControl();
						return;
					}
				}
				// An id not in the enum leaves next_scene_id empty, which OnNextScene treats as
				// going back.
				scene_.OnNextScene( next_scene_id,attr );
			};
		}


		public void StopControl() {
			btnBack_.onClick = null;
			// After this, button presses and back presses reach no handler until StartControl runs
			// again.
			view_.onClickBtn = null;
		}

		public void OnEnd() {
		}
	}
}
