/*
 * Runs gate dungeon battles, including gatekeeper fights, by overriding the hooks of the battle
 * mode base class. The constructor picks the per-battle game data, social or gate dungeon. The
 * start hook sets the game speed, records the gatekeeper's HP and adds a trap timer. At wave
 * start, a gatekeeper fight swaps the normal summon for a staged run: a title, then the camera
 * encounter, then the player, the UI and the gatekeeper appearing together. Turn hooks keep the
 * remaining-turn display current, and a fight whose press turns run out past the turn limit ends
 * as a time-up loss.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using TALVORA.Common;
using UnityEngine;
using Peltevex.Common.Flow;
using Peltevex.Game.Devil;
using Peltevex.Http.Battle;
using Peltevex.Scenes.Battle.UI;
using Peltevex.Scenes.Battle.UI.GK;
using Peltevex.Scenes.Dungeon;
using Peltevex.Sound;

namespace Peltevex.Scenes.Battle.BattleMode
{
	public class GateDungeon : Base
	{
		////////////////////
		// public method ///

		public GateDungeon(Control control, bool isGateKeeper)
			: base(control)
		{
			// Fixed for the life of the instance; the gatekeeper branches below, including the
			// turn limit check, all key off this flag.
			IsGateKeeper = isGateKeeper;

			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
			// Social battles get their own data object instead of the gate dungeon one, and
			// IsUseItem also turns item use off for them.
			if (model.IsSocial)
			{
				gm.Data.CreateGameData<GameData.SocialData>();
			}
			else
			{
				gm.Data.CreateGameData<GameData.GateDungeon>();
			}
		}
		public bool IsGateKeeper { get; private set; }

		#region common

		public override bool IsUseItem
		{
			get
			{
				if (model.IsSocial) return false;
				return true;
			}
		}
		public override void OnStartFade(Concurrent concurrent)
		{
			concurrent.Add(viewUi.FadeIn(0.5f, Const.GD.StartFadeColor));
		}
		public override bool OnStartInit(Concurrent concurrent)
		{
			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
			GameData.GateDungeon gd = gm.Data.GD;
			Model m = gm.Model;
			var boss = m.EnemyGroup.findBossOrGateKeeper();

			Const.GameSpeed speed = BattleCommon.Pref.SpeedType();
			// A stored speed outside the range from Normal up to, but not including, Max falls
			// back to Normal, so an out-of-range preference never reaches SetGameSpeed.
			if ((speed < Const.GameSpeed.Normal) || (speed >= Const.GameSpeed.Max))
			{
				speed = Const.GameSpeed.Normal;
			}
			gm.SetGameSpeed(speed);

			if (IsGateKeeper)
			{
				// Stores the gatekeeper's HP at battle start; the boss found by
				// findBossOrGateKeeper is only read here in gatekeeper fights.
				gd.RecordGKHP(boss.HP);
			}
			// 罠タイマー表示追加
			if (m.GDTrapInfo != null)
			{
				TrapTimerView.Create(m.GDTrapInfo, "battle");
			}

			return true;
		}
		public override bool IsForciblyStartSkip()
		{
			return true;
		}
		public override bool OnWaveStart_InitShowStatus(bool isBoss)
		{
			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;

			// For gatekeeper-summon and all-appearance battles the wave type follows isBoss, Boss
			// when true and Normal otherwise; other battle types leave the wave type as it is.
			switch (model.DungeonBattleType)
			{
				case Model.PreBattleType.GKSummon:
				case Model.PreBattleType.AllAppearance:
				{
					gm.Wave.WaveType = GameData.WaveData.Type.Boss;

					if (!isBoss) gm.Wave.WaveType = GameData.WaveData.Type.Normal;

					break;
				}
			}

			// Gatekeeper 強制演出を入れないため、WIPE演出をスキップさせる
			control.IsSkipWipe = true;
			return true;
		}
		#endregion common


		public override bool OnWaveStart_Init1(Concurrent concurrent, ModelDevil boss)
		{
			// 通常の召喚演出をスキップしてGKの演出へ置き換え
			view3D.hideGroup(ModelGroup.GroupType.Player);

			// A gatekeeper fight runs the title alongside a sequence of the camera encounter
			// followed by the concurrent summon block; other fights just play the short summoner
			// cut and the normal UI.
			if (IsGateKeeper)
			{
				GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
				gm.Sound.PlaySE(SE_SYS_CMN.GD_GK_START_ANM01);
				concurrent.Add(GateKeeperStartUI());

				var activeUnit  = model.PlayerGroup.getFirstUnit();
				float camerainitFov;
				Vector3 camerainitPos;
				Quaternion camerainitRot;
				// Fills in the starting field of view, position and rotation from the first player
				// unit, and these are handed to EncountGk.
				control.CameraInitSet(
						activeUnit,
						out camerainitFov,
						out camerainitPos,
						out camerainitRot
						);

				// The devil size is clamped to the small-to-large range and then added to
				// GK_Side_S as an enum offset, so an out-of-range size can't push the camera type
				// past the clamped range.
				int sizedKey = Mathf.Clamp(boss.SizeType, Server.Define.Game.DEVIL_SIZE_S, Server.Define.Game.DEVIL_SIZE_L);
				var sequence = control.Program.sequence();
				{
					IEnumerator wait = view3D.EncountGk(
							camerainitFov,
							camerainitPos,
							camerainitRot
							);

					// Steps the encounter coroutine once right away, so its first step runs now
					// rather than when the sequence first reaches it.
					wait.MoveNext();
					sequence.Add(wait);
				}
				{
					var concurrentSummon = control.Program.concurrent();
					concurrentSummon.Add(viewUi.StartSummonerCutShort());
					concurrentSummon.Add(ShowGKUI());
					concurrentSummon.Add(EncountGKShowActive());
					concurrentSummon.Add(view3D.SummonGateKeeper((CameraType)((int)CameraType.GK_Side_S + sizedKey), boss));

					sequence.Add(concurrentSummon);
				}
				concurrent.Add(sequence);
			}
			else
			{
				concurrent.Add(viewUi.StartSummonerCutShort());
				concurrent.Add(ShowUI());
			}

			return true;
		}
		/// <summary>
		/// Shows only the first player unit, whose group was hidden at the top of
		/// OnWaveStart_Init1, then ends after one frame.
		/// </summary>
		private IEnumerator EncountGKShowActive()
		{
			var activeUnit = model.PlayerGroup.getFirstUnit();

			view3D.showOneUnit(activeUnit, true, true, false);

			yield return null;
		}
		private IEnumerator EnterGKUI()
		{
			RemainingTurnView remTurn = viewUi.GKRemTurn;
			if (remTurn != null)
			{
				remTurn.OnEntry();
			}

			TotalDamageView totalDamage = viewUi.GkTotalDmg;
			if (totalDamage != null)
			{
				totalDamage.OnEntry();
			}

			yield return null;
		}
		/// <summary>
		/// Plays the player appearance to its end first, then steps the system UI entry and the
		/// gatekeeper UI entry together each frame until both are done.
		/// </summary>
		public IEnumerator ShowGKUI()
		{
			IEnumerator wait0 = ApperPlayer();
			IEnumerator wait1 = viewUi.EnterSystemUI();
			IEnumerator wait2 = EnterGKUI();

			while (wait0.MoveNext())
			{
				yield return null;
			}
			while (true)
			{
				bool isWait1 = wait1.MoveNext();
				bool isWait2 = wait2.MoveNext();
				// A finished iterator keeps returning false, so the loop simply waits for the
				// slower of the two.
				if (!isWait1 && !isWait2)
				{
					break;
				}
				yield return null;
			}
		}
		public override bool OnWaveStart_InitBoss1(Concurrent concurrent, ModelDevil boss)
		{
			return IsGateKeeper;
		}
		public override bool OnEnemyStart_Init1()
		{
			if (IsGateKeeper)
			{
				GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
				SCBattleBD bd = gm.BattleBD;
				// When the enemy acts first, the remaining-turn counter is set at the enemy's turn
				// start, while OnPlayerStart_Init1 sets it when the player acts first; with a
				// limit of 10 and 3 enemy turns taken it shows 7.
				if (!gm.Wave.IsPlayerAntecedent)
				{
					viewUi.GKRemTurn.SetTurn(bd.consts.gk_limit_turn - gm.Wave.EnemyTurnCount);
				}
			}

			return false;
		}
		public override bool OnPlayerStart_Init1()
		{
			if (IsGateKeeper)
			{
				GameManager gm = BattleCommon.Singleton<GameManager>.Instance;

				// The telop uses the limit minus the overall turn count, while the counter below
				// uses the player's own turn count.
				viewUi.PlayTurnTelopGk(gm.BattleBD.consts.gk_limit_turn - gm.Turn, control.IsFirstTurnTelop);
				EventManager.SafeTrigger(new EventSummonerMessage() { group = model.PlayerGroup, timing = ModelSummoner.MessageTiming.BattleStart });

				if (gm.Wave.IsPlayerAntecedent)
				{
					viewUi.GKRemTurn.SetTurn(gm.BattleBD.consts.gk_limit_turn - gm.Wave.PlayerTurnCount);
				}
				return true;
			}
			return false;
		}

		public override bool OnPlayerCommand_Proc1()
		{
			return true;
		}

		public override bool OnPlayerAction_PressturnEmpty()
		{
			// Checked once the press turns are used up; past the gatekeeper turn limit, the result
			// is set to time-up and the battle switches to the lose state.
			if (IsGKLimitTurn())
			{
				model.Result = Model.BattleResult.TIMEUP;
				control.InitMode(Control.State.ResultLose);
				return true;
			}

			return false;
		}
		public override bool OnEnemyActionProc_PressturnEmpty()
		{
			if (IsGKLimitTurn())
			{
				model.Result = Model.BattleResult.TIMEUP;
				control.InitMode(Control.State.ResultLose);
				return true;
			}

			return false;
		}

		public override void OnStartProc_End1()
		{
		}

		public override bool Update()
		{
			return true;
		}

		#region GK

		private IEnumerator GateKeeperStartUI()
		{
			IEnumerator wait = viewUi.GkTitleProc(0.0f);
			while (wait.MoveNext())
			{
				yield return null;
			}
		}

		#endregion
		/// <summary>
		/// Always false outside gatekeeper fights. Otherwise it compares the turn count of the side
		/// that acts second with gk_limit_turn: with the player first it checks enemy turns, so
		/// with a limit of 5 it turns true once the enemy has taken 5 turns.
		/// </summary>
		private bool IsGKLimitTurn()
		{
			if (!IsGateKeeper)
			{
				return false;
			}

			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
			bool isPA = gm.Wave.IsPlayerAntecedent;

			GameData.GateDungeon gd = gm.Data.GD;
			if (isPA)
			{
				if (gm.Wave.EnemyTurnCount >= gm.BattleBD.consts.gk_limit_turn)
				{
					return true;
				}
			}
			else
			{
				if (gm.Wave.PlayerTurnCount >= gm.BattleBD.consts.gk_limit_turn)
				{
					return true;
				}
			}
			return false;
		}
	}
}
