/*
 * Runs the PvP scene's lifecycle. On init it registers one progress entry, initializes the
 * controller and starts a coroutine. That coroutine fetches the PvP summary, stores it in the
 * model, requests detail data for the start tab and then marks the entry done. The later lifecycle
 * callbacks forward to the controller unless the connection reported an error. The ReceiveResult
 * overloads choose which tab opens and where its list is scrolled when a battle result comes back.
 */
using System.Collections;
using Network = Peltevex.Http.Pvp;

namespace Peltevex.Scenes.Pvp
{
	public class Scene : Common.Scene.Base
	{
		/// <summary>
		/// Key for the progress entry that Connect marks done on both of its exit paths, success or
		/// break.
		/// </summary>
		private readonly uint ProgressID_Connect = calcHash("connect");

        private Control control_;
		private Model model_;
		private Connect connect_ = new Connect();

		public Scene() { }

		public override void OnInitScene()
		{
			// The entry is registered before the coroutine starts, so it exists by the time
			// Connect completes it.
			addProgress(ProgressID_Connect);
			control_.OnInit();
			control_.StartCoroutine(Connect());
		}

		public override void OnStartScene()
		{
			// errorTransToTitle is checked before the general error flag, so that kind of failure
			// leaves for the title instead of just skipping start.
			if (connect_.errorTransToTitle)
			{
				Common.Static.ReturnTitle();
				return;
			}
			// On a connection error the BGM and controller start are skipped, and the other
			// lifecycle methods return early on the same flag, so the controller is never started,
			// stopped or ended.
			if (connect_.error)
			{
				return;
			}
			Sys.Sound.BGM.Player.DownloadAndPlay("bgm_drama_danger", false);
			control_.OnStart();
		}

		public override void OnStartControl()
		{
			if (connect_.error)
			{
				return;
			}
			// Back navigation is enabled only while control is running, and it is disabled again
			// in OnStopControl.
			enableBack = true;
			control_.StartControl();
		}

		public override void OnStopControl()
		{
			if (connect_.error)
			{
				return;
			}
			enableBack = false;
			control_.StopControl();
		}

		public override void OnEndScene()
		{
			if (connect_.error)
			{
				return;
			}
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup("pvp");

			//チャットを閉じる
			Peltevex.Game.Chat.Control.Close();
		}

		// 前のSceneに戻る
		//
		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		// Sceneを変更する
		//
		//   sceneId : シーンID
		//
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			// A null or empty id goes back one scene instead of changing to a new one.
			if (string.IsNullOrEmpty(sceneId))
			{
				Sys.Scene.Manager.Back();
			}
			else
			{
				Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		// Sceneを追加する
		//
		//   sceneId : シーンID
		//
		public void OnAddScene(string sceneId, object arg = null)
		{
			Sys.Scene.Manager.Add(sceneId, arg);
		}

		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			// The flag is cleared here and set true only by the ReceiveResult overloads, so it
			// records whether the scene was entered with a battle result.
			model_.isReceiveBriefing = false;
			// Coming back from "Result" initializes through the result path; any other previous
			// scene starts on the Pvp tab.
			if (prevSceneId == "Result")
			{
				model_.InitializeWithReceiveResult();
			}
			else
			{
				model_.Initialize(View.Tab.Pvp);
			}
		}

		// 戦闘結果情報受け取り(ブリーフィング)
		private void ReceiveResult(string prevSceneId, string resultSceneId, Briefing.Result res)
		{
			model_.isReceiveBriefing = true;
			SetStartPos(res.type, res.normalizePos);
		}

		// 戦闘結果情報受け取り(防衛)
		private void ReceiveResult(string prevSceneId, string resultSceneId, Defense.Result res)
		{
			model_.isReceiveBriefing = true;
			// The defense and challenged-party result types are cast onto Briefing.Scene.Type, so
			// their numeric values must match that enum for SetStartPos to pick the right tab.
			SetStartPos((Briefing.Scene.Type)res.type, res.normalizePos);
		}

		// 戦闘結果情報受け取り(挑戦されたパーティ)
		private void ReceiveResult(string prevSceneId, string resultSceneId, ChallengedParty.Result res)
		{
			model_.isReceiveBriefing = true;
			SetStartPos((Briefing.Scene.Type)res.type, res.normalizePos);
		}

		private void SetStartPos(Briefing.Scene.Type type, float pos)
		{
			// Picks the tab to open and keeps the scroll position for that tab's list. For
			// example, Rival with 0.5 opens the Rival tab, and View restores 0.5 on its scroll
			// once. Any other type leaves the model unchanged.
			switch (type)
			{
			case Briefing.Scene.Type.Opponent:
				model_.StartTab = View.Tab.Pvp;
				model_.normalizePosOpponent = pos;
				break;
			case Briefing.Scene.Type.Rival:
				model_.StartTab = View.Tab.Rival;
				model_.normalizePosRival = pos;
				break;
			case Briefing.Scene.Type.Log:
				model_.StartTab = View.Tab.Log;
				model_.normalizePosLog = pos;
				break;
			}
		}

		// サーバから情報取得
		private IEnumerator Connect()
		{
			// These flags are set inside the response callbacks and polled once per frame by the
			// wait loops below.
			var req_done = false;
			var req_break = false;
			connect_.RequestPvp((_res, res_code) => {
				// A transition-to-map error ends the request without touching the model.
				if (connect_.errorTransToMap)
				{
					req_done = true;
					req_break = true;
					return;
				}

				// Only a non-null response with code 0 counts as success; it stores the PvP data,
				// igt and PvP coin. Anything else breaks out.
				if (_res != null && res_code == 0) {
					model_.Pvp = _res;
					model_.SetIgt(_res.igt);
					Game.PlayerInfo.Model.SetPvpCoin(_res.user.pvppt);
				} else {
					req_break = true;
				}
				req_done = true;
			});

			while (!req_done) { yield return null; }
			// On a break the detail request is skipped, but the progress entry is still completed.
			if (req_break)
			{
				setDoneProgress(ProgressID_Connect, true);
				yield break;
			}

			// 詳しい情報
			req_done = false;
			// Requests the start tab's data with type 0. The result is ignored and only its
			// completion is awaited.
			control_.RequestServer(model_.StartTab, 0, _res => {
				req_done = true;
			}, true);

			while (!req_done) { yield return null; }
			setDoneProgress(ProgressID_Connect, true);
		}
	}
}
