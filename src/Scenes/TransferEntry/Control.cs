/*
 * Drives the TransferEntry scene, where a player sets a transfer password for their own account or
 * links a Facebook login. OnStart removes the main menu, creates the background, and creates the
 * view filled in with the stored transfer ID and password. StartControl then binds the view's
 * copy, entry, Facebook and close actions. Password registration checks lengths, sends hashed
 * credentials with the account's UUID and secure ID, and on success stores the new password in
 * Static.
 */
using UnityEngine;
using Peltevex.Common;
using TALVORA.Common.NativePlugin;
using TALVORA.Text;
using Facebook.Unity;
using Peltevex.Common.Facebook;
using Peltevex.Http;
using Peltevex.Http.Facebook;

namespace Peltevex.Scenes.TransferEntry
{
	using Dialog = Peltevex.Common.UI.Dialog;
	public class Control : MonoBehaviour
	{
		/// <summary>
		/// Exact ID length and inclusive password bounds checked in onEntry. For example, passwords
		/// of 6 and 12 characters pass, while 5 and 13 fail.
		/// </summary>
		public const int TRANSFAR_ID_LENGTH = 10;
		public const int TRANSFAR_PASS_MIN = 6;
		public const int TRANSFAR_PASS_MAX = 12;

		private Scene scene_;
		private View view_;
		private Peltevex.Common.UI.ButtonBack btnBack_;

		private Connect connect = new Connect();

		public void OnInit()
		{
		}

		public void OnStart()
		{
			Peltevex.Game.MainMenu.Control.Remove();
			if (view_ == null)
			{
				Peltevex.Game.Menu.BG.Create();
				view_ = View.Create(Static.TransferID, Static.TransferPassword);
				btnBack_ = Peltevex.Common.UI.ButtonBack.Create(view_.transform);
			}
		}

		public void StartControl()
		{
			btnBack_.onClick = () =>
			{
				scene_.OnBackScene();
			};
			view_.onClosed = () =>
			{
				scene_.OnBackScene();
			};
			view_.onCopy = id =>
			{
				Clipboard.SetTextToClipboard(id);
			};
			view_.onEntry = (id, pw) =>
			{
				// Handlers stay cleared while a dialog or request is pending, so repeated taps
				// send nothing. Error dialogs and a null response call StartControl to bind them
				// again.
				StopControl();

				if(id.Length != TRANSFAR_ID_LENGTH){
					new Dialog.Control(
					    null, Manager.GetText("transfer_setting_error_id_msg"), null, 
						_ => StartControl(),
						Dialog.Size.S, Dialog.Button.Close);
					return;
				}else if(pw.Length < TRANSFAR_PASS_MIN || pw.Length > TRANSFAR_PASS_MAX){
					new Dialog.Control(
					    null, Manager.GetText("transfer_setting_error_pw_msg"), null, 
						_ => StartControl(),
						Dialog.Size.S, Dialog.Button.Close);
					return;
				}

				connect.RequestAccountTransferPasswordRegist(Static.Account, id, Static.GetPasswordDigest(pw), Static.UUID, Static.GetSecureID(Static.Account), 
				_res=>{
					if(_res != null){
						new Dialog.Control(
						    Manager.GetText("transfer_setting_complete_title"), Manager.GetText("transfer_setting_complete_msg"), null,
						    _ => { scene_.OnBackScene(); },
						    Dialog.Size.L, Dialog.Button.Close);
						// The plain password is kept in Static.TransferPassword, which OnStart
						// passes to View.Create the next time this scene opens.
						Static.TransferPassword = pw;
					}else{
						StartControl();
					}
				});
			};
			view_.onFacebook = () =>
			{
				new Peltevex.Common.Facebook.Auth(fbUserName=>{
					connect.RequestAccountTransferFacebookRegist(Static.Account, Static.GetPasswordDigest(fbUserName), Static.UUID, Static.GetSecureID(Static.Account), _res=>{
						if(_res != null){
							new Dialog.Control(
							    Manager.GetText("transfer_facebook_link_complete_title"), Manager.GetText("transfer_facebook_link_complete_msg"), null, 
							    _ => scene_.OnBackScene(),
								Dialog.Size.Auto, Dialog.Button.Close);
						}else{
							// This Facebook path never called StopControl, so the handlers are
							// still bound when this dialog closes.
							new Dialog.Control(
							    null, Manager.GetText("transfer_facebook_error_msg"), null,
								_ => { },
								Dialog.Size.M, Dialog.Button.Close);
						}
					});
				},
				errorMsg=>{
					new Dialog.Control(
					    null, Manager.GetText("transfer_facebook_error_msg"), null,
						_ => StartControl(),
						Dialog.Size.Auto, Dialog.Button.Close);
				});
			};
		}


		private void OnFinishedRegistAccountTransferFacebook(TALVORA.Http.Response res, int resCode, string error)
		{
			// Shows the link-complete dialog only when the response code is 0; any other code
			// shows nothing.
			if(resCode == 0){
				new Dialog.Control(
					Manager.GetText("transfer_facebook_link_complete_title"),
					Manager.GetText("transfer_facebook_link_complete_msg"),
					null, null, Dialog.Size.S, Dialog.Button.Ok);
				
			}
		}


		public void StopControl()
		{
			btnBack_.onClick = null;
			view_.onClosed = null;
			view_.onCopy = null;
			view_.onEntry = null;
			view_.onFacebook = null;
		}

		public void OnEnd()
		{
		}
	}
}
