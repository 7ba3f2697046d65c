/*
 * Park battles add only map attacks: each side's other-skill phase hands the special other skill
 * to a gimmick controller, with true for the player's phase and false for the enemy's.
 */
namespace Peltevex.Scenes.Battle.BattleMode
{
	using UnityEngine;
	using TALVORA.Common;
	using Peltevex.Common;
	using Peltevex.Common.Flow;
	using Peltevex.Game.Devil;
	using Peltevex.Sound;
	using Peltevex.Scenes.Battle.UI;
	using Peltevex.Scenes.Battle.Gimmick;

	public class Park : Base
	{
		////////////////////
		// private member
		////////////////////
		private Control gimmick_ = new Control();

		////////////////////
		// public method
		////////////////////
		public Park(Peltevex.Scenes.Battle.Control control) : base(control) { }

		/// <summary>MAP攻撃(v2スキル)初期化(前半戦)</summary>
		public override bool OnPlayerOtherSkill_Init1()
		{
			gimmick_.OtherSkillStart(true, control.SpOtherSkill);
			return true;
		}

		/// <summary>MAP攻撃(v2スキル)初期化(後半戦)</summary>
		public override bool OnEnemyOtherSkill_Init1()
		{
			gimmick_.OtherSkillStart(false, control.SpOtherSkill);
			return true;
		}
	}
}
