/*
 * Runs the lifecycle of the magatama list screen. OnInitScene starts the magatama request, the
 * notification request, the asset bundle load and the voice load, and each is tracked by a
 * progress ID. Loading waits for the connection, then waits up to one second before showing an
 * indicator until all progress is done. The buildup stage is reused when already present, and in
 * that case it is neither loaded nor unloaded here. Lifecycle hooks forward to Control and are
 * skipped after a connection or bundle error. ReceiveResult overloads apply sub-scene results to
 * Model and Result, and Result is returned on back.
 */
using System.Collections;
using System.Collections.Generic;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Game.Facility;
using Peltevex.Game.Notifications;
using Peltevex.Http.Magatama;
using Peltevex.Http.Notification;
using Peltevex.Scenes.Magatama.BundleSale;
using Peltevex.Scenes.Magatama.Enhance;
using Peltevex.Scenes.Magatama.Remove;
using Peltevex.Scenes.Magatama.Sell;
using Peltevex.Scenes.Magatama.Set;
using Peltevex.Scenes.SortFilter;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Magatama.List
{
	// 魔石一覧画面
	public class Scene : Base
	{
		// -------------------------------- プロパティ --------------------------------

		private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");
		/// <summary>
		/// Each ID comes from hashing its name. Every addProgress is later matched by
		/// setDoneProgress, or by removeProgress for buildup.
		/// </summary>
		private readonly uint ProgressID_Ab = TALVORA.Scene.Base.calcHash("ab");
		private readonly uint ProgressID_Buildup = TALVORA.Scene.Base.calcHash("buildup");
		private readonly uint ProgressID_ConnectNotice = TALVORA.Scene.Base.calcHash("connect_notice");
		private readonly uint ProgressID_Voice = TALVORA.Scene.Base.calcHash("voice");

		private Control control_ = null;        // コントロール
		private Model model_ = null;            // モデル
		private Result result_ = null;          // 結果

		/// <summary>
		/// Replaced on every Connect call, so error always refers to the latest request.
		/// </summary>
		private Connect connect_ = new Connect();             // コネクト
		/// <summary>
		/// Set by the bundle setup callback, or immediately when buildup is already present.
		/// LoadBuildup waits on this flag.
		/// </summary>
		private bool loadedStage = false;
		/// <summary>
		/// Non-null once the buildup load has started, which keeps OnDestroyedPrevScene from
		/// starting it twice.
		/// </summary>
		private AsyncOperation asyncStage = null;
		/// <summary>
		/// True when a buildup object already exists. The stage is then not loaded here, and
		/// OnOverrideDestroyScene leaves it in place.
		/// </summary>
		private bool inheriteStage = false;
		/// <summary>
		/// Holds the last scene added on top. OnEndScene passes it to Control.OnEnd and then clears
		/// it.
		/// </summary>
		private string add_scene = string.Empty;
		private bool abError = false;

		// -------------------------------- メソッド --------------------------------

		// ------------ 状態制御 ------------
		// シーン初期化
		public override void OnInitScene()
		{
			// OnInit runs first so model_.base_devil exists before any response arrives.
			control_.OnInit();

			// コネクトを開始
			addProgress(ProgressID_Connect);
			Connect();

			// アセットバンドルロード
			addProgress(ProgressID_Ab);
			LoadAB();

			// 音声アセットバンドルロード
			LoadVoice();

			startCoroutine("Loading", Loading());
		}

		// 旧シーンが破棄された時。
		public override void OnDestroyedPrevScene()
		{
			// Buildup loads only when it was not inherited and no load has started yet.
			if (!inheriteStage && null == asyncStage)
			{
				startCoroutine("buildup", LoadBuildup());
			}
		}
		// シーン開始
		public override void OnStartScene()
		{
			// After an error every lifecycle hook does nothing. For a failed magatama request,
			// OnBackScene has already been called from the callback.
			if (connect_.error || abError)
			{
				return;
			}

			// ボイス音声のcueSheetを追加
			Peltevex.Sys.Sound.Voice.Player.AddCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
			control_.OnStart();
		}

		// シーン制御開始
		public override void OnStartControl()
		{
			if (connect_.error || abError)
			{
				return;
			}

			// 戻りを有効にする
			enableBack = true;
			control_.StartControl();
		}

		// シーン制御終了
		public override void OnStopControl()
		{
			if (connect_.error || abError)
			{
				return;
			}

			// 戻りを無効にする
			enableBack = false;
			control_.StopControl();

			// 使われた魔石の確認済みフラグを立てる
			var uses = model_.GetUsedMaga();
			// The checked request is sent only when at least one magatama was used.
			if (0 < uses.Length)
			{
				connect_.RequestMagatamaChecked(uses);
			}
		}

		// シーン終了
		public override void OnEndScene()
		{
			if (connect_.error || abError)
			{
				return;
			}

			control_.OnEnd(add_scene);
			add_scene = string.Empty;
		}

		// シーン破棄
		protected override void OnOverrideDestroyScene()
		{
			if (!inheriteStage)
			{
				// シーンを空に戻す
				SceneManager.LoadScene("empty");

				// アンロード
				TALVORA.Ab.Manager.Unload("buildup.unity", false);
			}
			// ボイス音声のcueSheetを削除
			Peltevex.Sys.Sound.Voice.Player.RemoveCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);

			// 管理クラスをクリア。
			TALVORA.uGUI.Manager.ClearGroup("magatama");
		}

		// ----------- シーン遷移制御 ------------
		// 戻る
		public override void OnBackScene()
		{
			Peltevex.Sys.Scene.Manager.Back(result_);
		}

		// 次シーン
		// sceneId: シーン名
		// attr   : 戻ってきた時に呼ばれるか
		public void OnNextScene(string sceneId = null, Attribute attr = null)
		{
			// An empty ID means going back without passing a result.
			if (string.IsNullOrEmpty(sceneId))
			{
				Peltevex.Sys.Scene.Manager.Back();
			}
			else
			{
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		// チュートリアルの時のシーン遷移
		public void OnNextSceneTutorial()
		{
			Peltevex.Sys.Scene.Manager.Change("Facility", Attribute.NoReturn);
		}

		// 次シーンを上乗せ
		// sceneId: 追加するシーン名
		// arg    : 引数
		public void OnAddScene(string sceneId, object arg = null)
		{
			// Recorded before adding the scene so OnEndScene can tell Control which scene follows.
			add_scene = sceneId;
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		// ---------- その他 ------------

		// ソートの結果
		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.SortFilter.Result res)
		{
			// The integer results are cast back to the model's enums. SetMagaOrder receives the
			// ascending flag.
			model_.MagaSortIndex = (Peltevex.Scenes.Magatama.Model.MagaSort)res.sortIndex;
			model_.MagaFilterType = (Peltevex.Scenes.Magatama.Model.MagaFilter)res.filterType;
			model_.MagaFilterIndex1 = res.filterIndex1;
			model_.MagaFilterIndex2 = res.filterIndex2;
			model_.MagaFilterIndex3 = res.filterIndex3;
			model_.MagaFilterIndex4 = res.filterIndex4;
			model_.MagaFilterIndex5 = res.filterIndex5;
			model_.SetMagaOrder(res.ascend);
		}

		// 売却完了
		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.Magatama.Sell.Result res)
		{
			// Model and view change only on a real sale. IsRefresh then makes the next OnStart
			// call Restart(false).
			if (res.sold)
			{
				// モデルの売却
				model_.OnMagaSold(res.maga, res.sold_price);
				// 再表示フラグを立てる
				control_.IsRefresh = true;
				// カード更新
				control_.Reset();
			}
		}

		// 一括売却呼び出し
		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.Magatama.BundleSale.Result res)
		{
			if (res.sold)
			{
				// モデルの売却
				model_.OnMagaSold(res.mgtms, res.price);
				control_.IsRefresh = true;
				// カード更新
				control_.Reset();
			}
		}

		// 編成完了
		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.Magatama.Set.Result res)
		{
			// The tutorial continues only after a successful set. Remove and Enhance continue the
			// tutorial whatever their result.
			if (res.is_set)
			{
				this.result_.AddDevil(res.result_devil);
				model_.OnMagaSet(res.result_devil, res.maga_uniq);
				control_.Reset();
				if (model_.isTutorial)
				{
					control_.OnTutorialSetMaga();
				}
			}
		}

		// 解除完了
		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.Magatama.Remove.Result res)
		{
			if (res.removed)
			{
				result_.AddDevil(res.result_devil);
				model_.OnMagaRemove(res.result_devil, res.maga, res.makka);
				control_.Reset();
			}
			// Runs even when nothing was removed.
			if (model_.isTutorial)
			{
				control_.OnTutorialRemMaga();
			}
		}

		// 強化完了
		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.Magatama.Enhance.Result res)
		{
			if (res.enhanced)
			{
				result_.AddDevil(res.result_devil);
				model_.OnMagaEnhance(res.result_maga, res.result_devil, res.makka);
				control_.Reset();
			}
			if (model_.isTutorial)
			{
				control_.OnTutorialEnhMaga();
			}
		}

		// コネクト
		private void Connect()
		{
			// 終了しているフラグを下ろす（連続してコネクト通信をすることがあるので）
			setDoneProgress(ProgressID_Connect, false);

			connect_ = new Connect();
			connect_.RequestMagatama((res, res_code) =>
				{
					// Code 0 means success and fills the model. Any other code leaves the scene.
					// The progress is marked done in both cases, so Loading does not wait forever.
					if (res_code == 0)
					{
						model_.Initialize(res);
					}
					else
					{
						OnBackScene();
					}
					setDoneProgress(ProgressID_Connect);
				}
			);

			// お知らせの確認
			addProgress(ProgressID_ConnectNotice);
			var notification = new Peltevex.Game.Notifications.Connect();
			notification.RequestNotification(1,
				(_res, _res_code) =>
				{
					// A null response leaves Notification_list unchanged, and the progress still
					// completes.
					if (_res != null)
					{
						model_.Notification_list = _res.notifications; // お知らせ情報のセット
					}
					setDoneProgress(ProgressID_ConnectNotice);
				}
			);
		}

		// アセットバンドルのロード
		private void LoadAB()
		{
			// ここで先行してロードしておかないと、魔人のアセットを読む時にめっちゃ重くなる
			var scene_list = GameObject.FindGameObjectsWithTag("scene");
			// Matches by object name among the objects tagged "scene".
			if (System.Array.Exists<GameObject>(scene_list, (T => T.name == "buildup")))
			{
				this.loadedStage = true;
				this.inheriteStage = true;
				setDoneProgress(ProgressID_Ab);
				return;
			}
			// buildup追加
			addProgress(ProgressID_Buildup);
			// The buildup progress is finished by LoadBuildup, or removed if the bundle setup
			// fails.
			TALVORA.Ab.Manager.Load(TALVORA.Ab.Manager.GetData("buildup.unity"), null, false);

			// アセットバンドルの読み込み
			Common.AbInitLoader.Setup(_success =>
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
		// ボイスのロード
		private void LoadVoice()
		{
			// Voice progress completes whatever the callback's argument is.
			addProgress(ProgressID_Voice);
			// 音声AB
			TALVORA.Ab.Manager.Download(Peltevex.Game.Facility.Serif.GetData());
			// 音声のロード
			Common.AbInitLoader.Setup(_ =>
			{
				setDoneProgress(ProgressID_Voice);
			});
		}

		// buildup読み込み待ち
		private IEnumerator LoadBuildup()
		{
			// Polls every frame until LoadAB's callback runs or the stage was inherited.
			while (!loadedStage)
			{
				yield return null;
			}
			if (abError)
			{
				// On a bundle error the buildup progress has already been removed, so stopping
				// here leaves nothing pending.
				yield break;
			}

			this.asyncStage = SceneManager.LoadSceneAsync("buildup");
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

		// ローディング
		private IEnumerator Loading()
		{
			// Only the magatama request is waited on before the error check.
			while (!checkDoneProgress(ProgressID_Connect))
			{
				yield return null;
			}

			if (connect_.error || abError)
			{
				yield break;
			}

			// A one-second grace period: if everything finishes within, say, 0.4 seconds, no
			// indicator is shown.
			float currentTime = Time.realtimeSinceStartup;
			float waitTime = currentTime + 1;
			while (Time.realtimeSinceStartup < waitTime)
			{
				if (isDoneProgressAll())
				{
					yield break;
				}
				yield return null;
			}

			bool isIndicator = false;
			// The indicator appears only when work is still pending after the grace period, and it
			// is stopped only if it was started.
			if (!isDoneProgressAll())
			{
				Peltevex.Common.UI.Indicator.Start(false);
				isIndicator = true;
			}

			while (!isDoneProgressAll())
			{
				yield return null;
			}

			if (isIndicator)
			{
				Peltevex.Common.UI.Indicator.Stop();
			}
		}
	}
}
