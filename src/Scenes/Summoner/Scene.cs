/*
 * Runs the summoner scene's lifecycle and passes each phase to the control object. During init it
 * fetches awaken or detail info for the party summoner, depending on the start tab. It also
 * downloads voice bundles for every summoner that has master data. Each of these jobs registers a
 * progress ID that its callback marks done. Leaving the scene, either by back key or with an empty
 * scene id, returns result_.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Common.UI.Dialog;
using Peltevex.Http.Summoner;
using TALVORA.uGUI;
using Peltevex.Http.Party;
using Peltevex.Game.Summoner;
using TALVORA.Ab;
using Peltevex.Http.SummonerSkill;
using Peltevex.Http.Tutorial;
using Peltevex.Sys.Scene;
using Peltevex.Sys.UI;
using Peltevex.Game.Offer;
using Peltevex.Game.Drama;

namespace Peltevex.Scenes.Summoner
{
	public class Scene : Common.Scene.Base
	{
		/// <summary>
		/// コントロール
		/// </summary>
		Control control_;

		/// <summary>
		/// モデル
		/// </summary>
		Model model_;

		/// <summary>
		/// 結果
		/// </summary>
		Result result_;

		/// <summary>
		/// 接続ID
		/// </summary>
		readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");

		/// <summary>
		/// ABロード開始ID
		/// </summary>
		readonly uint ProgressID_Ab = TALVORA.Scene.Base.calcHash("ab");

		/// <summary>
		/// 通信
		/// </summary>
		Connect connect_ = new Connect();

		/// <summary>
		/// シーン開始時の準備処理。
		/// 初期化処理を行う。
		/// </summary>
		public override void OnInitScene()
		{
			// Both loads are started before control_.OnInit and finish asynchronously through
			// their progress IDs.
			Connect();
			LoadAB();
			control_.OnInit();
		}

		/// <summary>
		/// シーン開始時の準備後の処理。
		/// 接続解析処理を行う。
		/// </summary>
		public override void OnStartScene()
		{
			control_.OnStart(connect_);
		}

		/// <summary>
		/// コントロール開始時の処理。
		/// </summary>
		public override void OnStartControl()
		{
			enableBack = true;
			control_.StartControl();
		}

		/// <summary>
		/// コントロール終了時の処理。
		/// </summary>
		public override void OnStopControl()
		{
			enableBack = false;
			control_.StopControl();
		}

		/// <summary>
		/// シーン終了時の処理。
		/// 終了処理等を行う。
		/// </summary>
		public override void OnEndScene()
		{
			control_.OnEnd();
		}

		/// <summary>
		/// オーバーライドのシーン終了時の処理。
		/// 終了処理等を行う。
		/// </summary>
		protected override void OnOverrideDestroyScene()
		{
			// Clears the "summoner" UI group, which also holds any LearningDialogView built by its
			// Create method.
			Game.Party.BG.Remove();
			Game.Chat.Control.Close();
			TALVORA.uGUI.Manager.ClearGroup("summoner");
		}

		/// <summary>
		/// バックキーを押下された場合の処理。
		/// </summary>
		public override void OnBackScene()
		{
			// The scene goes back only when control_.OnBackKey returns true.
			if (control_.OnBackKey())
				Sys.Scene.Manager.Back(result_);
		}

		/// <summary>
		/// メニューへ
		/// </summary>
		/// <param name="sceneId">シーンID</param>
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			// A null or empty id returns to the previous scene with result_; otherwise the scene
			// changes to sceneId with attr.
			if (string.IsNullOrEmpty(sceneId))
			{
				Sys.Scene.Manager.Back(result_);
			}
			else
			{
				Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		/// <summary>
		/// シーンを追加する
		/// </summary>
		/// <param name="sceneId">シーンID</param>
		public void OnAddScene(string sceneId, object arg)
		{
			Sys.Scene.Manager.Add(sceneId, arg);
		}

		/// <summary>
		/// シーンの引数をもらう
		/// </summary>
		/// <param name="prevSceneId">前のシーンID</param>
		/// <param name="arg">引数</param>
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			model_.Initialize(arg.selected, arg.summoners, arg.partyIndex, arg.igt);
			model_.scrollPos = arg.scrollPos;
			model_.arg = arg;

			switch (prevSceneId)
			{
				// Arriving from Map or Society.Mission opens on the Awaken tab; any other source
				// keeps the start tab the model already holds.
				case "Map":
				case "Society.Mission":
					model_.startTab = View.Tab.Awaken;
					break;
			}
		}

		/// <summary>
		/// サーバーとの通信
		/// </summary>
		private void Connect()
		{
			// With the None tab, no request is sent and no progress is added.
			if (model_.startTab == View.Tab.None)
				return;

			if (model_.startTab == View.Tab.Awaken)
			{
				// 渡ってきたモンの覚醒情報を取る
				SCSummoner summoner = model_.Summoners[model_.PartyIndex];
				// A summoner that is already cached skips the request, so progress is added only
				// when a request is actually sent.
				if (!model_.AwakenInfoCache.ContainsKey(summoner.uniq))
				{
					addProgress(ProgressID_Connect);
					// A positive res_code stores nothing, and a null response without an error
					// code returns to the title; every branch marks the progress done.
					connect_.RequestSummonerAwakenInfo(summoner.uniq, (res, res_code) =>
					{
						//啓示情報取得エラー
						if(res_code > 0)
						{
							//ここでは啓示必殺が無いにゃん
						}
						else if (res != null)
						{
							model_.AwakenInfoCache[summoner.uniq] = res;
						}
						else
						{
							Common.Static.ReturnTitle();
						}
						setDoneProgress(ProgressID_Connect);
					});
				}
			}
			else if (model_.startTab == View.Tab.Desc)
			{
				// 渡ってきたモンの詳細情報を取る
				SCSummoner summoner = model_.Summoners[model_.PartyIndex];
				// Detail info is cached by summoner id, whereas awaken info is keyed by uniq.
				if (!model_.DetailInfoCache.ContainsKey(summoner.id))
				{
					addProgress(ProgressID_Connect);
					connect_.RequestSummonerDetailInfo(summoner.id, (res, res_code) =>
					{
						//エラー
						if (res_code > 0)
						{
						}
						else if (res != null)
						{
							model_.DetailInfoCache[summoner.id] = res;
						}
						else
						{
							Common.Static.ReturnTitle();
						}
						setDoneProgress(ProgressID_Connect);
					});
				}
			}
		}

		/// <summary>
		/// ABロード
		/// </summary>
		private void LoadAB()
		{
			addProgress(ProgressID_Ab);

			var list = new List<TALVORA.Ab.Data>();
			// Summoners without master data are skipped, so their voices are not downloaded.
			for (int i = 0; i < model_.Summoners.Length; ++i)
			{
				var summonerBD = Context.FindSummoner(model_.Summoners[i].id);
				if (summonerBD == null)
					continue;
				list.AddRange(Game.Summoner.Voice.GetData(summonerBD.img));
			}

			// ボイスマップ
			TALVORA.Ab.Manager.Download(list);

			// The progress is marked done whether or not _success is true.
			AbInitLoader.Setup((_success) =>
			{
				this.setDoneProgress(ProgressID_Ab);
			});
		}
	}
}
