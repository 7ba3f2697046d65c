/*
 * Runs the guild member list screen. Each OnStart shows the guild background and opens the guild
 * main menu. The first start builds the shared member view in Member mode with the back button and
 * info text; later starts redraw after a sort change or only update the sort button. StartControl
 * wires three handlers: back, opening a player profile and opening the sort filter. The background
 * object is created and removed with this component.
 */
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.Guild.Member
{
	/// <summary>
	/// コントロールクラス
	/// </summary>
	public class Control : MonoBehaviour
	{
		/// <summary>
		/// シーンクラス
		/// </summary>
		/// <value>The scene.</value>
		private Scene scene_ = null;

		/// <summary>
		/// モデルクラス
		/// </summary>
		/// <value>The model.</value>
		private Model model_ = null;

		/// <summary>
		/// ビュークラス
		/// </summary>
		/// <value>The view.</value>
		private Game.Guild.Member.View view;

		/// <summary>
		/// 戻るボタン
		/// </summary>
		/// <value>The button back.</value>
		private ButtonBack btnBack = null;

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
			Game.Guild.BG.Show(true);
			Game.MainMenu.Control.Open(Game.MainMenu.Scene.Guild, null);

			if (this.view == null){
				
				//ビュー生成
				this.view = Game.Guild.Member.View.Create(Game.Guild.Member.Model.Scene.Member, model_.SortedMembers, model_.SortName, model_.memberMax);

				//戻るボタン
				this.btnBack = ButtonBack.Create(this.view.transform);

				Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("guild_member_info_msg"), "guild_member");
			}
			else{
				// isSort marks a sort change since the last draw; it is cleared once the list is
				// rebuilt from SortedMembers.
				if (model_.isSort){
					this.view.Refresh(model_.SortedMembers);
					// Members.Length is read without a null check, so the model must hold a member
					// array here.
					view.ChangeSortButton(model_.SortName, model_.Members.Length, model_.memberMax, Game.Guild.Member.Model.Scene.Member);
					this.model_.isSort = false;
				}else{
					view.ChangeSortButton(model_.SortName, model_.Members.Length, model_.memberMax, Game.Guild.Member.Model.Scene.Member);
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
				this.scene_.OnBackScene();
			};

			//ユーザクリック
			this.view.onSelectUser = (int userId) => {
				this.StopControl();

				// The last argument is true here and false on the leader-set screen.
				Scenes.PlayerSimple.Argument _arg = new Scenes.PlayerSimple.Argument(userId, 8, null, null, true, true);
				scene_.OnAddScene("PlayerSimple", _arg);
			};

			//ソートフィルター
			this.view.onClickSortFilter = () =>{

				this.StopControl();

				SortFilter.Argument _sortArg = SortFilter.Argument.Create(model_.sortItems, (int)model_.SortIndex, model_.IsAscend, 0);
				scene_.OnAddScene("SortFilter", _sortArg);
			};

		}

		/// <summary>
		/// コントロール終了
		/// </summary>
		public void StopControl()
		{
			// Only the back handler is cleared; the view handlers stay set until the next
			// StartControl replaces them.
			this.btnBack.onClick = null;
		}

		/// <summary>
		/// 終了
		/// </summary>
		public void OnEnd(){}

		private void Awake()
		{
			Game.Guild.BG.Create();
		}

		private void OnDestroy()
		{
			Game.Guild.BG.Remove();
		}

	}

}
