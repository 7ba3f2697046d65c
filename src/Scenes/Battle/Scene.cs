/*
 * Runs the battle scene by passing the scene manager's lifecycle callbacks on to a Control object,
 * and keeps battle data in a Model. ReceiveArgument fills the model from the incoming Argument and
 * chooses an initializer by the response type. ReceiveResult passes the chosen item ID to the
 * control. OnStartScene registers a stage progress entry and starts the LoadStage coroutine on the
 * control, which marks that entry done once the stage scene has loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TALVORA.uGUI;
using Peltevex;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Game.Chat;
using Peltevex.Sys.Scene;
using Peltevex.Scenes;
using Peltevex.Scenes.BattleItem;
using CodeStage.AntiCheat.ObscuredTypes;
using Peltevex.Http.Battle;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Battle
{
	/// <summary>
	/// バトルシーン
	/// </summary>
	public class Scene : Base
	{
		/// <summary>
		/// シーンID
		/// </summary>
		public const string SceneID = "Battle";
		/// <summary>
		/// シーン名
		/// </summary>
		public const string Name = "battle";
		/// <summary>
		/// グループ名
		/// </summary>
		public const string GroupName = "battle";
		/// <summary>
		/// プログレスID
		/// </summary>
		public const uint ProgressID_Connect = 1;
		/// <summary>
		/// プログレスID
		/// </summary>
		public const uint ProgressID_Stage = 3;

		/// <summary>
		/// コントロール
		/// </summary>
		private Control control_;
		/// <summary>
		/// モデル
		/// </summary>
		private Model model_;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Scene()
		{
		}
		/// <summary>
		/// シーン初期化
		/// </summary>
		public override void OnInitScene()
		{
			// 親の呼び出しは行わない!!
			control_.OnInit();
		}
		/// <summary>
		/// シーン開始
		/// </summary>
		public override void OnStartScene()
		{
			// Once the stage progress entry exists and is done, a later start returns here without
			// reloading the stage or calling control_.OnStart again.
			if(existsProgress(ProgressID_Stage) == true && checkDoneProgress(ProgressID_Stage) == true)
			{
				// ステージは読み込み済み
				return;
			}

			// The entry is added before the coroutine starts, because LoadStage marks this same ID
			// done and the check above reads it.
			addProgress(ProgressID_Stage);
			control_.StartCoroutine(LoadStage());

			control_.OnStart();
		}
		/// <summary>
		/// 外部コントロール開始
		/// </summary>
		public override void OnStartControl()
		{
			control_.StartControl();

			// Back handling is turned on only after the control has started.
			enableBack = true;
		}
		/// <summary>
		/// 外部コントロール終了
		/// </summary>
		public override void OnStopControl()
		{
			// Back handling is turned off before the control stops.
			enableBack = false;

			control_.StopControl();
		}
		/// <summary>
		/// シーン終了
		/// </summary>
		public override void OnEndScene()
		{
			control_.OnEnd();
		}
		/// <summary>
		/// シーン破棄
		/// </summary>
		public override void OnDestroyScene()
		{
			// タイムスケールは明示リセット
			control_.ClearTimeScale();

			// The game manager is finalized before its singleton is destroyed. Loading the empty
			// scene in Unity's default single mode then unloads the stage.
			BattleCommon.Singleton<GameManager>.Instance.Final();
			BattleCommon.Singleton<GameManager>.Destroy();
			SceneManager.LoadScene("empty");
			TALVORA.uGUI.Manager.ClearGroup(GroupName);

			// Chat panels are closed only for battles that are not tutorials.
			if(model_.IsTutorial == false)
			{
				// チャットパネルのクローズ
				Peltevex.Game.Chat.Control.CloseChatLog();
				Peltevex.Game.Chat.Control.Close();
			}

			base.OnDestroyScene();
		}
		/// <summary>
		/// バックキー押下
		/// </summary>
		public override void OnBackScene()
		{
			if(control_ != null)
			{
				// コントロールに流してしまう
				control_.OnBackKey();
			}
		}
		/// <summary>
		/// 次シーン
		/// </summary>
		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
		{
			// A null or empty ID goes back to the previous scene, and any other ID is entered
			// through Change.
			if(string.IsNullOrEmpty(sceneId) == true)
			{
				Peltevex.Sys.Scene.Manager.Back(null, null);
			}
			else
			{
				// The result scene gets attr as passed, even null. Any other scene falls back to
				// NoReturn, so OnNextScene("Map") calls Change("Map", NoReturn, null).
				if(sceneId == "Result")
				{
					Peltevex.Sys.Scene.Manager.Change(sceneId, attr, null);
				}
				else
				{
					if(attr == null)
					{
						attr = Peltevex.Sys.Scene.Attribute.NoReturn;
					}
					Peltevex.Sys.Scene.Manager.Change(sceneId, attr, null);
				}
			}
		}
		/// <summary>
		/// 他のシーン追加
		/// </summary>
		public void OnAddScene(string sceneId, object arg = null)
		{
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg, null);
		}
		/// <summary>
		/// 引数受け取り
		/// </summary>
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			// Copies the argument's fields into the model before the response below initializes
			// it.
			model_.ID = arg.id;
			model_.AreaName = arg.areaName;
			model_.AreaNameSub = arg.areaNameSub;
			model_.UseAp = arg.use_ap;
			model_.MainSummoner = arg.main;
			model_.SubSummoner = arg.sub;
			model_.Helper = arg.helper;
			model_.DungeonId = arg.dungeonId;
			model_.DungeonFloor = arg.dungeonFloor;
			model_.DungeonPos = arg.dungeonPos;
			model_.DungeonDir = arg.dungeonDir;
			model_.DungeonBattleType = arg.dungeonBattleType;
			model_.DungeonAIEnable = arg.dungeonAutoEnable;
			model_.SocialBattleInfo = arg.socBattleInfo;
			model_.DungeonAutoHeal = arg.dungeonAutoHeal;
			model_.DungeonLoseHeal = arg.dungeonLoseHeal;
			model_.DungeonTutorialType = arg.dungeonTutorialType;
			model_.IsClearedQuest = arg.isCleared;
			model_.IsSecretDungeon = arg.isSecretDungeon;
			model_.DungeonActionPoint = arg.dungeonActionPoint;
			model_.DungeonTutorialPath = arg.dungeon_tutorial_path;
			model_.DungeonTutorialSuff = arg.dungeon_tutorial_suffix;
			model_.DungeonTutorialID = arg.dungeon_tutorial_id;
			model_.IsMagatamaDrop = arg.isMagatamaDrop;
			model_.IsDevilTalk = arg.isDevilTalk;
			model_.IsDevilFull = arg.isDevilFull;
			model_.ParkGimmickDesc = arg.parkGimmickDesc;
			model_.QuestCategory = arg.questCategory;
			model_.GDTrapInfo = arg.gdTrapInfo_;
			model_.PvpWinCnt = arg.pvpWinCnt;

			// レスポンス
			if(arg.response is BattleEntryResponse)
			{
				// The response type picks the initializer mode: 0 battle entry, 1 gate dungeon, 2
				// PvP, 3 tutorial. Any other type skips initialization, and only a battle entry
				// sets IsPark.
				model_.initialize(0, arg.response as BattleEntryResponse);
				model_.IsPark = arg.isPark; // パーク
			}
			else if(arg.response is GateDungeonBattleEntryResponse)
			{
				model_.initialize(1, arg.response as GateDungeonBattleEntryResponse);
			}
			else if(arg.response is PvpBattleEntryResponse)
			{
				model_.initialize(2, arg.response as PvpBattleEntryResponse);
			}
			else if(arg.response is TutorialBattleEntryResponse)
			{
				model_.initialize(3, arg.response as TutorialBattleEntryResponse);
			}

			// 再度乱数周期初期化
			RandomWELL.srandUTC();
		}
		/// <summary>
		/// 結果受け取り
		/// </summary>
		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.BattleItem.Result res)
		{
			// アイテム使用
			control_.OnItemUse(res.itemID);
		}
		/// <summary>
		/// ステージの読み込み
		/// </summary>
		private IEnumerator LoadStage()
		{
			// Loads the stage named by the model in Unity's default single mode.
			AsyncOperation asyncStage = SceneManager.LoadSceneAsync(model_.StageName);
			if(asyncStage == null)
			{
				// With no operation returned, the coroutine ends and the stage progress is never
				// marked done.
				yield break;
			}

			while(asyncStage.isDone == false)
			{
				yield return null;
			}

			asyncStage = null;

			// One more frame passes after loading before the progress is marked done, which lets
			// OnStartScene skip reloading.
			yield return null;

			setDoneProgress(ProgressID_Stage, true);
		}
	}
}
