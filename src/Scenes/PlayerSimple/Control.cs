/*
 * Runs the PlayerSimple scene. OnStart mounts the back key and creates the view from the model.
 * StartControl wires view events to scene changes, friend offers, reaction rewards and guild
 * joining. StopControl clears those handlers while a dialog or join panel is open, and each close
 * path calls StartControl again.
 */
using System;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Common.UI.FlyText;
using Peltevex.Game.Guild.Join;
using Peltevex.Http.Activity;
using Peltevex.Http.Devil;
using Peltevex.Http.Friend;
using Peltevex.Http.Guild;
using Peltevex.Scenes.DevilSimple;
using Peltevex.Scenes.SummonerSimple;

namespace Peltevex.Scenes.PlayerSimple
{
	public class Control : MonoBehaviour, TALVORA.Scene.IBackKey
	{
		private Scene scene_;

		private Model model_;

		private Result result_;

		private View view_;

		private Connect connect_ = new Connect();

		public void OnInit()
		{
		}

		public void OnStart()
		{
			TALVORA.Scene.BackKey.Mount(this);
			// The view is created only once; a repeated OnStart reuses it.
			if (view_ == null)
			{
				view_ = View.Create(model_.Current_text, model_.Reaction_text, model_.Interactable_reaction_button, model_.User_data);
			}
		}

		public void StartControl()
		{
			view_.onClosed = delegate
			{
				scene_.OnNextScene();
			};
			view_.onLongPressDevil = delegate(SCDevil devil)
			{
				if (devil != null)
				{
					OnClickDevilDetail(devil);
				}
			};
			view_.onRequest = delegate(int user_id)
			{
				scene_.ConnectFriendOffer(user_id, model_.Route, delegate
				{
					ConnectEnd();
				}, ConnectFailure);
			};
			// When reaction is allowed the reward is sent. A code above 0 is ignored; a null
			// response otherwise returns to the title; success is stored in result_ and the scene
			// goes back. Otherwise a message is shown for an already-made reaction, else for no
			// remaining count; with reaction possible and count left, nothing happens.
			view_.onReactionClick = delegate(SCFriend user_data)
			{
				if (model_.Interactable_reaction_button)
				{
					connect_.RequestActivitySocialRewardSend(user_data.user_id, model_.Current_text_uniq, delegate(ActivitySocialRewardSendResponse _res, int res_code)
					{
						if (res_code > 0)
						{
							return;
						}
						if (_res != null)
						{
							result_.activitySocialRewardSendResponse = _res;
							scene_.OnBackScene();
						}
						else
						{
							Static.ReturnTitle();
						}
					});
				}
				else if (!model_.IsReaction)
				{
					global::Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("map_reaction_already_faild"));
				}
				else if (model_.ReactionRemain <= 0)
				{
					global::Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("map_reaction_times_faild"));
				}
			};
			view_.onLongPressPlayer = delegate(int user_id)
			{
				global::Peltevex.Scenes.SummonerSimple.Argument data = new global::Peltevex.Scenes.SummonerSimple.Argument(user_id, model_.User_data.name);
				scene_.OnAddScene("SummonerSimple", data);
			};
			view_.onGuild = delegate
			{
				Action<string> obj = delegate(string msg)
				{
					new global::Peltevex.Common.UI.Dialog.Control(null, msg, null, delegate
					{
						StartControl();
					}, Size.Auto, global::Peltevex.Common.UI.Dialog.Button.Close);
				};
				// Handlers are cleared first so no second action starts while the dialog or join
				// panel is open.
				StopControl();
				SCGuildData guild = model_.User_data.guild;
				// A missing guild or an id of 0 or less gives the not-joined message; a symbol of
				// 0 gives the not-set-up message.
				if (guild == null || guild.id <= 0)
				{
					obj(TALVORA.Text.Manager.GetText("player_simple_guild_msg_unjoined"));
				}
				else if (guild.symbol == 0)
				{
					obj(TALVORA.Text.Manager.GetText("player_simple_guild_msg_not_setting"));
				}
				else
				{
					bool is_entry = model_.User_data.is_entry;
					bool is_entry_other = model_.User_data.is_entry_other;
					global::Peltevex.Game.Guild.Join.Control ctrl = new global::Peltevex.Game.Guild.Join.Control(guild, is_entry, is_entry_other);
					ctrl.onClosed = delegate(bool _success)
					{
						// is_entry is set locally only when the join succeeded and guild.entry is
						// 1.
						if (_success && guild.entry == 1)
						{
							model_.User_data.is_entry = true;
						}
						StartControl();
						ctrl = null;
					};
				}
			};
		}

		public void StopControl()
		{
			view_.onClosed = null;
			view_.onLongPressDevil = null;
			view_.onLongPressPlayer = null;
			view_.onReactionClick = null;
			view_.onRequest = null;
			view_.onGuild = null;
		}

		public void OnEnd()
		{
		}

		public void OnClickDevilDetail(SCDevil devil)
		{
			scene_.OnAddScene("DevilSimple", new global::Peltevex.Scenes.DevilSimple.Argument(model_.User_data.user_id, devil.uniq, false, false, model_.IsReview, model_.IsHowTo));
		}

		public void OnBackKey()
		{
			scene_.OnNextScene();
		}

		public void OnCloseForce()
		{
			if (view_ != null)
			{
				UnityEngine.Object.Destroy(view_.gameObject);
			}
		}

		/// <summary>
		/// Disables the friend button, records the offer in both model and result, then re-wires
		/// the view.
		/// </summary>
		private void ConnectEnd()
		{
			view_.InactiveFriendBtn();
			model_.User_data.is_offer = true;
			result_.user_data = model_.User_data;
			result_.is_offer = true;
			StartControl();
		}

		private void ConnectFailure()
		{
			StartControl();
		}

		/// <summary>
		/// Undoes the Mount made in OnStart.
		/// </summary>
		private void OnDestroy()
		{
			TALVORA.Scene.BackKey.Unmount(this);
		}
	}
}
