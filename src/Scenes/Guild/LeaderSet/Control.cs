/*
 * Runs the guild leader-transfer screen. OnStart builds the shared member list view and back
 * button once; on later starts it only refreshes the list or the sort button from the model.
 * StartControl wires four handlers: back, opening a player profile, choosing a member as new
 * leader, and opening the sort filter. Choosing a leader stops scene control and asks for
 * confirmation, then sends the request through Connect. On success it updates the model and view
 * and shows a finished dialog, whose close fills the result and leaves the scene. The guild
 * background exists for as long as this component does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Peltevex.Scenes.Guild.LeaderSet
{
	/// <summary>
	/// コントロールクラス
	/// </summary>
	public class Control : MonoBehaviour
	{
		/// <summary>
		/// シーンクラス
		/// </summary>
		private Scene scene_ = null;

		/// <summary>
		/// モデルクラス
		/// </summary>
		private Model model_ = null;

		/// <summary>
		/// リザルトクラス
		/// </summary>
		private Result result_ = null;

		/// <summary>
		/// ビュークラス
		/// </summary>
		private Game.Guild.Member.View view;

		/// <summary>
		/// 戻るボタン
		/// </summary>
		private Common.UI.ButtonBack btnBack = null;

		/// <summary>
		/// コネクション
		/// </summary>
		private Connect connect = new Connect();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Control() {}

		/// <summary>
		/// 初期化
		/// </summary>
		public void OnInit(){}

		/// <summary>
		/// 開始
		/// </summary>
		public void OnStart()
		{
			// Unlike the member list scene, which opens the main menu on start, this screen
			// removes it.
			Game.MainMenu.Control.Remove();

			// The view is null only on the first start; returning from an added scene such as the
			// profile or sort filter reuses the existing view.
			if (this.view == null){
				this.view = Game.Guild.Member.View.Create(Game.Guild.Member.Model.Scene.Leaderset, model_.OtherMembers, model_.SortName, model_.memberMax);
				this.btnBack = Common.UI.ButtonBack.Create(this.view.transform);
				// The info view joins the "guild_member" group, which the scene clears when it is
				// destroyed.
				Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("guild_leaderset_info_msg"), "guild_member");

			}
			else{
				// When isSort is set, the order changed since the list was drawn, so the items are
				// rebuilt before the flag is cleared; otherwise only the sort button label and
				// count are updated.
				if (model_.isSort)
				{
					this.view.Refresh(model_.OtherMembers);
					this.view.ChangeSortButton(model_.SortName, model_.OtherMembers.Length, model_.memberMax, Game.Guild.Member.Model.Scene.Leaderset);
					this.model_.isSort = false;
				}
				else
				{
					// A null OtherMembers counts as 0 here, whereas the isSort branch reads Length
					// directly.
					int _length = 0;
					if(model_.OtherMembers != null)
					{
						_length = model_.OtherMembers.Length;
					}
					view.ChangeSortButton(model_.SortName, _length, model_.memberMax, Game.Guild.Member.Model.Scene.Leaderset);
				}
			}
		}

		/// <summary>
		/// コントロール開始
		/// </summary>
		public void StartControl()
		{
			//戻る
			this.btnBack.onClick = () => {
				scene_.OnBackScene();
			};

			//ユーザクリック
			this.view.onSelectUser = (int userId) => {
				// Handlers are detached before the profile scene is added so that taps on this
				// screen do nothing while it is on top.
				this.StopControl();

				// The member list scene passes true as the last argument; this screen passes
				// false.
				Scenes.PlayerSimple.Argument _arg = new Scenes.PlayerSimple.Argument(userId, 8, null, null, true, false);
				scene_.OnAddScene("PlayerSimple", _arg);
			};

			//ボタンクリック
			this.view.onClick = (Game.Guild.Member.ButtonView.Type type, int userId) => {

				// This also disables back, so every later path must either call OnStartControl or
				// leave the scene.
				scene_.OnStopControl();

				string _targetName = model_.FindName(userId);

				// The finished dialog's close handler calls OnNextScene, so the scene is left
				// only once the dialog is closed.
				System.Action _success = () => {

					new Common.UI.Dialog.Control(null,
												 TALVORA.Text.Manager.GetText("guild_leaderset_finished_msg", _targetName),
												 null,
												 (int _) => {
						                             this.result_.members = model_.Members;
						                             scene_.OnNextScene();
					                             },
			                                     Common.UI.Dialog.Size.Auto,
			                                     Common.UI.Dialog.Button.Close);

				};

				// Runs only after the confirm dialog returns 1; a null response counts as failure
				// and only restores control.
				System.Action _decide = () => {
					//コールバックをセットして通信
					connect.RequestLeaderset(model_.guildId, userId, (Http.Guild.GuildLeaderSetResponse res) => {
						if (res != null){
							//成功していたら次へ
							model_.ChangeLeader(userId);
							// The model is changed first so that the refreshed list shows the new
							// leader; _success then shows the closing dialog.
							view.Refresh(model_.OtherMembers);
							_success();
						}else{
							scene_.OnStartControl();
						}
					});
				};
				new Common.UI.Dialog.Control(null,
				                             TALVORA.Text.Manager.GetText("guild_leaderset_confirm_msg", _targetName),
				                             null,
				                             (int _value) => {

					// Only button value 1 confirms; any other value cancels and restarts
					// control.
					if (_value == 1){
						_decide();
					}else{
						scene_.OnStartControl();
					}
				                             },
				                             Common.UI.Dialog.Size.Auto,
				                             Common.UI.Dialog.Button.OkCancel);
			};

			//ソートフィルター
			this.view.onClickSortFilter = () =>{

				this.StopControl();

				// The filter opens with the current key and order preselected; its choice comes
				// back through the scene's ReceiveResult.
				Scenes.SortFilter.Argument _sortArg = Scenes.SortFilter.Argument.Create(model_.sortItems, (int)model_.SortIndex, model_.IsAscend, 0);
				scene_.OnAddScene("SortFilter", _sortArg);
			};
		}

		/// <summary>
		/// コントロール終了
		/// </summary>
		public void StopControl()
		{
			// btnBack exists only after OnStart.
			if (this.btnBack != null)
			{
				this.btnBack.onClick = null;
			}
			// Only the back and member-button handlers are cleared; onSelectUser and
			// onClickSortFilter stay assigned until the next StartControl replaces them.
			this.view.onClick = null;
		}

		/// <summary>
		/// 終了
		/// </summary>
		public void OnEnd(){}

		/// <summary>
		///  Awake
		/// </summary>
		private void Awake()
		{
			// Background creation and removal follow this component's Awake and OnDestroy.
			Game.Guild.BG.Create();
		}

		/// <summary>
		/// Destory
		/// </summary>
		private void OnDestroy()
		{
			Game.Guild.BG.Remove();
		}

	}

}//end of namespace Peltevex.Scenes.Guild.LeaderSet
