/*
 * Runs the pictures scene: OnInitScene registers a progress entry, initializes the controller and
 * sends the pictures request, whose callback fills the model, or returns to the title on a null
 * response, and then marks the progress done. The start and control hooks do nothing once
 * connect_.error is set. Results from other scenes arrive through ReceiveResult overloads, one per
 * result type, which update the model's settings or selection flag. OnBackScene copies the model's
 * list and counts into result_ before going back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA;
using Peltevex.Http.Pictures;
using Peltevex.Http.Devil;
using Peltevex.Common;
using Peltevex.Sys.Scene;
using Peltevex.Scenes.Pictures.Browse;
using Peltevex.Scenes.SortFilter;
using Peltevex.Scenes.Devil;

namespace Peltevex {
	namespace Scenes.Pictures {
		/// <summary>
		/// 画面本体
		/// </summary>
		public class Scene : Common.Scene.Base {
            // コントローラ
            private Control control_;

            // モデル
            private Model model_;
            
            // 結果
            private Result result_;

			// 通信
            private Connect connect_ = new Connect();
            /// <summary>
            /// The hash of "connect" is the key passed both to addProgress and to setDoneProgress
            /// when the request finishes.
            /// </summary>
            private readonly uint ProgressID_Connect = 
			calcHash("connect");	// 悪魔一覧[一覧]取得

			/// <summary>
			/// 初期化してよい
			/// </summary>
			override public void OnInitScene() {
				addProgress(ProgressID_Connect);

				// コントローラ初期化
                control_.OnInit();
                // The request is sent after the controller is initialized.
                this.Connect();
			}

			/// <summary>
			/// 開始してよい
			/// </summary>
			override public void OnStartScene() {
				// After a failed request, the BGM and the controller start are both skipped.
				if (this.connect_.error)
					return;

				
				Sys.Sound.BGM.Player.DownloadAndPlay("bgm_facility", false);

				// コントローラ開始
				control_.OnStart();
			}

			/// <summary>
			/// 入力を受け付けてよい
			/// </summary>
			override public void OnStartControl() {
				if (this.connect_.error)
					return;

				// Back input is enabled and disabled together with controller input.
				enableBack = true;
				control_.StartControl();
			}

			/// <summary>
			/// 入力を受け付けないでよい
			/// </summary>
			override public void OnStopControl() {
				if (this.connect_.error)
					return;

				enableBack = false;
				control_.StopControl();
			}

			/// <summary>
			/// 終了してよい
			/// </summary>
			override public void OnEndScene() {
				control_.OnEnd();
			}

			/// <summary>
			/// シーンが終了されてよい
			/// </summary>
			override protected void OnOverrideDestroyScene() {
				control_.OnOverrideDestroy();
				TALVORA.uGUI.Manager.ClearGroup("browse");
			}

			/// <summary>
			/// 戻ってよい
			/// </summary>
			override public void OnBackScene() 
			{
				// 悪魔リストを入れる
				this.result_.pictures_devil_data = this.model_.Pictures_devil_data;

				// 各カウント
				this.result_.limit_devil_num = this.model_.Limit_devil_num;
				this.result_.have_devil_num = this.model_.Have_devil_num;
				this.result_.cost_resource = this.model_.Cost_resource;

				// シーン戻る
				Sys.Scene.Manager.Back(this.result_, null);
			}

			/// <summary>
			/// A null or empty sceneId goes back with result_ as it stands, without the copy of
			/// model counts that OnBackScene does; any other id changes to that scene.
			/// </summary>
			public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
			{
				if (string.IsNullOrEmpty(sceneId))
				{
					Sys.Scene.Manager.Back(this.result_, null);
				}
				else
				{
					Sys.Scene.Manager.Change(sceneId, attr, null);
				}
			}

			public void OnAddScene(string sceneId, System.Object arg)
			{
				Sys.Scene.Manager.Add(sceneId, arg, null);
			}

            /// <summary>
            /// 通信
            /// </summary>
            private void Connect() {
                this.connect_.RequestPictures((pictures_Response) =>
                {
                    // A null response sends the player to the title, but the progress is still
                    // marked done in both branches.
                    if (pictures_Response != null)
                    {
                        this.model_.Initialize(
                            pictures_Response.pictures_devil_data,
                            pictures_Response.limit_devil_num,
                            pictures_Response.have_devil_num,
                            pictures_Response.cost_resource
                        );
                        // igt is replaced only when the response carries one; otherwise the value
                        // from ReceiveArgument stays.
                        if(pictures_Response.igt != null)
                        {
                            this.model_.igt = pictures_Response.igt;
                        }
                    }
                    else
                    {
                        Common.Static.ReturnTitle();
                    }

                    // 一覧取得完了
                    this.setDoneProgress(ProgressID_Connect, true);
                });
            }

            /// <summary>
            /// 画面から結果を受けた
            /// </summary>
            private void ReceiveResult(String prevSceneId, String resultSceneId, Pictures.Browse.Confirm.Result res)
            {
                // [res.pictures_devil_data]は不要、必要なものだけ受け取る
                this.model_.Initialize(res.have_devil_num, res.cost_resource);
                // Only the counts change after a confirmation; the picture list and limit stay as
                // they were.
                this.model_.arg.is_selected = false;
                control_.UpdateResource();
            }

            /// <summary>
            /// 画面から結果を受けた
            /// </summary>
            private void ReceiveResult(String prevSceneId, String resultSceneId, Peltevex.Scenes.SortFilter.Result res) {
                // The raw ints from the sort/filter result are cast to the enums, and is_reset
                // marks that the settings changed.
                this.model_.SortIndex = (Peltevex.Scenes.Pictures.Model.Sort)res.sortIndex;
                this.model_.FilterType = (Peltevex.Game.DevilList.Model.Filter)res.filterType;
                this.model_.FilterIndex = res.filterIndex1;
                this.model_.is_reset = true;
                this.model_.arg.is_selected = false;
                this.model_.SetOrder(res.ascend);
            }

            /// <summary>
            /// 画面から結果を受けた
            /// </summary>
            private void ReceiveResult(String prevSceneId, String resultSceneId, Peltevex.Scenes.Devil.Result res)
            {
                // The selection stays set only when the devil scene returns an argument.
                this.model_.arg.is_selected = res.arg != null;
            }

            /// <summary>
            /// 画面から結果を受けた
            /// </summary>
            private void ReceiveResult(String prevSceneId, String resultSceneId, Peltevex.Scenes.DevilReview.Result res) {
                this.model_.arg.is_selected = false;
            }

            /// <summary>
            /// 引数を受ける
            /// </summary>
            private void ReceiveArgument(String prevSceneId, Argument arg)
            {
                // The argument's igt is set here, and Connect's response may replace it later.
                this.model_.arg = arg;
                this.model_.igt = arg.igt;
            }
        }
	}
}
