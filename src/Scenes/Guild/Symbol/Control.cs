/*
 * Drives the guild symbol picker. It removes the main menu and builds the devil list, back button,
 * info view and info bar once. On later starts it either refreshes the list or only updates the
 * sort label. A click stops input, asks for confirmation and sends the symbol request. On success
 * a finished dialog stores the id in result_ and leaves. During tutorial 602, back is disabled and
 * the tutorial is ended before that dialog. Long press adds a DevilSimple scene and sort adds a
 * SortFilter scene on top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using TALVORA.Http;
using TALVORA.uGUI;

using Peltevex.Http.Devil;
using Peltevex.Sys.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Scenes.DevilSimple;
using Peltevex.Game.Tutorial;
using IgtUtility = Peltevex.Game.Tutorial.Utility;

namespace Peltevex.Scenes.Guild.Symbol
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;

		private Model model_;

		private Result result_;

		private Peltevex.Game.Guild.DevilList.View view = null;

		private Peltevex.Common.UI.ButtonBack btnBack;

		/// <summary>
		/// Set from the tutorial 602 callback and passed to IgtUtility.End once the symbol has been
		/// set.
		/// </summary>
		private bool isIgtSkip = false;

		public void OnInit()
		{

		}

		public void OnStart()
		{
			Peltevex.Game.MainMenu.Control.Remove();

			if(view == null)
			{
				// 0 is passed when there is no current devil.
				int id = 0;
				if(model_.CurrentDevil != null)
				{
					id = model_.CurrentDevil.id;
				}
				view = Peltevex.Game.Guild.DevilList.View.Create(model_.Devils, id, model_.SortName, "guild_symbol");
				btnBack = Peltevex.Common.UI.ButtonBack.Create(view.transform);

				string msg = TALVORA.Text.Manager.GetText("guild_symbol_info_msg");
				var infoview = Peltevex.Common.UI.InfoView.Create(msg, "guild_symbol");

				msg = TALVORA.Text.Manager.GetText("guild_symbol_infobar_msg");
				Peltevex.Game.InfoBarView.Create(msg, view.transform);

				// チュートリアル
				if(IgtUtility.IsPlay(model_.igt, 602))
				{
					// The back button is disabled while tutorial 602 plays; StartControl also
					// turns off scene back.
					btnBack.SetInteractabled(false);

					IgtUtility.Play(model_.igt, 602, "001", (bool _skip) =>
					{
						isIgtSkip = _skip;
					}, layer: Layer.Overlay);
				}
			}
			else if(model_.isUpdateView == true)
			{
				// Taken when isUpdateView is set. The list is refreshed with the current devil and
				// the sort label is updated.
				int id = 0;
				if(model_.CurrentDevil != null)
				{
					id = model_.CurrentDevil.id;
				}
				view.Refresh(model_.Devils, id);

				view.ChangeSort(model_.SortName);

				model_.isUpdateView = true;
			}
			else
			{
				// ソートボタンのテキスト更新
				view.ChangeSort(model_.SortName);
			}
		}

		public void StartControl()
		{
			// 戻るボタン押下
			btnBack.onClick = () =>
			{
				scene_.OnBackScene();
			};

			// 一覧のクリック
			view.onClick = (Peltevex.Http.Devil.SCBD _devil) =>
			{
				StopControl();

				// The actions run confirm, then _decide, then _success, then _dialog; they are
				// defined innermost first.
				System.Action _success = () =>
				{
					// ダイアログ
					System.Action _dialog = () =>
					{
						new Peltevex.Common.UI.Dialog.Control
						(
							null,
							TALVORA.Text.Manager.GetText( "guild_symbol_finished_msg", _devil.name),
							null,
							(int _) =>
							{
								// The result id is stored only when the finished dialog closes,
								// just before leaving.
								result_.id = _devil.id;
								scene_.OnNextScene();
							},
							Peltevex.Common.UI.Dialog.Size.Auto,
							Peltevex.Common.UI.Dialog.Button.Close
						);
					};

					// チュートリアル
					if(IgtUtility.IsPlay(model_.igt, 602))
					{
						// During the tutorial, the finished dialog waits until End completes.
						IgtUtility.End(model_.igt, isIgtSkip, () =>
						{
							_dialog();
						});
					}
					else
					{
						_dialog();
					}
				};

				System.Action _decide = () =>
				{
					var connect = new Connect();
					connect.RequestGuildSymbolSet
					(
						model_.id,
						_devil.id,
						(Peltevex.Http.Guild.GuildSymbolSetResponse _res) =>
						{
							if(_res != null)
							{
								_success();
							}
							else
							{
								// A null response just restores input; nothing is shown here.
								StartControl();
							}
						}
					);
				};

				new Peltevex.Common.UI.Dialog.Control
				(
					null,
					TALVORA.Text.Manager.GetText("guild_symbol_confirm_msg"),
					null,
					(int _value) =>
					{
						if(_value == 1)
						{
							_decide();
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

			view.onLongPress = (Http.Devil.SCBD _devil) =>
			{
				// The devil is wrapped in SCDevil for the DevilSimple scene, which is added on top
				// of this one.
				var arg = new Peltevex.Scenes.DevilSimple.Argument
				(
					new SCDevil(_devil),
					false,
					false,
					0,
                    false,
                    false,
					false,
					false,
                    false
				);

				scene_.OnAddScene("DevilSimple", arg);
			};

			view.onSort = () =>
			{
				// The current sort index (as int) and order are passed. The chosen values come
				// back through Scene.ReceiveResult.
				var arg = Peltevex.Scenes.SortFilter.Argument.Create
				(
					model_.sortItems,
					(int)model_.SortIndex,
					model_.IsAscend,
					0,
					null
				);
				scene_.OnAddScene("SortFilter", arg);
			};

			// チュートリアル
			if(IgtUtility.IsPlay(model_.igt, 602))
			{
				// Runs after the handlers are set, overriding the enableBack = true that
				// Scene.OnStartControl sets just before calling here.
				scene_.enableBack = false;
			}
		}

		public void StopControl()
		{
			btnBack.onClick = null;

			view.onClick = null;
			view.onLongPress = null;
			view.onSort = null;
		}

		public void OnEnd()
        {

		}

		#region Unityコールバック

		private void Awake()
		{
			Peltevex.Game.Guild.BG.Create();
		}

		private void OnDestroy()
		{
			Peltevex.Game.Guild.BG.Remove();
		}

		#endregion
	}
}
