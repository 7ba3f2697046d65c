/*
 * Runs secret battles on top of Normal, where beaten enemies are revived at levels the secret data
 * supplies for as long as that data allows more. The constructor builds the data from the server
 * setting and seeds it with the strongest enemy's level. Each enemy's death listener records the
 * kill and updates the remaining counter. When the fill step runs, or when all enemies fall in
 * either side's action, FillStart revives dead enemies and queues the counter animation and the
 * summon.
 */
namespace Peltevex.Scenes.Battle.BattleMode
{
	using UnityEngine;
	using System.Collections.Generic;
	using TALVORA;
	using TALVORA.Common;
	using Peltevex.Common;
	using Peltevex.Common.Flow;
	using Peltevex.Http.Battle;
	using Peltevex.Game.Devil;
	using Peltevex.Scenes.Battle.UI;
	using Peltevex.Sound;

	/// <summary>
	/// SECRETモードのコントローラ.
	/// 2013/12/27
	/// 
	/// 戦闘系はプレイヤー側の処理で殆どかぶるのでオーバライドする
	/// 表示と3Dの処理をオーバライドで独自実装する
	/// </summary>
	public class Secret : Normal
	{
		////////////////////
		// public method
		////////////////////
		public Secret(Control control)
			: base(control)
		{
			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;

			gm.Data.CreateGameData<GameData.SecretData>();

			gm.Data.Secret.SetSetting(model.ResponseData.SecretSetting);

			int enemylv = 0;
			// enemyレベル設定
			foreach (ModelDevil devil in model.EnemyGroup)
			{
				// Seeds the data with the highest enemy level; for levels 12, 20 and 15 it gets
				// 20.
				enemylv = Mathf.Max(enemylv, devil.Level);
			}
			gm.Data.Secret.Initialize(enemylv);
		}

		/// <summary>
		/// 画面初期化（タイトル表示を稼働させながら初期化）
		/// </summary>
		public override void OnStartProc_End1()
		{
			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
			GameData.SecretData secret = gm.Data.Secret;
			viewUi.ShowSecretCounter(secret.EnemyMax);
		}

		public override void OnStartInit_AfterSummonerCut(Sequence sequence)
		{
			sequence.Add(viewUi.SecretTitleProc(0.0f, model.EnemyGroup[0].Name));
		}

		public override bool OnWaveStart_Init2()
		{
			foreach (ModelDevil devil in model.EnemyGroup)
			{
				// Added to every enemy in the group at each wave start; the counter shows EnemyMax
				// minus kills, so a maximum of 10 after 3 kills shows 7.
				devil.OnDeadListener += () =>
				{
					GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
					GameData.SecretData secret = gm.Data.Secret;

					// 倒した個数を記録
					secret.EnemyKill();

					// エネミーカウンター表示を更新
					viewUi.ShowSecretCounter(secret.EnemyMax - secret.NumEnemyKill);
				};
			}
			return true;
		}

		/// <summary>
		/// 補充チェック
		/// </summary>
		public override bool OnEnemyFill_Init1(Sequence sequence)
		{
			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
			GameData.SecretData secret = gm.Data.Secret;

			// 補充可能かチェック
			if (secret.IsEnemyAddable(model.EnemyGroup))
			{
				// 補充あり
				FillStart(sequence);
			}

			return true;
		}

		/// <summary>
		/// プレイヤーの行動演出＆演算処理実行完了_PlayerActionProc2(プレイヤー側ターンで敵二体ともやっつけた時)
		/// </summary>
		public override bool OnPlayrAction_ProcEnemyAllDead()
		{
			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
			GameData.SecretData secret = gm.Data.Secret;

			// When more enemies can come, the player units are moved back and the running process
			// is replaced by a new one that only plays the refill; otherwise the method returns
			// false.
			if (secret.IsEnemyAddable(model.EnemyGroup))
			{
				view3D.resetUnitPositions(ModelGroup.GroupType.Player, model.EnemyGroup.findBossOrGateKeeper() != null);

				Sequence sequence = control.Program.sequence();

				// 補充一体分
				FillStart(sequence);

				control.Process = control.Program.build(sequence);
			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 敵ターンの行動演出＆演算処理実行完了_EnemyActionProc2
		/// </summary>
		public override bool OnEnemyAction_ProcEnemyAllDead()
		{
			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
			GameData.SecretData secret = gm.Data.Secret;

			if (secret.IsEnemyAddable(model.EnemyGroup))
			{
				view3D.resetUnitPositions(ModelGroup.GroupType.Player, model.EnemyGroup.findBossOrGateKeeper() != null);

				Sequence sequence = control.Program.sequence();

				// 補充一体分
				FillStart(sequence);

				control.Process = control.Program.build(sequence);
			}
			else
			{
				return false;
			}
			return true;
		}

		public override bool OnEnemyStart_Init1()
		{
			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
			GameData.SecretData secret = gm.Data.Secret;

			return true;
		}

		private void RebornEnemy(ModelDevil devil, int lv)
		{
			// Revives the devil at the given level with that level's stats, then marks its 3D unit
			// alive again.
			SCLvStatus status = model.GetLvUpStatus(lv, devil);
			devil.Reborn(lv, status);

			view3D.setAlive(devil);
		}

		/// <summary>
		/// 補充演出(sequenceのConcurrentに対してAddする)
		/// </summary>
		/// <param name="sequence">this[control.Process]</param>
		private void FillStart(Sequence sequence)
		{
			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
			GameData.SecretData secret = gm.Data.Secret;

			// 召喚中の悪魔にも補充分を足しておく
			view3D.ShowEnemy(false, true, true);
			viewUi.ClearPlayAction();
			List<int> indexes = new List<int>();
			List<int> levels = new List<int>();
			foreach (ModelDevil devil in model.EnemyGroup)
			{
				// The check is repeated for each dead enemy, using the group as it stands after
				// any earlier revivals in this loop.
				if (devil.IsDead() && secret.IsEnemyAddable(model.EnemyGroup))
				{
					// 補充
					RebornEnemy(devil, secret.GetNextLevel());
					indexes.Add(devil.Index);
					levels.Add(devil.Level);
					viewUi.RefreshEnemy(devil);
					// Hides the revived unit's object so it only appears through the summon queued
					// at the end.
					view3D.getUnitGameObject(devil).gob_.SetActive(false);
				}
			}
			
			// Re-sorts the group by speed now that revived enemies are back in it.
			model.EnemyGroup.SpeedOrder();

			// 召喚中はゲージ表示が出たままになってて、召喚し終わったあと中途半端に補給されるので検知を止める
			view3D.HideEnemyGauge();

			// 敵討伐演出を停止するのでココ強制description非表示
			EventManager.SafeTrigger(new EventAnalyzeShow(false, null));

			// The living list and the summon camera are only updated when at least one enemy was
			// revived; the counter animation and the summon are queued either way, the summon
			// possibly with empty lists.
			if (indexes.Count > 0)
			{
				control.UpdateLivingList();
				view3D.cameraSetSummonEnemiesCamera();
			}

			sequence.Add(viewUi.SecretInc.OnPlay());
			sequence.Add(view3D.summonEnemies(model.EnemyGroup, indexes, levels));
		}
	}
}
