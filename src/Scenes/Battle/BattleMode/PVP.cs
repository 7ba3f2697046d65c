/*
 * Runs player-versus-player battles on top of Normal, with items disabled and a turn-based world
 * gimmick kept in the PvP game data. The constructor creates that data and loads the gimmick from
 * the server response. At start, each side gets an initial MP that depends on who moves first.
 * After the second side's other-skill phase the gimmick counts down, then either activates or
 * updates its turn display. Once active, it is reset at the start of the second side's turn. A
 * winning-streak notice is shown at the first turn start.
 */
using TALVORA.Common;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.Flow;
using Peltevex.Game.Devil;
using Peltevex.Http.Const;
using Peltevex.Scenes.Battle.BattleViewer;
using Peltevex.Scenes.Battle.Gimmick;
using Peltevex.Scenes.Battle.UI;
using Peltevex.Sound;

namespace Peltevex.Scenes.Battle.BattleMode
{
	public class PVP : Normal
	{
		////////////////////
		// public method ///
		public PVP(Control control) : base(control)
		{
			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
			gm.Data.CreateGameData<GameData.PvpData>();

			gm.Data.Pvp.SetGimmick(model.ResponseData.PvpGimmick);
		}


		public override bool IsUseItem
		{
			get
			{
				return false;
			}
		}

		public override bool OnStartInit(Concurrent concurrent)
		{
			bool isPA = control.IsPlayerAntecedent();
			SCConst consts = Peltevex.Common.Context.consts;

			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;

			ModelGroup plys = model.PlayerGroup;
			ModelGroup emys = model.EnemyGroup;

			int ofsMpPly = 0;
			int ofsMpEmy = 0;

			Const.GameSpeed speed = BattleCommon.Pref.SpeedType();
			if ((speed < Const.GameSpeed.Normal) || (speed >= Const.GameSpeed.Max))
			{
				speed = Const.GameSpeed.Normal;
			}
			gm.SetGameSpeed(speed);

			// Clears the no-MP-cost flag on each enemy, so no opponent unit skips MP costs.
			foreach (ModelDevil devil in emys)
			{
				devil.IsMPNoCost = false;
			}

			// The side that moves first gets pvp_mp_first and the other side gets pvp_mp_second,
			// applied below to every unit of each group.
			if (gm.Wave.IsPlayerAntecedent)
			{
				ofsMpPly = gm.BattleBD.consts.pvp_mp_first;
				ofsMpEmy = gm.BattleBD.consts.pvp_mp_second;
				
			}
			else
			{
				ofsMpPly = gm.BattleBD.consts.pvp_mp_second;
				ofsMpEmy = gm.BattleBD.consts.pvp_mp_first;
			}

			foreach (ModelDevil devil in plys)
			{
				devil.SetInitMP(ofsMpPly);
			}
			foreach (ModelDevil devil in emys)
			{
				devil.SetInitMP(ofsMpEmy);
			}

			// Refreshes each player status panel so the new starting MP shows at once.
			for (int i = 0; i < model.PlayerGroup.Length; i++)
			{
				viewUi.ViewStatus.Refresh(i, model.PlayerGroup[i], false, true, false);
			}

			return false;
		}

		public override bool OnWaveStart_DecidePlaysFirst()
		{
			return false;
		}

		public override bool OnWaveStart_Init1(Concurrent concurrent, ModelDevil boss)
		{
			if (BattleCommon.Singleton<GameManager>.Instance.Data.Pvp.Gmk.IsWorldExist)
			{
				// Only when a world gimmick exists, shows its until-active and remaining-turn
				// panels after a one-second delay.
				control.StartCoroutine(BattleCommon.WaitActionWithParam(1.0f, () =>
				{
					viewUi.PvpUntilActive.OnEntry(true);
					viewUi.PvpRemTurn.OnEntry(true);
				}, true));
			}

			return false;
		}

