/*
 * Drives the guild avator picker. OnStart builds the devil list view once, with back button, info
 * view and info bar, and only refreshes it on later starts. Tapping a devil leads to confirmation,
 * the set request, and a finish dialog that fills result_ and returns. Long press opens devil
 * details, and sort opens the sort filter. While IsPlay reports 603 for igt, the back button and
 * scene back input are turned off.
 */
using System;
using TALVORA.Text;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game;
using Peltevex.Game.Devil;
using Peltevex.Game.Guild;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Guild.Avator
{
	public class Control : MonoBehaviour
	{
		private Scene					scene_;
		private Model					model_;
		private Result					result_;

		private Peltevex.Game.Guild.DevilList.View	view;
		private ButtonBack				btnBack;

		public void OnInit()
		{
		}

		public void OnStart()
		{
			Peltevex.Game.MainMenu.Control.Remove();

			if (view == null)
			{
				int currentDevilId = 0;
				// Stays 0 when no devil is currently set.
				if (model_.CurrentDevil != null) currentDevilId = model_.CurrentDevil.id;

				view = Peltevex.Game.Guild.DevilList.View.Create(model_.Devils, currentDevilId, model_.SortName, "guild_avator");
				btnBack = ButtonBack.Create(view.transform);
				InfoView.Create(TALVORA.Text.Manager.GetText("guild_avator_info_msg"), "guild_avator");
				InfoBarView.Create(TALVORA.Text.Manager.GetText("guild_avator_infobar_msg"), view.transform);

				// While the tutorial plays, the back button is made non-interactive and the
				// tutorial's "003" is played.
				if (Peltevex.Game.Tutorial.Utility.IsPlay(model_.igt, 603) == true)
				{
					btnBack.SetInteractabled(false);
					Peltevex.Game.Tutorial.Utility.Play(model_.igt, 603, "003");
				}
			}
			else
			{
				// isUpdateView picks a full rebuild; otherwise only the sort label changes.
				if (model_.isUpdateView == true)
				{
					view.Refresh(model_.Devils, model_.CurrentDevil.id);
					view.ChangeSort(model_.SortName);

					model_.isUpdateView = false;
				}
				else
				{
					view.ChangeSort(model_.SortName);
				}
			}
		}

		public void StartControl()
		{
			btnBack.onClick = delegate ()
			{
				scene_.OnBackScene();
			};

			view.onClick = delegate (SCBD _devil)
			{
				StopControl();

				Action _success = delegate ()
				{
					new Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText("guild_avator_finished_msg", _devil.name),null,
						delegate(int _)
						{
							result_.id = _devil.id;
							result_.igt = model_.igt;
							result_.prg = "004";

							scene_.OnNextScene();
						}, Common.UI.Dialog.Size.Auto, Common.UI.Dialog.Button.Close);
				};

				Action _decide = delegate ()
				{
					Connect connect = new Connect();
					connect.RequestGuildAvatorSet(_devil.id, delegate (Http.Guild.GuildAvatorSetResponse _res)
					{
						if (_res != null)
						{
							_success();
						}
						else
						{
							// A null response restores the controls, so another devil can be
							// picked.
							StartControl();
						}
					});
				};

				new Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText("guild_avator_confirm_msg"), null, delegate (int _value)
				{
					if (_value == 1)
					{
						_decide();
					}
					else
					{
						StartControl();
					}

				}, Common.UI.Dialog.Size.Auto, Common.UI.Dialog.Button.OkCancel);
			};

			view.onLongPress = delegate (SCBD _devil)
			{
				// Long press does not call StopControl, so the list stays wired while the detail
				// scene is added.
				scene_.OnAddScene ("DevilSimple", new Peltevex.Scenes.DevilSimple.Argument(new Peltevex.Http.Devil.SCDevil (_devil),false));
			};

			view.onSort = delegate ()
			{
				scene_.OnAddScene("SortFilter",SortFilter.Argument.Create(model_.sortItems, (int)model_.SortIndex, model_.IsAscend));
			};

			// 演出指定
			if (Peltevex.Game.Tutorial.Utility.IsPlay(model_.igt, 603) == true)
			{
				scene_.enableBack = false;
			}
		}

		/// <summary>
		/// Clears all four handlers without null checks, so it relies on OnStart having created
		/// view and btnBack.
		/// </summary>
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

		private void Awake()
		{
			Peltevex.Game.Guild.BG.Create();
		}

		private void OnDestroy()
		{
			Peltevex.Game.Guild.BG.Remove();
		}
	}
}
