/*
 * Runs the present screen. OnInitScene registers a connect progress step, initialises the control
 * and requests the present list. The request callback fills the model, or returns to the title on
 * failure, and marks the step done in both cases. The start and stop hooks do nothing once
 * connect_ reports an error. The control calls ConnectRecieve, ConnectSocialList and ConnectLog
 * with callbacks. The social and log lists are fetched once per scene, and a successful receive
 * makes the next log call fetch again.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Peltevex.Common;
using Peltevex.Game.Menu;
using Peltevex.Http.Present;
using Peltevex.Http.Prize;
using Peltevex.Sys.Scene;

// シーン
namespace Peltevex.Scenes.Present
{
	// Scene
	public class Scene : Peltevex.Common.Scene.Base
	{
		#region == プログレス定義 ==

		/// <summary>
		/// OnInitScene registers this step, and the callback in Connect marks it done whether or
		/// not the request succeeded.
		/// </summary>
		readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");

		#endregion == プログレス定義 ==

		/// <summary>制御.</summary>
		private Control control_;

		/// <summary>モデル.</summary>
		private Model model_;

		/// <summary>結果.</summary>
		private Result result_;

		/// <summary>通信.</summary>
		Connect connect_ = new Connect();
		/// <summary>ログのキャッシュ</summary>
		bool is_log_connect = true;
		/// <summary>ソーシャルのキャッシュ</summary>
		bool is_social_connect = true;

		/// <summary>
		/// Constructor
		/// </summary>
		public Scene()
		{
		}

		/// <summary>
		/// シーンの初期化.
		/// </summary>
		public override void OnInitScene()
		{
			// 進捗管理に適用
			addProgress(ProgressID_Connect);

			control_.OnInit();

			// 初期化通信.
			Connect();
		}

		/// <summary>
		/// シーンの開始
		/// </summary>
		public override void OnStartScene()
		{
			// When the connect object holds an error, BGM and control start are skipped, so the
			// control is never started for this scene.
			if (this.connect_.error)
			{
				return;
			}

			Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_home", false);

			control_.OnStart(connect_);
		}

		/// <summary>
		/// Control の開始
		/// </summary>
		public override void OnStartControl()
		{
			// The same error check as OnStartScene keeps back handling and control start from
			// running on a scene whose control was never started.
			if (this.connect_.error)
			{
				return;
			}

			// 戻設定
			this.enableBack = true;

			// 制御開始.
			control_.StartControl();
		}

		/// <summary>
		/// Control の停止
		/// </summary>
		public override void OnStopControl()
		{
			if (this.connect_.error)
			{
				return;
			}

			// 戻設定
			this.enableBack = false;

			// 制御停止.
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
		/// シーンの破棄
		/// </summary>
		protected override void OnOverrideDestroyScene()
		{
			BG.Remove();
			TALVORA.uGUI.Manager.ClearGroup("present");
		}

		/// <summary>
		/// シーンの戻り
		/// </summary>
		public override void OnBackScene()
		{
			// The control decides whether it consumes the back action. The base scene only handles
			// back when OnBack returns true.
			if (this.control_.OnBack())
			{
				// 戻る
				base.OnBackScene();
			}
		}

		/// <summary>
		/// 次のシーンへ.
		/// </summary>
		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
		{
			// With no scene id, the scene goes back and hands result_ to the previous scene.
			// Otherwise it changes to the given scene with attr.
			if (string.IsNullOrEmpty(sceneId))
			{
				Peltevex.Sys.Scene.Manager.Back(result_);
			}
			else
			{
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		/// <summary>
		/// シーンを追加する.
		/// </summary>
		public void OnAddScene(string sceneId, System.Object arg = null)
		{
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		/// <summary>
		/// 受取を設定する
		/// </summary>
		/// <param name="rec_presents"></param>
		/// <param name="is_social"></param>
		/// <param name="connectEnd"></param>
		public void ConnectRecieve(SCPresent[] rec_presents, bool is_social, Action<SCPrize[], bool, bool> connectEnd)
		{
			List<long> rec_presents_list = new List<long>();

			// The server request takes the social flag as an integer: 1 for social, 0 for normal.
			int social = is_social ? 1 : 0;

			// Only present_id values are sent. A present whose item has effect_type 19 is left
			// out, while a present with no matching item is kept. Example: three presents where
			// only the second maps to an effect_type 19 item send two ids.
			for (int i = 0; i < rec_presents.Length; i++)
			{
				var item = Common.Context.FindItem(rec_presents[i].id);
				if (item == null || item.effect_type != 19)
				{
					rec_presents_list.Add(rec_presents[i].present_id);
				}
			}

			connect_.RequestPresentRecv(rec_presents_list.ToArray(), social, (_res) =>
			{
				if (_res != null)
				{
					// A successful receive changes the log, so the cache flag is reset and the
					// next ConnectLog fetches again.
					is_log_connect = true;

					// 取得成功
					model_.RefreshPresents(_res.present_list, is_social);

					// 受取成功
					connectEnd(_res.rec_list, is_social, _res.is_receive_failed);
				}
				else
				{
					// 取得失敗
					control_.StartControl();
				}
			});
		}

		/// <summary>
		/// ソーシャルリストを取得する
		/// </summary>
		/// <param name="connectEnd"></param>
		public void ConnectSocialList(System.Action connectEnd)
		{
			// The social list is fetched at most once per scene. Later calls invoke connectEnd at
			// once.
			if (!is_social_connect)
			{
				connectEnd();
				return;
			}

			// The flag is cleared before the request, so a failed request is not retried on the
			// next call either. connectEnd runs whether or not the response was null.
			is_social_connect = false;

			connect_.RequestPresentSocialList((_res) =>
			{
				if (_res != null)
				{
					// ソーシャル設定
					model_.RefreshPresents(_res.present_social_list, true);
					// onbardingのデータ更新
					model_.igt = _res.igt;
				}

				connectEnd();
			});
		}

		/// <summary>
		/// ログリストを取得する
		/// </summary>
		/// <param name="connectEnd"></param>
		public void ConnectLog(System.Action connectEnd)
		{
			// The log has the same once-only caching as the social list. Only a successful
			// ConnectRecieve re-enables the fetch.
			if (!is_log_connect)
			{
				connectEnd();
				return;
			}

			is_log_connect = false;

			connect_.RequestPresentLogList((_res) =>
			{
				if (_res != null)
				{
					// ログ設定
					model_.InitializeLog(_res.present_log_list);
				}

				connectEnd();
			});
		}

		#region == Connect ==

		/// <summary>
		/// 接続
		/// </summary>
		private void Connect()
		{
			// The first fetch fills the model as the non-social list and stores the in-game
			// tutorial data. A null response sends the player back to the title.
			connect_.RequestGetPresentList((_res) =>
			{
				if (_res != null)
				{
					// モデルに適用
					model_.Initialize(_res.present_list, false);
					// onbardingのデータ更新
					model_.igt = _res.igt;
				}
				else
				{
					Static.ReturnTitle();
				}

				// プログレス完了
				{
					setDoneProgress(ProgressID_Connect);
				}
			});
		}

		#endregion == Connect ==
	}
}
