/*
 * Drives the screen where the player picks a summoner to use the skill reset item on. It builds
 * the summoner list view and wires the back, tap, long-press and sort handlers. A tap goes through
 * a confirmation dialog before Scene sends the skill reset request. StopControl detaches handlers
 * while a dialog is open, and StartControl reattaches them when the dialog is closed or the
 * request fails. On success it shows a result message and, once that is closed, leaves the scene
 * with no id, which returns to the previous scene. A long press opens the Summoner scene for that
 * entry, and sort opens SortFilter with the model's current sort state.
 */
using UnityEngine;
using TALVORA.Common;
using Peltevex.Game.Party;
using Peltevex.Http.Summoner;
using Peltevex.Scenes.SortFilter;
using Peltevex.Scenes.Summoner;
using Peltevex.Scenes.SummonerList;

namespace Peltevex.Scenes.ItemList.SelectSummoner {
	public class Control : MonoBehaviour {

		private Scene scene_ = null;
		private Model model_ = null;
		private  Peltevex.Game.SummonerList.View view_ = null;
		private Peltevex.Common.UI.ButtonBack btnBack_ = null;
		private Peltevex.Common.UI.Dialog.View dialog_ = null;
		private Peltevex.Game.Item.ConfirmDialog check_dialog = null;
		
		public void OnInit() {
		}
		public void OnStart() {
			Peltevex.Game.MainMenu.Control.Open (Peltevex.Game.MainMenu.Scene.Party);
			// A null view_ means this is the first start, so the background, the list and the back
			// button are created. On later starts only the existing list is re-sorted with the
			// model's current summoners and sort name.
			if (view_ == null) {
				BG.Create ();
				this.view_ = Game.SummonerList.View.Create (
					model_.Summoners, model_.SortName);
				this.btnBack_ = Common.UI.ButtonBack.Create (view_.transform);
			} else {
				view_.ChangeSort (
					this.model_.Summoners, this.model_.SortName);
			}
		}
		
		public void StartControl() {
			this.btnBack_.onClick = () => {
				this.scene_.OnBackScene ();
			};
			view_.onClickSummoner = OnClickSummoner;
			view_.onLongPress = OnLongPress;
			view_.onSort = () => {
				var arg = Scenes.SortFilter.Argument.Create (
					this.model_.sortItems,
					(int)this.model_.SortIndex,
					this.model_.IsAscend
				);
				scene_.OnAddScene ("SortFilter", arg);
			};
		}
		
		public void StopControl() {
			this.btnBack_.onClick = null;
			this.view_.onClickSummoner = null;
			this.view_.onSort = null;
			if (this.dialog_ != null) {
				GameObject.Destroy (this.dialog_.gameObject);
				this.dialog_ = null;
			}
		}
		
		public void OnEnd() {

		}

		private void OnClickSummoner(SCSummoner summoner) {
			if (summoner == null) {
				return;
			}
			
			CreateUseCheckDialog (summoner, UseSummonerSkillReset);
		}

		private void OnLongPress(SCSummoner summoner) {
			if (summoner == null) {
				return;
			}

			var attr = Sys.Scene.Attribute.Backable;
			// FindIndex gives the summoner's position in model_.Summoners by id, or -1 if no entry
			// matches.
			var index = System.Array.FindIndex (model_.Summoners, T => T.id == summoner.id);
			attr.arg = new Scenes.Summoner.Argument(summoner.id, model_.Summoners, index, model_.InGameTutorial);
			scene_.OnNextScene("Summoner", attr);
		}

		private void UseSummonerSkillReset(SCSummoner summoner)
		{
			scene_.ConnectSummonerSkillReset (summoner, 
			                                 onConnectSummonerSkillResetEnd,
			                                 onConnectFailure);
		}

		// スキルリセット消費アイテム提示とスキルリセットを分ける為の無理やり関数
		// 一応、汎用性を考えて引数callback以外は触れないようにしたつもり。
		// この関数内にはcallback渡した関数を記述しないこと

		private void CreateUseCheckDialog(SCSummoner summoner, System.Action<SCSummoner> call_back)
		{
			// Handlers are detached first so the list cannot be used while the dialog is up.
			// Agreeing continues to call_back, and closing reattaches the handlers through
			// onCloseDialog(0).
			StopControl ();
			string confirm_message = string.Empty;

			// If the summoner is not found in Common.Context, the dialog is shown with an empty
			// message.
			var bd = Common.Context.FindSummoner(summoner.id);
			if (bd != null) {
				confirm_message = TALVORA.Text.Manager.GetText("item_list_summoner_skl_reset_use");
			}

			check_dialog = Game.Item.ConfirmDialog.Create(
				null, 4100,
				confirm_message,
				this.model_.item_num, 0, false,
				0, "summoner_list");
			// The dialog is destroyed and the field cleared before call_back runs, so the reset
			// request starts with no confirmation dialog on screen.
			check_dialog.onClickAgree = ()=>{
				GameObject.Destroy (check_dialog.gameObject);
				check_dialog = null;
				call_back(summoner);
			};
			check_dialog.onClickClose = () =>{
				GameObject.Destroy (check_dialog.gameObject);
				check_dialog = null;
				onCloseDialog (0);
			};
		}

		private void onCloseDialog(int status)
		{
			// Only status 0 reattaches handlers; the close button always passes 0.
			if (status == 0) {
				StartControl ();
			}
		}
		// スキルリセット消費アイテム提示とスキルリセットを分ける為の無理やり関数終わり

		private void onConnectSummonerSkillResetEnd(int id)
		{
			// 使用後のメッセージを出す	
			string message = string.Empty;
			// The summoner is looked up again by id after the reset so its HN can be put into the
			// result message. If the lookup fails, the message stays empty.
			var target_data = Common.Context.FindSummoner (id);
			if (target_data != null) {
				message = TALVORA.Text.Manager.GetText ("item_list_summoner_skl_reset_used", target_data.HN);
			}
			// The dialog is kept in dialog_ so that StopControl or onCloseDialogEnd can destroy
			// it.
			this.dialog_ = Common.UI.Dialog.View.Create (string.Empty, message, onCloseDialogEnd,
				Common.UI.Dialog.Size.S, TALVORA.uGUI.Layer.System,
				new Common.UI.Dialog.Button[]{ Common.UI.Dialog.Button.Close });
		}

		private void onCloseDialogEnd(int status)
		{
			// Status 0 destroys the result dialog and calls OnNextScene with no id, which goes
			// back and passes result_.
			if (status == 0) {
				GameObject.Destroy(dialog_.gameObject);
				dialog_ = null;
				scene_.OnNextScene ();
			}
		}

		private void onConnectFailure()
		{
			// A failed request leaves the list in place and only reattaches the handlers so the
			// player can choose again.
			StartControl ();
		}
	}
}
