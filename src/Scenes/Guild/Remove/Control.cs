/*
 * Drives the member-removal screen. OnStart builds or updates the member list, StartControl wires
 * the handlers, and StopControl detaches them while input is blocked. A removal runs a confirm
 * dialog, then the request, then a model and result update, and ends with a completion dialog
 * before input comes back through the scene.
 */
using System;
using TALVORA.Http;
using TALVORA.uGUI;
using UnityEngine;
using Peltevex.Http;
using Peltevex.Common.UI;
using Peltevex.Game.Guild.Member;
using MemberView = Peltevex.Game.Guild.Member.View;
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Remove {
	using Dialog = Peltevex.Common.UI.Dialog;
	public class Control : MonoBehaviour {
		/// <summary>
		/// scene
		/// </summary>
		private Scene scene_;
		/// <summary>
		/// model
		/// </summary>
		private Model model_;
		/// <summary>
		/// scene result
		/// </summary>
		private Result result_;

		/// <summary>
		/// Connect.
		/// </summary>
		/// <value>The connect.</value>
		private Connect connect = new Connect();

		/// <summary>
		/// View.
		/// </summary>
		private MemberView view;
		/// <summary>
		/// Back button.
		/// </summary>
		private ButtonBack btnBack;

		/// <summary>
		/// 初期化.
		/// </summary>
		public void OnInit() {
		}

		/// <summary>
		/// 開始.
		/// </summary>
		public void OnStart() {
            Game.MainMenu.Control.Remove();

			// The first start creates the view, back button and info panel; later starts, such as
			// a return from a child scene, only update the existing view.
			if (view == null) {
				view = MemberView.Create(Model.Scene.Remove, model_.OtherMembers, model_.SortName, model_.memberMax);
				btnBack = ButtonBack.Create(view.transform);
				InfoView.Create(TALVORA.Text.Manager.GetText("guild_remove_info_msg"), "guild_member");
			} else if (model_.isSort) {
				view.Refresh(model_.OtherMembers);
				view.ChangeSortButton(model_.SortName, model_.OtherMembers.Length, model_.memberMax, Model.Scene.Remove);
				model_.isSort = false;
			} else {
				var num = 0;
				// OtherMembers can be null, and then the count shown is 0.
				if (model_.OtherMembers != null) {
					num = model_.OtherMembers.Length;
				}
				view.ChangeSortButton(model_.SortName, num, model_.memberMax, Model.Scene.Remove);
			}
		}

		/// <summary>
		/// ユーザー操作の受付開始.
		/// </summary>
		public void StartControl () {
			this.btnBack.onClick = () => {
				this.scene_.OnBackScene();
			};
			this.view.onSelectUser = (userId) => {
				this.StopControl();
				var arg = new Peltevex.Scenes.PlayerSimple.Argument(userId, 8, null, null, true, false);
				this.scene_.OnAddScene("PlayerSimple", arg);
			};
			// Input stays stopped through both dialogs and the request. Every path ends in
			// OnStartControl: cancel, a null response, or closing the completion dialog.
			this.view.onClick = (type, userId) => {
				scene_.OnStopControl();
				// ユーザー名取得
				var targetName = model_.FindName(userId);

				// 成功後の処理.
				Action _success = () => {
					new Dialog.Control(null, TALVORA.Text.Manager.GetText(
						"guild_remove_finished_msg",
						targetName
					), null, (_) => {
						var num = 0;
						if (model_.OtherMembers != null) {
							num = model_.OtherMembers.Length;
						}
						view.ChangeSortButton(model_.SortName, num, model_.memberMax, Model.Scene.Remove);
						this.scene_.OnStartControl();
					}, Dialog.Size.Auto, Dialog.Button.Close);
				};
				// 決定
				Action _decide = () => {
					// リクエスト送信.
					connect.Remove(model_.guildId, userId, (GuildMemberRemoveResponse res) => {
						// A null response leaves the model, the result and the list unchanged.
						if (res != null) {
							// Model
							model_.Remove (userId);

							// Scene.Result
							result_.member = res.member;
							// result_ is what OnBackScene hands to the previous scene, so the
							// server's member list and symbols reach it.
							result_.symbol = res.symbol;

							view.Refresh(model_.OtherMembers);

							_success();
						} else {
							this.scene_.OnStartControl();
						}
					});
				};
				// 除名するか確認.
				new Dialog.Control(null, TALVORA.Text.Manager.GetText(
					"guild_remove_confirm_msg",
					targetName
				), null, (int _value) => {
					// Only value 1 goes on to the removal request; any other value just restores
					// input.
					if (_value == 1) {
						_decide();
					} else {
						this.scene_.OnStartControl();
					}
				}, Dialog.Size.Auto, Dialog.Button.OkCancel);
			};
			this.view.onClickSortFilter = () => {
				this.StopControl();
				var arg = Peltevex.Scenes.SortFilter.Argument.Create(this.model_.sortItems, (int)this.model_.SortIndex, this.model_.IsAscend, 0, null);
				this.scene_.OnAddScene("SortFilter", arg);
			};
		}

		/// <summary>
		/// ユーザー操作の受付停止.
		/// </summary>
		public void StopControl () {
			if (btnBack != null) {
				btnBack.onClick = null;
			}
			view.onClick = null;
		}

		/// <summary>
		/// 終了.
		/// </summary>
		public void OnEnd() {
		}

		private void Awake () {
			Game.Guild.BG.Create ();
		}

		private void OnDestroy () {
			Game.Guild.BG.Remove ();
		}
	}
}
