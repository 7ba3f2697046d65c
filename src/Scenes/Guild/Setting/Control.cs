/*
 * Drives the guild setting edit screen. It builds the edit view and an info view once, then
 * handles OK and Cancel. OK asks for confirmation and sends name, description, style and entry. On
 * success those values are written into result_, and a finished dialog leaves the scene. A
 * declined confirmation or a null response restores input. Cancel asks for confirmation only when
 * the view reports edits.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Setting
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;

		private Model model_;

		private Result result_;

		private Peltevex.Game.Guild.Setting.View view;

		private Connect connect = new Connect();

		public void OnInit()
		{

		}

		public void OnStart()
		{
			if(view == null)
			{
				view = Peltevex.Game.Guild.Setting.View.Create("guild_setting", model_.info, model_.isLeader, false);

				var msg = TALVORA.Text.Manager.GetText("guild_setting_info_msg");
				Peltevex.Common.UI.InfoView.Create(msg, "guild_setting");
			}
		}

		public void StartControl()
		{
			view.onClickOk = () =>
			{
				// Handlers are cleared so OK and Cancel cannot fire again while the dialogs and
				// request are open.
				StopControl();
				new Peltevex.Common.UI.Dialog.Control
				(
					null,
					TALVORA.Text.Manager.GetText("guild_setting_ok_confirm_msg"),
					null,
					(int _value) =>
					{
						if(_value == 1)
						{
							// 編集画面からパラメータ取得
							string name = view.Name;
							string desc = view.Desc;
							int style = view.Style;
							int entry = view.Entry;
							// 名前,説明,スタイル,加入受付を設定
							connect.RequestGuildInfoSet
							(
								model_.info.id,
								name,
								desc,
								style,
								entry,
								(GuildInfoSetResponse _res) =>
								{
									if(_res != null)
									{
										// Result.Setup writes into the SCInfo it is given. Here
										// that is model_.info itself, so the model sees the new
										// values too.
										result_.Setup(model_.info, name, desc, style, entry);
										new Peltevex.Common.UI.Dialog.Control
										(
											null,
											TALVORA.Text.Manager.GetText("guild_setting_finished_msg"),
											null,
											(int _) =>
											{
												scene_.OnNextScene();
											},
											Peltevex.Common.UI.Dialog.Size.Auto,
											Peltevex.Common.UI.Dialog.Button.Close
										);
									}
									else
									{
										StartControl();
									}
								}
							);
						}
						else
						{
							StartControl();
						}
					},
					Peltevex.Common.UI.Dialog.Size.Auto,
					Peltevex.Common.UI.Dialog.Button.OkCancel
				);
			};

			view.onClickCancel = () =>
			{
				// 編集をしてたらメッセージ表示してから戻る
				if(view.IsEdit == true)
				{
					Cancel();
				}
				// 編集を何もしてなかったら戻る
				else
				{
					scene_.BackScene();
				}
			};
		}

		public void StopControl()
		{
			view.onClickOk = null;
			view.onClickCancel = null;
		}

		public void OnEnd()
        {

		}

		/// <summary>
		/// Public so Scene.OnBackScene can show the same confirmation. Only OK (value 1) leaves;
		/// otherwise the screen stays as it is.
		/// </summary>
		public void Cancel()
		{
			new Common.UI.Dialog.Control
			(
				null,
				TALVORA.Text.Manager.GetText("guild_setting_cancel_confirm_msg"),
				null,
				(int _value) =>
				{
					if(_value == 1)
					{
						scene_.BackScene();
					}
				},
				Common.UI.Dialog.Size.Auto,
				Common.UI.Dialog.Button.OkCancel
			);
		}
	}
}
