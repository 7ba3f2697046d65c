/*
 * Runs the profile screen. OnStart builds the background, view, info header and back button once.
 * If the model has in-game tutorial data, it plays drama 001 and, unless skipped, switches to the
 * message tab and plays drama 002. StartControl binds the view delegates. Each edit handler calls
 * StopControl while its request runs and StartControl in the callback. On success the player or
 * model data is updated, and on failure the view is restored from stored values. StopControl
 * clears every delegate and ends the view.
 */
using System;

using UnityEngine;
using Peltevex.Game.Tutorial;
using Peltevex.Game.Drama;
using Peltevex.Common.UI;
using Peltevex.Game.Menu;

namespace Peltevex.Scenes.Profile
{
	public class Control : MonoBehaviour
	{
		Scene scene_;
		/// <summary>モデル.</summary>
		private Model model_;
		/// <summary>ビュー.</summary>
		private View view_;

		Peltevex.Common.UI.ButtonBack btnBack_;
		private Connect connect;

		public Control()
		{
		}

		/// <summary>
		/// 制御の初期化.
		/// </summary>
		public void OnInit()
		{
		}

		/// <summary>
		/// 制御開始.
		/// </summary>
		public void OnStart(Connect connect)
		{
			// The connection is kept for the edit handlers bound in StartControl.
			this.connect = connect;

			Peltevex.Game.MainMenu.Control.Remove();

			// ビュー生成.
			if (view_ == null)
			{
				// BG作成
				BG.Create();

				// The null check means only the first OnStart builds the view and back button.
				view_ = View.Create(model_.userSummonerId, Peltevex.Game.PlayerInfo.Model.User, model_.record, model_.helper, model_.leader, model_.comment, View.Tab.Profile);
				InfoView.Create(TALVORA.Text.Manager.GetText("profile_msg"), "profile");

				btnBack_ = Common.UI.ButtonBack.Create(view_.TrsBack);
				if (model_.igt != null)
				{
					//tutorial設定
					view_.TutorialSet(true);

					ViewOnDrama.Create(model_.igt, "001", (is_skip) =>
					{
						// Skipping ends the tutorial with the skip flag, and drama 002 is not
						// played.
						if (is_skip)
						{
							TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip);
						}
						else
						{
							view_.TutorialSet(false);
							view_.SetTab(View.Tab.Message);
							view_.SetMessage(model_.msgs);
							//tutorial
							Tutorial001Finish();
						}
					});
				}
			}
		}

		/// <summary>
		/// 制御開始.
		/// </summary>
		public void StartControl()
		{
			btnBack_.onClick = () => scene_.OnBackScene();

			view_.onChangeTab = (tab) =>
			{
				view_.ResetTrigger();

				switch (tab)
				{
					case View.Tab.Profile:
						view_.SetProfile(model_.comment);
						break;
					case View.Tab.Message:
						view_.SetMessage(model_.msgs);
						break;
				}
			};

			view_.onChangeName = (name) =>
			{
				if (!string.IsNullOrEmpty(name))
				{
					// Control is stopped so no other edit starts until the callback, which rebinds
					// everything. An empty name does nothing.
					StopControl();
					connect.RequestUserRename(name, (_res) =>
					{
						if (_res != null)
						{
							Peltevex.Game.PlayerInfo.Model.Rename(name);

							// 部隊長無しの時だけビュー更新
							var sc = Common.Context.FindSummoner(model_.leader.id);
							// The leader item is only redrawn when the looked-up summoner has an
							// empty name.
							if (string.IsNullOrEmpty(sc.name))
							{
								view_.RefleshPlayerItem(model_.leader);
							}
						}
						else
						{
							// On failure the name field is reset to the stored player name.
							view_.ChangeName(Peltevex.Game.PlayerInfo.Model.User.name);
						}
						StartControl();
					});
				}
			};

			view_.onChangeComment = (comment) =>
			{
				StopControl();
				connect.RequestUserComment(comment, (_res) =>
				{
					if (_res != null)
					{
						model_.comment = comment;
					}
					else
					{
						view_.SetComment(model_.comment);
					}
					StartControl();
				});
			};

			view_.onChangeMsg = (type, msg) =>
			{
				StopControl();
				connect.RequestUserMessageEdit(type, msg, (_res) =>
				{
					// The message is looked up before branching. On success it is updated in
					// place, and on failure the view is restored from it.
					var message = Array.Find(model_.msgs, t => t.type == type);
					if (_res != null)
					{
						//モデル更新
						if (message != null)
						{
							message.msg = msg;
						}
					}
					else
					{
						view_.ChangeMsg(message);
					}
					StartControl();
				});
			};

			view_.onClickDevil = (devil) =>
			{
				// Tapping and long-pressing a devil open DevilSimple with the same arguments.
				scene_.OnAddScene("DevilSimple", DevilSimple.Argument.SelfDevil(devil, false, false));
			};

			view_.onLongPressDevil = (devil) =>
			{
				scene_.OnAddScene("DevilSimple", DevilSimple.Argument.SelfDevil(devil, false, false));
			};

			view_.onClickSummoner = (summoner) =>
			{
				// A null summoner is ignored.
				if (summoner == null)
					return;

				scene_.OnAddScene("SummonerSimple", new SummonerSimple.Argument(summoner, string.Empty));
			};

			view_.onLongPressSummoner = (summoner) =>
			{
				if (summoner == null)
					return;

				scene_.OnAddScene("SummonerSimple", new SummonerSimple.Argument(summoner, string.Empty));
			};
		}

		/// <summary>
		/// 制御停止.
		/// </summary>
		public void StopControl()
		{
			btnBack_.onClick = null;

			view_.onChangeTab = null;
			view_.onChangeName = null;
			view_.onChangeComment = null;
			view_.onChangeMsg = null;
			view_.onClickDevil = null;
			view_.onLongPressDevil = null;
			view_.onClickSummoner = null;
			view_.onLongPressSummoner = null;

			// The view is ended after every delegate is cleared.
			view_.End();
		}

		public void OnEnd()
		{
		}

		#region == Private Method ==

		/// <summary>
		/// チュートリアルfinish.
		/// </summary>
		void Tutorial001Finish()
		{
			ViewOnDrama.Create(model_.igt, "002", (is_skip) =>
			{
				TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip);
			});
		}

		#endregion == Private Method ==
	}
}
