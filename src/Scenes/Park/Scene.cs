/*
 * Runs the park scene's lifecycle. On init, if the stored end timestamp has already passed, it
 * hands off to the limit handler. Otherwise it starts the park request and the asset bundle setup
 * side by side, tracking each as a progress entry. Loading waits for the request, then gives the
 * bundles up to one more second before showing an indicator until every entry is done. The flags
 * connect_.error, abError and stopScene make the later hooks skip their work. On destroy, the
 * model's limit time is written back into the argument, the value OnInitScene checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Common.UI;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Park;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound;

namespace Peltevex.Scenes.Park
{

    /// <summary>
    /// パーク情報クラス
    /// </summary>
	public class Scene : Base
	{
		/// <summary>
		/// Hashes of fixed names, used as keys for addProgress, setDoneProgress and
		/// checkDoneProgress.
		/// </summary>
		readonly uint ProgressID_Connect = calcHash("connect");
		readonly uint ProgressID_Ab = calcHash("ab");

		Control control_;
		Model model_;

		Argument argument;

		bool abError = false;
		bool stopScene = false;
		Connect connect_ = new Connect();

		public override void OnInitScene()
		{
			control_.OnInit();

			// An end_ts of zero or less means no limit. A positive end_ts earlier than the client
			// time stops the scene before any request is sent.
			if (argument != null && argument.end_ts > 0 && argument.end_ts < TALVORA.Common.Time.Manager.clientTime)
			{
				stopScene = true;

				//リミット到達
				control_.OnLimitTime();

				return;
			}

			Connect();
			LoadAB();
			startCoroutine("Loading", Loading());
		}


		IEnumerator Loading()
		{
			while (!checkDoneProgress(ProgressID_Connect))
			{
				yield return null;
			}

			// On failure, Loading ends without waiting for the bundles or showing an indicator.
			if (connect_.error || abError || stopScene)
			{
				yield break;
			}

			//0.5や1秒の間にAbInitLoaderの方が終われば、コルーチン抜ける
			float currentTime = Time.realtimeSinceStartup;
			float waitTime = currentTime + 1f;

			while (Time.realtimeSinceStartup < waitTime)
			{
				if (isDoneProgressAll())
				{
					yield break;
				}
				yield return null;
			}

			//抜けられない場合はインジケータ表示
			var ind = false;
			if (!isDoneProgressAll())
			{
                Indicator.Start();
				ind = true;
			}

			while (!isDoneProgressAll())
			{
				yield return null;
			}

			// ind makes sure Stop is called only when this coroutine started the indicator.
			if (ind)
			{
                Indicator.Stop();
			}
		}

		public override void OnDestroyedPrevScene()
		{

		}

		public override void OnStartScene()
		{
			if (connect_.error || abError || stopScene)
			{
				return;
			}
			//BGM
			Sys.Sound.BGM.Player.DownloadAndPlay("bgm_park");

			control_.OnStart();
		}
		public override void OnStartControl()
		{
			if (connect_.error || abError || stopScene)
			{
				return;
			}
			enableBack = true;
			control_.StartControl();
		}
		public override void OnStopControl()
		{
			if (connect_.error || abError || stopScene)
			{
				return;
			}
			enableBack = false;
			control_.StopControl();
		}
		public override void OnEndScene()
		{
			if (connect_.error || abError || stopScene)
			{
				return;
			}
			control_.OnEnd();

			Common.UI.FlyText.View.Clear();
		}
		protected override void OnOverrideDestroyScene()
		{
			// Saved so that OnInitScene can later compare it with the client time.
			if (argument != null)
			{
				argument.end_ts = model_.LimitTime;
			}

            TALVORA.uGUI.Manager.ClearGroup("park");

            Game.Chat.Control.Close();
        }

		public override void OnBackScene()
		{
			control_.OnBack();
		}

		/// <summary>
		/// Calls the base implementation directly, bypassing this class's override, which forwards
		/// back to the controller.
		/// </summary>
		public void Back()
		{
			base.OnBackScene();
		}

        /// <summary>
        /// 戻るボタンでパークを閉じる
        /// </summary>
		public void OnClosePark()
		{
			// Also called from Connect when the request fails with result code 31000 or 31001.
			var att = Attribute.NoReturn;
			att.unload = true;
			att.clearStack = true;
			att.arg = new Map.Argument(null);

			Manager.Change("Map", att);
		}

		public void OnNextScene(string sceneId = null, Attribute attr = null)
		{
			if (string.IsNullOrEmpty(sceneId))
			{
				Manager.Back();
			}
			else
			{
				Manager.Change(sceneId, attr);
			}
		}

		public void OnAddScene(string sceneId, object arg = null)
		{
			Manager.Add(sceneId, arg);
		}

		void ReceiveArgument(string prevSceneId, Argument arg)
		{
			argument = arg;

			// Only the tutorial data goes into the model here; the rest comes from the park
			// response in Connect.
			model_.tutorial_data = arg.igt_data;
		}

		void Connect()
		{
			addProgress(ProgressID_Connect);

			// A non-null response stores the end time and fills the model. A null response with
			// 31000 or 31001 goes to the map, and any other failure returns to the title. Every
			// case marks the connect progress done, which releases Loading.
			connect_.RequestPark((ParkResponse _res, int _res_code) =>
			{
				if (_res != null)
				{
					argument.end_ts = _res.end_time;
					model_.Initialize(_res.end_time, _res.areas, _res.igt, argument.initQuestID, _res.open_area);
				}
				else if(_res_code == 31000 || _res_code == 31001)
				{
					OnClosePark();
				}
				else
				{
					Common.Static.ReturnTitle();
				}

				setDoneProgress(ProgressID_Connect);
			});
		}

		void LoadAB()
		{
			addProgress(ProgressID_Ab);

			AbInitLoader.Setup((_success) =>
			{
				// A failed setup sets abError, so the later lifecycle hooks skip their work.
				abError = !_success;
				setDoneProgress(ProgressID_Ab);
			});

			//エリア読み込みのタイミングが早いので、先だしで落とす
			TALVORA.Ab.Manager.Download(TALVORA.Ab.Manager.GetData(model_.SceneBGFile));
		}
	}
}
