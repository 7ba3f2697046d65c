/*
 * Runs the enhance scene's lifecycle. On init it registers progress for the connection and the
 * stage bundle, requests enhance data into the model, loads the buildup stage and voice, and
 * watches progress in Loading. If the connection or bundle load failed, the start, control and end
 * hooks do nothing. Results returned by child scenes update the model, the result list or the sort
 * settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Peltevex.Scenes.Enhance
{
	public class Scene : Common.Scene.Base
	{
		Control control_;
		Model model_;
		Result result_;
		bool loadedStage;
		AsyncOperation asyncStage;
		/// <summary>
		/// True when a buildup scene object already existed at load time. In that case the stage is
		/// neither loaded nor unloaded here.
		/// </summary>
		bool inheriteStage = false;
		bool abError = false;

		readonly uint ProgressID_Connect = calcHash("connect");
		readonly uint ProgressID_Ab = calcHash("ab");
		readonly uint ProgressID_Buildup = calcHash("buildup");
		readonly uint ProgressID_Voice = calcHash("voice");

		Connect connect_ = new Connect();

		/// <summary>
		/// The id of the scene most recently added on top, passed to the control when that scene
		/// ends and when this one starts again.
		/// </summary>
		string add_scene = string.Empty;

		/// <summary>
		// シーンの初期化
		// 入る際に一度だけ呼ばれる
		/// </summary>
		public override void OnInitScene()
		{
			addProgress(ProgressID_Connect);
			addProgress(ProgressID_Ab);

			//各コントロールの初期化
			control_.OnInit();

			//通信
			this.Connect();
			//アセットバンドルのロード
			LoadAB();

			//ボイスのロード
			LoadVoice();

			//プログレスの監視
			// 接続・ステージ・ボイスがそろったら開始演出を開始してシーン開始
			startCoroutine("Loading", Loading());
		}

		public override void OnDestroyedPrevScene()
		{
			// Starts the stage load only when the stage was not inherited and no load has begun.
			if (!inheriteStage && asyncStage == null)
			{
				startCoroutine("buildup", LoadBuildup());
			}
		}

		public override void OnStartScene()
		{
			if (connect_.error || abError)
			{
				return;
			}

			Sys.Sound.Voice.Player.AddCueSheet(Game.Facility.Serif.CueSheetName);

			control_.OnStart(add_scene);

			// Cleared so a later start does not see a stale added scene.
			add_scene = string.Empty;
		}

		/// <summary>
		/// PUSH or POP　リストが表示した
		// コントロール開始時に呼ばれる
		/// </summary>
		public override void OnStartControl()
		{
			if (connect_.error || abError)
			{
				return;
			}

			//戻るボタンを有効化する
			enableBack = true;
			control_.StartControl();
		}

		/// <summary>
		// PUSH or POP　リストが隠れた
		// リスト上の画面が止まった時に呼ばれる
		/// </summary>
		public override void OnStopControl()
		{
			if (connect_.error || abError)
			{
				return;
			}

			//戻るボタンを無効化する
			enableBack = false;
			control_.StopControl();
		}

		public override void OnEndScene()
		{
			if (connect_.error || abError)
			{
				return;
			}

			control_.OnEnd(add_scene);
		}

		protected override void OnOverrideDestroyScene()
		{
			if (!inheriteStage)
			{
				// Only a stage this scene loaded itself is released. An inherited one is left to
				// whoever loaded it.
				SceneManager.LoadScene("empty");
				TALVORA.Ab.Manager.Unload("buildup.unity");
			}

			Sys.Sound.Voice.Player.RemoveCueSheet(Game.Facility.Serif.CueSheetName);
			TALVORA.uGUI.Manager.ClearGroup("enhance");
		}

		/// <summary>
		// 戻るボタンを押下
		/// </summary>
		public override void OnBackScene()
		{
			Sys.Scene.Manager.Back(result_);
		}

		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			if (string.IsNullOrEmpty(sceneId))
			{
				Sys.Scene.Manager.Back(result_);
			}
			else
			{
				Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		public void OnAddScene(string sceneId, object arg = null)
		{
			add_scene = sceneId;
			Sys.Scene.Manager.Add(sceneId, arg);
		}

		/// <summary>
		// 次からArgumentが必要な場合、コレを実装する
		/// </summary>
		/// <param name="prevSceneId">Previous scene identifier.</param>
		/// <param name="arg">Argument.</param>
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			model_.initialBaseDevilUniq = arg.uniq;
		}

		/// <summary>
		/// とあるシーンから戻ってきたとき
		// Stackのpopの時に呼ばれる
		/// </summary>
		/// <param name="prevSceneId">Previous scene identifier.</param>
		/// <param name="resultSceneId">Result scene identifier.</param>
		private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.SortFilter.Result res)
		{
			model_.SortIndex = (Game.DevilList.Model.Sort)res.sortIndex;
			model_.FilterType = (Game.DevilList.Model.Filter)res.filterType;
			model_.FilterIndex = res.filterIndex1;

			model_.SetOrder(res.ascend);

			model_.SortAndFilter();
		}

		/// <summary>
		/// The model is reset before the control so the UI rebuilds from the cleared selection and
		/// updated stock.
		/// </summary>
		private void ReceiveResult(string prevSceneId, string resultSceneId, EnhanceResult.Result res)
		{
			result_.AddDevil(res.devil);

			model_.Reset();

			// UIの再更新
			control_.Reset();
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.DevilSimple.Result res)
		{
			model_.updateDevil = res.devil;
		}

		private void Connect()
		{
			setDoneProgress(ProgressID_Connect, false);

			connect_ = new Connect();
			connect_.RequestEnhance((Http.Enhance.EnhanceResponse res, int res_code)=>
			{
				// Any non-zero code leaves the model uninitialized and goes back. Progress is
				// marked done in both cases so Loading stops waiting.
				if (res_code == 0)
				{
					model_.Initialize(res);
				}
				else
				{
					OnBackScene();
				}
				setDoneProgress(ProgressID_Connect, true);
			});
		}

		/// <summary>
		/// ステージABのロード
		/// すでにbuildupがいる場合(リザルトから再スタートを想定)はロード処理をスキップする
		/// すでにいる場合、ABのロード処理を持っているシーンがこのシーンのABをアンロードするので、アンロード処理を避ける
		/// </summary>
		private void LoadAB()
		{
			var gameObjectList = GameObject.FindGameObjectsWithTag("scene");

			if (Array.Exists(gameObjectList, (T) => { return T.name == ("buildup"); }))
			{
				loadedStage = true;
				inheriteStage = true;
				setDoneProgress(ProgressID_Ab);
				return;
			}

			// ローディング
			addProgress(ProgressID_Buildup);
			TALVORA.Ab.Manager.Load(TALVORA.Ab.Manager.GetData("buildup.unity"));

			Common.AbInitLoader.Setup((bool _success) =>
			{
				loadedStage = true;
				abError = !_success;

				setDoneProgress(ProgressID_Ab);
				if (abError)
				{
					removeProgress(ProgressID_Buildup);
				}
			});
		}

		private void LoadVoice()
		{
			addProgress(ProgressID_Voice);
			TALVORA.Ab.Manager.Download(Game.Facility.Serif.GetData());

			Common.AbInitLoader.Setup((bool _) =>
			{
				setDoneProgress(ProgressID_Voice);
			});
		}

		/// <summary>
		/// ステージのロード完了再度
		/// シーン開始が完了するのが「プログレスが完了しているかどうか」なので、これを自動で行う
		/// </summary>
		/// <returns>The buildup.</returns>
		private System.Collections.IEnumerator LoadBuildup()
		{
			while (!loadedStage)
			{
				yield return null;
			}

			if (abError)
			{
				yield break;
			}

			// A null operation ends the coroutine without marking buildup done.
			asyncStage = SceneManager.LoadSceneAsync("buildup");

			if (asyncStage == null)
			{
				yield break;
			}

			while (!asyncStage.isDone)
			{
				yield return null;
			}

			setDoneProgress(ProgressID_Buildup);
		}

		/// <summary>
		/// ロード一括
		/// 一定時間内にロードが終わらなければインジケータを表示する
		/// </summary>
		/// <returns></returns>
		private System.Collections.IEnumerator Loading()
		{
			// 接続の完了を待つ
			while(!checkDoneProgress(ProgressID_Connect))
			{
				yield return null;
			}
			
			if (connect_.error || abError)
			{
				yield break;
			}

			//１秒以内にロードがおわったらインジケータを表示しない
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

			bool isIndicator = false;
			if (!isDoneProgressAll())
			{
				Common.UI.Indicator.Start(false);
				isIndicator = true;
			}

			while (!isDoneProgressAll())
			{
				yield return null;
			}

			if (isIndicator)
			{
				Common.UI.Indicator.Stop();
			}
		}
	}
}
