/*
 * Runs an open chat log. It owns the log view and its back button, registers with the back-key
 * stack, and wires the view's callbacks to ChatManager for sending, channel changes and the
 * fixed-channel toggle. Tapping a user opens a player screen, and tapping a gacha devil opens a
 * devil preview that can in turn open a skill screen. StopControl detaches the handlers while a
 * player or skill screen is up, and that screen's close callback calls StartControl again.
 * EnableControl also starts the guild-first tutorial when it is pending, and Close tears down
 * sub-screens before it invokes onClosed.
 */
using System;
using Action = System.Action;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Chat;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Quest;
using Peltevex.Http.Tutorial;
using Peltevex.Scenes.Battle;
using Peltevex.Scenes.DevilSimple;
using TALVORA.Scene;
using Peltevex.Scenes.PlayerSimple;
using Peltevex.Sys.Chat;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.SE;
using Peltevex.Game.PlayerInfo;

namespace Peltevex.Game.ChatLog
{
	public class Control : TALVORA.Scene.IBackKey
	{
		const int IGT_ID_GUILD_FIRST = 112;

		private View view_;
		private ButtonBack btnBack_;

		// チュートリアル
		bool is_igt;

		/// <summary>
		/// Close invokes this without a null check, so it must be assigned before Close runs.
		/// </summary>
		public Action onClosed;

		Peltevex.Scenes.DevilSimple.View devil_simple_view;
		Peltevex.Scenes.PlayerSimple.Scene player_simple;
		Peltevex.Scenes.DevilSkillSimple.Scene devil_skill_simple;

		// ショートカットコマンド使用中の状態を記録しておく変数
		private static Action<bool> dbe;
		private static Action<int> dbf;


		public Control(Transform parent)
		{
			if (view_ == null)
			{
				// The back key is mounted here and again in StartControl, which also runs on every
				// return from a sub-screen.
				BackKey.Mount (this);
				view_ = View.Create(parent);
				btnBack_ = ButtonBack.Create(view_.transform);
			}
			else
			{
				view_.Restert();
			}
			EnableControl();
		}

		public void Close()
		{
			DisableControl();
			End();
			onClosed();
		}


		public void EnableControl()
		{
			ChatManager.Pause(false);
			StartControl();
			//=======================================================
			// チュートリアル確認
			if (Context.IsInGameTutorialList(IGT_ID_GUILD_FIRST))
			{
				// is_igt is set before the server answers, so the back key is ignored from this
				// point on.
				is_igt = true;
				TutorialDramaConnect.InGameTutorialCheck(IGT_ID_GUILD_FIRST, (Peltevex.Http.Tutorial.IngameTutorialCheckResponse res, int res_code) =>
				{
					// Only a zero result code starts the drama; TutorialEnd runs when the drama
					// finishes or is skipped.
					if (res_code == 0)
					{
						view_.SetIgt();

						Drama.ViewOnDrama.Create(res.igt, "001", TutorialEnd);

						// チュートリアル発火検知
						EventManager.SafeTrigger<EventSPTutorialStart>(new EventSPTutorialStart() { tutorialId = IGT_ID_GUILD_FIRST });
					}
				});

			}
			//=======================================================
		}


		public void StartControl()
		{
			BackKey.Mount (this);

			btnBack_.onClick = () =>
			{
				Close();
			};

			view_.onValueChanged = (bool value) =>
			{
				TALVORA.Common.Singleton<ChatManager>.Instance.ChannelFixed = value;
			};

			view_.onEndEdit = (string txt) =>
			{
				// Empty input is ignored. Otherwise the saved draft is cleared, a sound plays, the
				// text is sent and the input field is emptied.
				if(!string.IsNullOrEmpty(txt))
				{
					TALVORA.Common.Singleton<ChatManager>.Instance.M_SaveMessage = string.Empty;
					Peltevex.Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.CHAT_WRITE_MINE);
					SubmitChat(txt);
					view_.ClearText();
				}
			};

			view_.onEndCh = (int set_ch) =>
			{
				TALVORA.Common.Singleton<ChatManager>.Instance.Channel = set_ch;
				TALVORA.Common.Singleton<ChatManager>.Instance.ChangeChannel(true);
			};