		/// <summary>
		/// Makes the winning-streak notice show once per battle, at whichever side's turn starts
		/// first.
		/// </summary>
		bool isShowWinInfo_    = false;
		/// <summary>
		/// Called with true from the player's end-of-other-skill hook and with false from the
		/// enemy's.
		/// </summary>
		Gimmick.Control gimmick_  = new Gimmick.Control();



		public override bool OnPlayerOtherSkill_Init1()
		{
			return false;																		
		}

		public override bool OnPlayerEndOtherSkill_Init1()
		{
			if (!BattleCommon.Singleton<GameManager>.Instance.Data.Pvp.Gmk.IsWorldExist)
			{
				return false;
			}
			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;

			// Counts down only when the enemy moves first, so the player's phase closes the round;
			// the enemy-side hook covers the other order. An active every-time gimmick swaps the
			// remaining-turn panel for the active display; otherwise the panel shows the new
			// count.
			if (!gm.Wave.IsPlayerAntecedent)
			{
				GameData.PvpData.Gimmick gimmick = gm.Data.Pvp.Gmk;

				gimmick.DecTurn();

				if (gimmick.IsActive && gimmick.IsEveryTime)
				{
					viewUi.PvpUntilActive.OnActive();
					viewUi.PvpRemTurn.OnOut(true);
				}
				else
				{
					viewUi.PvpRemTurn.SetTurn(gimmick.Turn);
				}
				gimmick_.EndOtherSkillStart(true, control.SpOtherSkill);
			}

			return true;
		}

		public override bool OnEnemyEndOtherSkill_Init1()
		{
			if (!BattleCommon.Singleton<GameManager>.Instance.Data.Pvp.Gmk.IsWorldExist)
			{
				return false;
			}
			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;

			if (gm.Wave.IsPlayerAntecedent)
			{
				GameData.PvpData.Gimmick gimmick = gm.Data.Pvp.Gmk;
				
				gimmick.DecTurn();

				if (gimmick.IsActive && gimmick.IsEveryTime)
				{
					viewUi.PvpUntilActive.OnActive();
					viewUi.PvpRemTurn.OnOut(true);
				}
				else
				{
					viewUi.PvpRemTurn.SetTurn(gimmick.Turn);
				}
				gimmick_.EndOtherSkillStart(false, control.SpOtherSkill);
			}
			return true;
		}
		public override bool OnPlayerStart_Init1()
		{
			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
			if (!gm.Wave.IsPlayerAntecedent)
			{
				GameData.PvpData.Gimmick gimmick = gm.Data.Pvp.Gmk;
				if (gimmick.IsActive)
				{
					gimmick.Reset();
				}
			}
			ShowWinningStreakInfo();
			return false;
		}
		public override bool OnEnemyStart_Init1()
		{
			ShowWinningStreakInfo();

			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
			if (gm.Wave.IsPlayerAntecedent)
			{
				GameData.PvpData.Gimmick gimmick = gm.Data.Pvp.Gmk;
				if (gimmick.IsActive)
				{
					gimmick.Reset();
				}
			}

			return false;
		}
		public override void OnPlayerSmnHelperSkill_Init1()
		{
		}	
		public override void OnEnemyEnd_Init1()
		{
		}

		/// <summary>
		/// Adds the streak message only with at least one prior win and a streak effect in the
		/// gimmick, then sets the flag whether or not the message was shown, so later turn starts
		/// skip it.
		/// </summary>
		private void ShowWinningStreakInfo()
		{
			if (!isShowWinInfo_)
			{
				if ((model.PvpWinCnt >= 1) && BattleCommon.Singleton<GameManager>.Instance.Data.Pvp.Gmk.IsExistWiningStreakEffect())
				{
					viewUi.AddBattleInfo(TALVORA.Text.Manager.GetText("battle_pvp_winning_streak_info", model.PvpWinCnt));
				}
				isShowWinInfo_ = true;
			}
		}

	}
}
