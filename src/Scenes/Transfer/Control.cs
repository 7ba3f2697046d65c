/*
 * Drives the Transfer scene: it creates the view, binds its callbacks, checks the typed transfer
 * ID and password, and calls Connect to take over an existing account by password or Facebook.
 * Scene calls OnStart before StartControl, because StartControl needs view_ and btnBack_ to exist.
 * Each action first calls StopControl to unbind the handlers. They are bound again through
 * StartControl when an error dialog closes or a Facebook request returns null.
 */
using UnityEngine;
using Peltevex.Common;
using TALVORA.Common.NativePlugin;
using TALVORA.Text;
using Peltevex.Http;
using Peltevex.Http.Facebook;

namespace Peltevex.Scenes.Transfer
{
	using Dialog = Peltevex.Common.UI.Dialog;
	public class Control : MonoBehaviour
	{
		private Scene scene_;
		private View view_;
		private Peltevex.Common.UI.ButtonBack btnBack_;

		private Connect connect = new Connect();

		public void OnInit()
		{
		}

		public void OnStart()
		{
			// The null guard stops a second OnStart from creating another view and back button.
			if (view_ == null)
			{
				view_ = View.Create();
				btnBack_ = Peltevex.Common.UI.ButtonBack.Create(view_.transform);
			}
		}

		public void StartControl()
		{
			btnBack_.onClick = () =>
			{
				scene_.OnBackScene();
			};
			view_.onTransfer = (id, pw) =>
			{
				StopControl();

				// The ID must be exactly 10 characters and the password 6 to 12. For example, a
				// 5-character ID or a 13-character password shows an error dialog, and closing it
				// starts control again.
				if(id.Length != 10){
					new Dialog.Control(
					    null, Manager.GetText("transfer_setting_error_id_msg"), null,
						_ => StartControl(),
						Dialog.Size.S, Dialog.Button.Close);
					return;
				}else if(pw.Length < 6 || pw.Length > 12){
					new Dialog.Control(
					    null, Manager.GetText("transfer_setting_error_pw_msg"), null,
						_ => StartControl(),
						Dialog.Size.S, Dialog.Button.Close);
					return;
				}

				connect.RequestAccoutTransferPassword(id, Static.GetPasswordDigest(pw), _res => {
					if(_res != null){
						// A non-null response counts as success, and its account, uuid and
						// transfer IDs are stored before the completion dialog. A null response
						// goes straight back to the previous scene with no message.
						Static.SetAccount(_res.account_id, _res.uuid, _res.transfer_id);
						new Dialog.Control(
						    null, Manager.GetText("transfer_account_complete_msg"), null,
                            _ => { scene_.OnBackScene(); },
                            Dialog.Size.Auto, Dialog.Button.Close);
					}else{
						scene_.OnBackScene();
					}
            	});
			};
			view_.onClosed = () =>
			{
				scene_.OnBackScene();
			};
			view_.onID = () =>
			{
				view_.SetInputIdMode();
				view_.animController.SetTrigger("id_entry");
			};
			view_.onFacebook = () =>
			{
				StopControl();

				// The Facebook user name is hashed with the same digest used for passwords and
				// sent as the Facebook user ID.
				new Peltevex.Common.Facebook.Auth(fbUserName => 
				{
					connect.RequestAccountTransferFacebook(Static.GetPasswordDigest(fbUserName), _res=>{
						if(_res != null){
							Static.SetAccount(_res.account_id, _res.uuid, _res.transfer_id);
							new Dialog.Control(
							    null, Manager.GetText("transfer_facebook_complete_msg"), null,
							    _ => { scene_.OnBackScene(); },
								Dialog.Size.Auto, Dialog.Button.Close);
						}else{
							StartControl();
						}
					});
				},
				errorMsg=>
				{
					new Dialog.Control(
					    null, Manager.GetText("transfer_facebook_error_msg"), null,
						_ => StartControl(),
						Dialog.Size.Auto, Dialog.Button.Close);
				});
			};
		}

		public void StopControl()
		{
			btnBack_.onClick = null;
			view_.onClosed = null;
			view_.onID = null;
			view_.onFacebook = null;
			view_.onTransfer = null;
		}

		public void OnEnd()
		{
		}

	}
}