			view_.onUser = (int user_id) =>
			{
				// Handlers are detached while the player screen is open; its close callback
				// attaches them again and forgets the scene.
				StopControl();

				Peltevex.Scenes.PlayerSimple.Argument arg = new Peltevex.Scenes.PlayerSimple.Argument(
					user_id, 
					Server.Define.Game.FRIEND_OFFER_ROUTE_CHAT,
					null,
					() =>
					{
						StartControl();
						player_simple = null;
					},
					true,
					false);
	
				Peltevex.Sys.Scene.Manager.Add("PlayerSimple", arg, (TALVORA.Scene.Base scene_base)=>{
					player_simple = scene_base as Peltevex.Scenes.PlayerSimple.Scene;
				});
			};

			// デビル
			view_.onDevil = (SCDevil dvl) =>
			{
				// The devil preview opens over the log with the handlers still attached; only
				// opening a skill screen stops control.
				devil_simple_view = Peltevex.Scenes.DevilSimple.View.Create(dvl,false);
				devil_simple_view.onClickSkill = (SCSkill skl, bool is_awk) =>
				{
					StopControl();

					Peltevex.Sys.Scene.Manager.Add(
						"DevilSkillSimple", 
						new Peltevex.Scenes.DevilSkillSimple.Argument(skl, is_awk, () => 
							{ 
								StartControl ();
								devil_skill_simple = null; 
							}), 
						(TALVORA.Scene.Base scene_base)=>{
							devil_skill_simple = scene_base as Peltevex.Scenes.DevilSkillSimple.Scene;
						});
				};

				devil_simple_view.onClosed = () =>
				{
					UnityEngine.Object.Destroy(devil_simple_view.gameObject);
					devil_simple_view = null;
				};
			};

			view_.onChangeTab = (int tab) =>
			{
				view_.SetTab((View.Tab)tab);
			};
		}

		public void SubmitChat(string text)
		{
			// The normal tab sends on the current channel with no category; any other tab sends in
			// the guild category with channel -1.
			if (view_.ChatTabIndex == (int)View.Tab.Normal) {
				TALVORA.Common.Singleton<ChatManager>.Instance.SubmitMessage(text, null, TALVORA.Common.Singleton<ChatManager>.Instance.Channel);
			} else {
				TALVORA.Common.Singleton<ChatManager>.Instance.SubmitMessage(text, ChatManager.CATEGORY_GUILD, -1);
			}
		}

		public void DisableControl()
		{
			StopControl();
			view_.Close();
		}


		public void StopControl()
		{
			BackKey.Unmount (this);

			// The draft is saved before the handlers are cleared. onChangeTab is not cleared here
			// and stays bound.
			view_.SaveMsg();

			btnBack_.onClick = null;
			view_.onValueChanged = null;
			view_.onEndEdit = null;
			view_.onEndCh = null;
			view_.onUser = null;
			view_.onDevil = null;
		}

		public void End()
		{
			OnCloseForce();
		}

		public void TutorialEnd(bool is_skip)
		{
			is_igt = false;
			// The tutorial is removed from the pending list so EnableControl does not start it
			// again, and the server is told whether it was skipped.
			Context.RemoveInGameTutorialList(IGT_ID_GUILD_FIRST);
			view_.EndIgt();

			TutorialDramaConnect.InGameTutorialEnd(IGT_ID_GUILD_FIRST, is_skip);
		}

		// IBackKey
		public void OnBackKey()
		{
			// インゲームチュートリアル中は戻るキー無効
			if (!is_igt)
			{
				// While the devil preview is open, the back key closes only that preview;
				// otherwise it closes the whole log.
				if (devil_simple_view != null)
				{
					devil_simple_view.Close();
					return;
				}
				Close();
			}
		}

		public void OnCloseForce()
		{
			// Each open sub-screen is closed and its reference cleared; screens that were never
			// opened are skipped.
			if (player_simple != null)
			{
				player_simple.OnCloseForce();
				player_simple = null;
			}

			if (devil_simple_view != null)
			{
				UnityEngine.Object.Destroy(devil_simple_view.gameObject);
				devil_simple_view = null;
			}

			if (devil_skill_simple != null)
			{
				devil_skill_simple.OnCloseForce();
				devil_skill_simple = null;
			}
		}
	}
}
