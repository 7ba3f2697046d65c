/*
 * Holds the prefab names and placement tables for battle effects. Each table follows the order of
 * its enum: six entries for Hit and seven for Bad. The Bad.None slot holds the literal "null" as
 * its path. Offsets are floats per effect, and targets use the GROUND, HEAD, BODY and CAMERATARGET
 * constants; every Hit target is 0, which is GROUND.
 */
using UnityEngine;
using Peltevex.Sys.UI;
using TALVORA.uGUI;


namespace Peltevex.Game.Battle{
	public static class Effect 
	{
		public const string SummonPath = "eff_summon_devil.prefab";
		public const string RecallPath = "eff_summon_recall_devil.prefab";
		public const string DeathPath = "eff_dvl_death.prefab";
		public const string ResurrectPath = "eff_dvl_revive.prefab";
		public const string BossDeathPath = "eff_dvl_death_boss.prefab";
		public const string BossAurePath = "eff_dvl_aura_boss.prefab";
		public const string PressturnIconUpPrefabName = "eff_ui_increase_pressturn_icon.prefab";
		public const string PressturnIconDownPrefabName = "eff_ui_decrease_pressturn_icon.prefab";
		public const string PressturnUpPrefabName = "eff_ui_increase_pressturn.prefab";
		public const string PressturnDownPrefabName = "eff_ui_decrease_pressturn.prefab";

		public enum Hit
		{
			Normal,
			Critical,
			Invalid,
			Mirror,
			Absorb,
			Coop
		}

		public enum Bad
		{
			None,
			Poison,
			Bind,
			Charm,
			Close,
			Curce,
			Infirmity
		}

		public static readonly string[] HitPath = new string[]{
			"eff_hit_normal.prefab",
			"eff_hit_critical.prefab",
			"eff_hit_invalid.prefab",
			"eff_hit_mirror.prefab",
			"eff_hit_absorb.prefab",
			"eff_hit_coop_turn.prefab",
		};

		public static readonly float[] HitOffset = new float[]{ 0.5f,0.5f,0.5f,0.5f,0.5f,0.5f };
		public static readonly int[] HitTarget = new int[] { 0, 0, 0, 0, 0, 0 };

		public static readonly string[] BadPath = new string[]{
			"null",
			"eff_status_poison.prefab",
			"eff_status_bind.prefab",
			"eff_status_charm.prefab",
			"eff_status_close.prefab",
			"eff_status_curse.prefab",
			"eff_status_infirmity.prefab",
		};

		public static readonly float[] BadOffset = new float[]{ 0,0,0,0,0,0,0 };
		/// <summary>
		/// Bind alone uses CAMERATARGET and None uses GROUND. The constants are const, so using
		/// them above their declarations compiles.
		/// </summary>
		public static readonly int[] BadTarget = new int[] { GROUND, HEAD, CAMERATARGET, HEAD, HEAD, HEAD, HEAD };


		public const int GROUND = 0;
		public const int HEAD = 1;
		public const int BODY = 2;
		public const int CAMERATARGET = 3;

	}
}
