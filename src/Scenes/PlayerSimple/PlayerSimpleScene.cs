/*
 * Runs the player-simple scene. It takes its Model from the incoming argument, fetches the
 * player's profile from the server only when the argument has none, and forwards lifecycle calls
 * to its Control. Result collects what goes back to the previous scene on Back. The start and
 * control hooks check connect_.error and skip their work when it is set. The friend-offer methods
 * wrap the friend connection and turn a null response into the failure callback.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.PlayerSimple
{
	public class Result
	{
		public Peltevex.Http.Activity.ActivitySocialRewardSendResponse activitySocialRewardSendResponse;
		public Peltevex.Http.Friend.SCFriend user_data;
		public bool is_offer;
	}

	/// <summary>
	/// シーン
	/// プレイヤーシンプル
	/// </summary>
	public class Scene : Peltevex.Common.Scene.Base
	{
		private Control	control_;
		private Model model_;
		private Result result_;

		private Connect connect_;
		/// <summary>
		/// Progress key added before the player request and marked done in its callback, so both
		/// places must use this same value.
		/// </summary>
		private readonly uint ProgressID_Connect = calcHash("connect");
		private Peltevex.Scenes.Friend.Connect friend_connect_ = new Friend.Connect();

		#region Peltevex.Base.Scene.BaseSceneを実装

		public override void OnInitScene()
		{
			control_.OnInit();

			connect_ = new Connect();
			// The request is skipped when the argument already carried the player's data.
			if (model_.User_data == null)
			{
				// Added before Connect so the entry exists before the callback can mark it done.
				addProgress(ProgressID_Connect);
				Connect();
			}
		}

		public override void OnStartScene()
		{
				// With a connection error the scene destroys itself instead of starting the
				// Control.
				if (connect_.error)
				{
					OnDestroyScene();
					return;
				}

			control_.OnStart();
		}

		public override void OnStartControl()
		{
			if (connect_.error)
				return;
			// Back is enabled only while control is active. OnStopControl disables it again.
			enableBack = true;
			control_.StartControl();
		}

		public override void OnStopControl()
		{
			if (connect_.error)
				return;
			enableBack = false;
			control_.StopControl();
		}

		public override void OnEndScene()
		{
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup("player_simple");
			model_.OnFinish?.Invoke();
		}

		public override void OnBackScene()
		{
			// Hands result_ to the previous scene, carrying the user data set during setup or
			// fetch.
			Peltevex.Sys.Scene.Manager.Back(result_, null);
		}

		#endregion

		#region シーンやりくり操作
		/// <summary>
		/// シーン操作
		/// 引数無しはBackする
		/// </summary>
		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
		{
			// A null or empty id goes back with result_. Any other id changes scene and passes no
			// result.
			if (string.IsNullOrEmpty(sceneId))
			{
				Peltevex.Sys.Scene.Manager.Back(result_, null);
			}
			else
			{
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr, null);
			}
		}

		public void OnAddScene(string sceneId, object arg)
		{
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}
		#endregion

		#region 通信実行
		
		public void ConnectFriendOffer(int user_id, int route, System.Action connectEnd, System.Action connectFailure)
		{
			friend_connect_.RequestFriendOffer(user_id, route, (_res) => 
			{
				// A null response counts as failure, so exactly one of the two callbacks runs per
				// request.
				if (_res != null)
					connectEnd();
                else
					connectFailure();
			});
		}
		
		public void ConnectDeleteFriendOffer(int user_id, System.Action connectEnd, System.Action connectFailure)
        {
			friend_connect_.RequestDeleteFriendOffer(user_id, (_res) =>
			{
				if (_res != null)
					connectEnd();
				else
					connectFailure();
			});
		}
        #endregion

        /// <summary>
        /// 強制終了
        /// </summary>
        public void OnCloseForce()
		{
			control_.OnCloseForce();
		}

		private void Connect()
		{
			connect_.RequestPlayerSimple(model_.User_id, (_res, res_code) =>
			{
				if (_res != null)
				{
					model_.User_data = _res.user_data;
					// result_ is kept in step so the caller receives the fetched data.
					result_.user_data = model_.User_data;
				}
				else
				{
					// On failure the scene navigates back right away. The progress entry is still
					// marked done below.
					OnNextScene();
				}

				this.setDoneProgress(ProgressID_Connect, true);
			});
		}

		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			model_.User_id = arg.user_id;
			model_.User_data = arg.user_data;
			model_.Route = arg.route;
			model_.Current_text = arg.current_text;
			model_.Current_text_uniq = arg.current_text_uniq;
			model_.Reaction_text = arg.reaction_text;
			model_.Interactable_reaction_button = arg.interactable_reaction_button;
			model_.IsReaction = arg.is_reaction;
			model_.ReactionRemain = arg.reaction_remain;
			model_.OnFinish = arg.onFinish;
			model_.IsReview = arg.is_review;
			model_.IsHowTo = arg.is_howto;
			// Result starts with the passed data. Connect overwrites it if a fetch happens.
			result_.user_data = model_.User_data;
		}
	}
}
