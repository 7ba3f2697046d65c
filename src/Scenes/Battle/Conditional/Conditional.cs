using System;

namespace Peltevex.Scenes.Battle.Conditional
{
	/// <summary>Conditionalの基底クラス</summary>
	public class Base
	{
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
