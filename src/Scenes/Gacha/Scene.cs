/*
 * Drives the gacha scene's lifecycle. OnInitScene starts the gacha request and, unless the scene
 * is entered from another gacha scene, the asset bundle load; each is tracked as a progress entry
 * that the Loading coroutine waits on. Later hooks return early if either one failed; otherwise
 * they load the Unity scene and pass start, control and end on to Control. Responses flow through
 * SetGachaResponse into Model and the player's resources. The ReceiveResult and ReceiveArgument
 * methods set model fields that LoadAB, LoadScene and Model.Initialize read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TALVORA.Scene;
using TALVORA.uGUI;
using TALVORA.Ab;

using Peltevex.Http.Gacha;

using UI = Peltevex.Sys.UI.Manager;

namespace Peltevex.Scenes.Gacha
{
	public class Scene : Peltevex.Common.Scene.Base
	{
		// コントロール
		private Control       control_    = null;
		// Model
		private Model         model_      = null;
		// Result
		private Result        result_     = null;

		// 通信
		private readonly uint        ProgressID_Connect   = TALVORA.Scene.Base.calcHash ("connect");
		/// <summary>
		/// Connect and LoadAB register these keys and mark them done in their callbacks; Loading
		/// polls them.
		/// </summary>
		private readonly uint        ProgressID_Ab        = TALVORA.Scene.Base.calcHash ("ab");
		private Connect              connect_  = new Connect ();

		// アセットバンドルのエラー
		private bool 	abError = false;

		//--------------------------------------
		// シーン初期化 //
		//--------------------------------------
		public override void OnInitScene()
		{
			this.control_.OnInit ();
			
			// Connect and LoadAB only start work; the Loading coroutine waits for them to finish.
			this.Connect ();
			this.LoadAB ();
			
			this.startCoroutine ("Loading", this.Loading ());
		}
		
		public override void OnStartScene()
		{
			// A failed request or bundle load leaves the scene unstarted; every later hook makes
			// the same check.
			if(this.connect_.error || this.abError){
				return;
			}
			// SE再生環境の調整
			{	
				Peltevex.Sys.Sound.Voice.Player.AddCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
				// BGM再生
				Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay ("bgm_home", false);
			}

			// シーンの読み込み
			this.LoadScene ();
			// ビューの初期化
			this.control_.OnStart (this.connect_);
		}

		//--------------------------------------
		// コントロール開始 //
		//--------------------------------------
		public override void OnStartControl()
		{
			if(this.connect_.error || this.abError){
				return;
			}
			this.control_.StartControl();
		}

		//--------------------------------------
		// コントロール停止 //
		//--------------------------------------
		public override void OnStopControl()
		{
			if(this.connect_.error || this.abError){
				return;
			}
			this.enableBack = false;
			this.control_.StopControl();
		}

		//--------------------------------------
		// シーン終了 //
		//--------------------------------------
		public override void OnEndScene()
		{
			if (this.connect_.error || this.abError) {
				return;
			}
			this.control_.OnEnd();
		}

		//--------------------------------------
		// シーン破棄 //
		//--------------------------------------
		protected override void OnOverrideDestroyScene()
		{
			// シートキューの破棄。
			Peltevex.Sys.Sound.Voice.Player.RemoveCueSheet (Peltevex.Game.Facility.Serif.CueSheetName);

			// ビューグループの削除。
			TALVORA.uGUI.Manager.ClearGroup ("gacha");

			Peltevex.Game.Chat.Control.Close ();

			// シーンは破棄する
			// 次のガチャシーンがくる場合はシーンのアセットバンドルを保持する。
			if (!this.model_.isNextGachaScene) {
				UnityEngine.SceneManagement.SceneManager.LoadScene ("empty");
				TALVORA.Ab.Manager.Unload ("gacha.unity");
			}
		}
		
		//--------------------------------------
		// シーン戻る通知 //
		//--------------------------------------
		public override void OnBackScene()
		{
			// ハードウェアキーによる戻る処理
			if (this.control_.OnBackKey() ){
				Peltevex.Sys.Scene.Manager.Back(this.result_);
			}
		}
		
		//--------------------------------------
		// 次シーン遷移 //
		//--------------------------------------
		public void OnNextScene(string sceneId=null, Peltevex.Sys.Scene.Attribute attr=null)
		{
			if (string.IsNullOrEmpty(sceneId)) {
				Peltevex.Sys.Scene.Manager.Back(this.result_);
			} else {
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		public void OnAddScene(string sceneId, object arg=null)
		{
			Peltevex.Sys.Scene.Manager.Add (sceneId, arg);
		}

		/// <summary>
		/// ガチャ情報を取得 ※シーン側ではリクエスト完了後のビューの初期化処理を想定
		/// </summary>
		/// <param name="finish">コールバック</param>
		public void ConnectGacha(Action<bool> finish)
		{
			this.connect_.RequestGacha((_res, res_code) => {

				// A positive res_code reports failure to finish without touching the model. A null
				// response with no error code returns to the title, and finish is never called.
				if (res_code > 0) {
					if (finish != null) {
						finish(false);
					}
					return;
				}

				if (_res != null) {
					SetGachaResponse(_res);
					if (finish != null) {
						finish(true);
					}
				} else {
					Peltevex.Common.Static.ReturnTitle();
				}

			});
		}

		/// <summary>
		/// シーン間で遷移した時の処理
		/// </summary>
		/// <param name="prevSceneId">遷移したシーンのID</param>
		/// <param name="resultSceneId">遷移して帰ってきたシーンのID</param>
		/// <param name="res">遷移して帰ったシーンから得た引数</param>
		private void ReceiveResult (string prevSceneId, string resultSceneId, Peltevex.Scenes.GachaScene.Result res)
		{
			// isBuy is set whenever this result comes back, whatever prevSceneId is;
			// use_present_msg is only copied on a return from GachaScene.
			model_.offer = res.offer;
			// Categories 1 to 3 map as in Initialize; any other comes back as SkillCard.
			model_.initCategory = (res.gacha_category == 1) ? Model.Category.Summon 
				: (res.gacha_category == 2) ? Model.Category.Generate 
				: (res.gacha_category == 3) ? Model.Category.Exchange 
					: Model.Category.SkillCard;
			model_.scrollPos    = res.scrollPos;
			model_.isBuy        = true;

			// ガチャシーンから遷移していたら値を格納しておく
			if (prevSceneId == "GachaScene") {
				model_.isPrevGachaScene = true;
				model_.use_present_msg  = res.use_present_msg;
			}
		}

		private void ReceiveResult (string prevSceneId, string resultSceneId, Peltevex.Scenes.GachaLineup.Result res)
		{
			model_.isPrevGachaScene = true;
		}

		private void ReceiveResult (string prevSceneId, string resultSceneId, Peltevex.Scenes.Menu.Result res) 
		{
			model_.isPrevGachaScene = false;
		}

		private void ReceiveResult (string prevSceneId, string resultSceneId, Peltevex.Scenes.Shop.Result res) 
		{
			model_.isPrevGachaScene = false;
		}

		/// <summary>
		/// シーン間に遷移する場合に値を受け取る,シーンから値が帰って来た場合もこのメソッドが呼ばれる
		/// </summary>
		/// <param name="prevSceneId">遷移したシーンのID</param>
		/// <param name="arg">遷移時に渡された引数</param>
		private void ReceiveArgument (string prevSceneId, Argument arg)
		{
			model_.focusId = arg.focusId;
			// Clearing focusId on the argument keeps a reused argument from refocusing the same
			// gacha; Model.Initialize reads model_.focusId when the response arrives.
			arg.focusId = 0;
		}

		//--------------------------------------
		// シーン初期化中の 通信起動 //
		//--------------------------------------
		private void Connect()
		{
			this.addProgress (ProgressID_Connect);

			// Unlike ConnectGacha, res_code is not checked here. Any non-null response is applied
			// and a null one returns to the title. The progress entry is marked done in both
			// cases, so Loading can move on.
			this.connect_.RequestGacha((_res, res_code) => {

				if (_res != null) {
					SetGachaResponse(_res);
				} else {
					Peltevex.Common.Static.ReturnTitle();
				}
				this.setDoneProgress (ProgressID_Connect);

			});
		}

		/// <summary>
		/// Networkのレスポンスを反映させる
		/// </summary>
		/// <param name="_res"></param>
		private void SetGachaResponse(GachaResponse _res)
		{
			// Player resources are set before Model.Initialize, which reads the player's cp into
			// type-3 materials.
			if (_res != null) {
				// モデルにレスポンスを格納
				Game.PlayerInfo.Model.SetResource (
					_res.usr.cp, _res.usr.mc, _res.usr.mg , _res.usr.fame, 
					_res.usr.ap_itm, _res.usr.pp_itm);
				model_.Initialize (_res.gachas);
				
				model_.igt      = _res.igt;
				model_.gacha_data = _res.ofr_gch;
				// The purchase controller is only overwritten by non-null offers, so a response
				// without them keeps its earlier values while the model fields become null.
				if (_res.ofr_gch != null) {
					Peltevex.Common.InAppPurchase.Control.ofr_gch = _res.ofr_gch;
				}
				
				model_.gacha_data_next  = _res.next_ofr_gch;
				if (_res.next_ofr_gch != null) {
					Peltevex.Common.InAppPurchase.Control.ofr_gch_next = _res.next_ofr_gch;
				}
			}
		}
		
		//--------------------------------------
		// シーン初期化中の アセットバンドル //
		//--------------------------------------
		private void LoadAB ()
		{
			// Skipped when entered from another gacha scene, so ProgressID_Ab is never added in
			// that case.
			if (this.model_.isPrevGachaScene) return;



			this.addProgress (ProgressID_Ab);
			
			TALVORA.Ab.Manager.Download(Peltevex.Game.Facility.Serif.GetData());
			
			// Assetbundleのロード & プロファイルのセットアップ
			TALVORA.Ab.Manager.Load (TALVORA.Ab.Manager.GetData ("gacha.unity"));
			// abError is set before the progress is marked done, so Loading and the lifecycle
			// hooks see the failure.
			Peltevex.Common.AbInitLoader.Setup ((bool _success) => {
				this.abError = !_success;
				this.setDoneProgress (ProgressID_Ab);
			});
			
		}
		
		//--------------------------------------
		// シーンの 読み込み //
		//--------------------------------------
		private void LoadScene()
		{
			if (this.model_.isPrevGachaScene) return;
			
			// シーンを読み込む
			UnityEngine.SceneManagement.SceneManager.LoadScene ("gacha");
		}
		
		//--------------------------------------
		// シーン初期化中の処理 //
		//--------------------------------------
		private IEnumerator Loading()
		{
			// 通信完了まで待つ
			while (!this.checkDoneProgress (ProgressID_Connect)) { yield return null; }
			
			// 通信のレスポンスエラー
			if(this.connect_.error || this.abError){
				// Only the request has been awaited at this point, so abError can still be false
				// while the bundle is loading.
				yield break;
			}
			
			// 最低でも一秒は待つ。
			float currentTime = Time.realtimeSinceStartup;
			// Waits up to one second and ends with no indicator if everything finishes meanwhile.
			// For example, if everything is done at 0.4 s nothing is shown; if it is done at 3 s,
			// the indicator runs from 1 s to 3 s.
			float waitTime = currentTime + 1f;
			while (Time.realtimeSinceStartup < waitTime) {
				if (this.isDoneProgressAll ()) {
					yield break;
				}
				yield return null;
			}
			
			// インジケータのスタート
			bool isIndicator = false;
			if (!this.isDoneProgressAll ()) {
				Peltevex.Common.UI.Indicator.Start (false);
				isIndicator = true;
			}
			
			// 全部終わるまで待つ
			while (!this.isDoneProgressAll ()) { yield return null; }
			
			// インジケータの事後
			if (isIndicator) {
				Peltevex.Common.UI.Indicator.Stop ();
			}
		}
	}
}
