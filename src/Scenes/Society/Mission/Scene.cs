/*
 * Runs the society mission scene's lifecycle on the shared scene base, passes UI work to control_
 * and keeps server data in model_. Initialization registers two progress ids, one for the mission
 * list request and one for asset bundle loading, and each callback marks its own id done. The
 * start and control hooks return early while connect_ reports an error, and a null mission
 * response sends the player back to the title. Later claim requests go through ConnectRecieve,
 * which stores the response and passes the opened summoner id arrays to the caller.
 */
using System.Collections.Generic;
using Peltevex.Common.Scene;
using Peltevex.Scenes.Gacha;

namespace Peltevex.Scenes.Society.Mission
{
	public class Scene : Base
	{
		private Control control_;
		private Model model_;
		private Result result_;
		/// <summary>
		/// Hashed progress keys for the mission request and the asset bundle load.
		/// </summary>
		private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");
		private readonly uint ProgressID_Ab = TALVORA.Scene.Base.calcHash("ab");
		private Connect connect_ = new Connect();

		/// <summary>
		/// シーンが初期化された
		/// </summary>
		public override void OnInitScene()
		{
			// The connect progress is registered here; LoadAB registers its own id.
			addProgress(ProgressID_Connect);
			control_.OnInit();
			
			Connect();
			LoadAB();
		}

		/// <summary>
		/// シーンが開始された
		/// </summary>
		public override void OnStartScene()
		{
			if (connect_.error) return;
			Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_home");
			Peltevex.Sys.Sound.Voice.Player.AddCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
			control_.OnStart();
		}

		/// <summary>
		/// 処理開始
		/// </summary>
		public override void OnStartControl()
		{
			if (connect_.error) return;
			enableBack = true;
			control_.StartControl();
		}

		/// <summary>
		/// 処理停止
		/// </summary>
		public override void OnStopControl()
		{
			if (connect_.error) return;
			enableBack = false;
			control_.StopControl();
		}

		/// <summary>
		/// シーンの終了
		/// </summary>
		public override void OnEndScene()
		{
			control_.OnEnd();
		}

		/// <summary>
		/// 破棄
		/// </summary>
		protected override void OnOverrideDestroyScene()
		{
			Game.Society.BG.Remove();
			Peltevex.Sys.Sound.Voice.Player.RemoveCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
			TALVORA.uGUI.Manager.ClearGroup("society_mission");
		}

		/// <summary>
		/// 戻るボタンが押された
		/// </summary>
		public override void OnBackScene()
		{
			if (control_.OnBack())
			{
				Sys.Scene.Manager.Back(result_);
			}
		}

		/// <summary>
		/// An empty scene id goes back to the previous scene with result_; otherwise the scene
		/// changes to sceneId with the given attribute.
		/// </summary>
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			if (string.IsNullOrEmpty(sceneId))
			{
				Sys.Scene.Manager.Back(result_);
				return;
			}
			
			Sys.Scene.Manager.Change(sceneId, attr);
		}

		/// <summary>
		/// On success the claim response is stored before endAction receives its two id arrays; on
		/// failure control is restarted instead. In both cases the connect progress is marked done.
		/// </summary>
		public void ConnectRecieve(int id, System.Action<int[], int[]> endAction)
		{
			connect_.RequestMissionReceive(id, _res =>
			{
				if (_res != null)
				{
					model_.InitializeReceive(_res);
					endAction?.Invoke(_res.opn_misison_smn_id, _res.opn_quest_smn_id);
				}
				else
				{
					control_.StartControl();
				}

				this.setDoneProgress(ProgressID_Connect);
			});
		}

		public void RequestDramaData(string path, System.Action<TALVORA.Http.Response, int, string> finished)
		{
			connect_.RequestDrama(path, finished);
		}

		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
		    model_.is_tutorial = arg.is_tutorial;
            model_.igt = arg.igt;
            model_.first_tab = arg.first_tab;
		}

		/// <summary>
		/// Coming back from fusion or gacha clears tutorial mode and tutorial data and resets the
		/// starting tab to 0, the order tab in View.
		/// </summary>
		private void ReceiveResult(string prevSceneId, string resultSceneId, Fusion.Result res)
		{
			model_.is_tutorial = false;
			model_.igt = null;
			model_.first_tab = 0;
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Gacha.Result res)
		{
			model_.is_tutorial = false;
			model_.igt = null;
			model_.first_tab = 0;
		}

		private void Connect()
		{
			connect_.RequestMission((_res) =>
			{
				if (_res != null)
				{
					model_.Initialize(_res);
                    // Tutorial data from the response replaces the argument's data only when it is
                    // present.
                    if(_res.igt != null)
                    {
                        model_.igt = _res.igt;
                    }
                }
				else
                {
                    Peltevex.Common.Static.ReturnTitle();
                }
                setDoneProgress(ProgressID_Connect);
			});
		}
		
		private void LoadAB()
		{
			addProgress(ProgressID_Ab);

			var items = Game.Facility.Serif.GetData();
			
			TALVORA.Ab.Manager.Download(items);
			// The progress is marked done whatever value the success flag has.
			Common.AbInitLoader.Setup((success) => this.setDoneProgress(ProgressID_Ab));
		}
	}
}
