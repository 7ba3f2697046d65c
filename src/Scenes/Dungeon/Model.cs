/*
 * Keeps the dungeon scene's state for one floor context. setup picks the main and sub summoner
 * parties from an SCFloorContext, stores it with the current floor and skill id lists, and copies
 * its Dp values into Game.PlayerInfo.Model, which the action point methods then read and change.
 * Most members dereference floorCtx, so setup must run first. Floor damage is taken as percentages
 * of passive-boosted max HP and never drops hp below 1. Passive dungeon skills and the total
 * damage cut are computed by GetDungeonSkills and cached, player settings live in PlayerPrefs, and
 * news items wait in two priority-ordered queues.
 */
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Http.Devil;
using Peltevex.Http.Dungeon;
using Peltevex.Http.Summoner;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Prize;
using Peltevex.Http.Item;
using Peltevex.Common;
using Peltevex.Game;
using Peltevex.Utility;

namespace Peltevex.Scenes.Dungeon
{
	public class Model
	{
		public const int DEFAULT_UPDATE_STEP_NUM = 5;

		public static readonly int FLOOR_ITEM_NUM = 5;
		public static readonly int MOVE_MODE_TURN = 0;
		public static readonly int MOVE_MODE_SLIDE = 1;
        public static readonly int MOVE_MODE_FLICK = 2;

		static readonly string swipe_setting_V_pref = "dungeon_swipe_v";
		static readonly string swipe_setting_H_pref = "dungeon_swipe_h";

        static readonly string turn_move_pref = "dungeon_turn_move_h";

		static readonly string move_mode_setting_pref = "dungeon_move_mode";
		public static readonly string auto_mode_setting_pref = "dungeon_auto";
		static readonly string last_end_ts_pref = "dungeon_last_end_ts";

		public static readonly string ignore_goal_pref = "ignore_goal";

        public static readonly int TUTORIAL_MOON = 1109;
		public static readonly int TUTORIAL_SOC_BAT = 1110;
		public static readonly int TUTORIAL_BOX = 1111;
		public static readonly int TUTORIAL_TRAP = 1112;
		public static readonly int TUTORIAL_GK_ENC = 1107;
		public static readonly int TUTORIAL_GK_BAT = 1108;
		public static readonly int TUTORIAL_DAMAGE = 1113;
		public static readonly int TUTORIAL_DARK = 1114;
		public static readonly int TUTORIAL_TRAP_NEW_START = 1117;

		public static readonly string TRAP_MODEL = string.Empty;
		const float one = 0.3f;
	
		public List<int> steps = new List<int>();

		public bool isDebug;
		public int mainSummoner, subSummoner;
		public int mainIdx, subIdx;
		public SCFloorContext floorCtx;
		public int dungeonId;
		public int currentFloor;
		public bool fromBattle;
		public bool isBattleWin;
		public int dungeonBattleType;
		public SCSocialBattleInfo socBattleInfo;

		public int[] getSteps() { return steps.ToArray(); }

		// Skills
		public int[] skillAvoidDark, skillReduceDamage1, skillReduceDamage2, skillAvoidDamage;

		/// <summary>
		/// Empty unless the dungeon is a tutorial and a non-empty value was set.
		/// </summary>
		public string tut_battle_drama
		{
			get
			{
				if (!floorCtx.dungeon.is_tutorial || string.IsNullOrEmpty(_tut_battle_drama))
				{
					return string.Empty;
				}

				return _tut_battle_drama;
			}
			set
			{
				_tut_battle_drama = value;
			}
		}
		string _tut_battle_drama;

		public string tut_battle_suffix
		{
			get
			{
				if (!floorCtx.dungeon.is_tutorial || string.IsNullOrEmpty(tut_battle_drama))
				{
					return string.Empty;
				}

				return "002";
			}
		}

		public int tut_battle_id { get; set; }

		public bool isMagatamaDrop;
		public bool isDevilTalk;

		int updateStepNum = DEFAULT_UPDATE_STEP_NUM;
		public int UpdateStepNum
		{
			get { return updateStepNum; }
			// Values of 0 or less are ignored, so the step count stays at least 1.
			set
			{
				if (value > 0)
				{
					updateStepNum = value;
				}
			}
		}

