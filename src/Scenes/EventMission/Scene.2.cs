/*
 * Runs the event mission top scene lifecycle. Init requests the event mission data and prepares
 * the control. The start, control and end steps return early once that request has set the connect
 * error flag. The received argument supplies the event ID and drama index. Destroying the scene
 * clears the event mission UI group, the background and the chat.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA;
using TALVORA.Common;
using TALVORA.Scene;
using System.Collections.Generic;
using Peltevex.Common;

namespace Peltevex.Scenes.EventMission
{
	public partial class Scene : Common.Scene.Base
	{
		private readonly uint ProgressID_Connect = calcHash("connect");

		//コンポーネント
		private Control control_ = null;

		//引き継ぎ情報
		private Model model_ = null;

		//戻り情報
		private Result result_ = null;

		//通信
		private Connect connect_ = new Connect();

		//========================================================================
		//								オーバライド
		//========================================================================
		public override void OnInitScene()
		{
			Connect();
			control_.OnInit();
		}

		public override void OnInitSceneWait(){}

		public override void OnStartScene()
		{
			// A failed request skips both the BGM and control_.OnStart.
			if (connect_.error == true)
			{
				return;
			}
			Sys.Sound.BGM.Player.DownloadAndPlay("bgm_home", false);
			control_.OnStart();
		}

		public override void OnStartSceneWait(){}

		public override void OnStartControl()
		{
			if (connect_.error == true)
			{
				return;
			}
			// enableBack is switched together with the control so the back action follows input
			// being enabled or stopped.
			enableBack = true;
			control_.StartControl();
		}
		public override void OnStopControl()
		{
			if (connect_.error == true)
			{
				return;
			}
			enableBack = false;
			control_.StopControl();
		}

		public override void OnPrepareEndScene(bool isNextAddScene)
		{ }
		public override void OnPrepareEndSceneWait()
		{ }

		public override void OnEndScene()
		{
			if (connect_.error == true)
			{
				return;
			}
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup("eventmission");
			Game.EventMission.BGView.Remove();
			Game.Chat.Control.Close();
		}

		//========================================================================
		//								シーン制御
		//========================================================================
		//戻り遷移
		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		//次シーン遷移
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			// A null or empty scene ID goes back with result_. Any other ID changes to that scene
			// with the given attribute.
			if (string.IsNullOrEmpty(sceneId))
			{
				Sys.Scene.Manager.Back(result_);
			}
			else
			{
				Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		//シーン加算
		public void OnAddScene(string sceneId, object arg)
		{
			// The scene ID and argument are handed to the scene manager, so the new scene is added
			// on top of this one.
			Sys.Scene.Manager.Add(sceneId, arg, null);
		}

		//引数受け取った時の処理
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			// Only these two fields are copied. The response is filled later by Connect.
			model_.evt_id = arg.evt_id;
			model_.play_drama_index = arg.play_drama_index;
		}

		//サーバ通信
		private void Connect()
		{
			// Progress is registered before the request and marked done in its callback on both
			// paths, whether or not a response arrived.
			addProgress(ProgressID_Connect);
			{
				connect_.RequestEventMission(model_.evt_id, (Http.EventMission.EventMissionResponse _res, int res_code) => 
				{
					// A null response removes the event background and returns to the title screen
					// instead of storing data.
					if (_res != null)
					{
						model_.response = _res;
					}
					else
					{
						Game.EventMission.BGView.Remove();
						Common.Static.ReturnTitle();
					}
					setDoneProgress(ProgressID_Connect, true);
				});
			}
		}
	}
}
