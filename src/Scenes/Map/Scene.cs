/*
 * Runs the map scene: when it initialises, it starts a map data request and an asset download,
 * each registered under its own progress id, and a coroutine that waits on them. The start,
 * control and end callbacks pass through to control_ only when neither load has failed.
 * ReceiveArgument and the ReceiveResult overloads copy data from the incoming argument, or from
 * the results of scenes that return here, into model_ and result_. Navigation goes through
 * Peltevex.Sys.Scene.Manager: Back hands result_ to the previous scene, while Change and Add open
 * other scenes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TALVORA.uGUI;
using TALVORA.Ab;
using TALVORA.Common;
using Peltevex.Sys;
using Peltevex.Sys.Scene;
using Peltevex.Common;
using Peltevex.Http;
using Peltevex.Utility;
using Scene_Base = Peltevex.Common.Scene.Base;
using Peltevex.Common.UI;
using Data = TALVORA.Ab.Data;

namespace Peltevex.Scenes.Map
{
	
	public class Scene : Scene_Base
	{
		
		private Control control_ = null; 
		
		private Model model_ = null; 
		
		private Result result_ = null; 
		
		/// <summary>
		/// Id of the server request in the base class progress tracking. Loading waits on this id
		/// alone before it looks at the overall state.
		/// </summary>
		private readonly uint ProgressID_Connect = calcHash("connect");
		
		private Connect connect_ = new Connect();
		
		private bool loadedStage = false; 
		
		private AsyncOperation asyncStage = null; 
		
		private readonly uint ProgressID_Ab = calcHash("ab");
		
		/// <summary>
		/// Set from the AbInitLoader callback in LoadAB; it stays false until that callback runs.
		/// </summary>
		private bool abError = false; 
		
		public Scene() : base()
		{
		}
		
		public override void OnInitScene()
		{
			// Connect and LoadAB each add their progress id before startCoroutine runs, so the
			// first poll in Loading already sees both ids.
			this.control_.OnInit();
			
			this.Connect();
			this.LoadAB();
			
			this.startCoroutine("Loading", this.Loading());
		}
		
		public override void OnDestroyedPrevScene()
		{
			
		}
		
		public override void OnStartScene()
		{
			// Either failure flag keeps control_ from starting, so no map UI is driven after a
			// failed load.
			if(this.connect_.error || abError)
			{
				return;
			}
			
			this.control_.OnStart();
		}
		
		public override void OnStartControl()
		{
			if(this.connect_.error || abError)
			{
				return;
			}
			
			Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_map", false); 
			
			// Back input is enabled only while control is active; OnStopControl turns it off
			// again.
			this.enableBack = true;
			this.control_.StartControl();
		}
		
		public override void OnStopControl()
		{
			if(this.connect_.error || abError)
			{
				return;
			}
			
			this.enableBack = false;
			this.control_.StopControl();
		}
		
		public override void OnEndScene()
		{
			if(this.connect_.error || abError)
			{
				return;
			}
			
			this.control_.OnEnd();
		}
		
		protected override void OnOverrideDestroyScene()
		{
			
			// "map" is the UI group that Map View.Create puts its prefab in, so that view is
			// cleared here.
			TALVORA.uGUI.Manager.ClearGroup("map");
		}
		
		public override void OnBackScene()
		{
			// is_back comes from the scene argument. When it is set, back leaves the scene with
			// result_; otherwise control_ handles it, for example by closing an inner step.
			if (model_.is_back) {
				Peltevex.Sys.Scene.Manager.Back(result_);
			}
			else {
				this.control_.OnBack();
			}
		}
		
		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
		{
			// A null or empty id means "return to the previous scene", passing result_; any other
			// id replaces this scene.
			if(string.IsNullOrEmpty(sceneId))
			{
				Peltevex.Sys.Scene.Manager.Back(result_);
			}
			else
			{
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}
		
		public void OnAddScene(string sceneId, object arg = null)
		{
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}
		
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			// Fills model_ from the argument. The argument object itself is also changed:
			// clear_reward is dropped unless the previous scene is "Drama", and igt is nulled once
			// it has been applied.
			model_.Initialize(null, arg.quick, arg.quest, arg.is_move_story);

			// 報酬情報のクリア処理
			if (prevSceneId != "Drama") {
				// Only a return from "Drama" keeps the clear reward. From any other scene
				// model_.Clear_reward ends up null a few lines below.
				arg.clear_reward = null;
			}


			// IGTのデータが設定されている場合
			if (null != arg.igt) {
				// The single-argument Initialize overload takes the igt data. Nulling it on the
				// argument keeps the same data from being applied again.
				model_.Initialize(arg.igt);
				arg.igt = null;
			}
			
			// クリア報酬
			model_.Clear_reward = arg.clear_reward;

			model_.dungeonID = arg.dungeon_id;

			model_.questID = arg.quest_id;
			model_.is_tutorial = arg.is_tutorial;
			model_.is_igt = arg.is_igt;
			model_.is_back = arg.is_back;
			
			
			
			model_.char_quest_idx = arg.chara_quest_idx;
			// Stored in result_ so that it is handed back when the scene leaves through
			// Manager.Back.
			result_.devilUniqId = arg.devilUniqId;
		}
		
		private void ReceiveResult(string prevSceneId, string resultSceneId, Open.Result res)
		{
			// Only button index 0 moves the map focus to the returned dungeon; any other index
			// leaves the view as it is.
			if (res.buttonClickedIndex == 0)
			{
				control_.SetFocus(res.dungeon);
			}
		}
		
		/// <summary>
		/// After panel selection the model takes the panel's dungeon data, and the story return
		/// flag, clear reward and offer are reset.
		/// </summary>
		private void ReceiveResult(string prevSceneId, string resultSceneId, Panel.Result res)
		{
			// パネル選択の情報
			model_.Initialize(res.dungeons, res.quick, res.gd, res.tutorial_data);
			
			// ストーリーから戻ってきた場合
			model_.Is_move_story = false;

			// クリア報酬
			model_.Clear_reward = null;
			
			// オファー
			model_.offer = null;
			
		}
		
		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.Result.Result res)
		{
		}
		/// <summary>
		/// A return from the quest list marks a back move and drops the offer and the clear reward.
		/// </summary>
		private void ReceiveResult(string prevSceneId, string resultSceneId, QuestList.Result res)
		{
			model_.Initialize(res.tutorial_data);
			model_.isBackMove = true;

			// オファー
			model_.offer = null;

			// クリア報酬
			model_.Clear_reward = null;
		}


		/// <summary>
		/// Acts only when the result comes back to the scene that opened PlayerSimple. For example,
		/// if the returned user_id matches activity 2 and a reward response exists, that activity's
		/// is_rctn turns from true to false. With no response it stays true. The loop stops at the
		/// first match.
		/// </summary>
		private void ReceiveResult(string prevSceneId, string resultSceneId, PlayerSimple.Result res)
		{
			// 前回のシーンをセットした場合
			if (prevSceneId == resultSceneId)
			{
				// ストーリーからの戻りを無くして 絆かけらの増加を表示させる
				model_.isBackMove = false;
				model_.activitySocialRewardSendResponse = res.activitySocialRewardSendResponse;
				model_.isBackPlayerSimple = true;
				model_.Clear_reward = null;

				if (res.user_data != null)
				{
					for (int i = 0; i < model_.ActivityList.Length; i++)
					{
						Http.Map.SCActivity activity = model_.ActivityList[i];
						if (activity.user_id == res.user_data.user_id)
						{
							// 絆かけらを受け取ったらreaction欄を消す
							if (activity.is_rctn == true)
							{
								activity.is_rctn = (model_.activitySocialRewardSendResponse != null) ? false : true;
							}
							break;
						}
					}
				}
			}
		}

		
		/// <summary>
		/// Chooses the tutorial or the normal map request by model_.is_tutorial. Both callbacks
		/// mark the progress done even when the response is null, after calling ReturnTitle, so
		/// Loading never waits forever.
		/// </summary>
		private void Connect()
		{
			addProgress(ProgressID_Connect);
			
			// チュートリアル
			if (model_.is_tutorial) {
				connect_.RequestTutorialMap((Peltevex.Http.Tutorial.TutorialMapResponse _res) => {
					if (_res != null) {
						// Player info is set up both before and after InitializeAwakeItems(null)
						// with the same usr data.
						Game.PlayerInfo.Model.Setup(_res.usr);
						Game.PlayerInfo.Model.InitializeAwakeItems(null);
						// 更新時間調整
						Game.PlayerInfo.Model.Setup(_res.usr);
						model_.Initialize(_res.dngs, _res.qck, _res.gd);
						model_.SetActivityList(_res.acts);
						model_.activity_remaining = _res.like_cnt;
						model_.gacha_data = _res.ofr_gch;
						model_.gacha_data_next = _res.next_ofr_gch;
						// メニュー情報を格納
						model_.menu = _res.menus;
						//TIPS開放数
						Common.Context.tipsLv = _res.tips_lv;
					}
					else {
						Common.Static.ReturnTitle();
					}
					setDoneProgress(ProgressID_Connect);
				});
			}
			else {
				connect_.RequestMap((Peltevex.Http.Map.MapResponse _res) => {
					if (_res != null) {
						Game.PlayerInfo.Model.Setup(_res.usr);
						// The normal request also passes the igt and pvp timing values into
						// Initialize, which the tutorial request does not.
						model_.Initialize(_res.dngs, _res.qck, _res.gd, _res.igt, _res.pvp_end_ts, _res.pvp_season_end_ts, _res.pvp_beta);
						model_.SetActivityList(_res.acts);
						model_.activity_remaining = _res.like_cnt;
						model_.igt_activity = _res.igt_act;
						model_.igt_quest = _res.igt_quest;
						model_.igt_dng = _res.igt_dng;
						model_.offer = _res.ofr;
						model_.gacha_data = _res.ofr_gch;
						model_.gacha_data_next = _res.next_ofr_gch;
						//TIPS開放数
						Common.Context.tipsLv = _res.tips_lv;
						model_.is_review = _res.is_review;
						model_.park_end_ts = _res.park_end_ts;	//	パーク終了時間
						//秘密クエストを有効にする
						model_.is_secret_quest = _res.is_scr;
						//秘密クエストの対象マップを指定
						model_.opn_smn_mission = _res.opn_misison_smn_id;
						model_.opn_smn_quest = _res.opn_quest_smn_id;
					}
					else {
						Common.Static.ReturnTitle();
					}
					setDoneProgress(ProgressID_Connect);
				});
			}
		}

		/// <summary>
		/// Collects the serif assets and map.png, then starts the download with a null second
		/// argument. Completion is reported only through the AbInitLoader.Setup callback, which
		/// records failure in abError and closes ProgressID_Ab.
		/// </summary>
		private void LoadAB()
		{
			addProgress(ProgressID_Ab);
			
			List<Data> load_data_list = new List<Data>();
			 // セリフ
			load_data_list.AddRange(Game.Facility.Serif.GetData());
			//マップのロード
			load_data_list.Add(TALVORA.Ab.Manager.GetData("map.png"));

			TALVORA.Ab.Manager.Download(load_data_list, null);
			
			AbInitLoader.Setup( (bool _success) => {
				this.abError = !_success;
				this.setDoneProgress(ProgressID_Ab);
			} );
		}

		
		/// <summary>
		/// Waits only for the connect id first, then gives everything 1 second of real time, which
		/// is unaffected by Time.timeScale. If all loads finish within that second, no indicator is
		/// shown. If the assets are still loading at 1 s, the indicator stays up until every
		/// progress id is done.
		/// </summary>
		private System.Collections.IEnumerator Loading()
		{
			while(!checkDoneProgress(ProgressID_Connect))
			{
				yield return null;
			}
			
			// After a failed load the coroutine ends without showing the indicator.
			if(this.connect_.error || abError)
			{
				yield break;
			}
			
			// UIインジケータの表示チェック
			float currentTime = Time.realtimeSinceStartup;
			float waitTime = currentTime + 1f;
			while(Time.realtimeSinceStartup < waitTime)
			{
				if(isDoneProgressAll())
				{
					yield break;
				}
				yield return null;
			}
			bool isIndicator = false;
			if(!isDoneProgressAll())
			{
				Indicator.Start(false);
				isIndicator = true;
			}

			
			while (!isDoneProgressAll()) {
				yield return null;
			}
			
			// isIndicator pairs Stop with a Start made by this coroutine, so the indicator is
			// never stopped when it was not started.
			if(isIndicator)
			{
				Indicator.Stop();// UIインジケータの終了処理
			}
			
		}
		
	}
	
}
