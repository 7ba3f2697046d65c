/*
 * Drives the item-use screen. OnStart builds the View from the model's Books and places the back
 * button, and StartControl and StopControl attach and detach every view and back-button callback.
 * Tapping an item stops control and opens a confirm dialog. Agreeing asks the Scene to send an
 * item-use request. On success the model count is decremented and a result dialog is shown, and
 * closing that dialog refreshes the view and restarts control. IsBack lets a back press close the
 * open result dialog instead of leaving the scene.
 */
using UnityEngine;
using TALVORA.Scene;
using TALVORA.Touch;
using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Peltevex.Sys.Scene;
using static Peltevex.Common.Static;
using Peltevex.Common.UI.Dialog;
using Peltevex.Http.Item;

namespace Peltevex.Scenes.Boost
{
	public class Control : MonoBehaviour
	{
		#region Fields

		private Scene scene_ = null;
		private Model model_ = null;
		private View view_ = null;
		private Common.UI.ButtonBack btnBack_;
		private Common.UI.Dialog.View dialog_ = null;

		private Game.Item.ConfirmDialog check_dialog = null;
		#endregion
		#region Light Methods

		public void OnInit()
		{
		}

		public void OnStart()
		{
			// The null check means a repeated OnStart does not create a second view or back
			// button.
			if (view_ == null) {
				// 画面生成
				view_ = View.Create(model_.Books);
				btnBack_ = Common.UI.ButtonBack.Create(view_.trs_back);
			}
		}

		public void StartControl()
		{
			view_.onClickShop = () => 
			{
				// When Common.Context.IsLock(8) is false, the Shop scene opens as a backable
				// scene; otherwise only the lock message is shown.
				if(!Common.Context.IsLock(8))
				{
					var attribute = Peltevex.Sys.Scene.Attribute.Backable;
					attribute.arg = new Peltevex.Scenes.Shop.Argument(true);
					Peltevex.Sys.Scene.Manager.Change("Shop", attribute);
				}
				else
				{
					//ロック中
					Common.Context.DispLockMsg();
				}
			};
			view_.onClickItem = (SCPrizeItem prize) => 
			{
				// The quantity the player has is passed to the dialog, but a tap always leads to a
				// use request for exactly one item.
				CreateUseCheckDialog(prize.id, prize.num, UseItem);
			};
			view_.onInvalid = (SCPrizeItem prize) => 
			{
				// If the item is missing from the item data, the message is built with an empty
				// name.
				string item_name = string.Empty;
				SCBD item = Common.Context.FindItem(prize.id);
				if (item != null) {
					item_name = item.name;
				}
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("item_list_not_have", item_name));
			};
			btnBack_.onClick = () => 
			{
				scene_.OnBackScene();
			};
		}

		public void StopControl()
		{
			// Clearing the handlers makes taps do nothing while a dialog is open; StartControl
			// assigns them again.
			view_.onClickShop = null;
			view_.onClickItem = null;
			view_.onInvalid = null;
			btnBack_.onClick = null;
		}

		public void OnEnd()
		{

		}

		public bool IsBack()
		{
			// Returning false tells Scene.OnBackScene that the press was used up by closing the
			// dialog.
			if (dialog_ != null) {
				this.dialog_.Close (-1);
				this.dialog_ = null;
				return false;
			}
			return true;
		}

		private void CreateUseCheckDialog(int id, int have_num, System.Action<int, int> call_back)
		{
			// Control終了
			StopControl ();
			// メッセージ作成
			string message = string.Empty;
			int input_num = 0;
			SCBD item = Common.Context.FindItem(id);
			if (item != null)
			{
				message = TALVORA.Text.Manager.GetText ("item_list_use_check", item.name, 1);
				// Without a data entry the message stays empty and the input count is 0.
				input_num = have_num;
			}
			// ダイアログ作成
			check_dialog = Game.Item.ConfirmDialog.Create(item, 0, message, 1, input_num, false, 0, "item_list");
			// Control is not restarted here; Scene.ConnectItemUse restarts it on failure, and
			// onCloseDialog restarts it after the success dialog.
			check_dialog.onClickAgree = () => {
				Destroy(check_dialog.gameObject);
				check_dialog = null;
				call_back.Invoke(id, 1);
			};
			check_dialog.onClickClose = () => {
				Destroy(check_dialog.gameObject);
				check_dialog = null;
				this.onCloseDialog(0);
			};
		}

		private void UseItem(int id, int num)
		{
			scene_.ConnectItemUse(id, num, onConnectUseEnd);
		}

		private void onConnectUseEnd(int id, int num, int param)
		{
			string message = string.Empty;
			SCBD item = Common.Context.FindItem(id);
			if (item != null) {
				message = TALVORA.Text.Manager.GetText ("item_list_normal_used", item.name);
			}
			// Books is the same array the view holds, so this decrement is what Reflesh later
			// shows.
			model_.SubItem (id);
			dialog_ = Common.UI.Dialog.View.Create (string.Empty, message, onCloseDialog, Common.UI.Dialog.Size.S, Layer.System, Common.UI.Dialog.Button.Close);
		}

		private void onCloseDialog(int i)
		{
			if (view_ != null) {
				// After the item count changes, the rows are redrawn before control resumes.
				this.view_.Reflesh (this.model_.Books);
			}
			//Controlの再スタート
			StartControl ();
		}
		#endregion
	}
}