		/// <summary>
		/// 全デビルのHPが0なら
		/// </summary>
		public bool PartyAllDead
        {
            get
            {
				if(floorCtx.devils == null)
                {
					return false;
                }

				// An empty devil array gives true, and any nonzero hp, including a negative one,
				// counts as alive. This covers every devil in floorCtx.devils, not one party.
				return System.Array.Exists(floorCtx.devils, (T) => T.hp != 0) == false;
			}
        }


		/// <summary>
		/// Both swipe settings default to on (1) and TurnMove to off; each setter saves
		/// immediately.
		/// </summary>
		public bool SwipeSettingV
		{
			get
			{
				return (PlayerPrefs.GetInt(swipe_setting_V_pref, 1) == 1);
			}

			set
			{
				PlayerPrefs.SetInt(swipe_setting_V_pref, value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}

		public bool SwipeSettingH
		{
			get
			{
				return (PlayerPrefs.GetInt(swipe_setting_H_pref, 1) == 1);
			}

			set
			{
				PlayerPrefs.SetInt(swipe_setting_H_pref, value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}

		public bool TurnMove
		{
			get
			{
				return (PlayerPrefs.GetInt(turn_move_pref, 0) == 1);
			}

			set
			{
				PlayerPrefs.SetInt(turn_move_pref, value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}



		public int MoveMode
		{
			get
			{
				return PlayerPrefs.GetInt(move_mode_setting_pref, 0);
			}

			set
			{
				PlayerPrefs.SetInt(move_mode_setting_pref, value);
				PlayerPrefs.Save();
			}
		}
		public bool AutoMode
		{
			get
			{
				// The stored flag only counts while the saved end timestamp matches this dungeon's
				// end_ts. A mismatch means it was set for another dungeon, so it reads false and
				// the stored flag is cleared.
				if (PlayerPrefs.GetInt(auto_mode_setting_pref, 0) != 0)
				{
					if (PlayerPrefs.GetString(last_end_ts_pref, string.Empty) == floorCtx.dungeon.end_ts.ToString())
					{
						return true;
					}
					else
					{
						PlayerPrefs.SetInt(auto_mode_setting_pref, 0);
					}
				}
				return false;
			}

			set
			{
				// Writes only on a real change, recording the current end_ts so the getter honours
				// the flag for this dungeon alone.
				if (AutoMode != value)
				{
					PlayerPrefs.SetInt(auto_mode_setting_pref, (value ? 1 : 0));
					PlayerPrefs.SetString(last_end_ts_pref, floorCtx.dungeon.end_ts.ToString());
					PlayerPrefs.Save();
				}
			}
		}


		public SCStage CurrentStage
		{
			get
			{
				for (int i = 0; i < floorCtx.dungeon.stages.Length; i++)
				{
					var stage = floorCtx.dungeon.stages[i];
					// Returns the first stage whose inclusive floor range holds currentFloor, or
					// null when none does.
					if (stage.FloorMin <= currentFloor && currentFloor <= stage.FloorMax)
					{
						return stage;
					}
				}
				return null;
			}
		}

		public SCSocialBattleSymbol[] SocialBattleSymbol
		{
			get
			{
				return floorCtx.bat_symb;
			}
		}

		public enum ParamType
		{
			TRAP_GOOD_LV1,
			TRAP_GOOD_LV2,
			TRAP_GOOD_LV3,
			TRAP_BAD_LV1,
			TRAP_BAD_LV2,
			TRAP_BAD_LV3,
		}

		public SCParty MainParty { get { return System.Array.Find<SCParty>(floorCtx.party, t => t.summoner == mainSummoner); } }
		public SCParty SubParty { get { return System.Array.Find<SCParty>(floorCtx.party, t => t.summoner == subSummoner); } }
		/// <summary>
		/// Indexes icons_names by enum position, so the array and PassiveSkillIcon must stay in the
		/// same order.
		/// </summary>
		public static string GetIconImageName(PassiveSkillIcon icon) { return icons_names[(int)icon]; }

		public int getActionPoint() { return Game.PlayerInfo.Model.Dp; }
		public int getActionPointMax() { return Game.PlayerInfo.Model.User.dpmx; }

		public int decActionPoint()
		{
			Game.PlayerInfo.Model.SubDp(floorCtx.walk_dec_num);
			return Game.PlayerInfo.Model.Dp;
		}

		public int onDarkZone()
		{
			// A dark-zone avoidance skill on any devil in floorCtx.devils cancels the darkzone_dmg
			// loss.
			if (SkillAvoidDarkZone() == false)
			{
				Game.PlayerInfo.Model.SubDp(floorCtx.darkzone_dmg);
			}

			return Game.PlayerInfo.Model.Dp;
		}
		
		public void setActionPoint(int val)
		{
			Game.PlayerInfo.Model.SetDp(val);
		}

		public void setDpRecoverSetting(GateDungeonFloorUpdateResponse res)
		{
			Game.PlayerInfo.Model.User.dpmx = res.dpmx;
			Game.PlayerInfo.Model.User.dp_spn = res.dp_spn;
			Game.PlayerInfo.Model.User.dp_rec_ts = res.dp_rec_ts;
			Game.PlayerInfo.Model.SetDp(res.dp);
		}

		/// <summary>
		/// Applies ratio as a percentage: 200 with 15 gives an increment of 0.01 * 200 * 15 = 30,
		/// so 230. Negative ratios are floored at 1, so 200 with -100 gives max(0, 1) = 1. A ratio
		/// of 0 returns value unchanged.
		/// </summary>
		int upbyRatio(int value, int ratio)
		{
			if (0 < ratio)
			{
				int inc = Number.truncate(0.01f * value * ratio);
				return value + inc;
			}
			else if (ratio < 0)
			{
				int dec = Number.truncate(0.01f * value * ratio);
				return Mathf.Max(value + dec, 1); // 下限1 　HPなので-100%でも死なない
			}
			return value;
		}

		/// <summary>
		/// Sums only positive passive hp percentages over the devil's skills and applies them to
		/// hpmx: bonuses of 10 and 5 on 1000 give 1150. Skills with no master data, passive or up
		/// entry are skipped.
		/// </summary>
		int DevilHPMax(SCDevil dv, SCSummoner smn)
		{
			int value = 0;

			foreach (SCSkill skill in dv.skl)
			{
				var scbd = Context.FindDevilSkill(skill.id);

				if (scbd == null)
					continue;

				if (scbd.passive == null)
					continue;

				SCPsvUp up = scbd.passive.up;

				if (up == null)
					continue;

				if (0 < up.hp)
				{
					value += up.hp;
				}
			}

			int mhp = upbyRatio(dv.hpmx, value);
			return mhp;
		}

		public void SetDamage(int damage_per, float cut)
		{
			// A cut outside the range 0 to below 100 skips the damage entirely.
			if ((cut < 0) || (100 <= cut))
				return;

			SCParty party = MainParty;
			for (int i = 0; i < floorCtx.devils.Length; i++)
			{
				SCDevil dv = floorCtx.devils[i];
				// Only devils listed in the main party and still above 0 hp take damage.
				if (System.Array.Exists(party.devils, T => T == dv.uniq))
				{
					SCSummoner smn = null;

					if (0 < dv.hp)
					{
						// Damage is a percentage of max HP, then reduced by cut percent: max 1150,
						// damage_per 20 and cut 25 give 230 - 57.5 = 172.5, cast to 172.
						float damage = DevilHPMax(dv, smn) * (damage_per * 0.01f);
						damage = damage - (damage * cut * 0.01f);
						dv.hp -= (int)damage;

						// Floor damage never kills: hp bottoms out at 1.
						if (dv.hp <= 0)
						{
							dv.hp = 1;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns false when there is no party list or no party for that summoner. Returns true
		/// when none of the party's devils has hp above 0, including when none of them is found in
		/// floorCtx.devils.
		/// </summary>
		public bool IsPartyDead(int summoner)
		{
			if (floorCtx.party == null)
			{
				return false;
			}

			var party = System.Array.Find<SCParty>(floorCtx.party, T => T.summoner == summoner);
			if (party == null)
			{
				return false;
			}

			var uniqs = party.devils;
			var alive_devils = System.Array.FindAll<SCDevil>(floorCtx.devils, T => System.Array.Exists(uniqs, U => U == T.uniq));
			foreach (var dv in alive_devils)
			{
				if (0 < dv.hp)
				{
					return false;
				}
			}
			return true;
		}

		public void OnPickupItem(SCPrize[] prizes)
		{
			if (prizes == null)
			{
				return;
			}

			// Only two prize types change state: type 11 with a stamina item whose recover_type is
			// 1 adds its num to AP, and type 2 with id 100 adds num to floorCtx.makka. Everything
			// else is ignored.
			foreach (var prize in prizes)
			{
				switch (prize.type)
				{
					case 11:
						var scbd = Context.FindStaminaItem(prize.id);
						if (scbd != null)
						{
							switch (scbd.recover_type)
							{
								case 1: // ap
									Game.PlayerInfo.Model.AddAp(prize.num);
									break;
							}
						}
						break;

					case 2:
						switch (prize.id)
						{
							case 100:
								floorCtx.makka += prize.num;
								break;
						}
						break;
				}
			}

		}

		public float SkillReduceDamage()
		{
			// GetDungeonSkills also recomputes reduceDamagePerCent, so it runs here once if no
			// skills were cached yet.
			if (passiveSkillList == null)
			{
				GetDungeonSkills();   // ダメージ減少量も取得しているので
			}
			return reduceDamagePerCent;
		}

		public bool SkillAvoidDarkZone()
		{
			// Debug mode never avoids the dark zone, so dark-zone damage always applies.
			if (isDebug) { return false; }

			// ダンジョンスキル値参照処理
			if (passiveSkillList == null)
			{
				GetDungeonSkills();
			}

			return passiveSkillList.FindIndex(a => a == PassiveSkillType.DarkZone) >= 0;
		}

		/// <summary>
		/// Rebuilds the cache on every call. Each array's position in skilltypes becomes the
		/// PassiveSkillType value: skillAvoidDark to DarkZone, skillReduceDamage1 to PoisonLv1,
		/// skillReduceDamage2 to PoisonLv2 and skillAvoidDamage to PoisonInvalid, so reordering
		/// either one breaks the mapping.
		/// </summary>
		public PassiveSkillType[] GetDungeonSkills()
		{
			int[][] skilltypes = new int[][] { skillAvoidDark, skillReduceDamage1, skillReduceDamage2, skillAvoidDamage };

			var SkillList = new List<PassiveSkillType>();
			SkillList.Clear();
			reduceDamagePerCent = 0;
			foreach (SCDevil dv in floorCtx.devils)
			{
				var scdevil = Context.FindDevil(dv.id);
				if (scdevil == null) { continue; }

				// Walks master and owned skills by index, stopping at the shorter list.
				for (int j1 = 0; j1 < scdevil.skl.Length && j1 < dv.skl.Length; ++j1)
				{

					Peltevex.Http.DevilSkill.SCBD skbd = null;

					skbd = Context.FindDevilSkill(dv.skl[j1].id);
					// Awakening skills count only when this devil is awakened.
					if (skbd != null &&
						skbd.passive != null &&
						(!scdevil.skl[j1].is_awake || (scdevil.skl[j1].is_awake && dv.is_awk))
						)
					{
						for (int i = 0; i < skilltypes.Length; i++)
						{
							if (skilltypes[i] != null && System.Array.Exists(skilltypes[i], T => T == skbd.id))
							{
								// A type is added once per matching skill, so the list can hold
								// duplicates.
								SkillList.Add((PassiveSkillType)i);
							}
						}
						SCPsvGD gd = skbd.passive.gd;
						if (gd != null)
						{
							// floor_damage_cut is summed over every devil in floorCtx.devils, not
							// just the main party.
							reduceDamagePerCent += gd.floor_damage_cut;
						}

					}
				}

			}

			passiveSkillList = SkillList;

			return SkillList.ToArray();
		}

		public void setup(SCFloorContext ctx)
		{
						
			// The party whose summoner is front_smn becomes main. If that is not party[0],
			// party[1] is taken as main and party[0] as sub.
			if(ctx.front_smn == ctx.party[0].summoner)
            {
				mainSummoner = ctx.party[0].summoner;
				if (1 < ctx.party.Length)
				{
					subSummoner = ctx.party[1].summoner;
				}
			}
			else
            {
				mainSummoner = ctx.party[1].summoner;
				if (1 < ctx.party.Length)
				{
					subSummoner = ctx.party[0].summoner;
				}

			}

			floorCtx = ctx;

			currentFloor = ctx.floor.floor;

			Game.PlayerInfo.Model.User.dpmx = ctx.dp_max;
			Game.PlayerInfo.Model.User.dp_spn = ctx.dp_recover_sec;
			Game.PlayerInfo.Model.User.dp_rec_ts = ctx.dp_next_recover_ts;
			Game.PlayerInfo.Model.SetDp(ctx.dp);



			skillAvoidDark = ctx.skill_avoid_dark;
			skillReduceDamage1 = ctx.skill_reduce_damage1;
			skillReduceDamage2 = ctx.skill_reduce_damage2;
			skillAvoidDamage = ctx.skill_avoid_damage;
		}

		public int GetInt(ParamType param)
		{
			switch (param)
			{
				case ParamType.TRAP_BAD_LV1:
					return floorCtx.dungeon.trap_bad_lv1;
				case ParamType.TRAP_BAD_LV2:
					return floorCtx.dungeon.trap_bad_lv2;
				case ParamType.TRAP_BAD_LV3:
					return floorCtx.dungeon.trap_bad_lv3;
				case ParamType.TRAP_GOOD_LV1:
					return floorCtx.dungeon.trap_good_lv1;
				case ParamType.TRAP_GOOD_LV2:
					return floorCtx.dungeon.trap_good_lv2;
				case ParamType.TRAP_GOOD_LV3:
					return floorCtx.dungeon.trap_good_lv3;
				default:
					break;
			}

			return 0;
		}

		public enum PassiveSkillIcon
		{
			DarkZone,
			Poison,
			SkillLv1,
			SkillLv2,
			SkillLv3,
			EffInvalid,
		}
		public enum PassiveSkillType
		{
			DarkZone,
			PoisonLv1,
			PoisonLv2,
			PoisonInvalid,
		}
		public static readonly string[] icons_names = new string[]
		{
			"dungeon_icon_dark_zone.png",
			"dungeon_icon_poison.png",
			"dungeon_icon_poison_01.png",
			"dungeon_icon_poison_02.png",
			"dungeon_icon_poison_03.png",
			"dungeon_icon_poison_invalid.png",
		};

		float reduceDamagePerCent = 0;
		List<PassiveSkillType> passiveSkillList;

		List<SCNews> hlnews_queue = new List<SCNews>();
		List<SCNews> gknews_queue = new List<SCNews>();
		/// <summary>
		/// Inserts before the first entry with a strictly higher priority, keeping the list
		/// ascending and equal priorities in arrival order: priorities 1, 3, 5 plus a new 3 give 1,
		/// 3, new 3, 5.
		/// </summary>
		public void AddHLNews(SCNews news)
		{
			int prio = news.priority;
			// 挿入検索
			int found = hlnews_queue.FindIndex((T) => T.priority > prio);
			if (found < 0)
			{
				hlnews_queue.Add(news);
			}
			else
			{
				hlnews_queue.Insert(found, news);
			}
		}

		/// <summary>
		/// Returns the live list, so callers that remove entries change the queue itself.
		/// </summary>
		public System.Collections.Generic.List<SCNews> GetHLNewsQueue()
		{
			return hlnews_queue;
		}
		/// <summary>
		/// Uses the same ordering as AddHLNews, for the separate GK queue.
		/// </summary>
		public void AddGKNews(SCNews news)
		{
			int prio = news.priority;
			// 挿入検索
			int found = gknews_queue.FindIndex((T) => T.priority > prio);
			if (found < 0)
			{
				gknews_queue.Add(news);
			}
			else
			{
				gknews_queue.Insert(found, news);
			}
		}

		public System.Collections.Generic.List<SCNews> GetGKNewsQueue()
		{
			return gknews_queue;
		}
	}
}
