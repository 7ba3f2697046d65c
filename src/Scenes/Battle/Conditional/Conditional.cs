/*
 * Holds the data handed to conditional skill triggers. Base carries the side, the skill master
 * data, a callback to run once the targets in range are handled, and the spirit-dive timing flag.
 * Devil adds the acting and target devils, the target group and whether the skill came from magic
 * reflection. Summoner adds the summoner and its skill data, and Other adds two overridable checks
 * that return false unless a subclass overrides them.
 */
using System;

namespace Peltevex.Scenes.Battle.Conditional
{
	/// <summary>Conditionalの基底クラス</summary>
	public class Base
	{
		/// <summary>
		/// 発動条件(スキルデータの条件番号)。25 と 31 は撃破の数え上げで直接使う番号
		/// </summary>
		public enum SkillType
		{
			/// <summary>
			/// These numbers must match the condition numbers in the skill data, so renumbering a
			/// member breaks that match. No member uses 25.
			/// </summary>
			Regist = 1,
			RegistBad = 2,
			UseAvoid = 3,
			UseVoid = 4,
			UseRepel = 5,
			UseDrain = 6,
			HitWeak = 7,
			HitCritical = 8,
			HitLimit = 9,
			AllHits = 10,
			LethalBlow = 11,
			Pass = 12,
			PhyRefraction = 13,
			MgcRefraction = 14,
			BarrirOk = 15,
			MgcBarrirOk = 16,
			DebuffPois = 17,
			DebuffCharm = 18,
			DebuffClose = 19,
			DebuffCurse = 20,
			DebuffSpider = 21,
			Infirmity = 22,
			RecvBadStatus = 23,
			RecvBarrier = 24,
			RecvEndureState = 26,
			RecvPressTurnDamage = 27,
			RecvResurrection = 28,
			RecvRidia = 29,
		}

		/// <summary>プレイヤー側か</summary>
		public bool IsPlayer { get; set; }
		/// <summary>スキルのマスターデータ</summary>
		public Peltevex.Http.DevilSkill.SCObsBD SkillBD { get; set; }
		/// <summary>効果範囲内の処理が終わったらコール</summary>
		public Action<Base> OnFinish { get; set; }
		/// <summary>悪魔スキル/召喚師スキル/召喚師スキル2のスピリットダイブタイミング</summary>
		public bool IsTimingSp {  get; set;}
	}

	/// <summary>悪魔スキルを発動する効果の時に使われるデータ</summary>
	public class Devil : Base
	{
		/// <summary>状態ID(ModelDevil.Conditions の type)</summary>
		public enum Type
		{
			/// <summary>
			/// Charm takes its value from the shared constant rather than a literal, so it stays
			/// equal to the status id used elsewhere.
			/// </summary>
			Charm = Const.Devil.BAD_STATUS_CHARM,
		}

		/// <summary>スキルを発動する悪魔</summary>
		public ModelDevil Model { get; set; }
		/// <summary>スキルの効果範囲内にいる対象の悪魔</summary>
		public ModelDevil Target { get; set; }
		/// <summary>スキルの効果範囲内にいるターゲットの悪魔グループ</summary>
		public ModelGroup TargetGroup { get; set; }
		/// <summary>魔法反射によるスキルか</summary>
		public bool IsMagicCounter { get; set; }
		/// <summary>発動条件付きスキル用オリジナルデータ</summary>
		public Peltevex.Http.DevilSkill.SCObsBD Origin { get; set; }
	}

	/// <summary>召喚師スキル専用</summary>
	public class Summoner : Base
	{
		/// <summary>スキルを発動する召喚師</summary>
		public ModelDevil Model { get; set; }
		/// <summary>発動条件付き召喚師用オリジナルデータ</summary>
		public Peltevex.Http.SummonerSkill.SCObsBD SmSkillBD { get; set; }
	}

	/// <summary>悪魔スキル/召喚師スキル発動後やAP行動前専用</summary>
	public class Other : Base
	{
		/// <summary>コスト後判定が必要</summary>
		public virtual bool IsCost() { return false; }
		/// <summary>詠唱時判定が必要</summary>
		public virtual bool IsChant() { return false; }
	}
}
