/*
 * Holds one devil as the client sees it: stats, resistances, skills, equipped magatama (魔質), plus
 * local fields isItem and itemId that the server parser never fills. An instance is built in one
 * of four ways: by reading a JSON object from the token reader key by key, by copying an
 * SCDevilSimple, by seeding level-1 values from master data (SCBD) through createFrom, or by
 * CreateFromDevilItem. The derived properties look up master data through Context on every access.
 * getMgtmSetEffects tallies equipped magatama per series, computes set effects once and stores
 * them in mgtmEffs. clone, copyTo and copyTo2 differ in which fields and arrays they share with
 * the copy.
 */
using TALVORA.Common.Json;
using System;
using System.Collections.Generic;
using Peltevex.Common;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Item;
using Peltevex.Http.Magatama;
using Peltevex.Http.Prize;

namespace Peltevex.Http.Devil {
	[Serializable]
	// 魔神
	public class SCDevil {
		public int id;
		// 固有ID
		public long uniq;
		// レアリティ
		public int rarity;
		// HP(現在値)
		public int hp;
		// HP(最大値)
		public int hpmx;
		// HP(合計)
		public int hptotal;
		// MP(現在値)
		public int mp;
		// MP(最大値)
		public int mpmx;
		// 力
		public int str;
		// 魔
		public int mag;
		// 体
		public int vit;
		// 速
		public int agi;
		// 運
		public int luk;
		// 耐性.弱点
		public int wk;
		// 耐性.耐性
		public int st;
		// 耐性.無効
		public int av;
		// 耐性.反射
		public int rp;
		// 耐性.吸収
		public int dr;
		// 物理攻撃力
		public int patk;
		// 物理防御力
		public int pdef;
		// 魔法攻撃力
		public int matk;
		// 魔法防御力
		public int mdef;
		// スキル
		public SCSkill[] skl;
		// レベル
		public int lv;
		// 経験値
		public int exp;
		// スキルポイント
		public int spt;
		// 覚醒済み
		public bool is_awk;
		// 新規入手
		public bool is_new;
		// ボスデビル
		public bool is_bos;
		// 魔質
		public SCMagatama[] mgtms;

		public int anlz;

		/////////////////////////////////
		// 各ステータスのボーナス値

		public int hp_bns;
		public int patk_bns;
		public int pdef_bns;
		public int matk_bns;
		public int mdef_bns;

		public bool is_lck;

		public int arc; // 0設定なし 1力 2魔 3速 4体
		/// <summary>
		/// CreateFromDevilItem sets these two fields, and copyTo and copyTo2 carry them over; Prize
		/// and PrizeSkillCard use itemId as the prize id.
		/// </summary>
		public bool isItem;
		public int itemId;

		// 魔質効果
		private SCMagatamaSetEffect[] mgtmEffs;

		public SCDevil() {
		}

		/// <summary>
		/// A null reader leaves every field at its default. Otherwise ObjectBegin tokens are
		/// skipped and ObjectEnd stops the loop. Every other token is taken as a key, and
		/// __parseResponse must consume exactly that key's value so the next token read is again a
		/// key.
		/// </summary>
		public SCDevil(Reader __reader) {
			if (__reader == null) return;
			while (true) {
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ObjectBegin) {
					continue;
				}
				if (__token.type == Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(__token.GetString(), __reader);
			}
		}
		/// <summary>
		/// Copies all twelve fields of the simple record. skl, mgtms, mp and the resistances stay
		/// at their defaults (null or 0), and hpmx stays 0 even though hp is set.
		/// </summary>
		public SCDevil(SCDevilSimple devil) {
			this.id = devil.id;
			this.uniq = devil.uniq;
			this.rarity = devil.rarity;
			this.lv = devil.lv;
			this.is_awk = devil.is_awk;
			this.is_bos = devil.is_bos;
			this.arc = devil.arc;
			this.hp = devil.hp;
			this.patk = devil.patk;
			this.pdef = devil.pdef;
			this.matk = devil.matk;
			this.mdef = devil.mdef;
		}
		public SCDevil(SCBD dvl) {
			createFrom(dvl);
		}

		/// <summary>
		/// Each case reads one value token. Unknown keys go through SkipValue, so new server fields
		/// do not desynchronise the stream.
		/// </summary>
		protected virtual void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "id":
				this.id = __reader.GetToken().Int;
				break;
			case "uniq":
				this.uniq = __reader.GetToken().Long;
				break;
			case "rarity":
				this.rarity = __reader.GetToken().Int;
				break;
			case "hp":
				this.hp = __reader.GetToken().Int;
				break;
			case "hpmx":
				this.hpmx = __reader.GetToken().Int;
				break;
			case "hptotal":
				this.hptotal = __reader.GetToken().Int;
				break;
			case "mp":
				this.mp = __reader.GetToken().Int;
				break;
			case "mpmx":
				this.mpmx = __reader.GetToken().Int;
				break;
			case "str":
				this.str = __reader.GetToken().Int;
				break;
			case "mag":
				this.mag = __reader.GetToken().Int;
				break;
			case "vit":
				this.vit = __reader.GetToken().Int;
				break;
			case "agi":
				this.agi = __reader.GetToken().Int;
				break;
			case "luk":
				this.luk = __reader.GetToken().Int;
				break;
			case "wk":
				this.wk = __reader.GetToken().Int;
				break;
			case "st":
				this.st = __reader.GetToken().Int;
				break;
			case "av":
				this.av = __reader.GetToken().Int;
				break;
			case "rp":
				this.rp = __reader.GetToken().Int;
				break;
			case "dr":
				this.dr = __reader.GetToken().Int;
				break;
			case "patk":
				this.patk = __reader.GetToken().Int;
				break;
			case "pdef":
				this.pdef = __reader.GetToken().Int;
				break;
			case "matk":
				this.matk = __reader.GetToken().Int;
				break;
			case "mdef":
				this.mdef = __reader.GetToken().Int;
				break;
			// An empty or absent value (ArrayEnd or None as the first token) leaves skl unchanged.
			// Null elements are kept as null entries so indexes stay aligned, which matters
			// because IsSkillLearn pairs skl[i] with the master data's skl[i].
			case "skl":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) {
					break;
				}
				if (__token.type == Token.Type.None) {
					break;
				}
				if (__token.type == Token.Type.ArrayBegin) {
					List<SCSkill> __list = new List<SCSkill>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd) {
							break;
						}
						if (__token.type == Token.Type.None) {
							break;
						}
						if (__token.type == Token.Type.Null) {
							__list.Add(null);
							continue;
						}
						__list.Add(new SCSkill(__reader));
					}
					this.skl = __list.ToArray();
				}
			} break;
			case "lv":
				this.lv = __reader.GetToken().Int;
				break;
			case "exp":
				this.exp = __reader.GetToken().Int;
				break;
			case "spt":
				this.spt = __reader.GetToken().Int;
				break;
			case "is_awk":
				this.is_awk = __reader.GetToken().Bool;
				break;
			case "is_new":
				this.is_new = __reader.GetToken().Bool;
				break;
			case "is_bos":
				this.is_bos = __reader.GetToken().Bool;
				break;
			// Same array handling as skl. Null slots are kept, and HasMaga and getMgtmSetEffects
			// skip them.
			case "mgtms":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) {
					break;
				}
				if (__token.type == Token.Type.None) {
					break;
				}
				if (__token.type == Token.Type.ArrayBegin) {
					List<SCMagatama> __list = new List<SCMagatama>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd) {
							break;
						}
						if (__token.type == Token.Type.None) {
							break;
						}
						if (__token.type == Token.Type.Null) {
							__list.Add(null);
							continue;
						}
						__list.Add(new SCMagatama(__reader));
					}
					this.mgtms = __list.ToArray();
				}
			} break;
			case "anlz":
				this.anlz = __reader.GetToken().Int;
				break;
			case "hp_bns":
				this.hp_bns = __reader.GetToken().Int;
				break;
			case "patk_bns":
				this.patk_bns = __reader.GetToken().Int;
				break;
			case "pdef_bns":
				this.pdef_bns = __reader.GetToken().Int;
				break;
			case "matk_bns":
				this.matk_bns = __reader.GetToken().Int;
				break;
			case "mdef_bns":
				this.mdef_bns = __reader.GetToken().Int;
				break;
			case "is_lck":
				this.is_lck = __reader.GetToken().Bool;
				break;
			case "arc":
				this.arc = __reader.GetToken().Int;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}

		// アーキタイプ判定
		public bool IsArche { get { return this.arc != 0; } }
		/// <summary>
		/// IsArche and IsArcheBasic are exact opposites. An arc outside 0–4 makes IsArche true
		/// while none of the four specific checks match.
		/// </summary>
		public bool IsArcheBasic { get { return this.arc == 0; } }
		public bool IsArcheStr { get { return this.arc == 1; } }
		public bool IsArcheInt { get { return this.arc == 2; } }
		public bool IsArcheDex { get { return this.arc == 3; } }
		public bool IsArcheCon { get { return this.arc == 4; } }

		// レベルマックス判定
		public bool IsLevelMax { get { return this.lv == Context.GetDevilMaxLevel(this.rarity); } }

		// 魔質を1つ以上装備しているか
		public bool HasMaga {
			// mgtms must be non-null. An empty array, or one with only null slots, gives false.
			get {
				foreach (SCMagatama mgtm in this.mgtms) {
					if (mgtm != null) {
						return true;
					}
				}
				return false;
			}
		}
		// スキルポイントを保持しているか
		public bool HasSkillPoint { get { return this.spt != 0; } }

		// スキルのレベルが上がっているか
		public bool IsSkillLevel {
			// createFrom sets every skill to level 1, so a devil built from master data reports
			// false until some skill is above level 1.
			get {
				foreach (SCSkill s in this.skl) {
					if (s != null && 1 < s.lv) {
						return true;
					}
				}
				return false;
			}
		}
		// 習得スキルを持っているか
		public bool IsSkillLearn {
			// Walks the master skill list by index and counts only slots that are learnable in
			// master data and also exist in skl. An id of 0 counts as empty. For example, if
			// master data has 4 skills with is_learn only at index 3 but skl has length 3, index 3
			// is skipped and the result is false. BD performs a fresh lookup on each access in
			// this loop.
			get {
				for (int i = 0; i < BD.skl.Length; ++i) {
					if (BD.skl[i].is_learn && i < this.skl.Length) {
						SCSkill sk = this.skl[i];
						if (sk != null && sk.id != 0) {
							return true;
						}
					}
				}
				return false;
			}
		}
		/// <summary>
		/// Builds a new prize object on each access, with type Devil, id itemId, and the rarity as
		/// a decimal string in param.
		/// </summary>
		public SCPrize Prize {
			get {
				return new SCPrize() {
					id = this.itemId,
					type = (int)Http.Prize.Type.Devil,
					param = this.rarity.ToString(),
				};
			}
		}
		/// <summary>
		/// Same as Prize except that the type is Skill_card.
		/// </summary>
		public SCPrize PrizeSkillCard {
			get {
				return new SCPrize() {
					id = this.itemId,
					type = (int)Http.Prize.Type.Skill_card,
					param = this.rarity.ToString(),
				};
			}
		}

		/// <summary>
		/// Uses "as", so the result is null rather than an exception when the clone is not a T.
		/// </summary>
		public T clone<T>() where T : class {
			SCDevil c = this.clone();
			return c as T;
		}
		/// <summary>
		/// Virtual, so a derived type can return its own type while reusing copyTo for the shared
		/// fields.
		/// </summary>
		public virtual SCDevil clone() {
			SCDevil devil = new SCDevil();
			this.copyTo(devil);
			return devil;
		}
		/// <summary>
		/// Shallow copy: skl and mgtms are assigned by reference, so changes to their elements show
		/// in both objects. hptotal, is_new, is_bos, anlz, the *_bns fields, is_lck and the cached
		/// set effects are not copied, and the target keeps its own values for them.
		/// </summary>
		public void copyTo(SCDevil devil) {
			devil.uniq = this.uniq;
			devil.id = this.id;
			devil.lv = this.lv;
			devil.rarity = this.rarity;
			devil.hp = this.hp;
			devil.hpmx = this.hpmx;
			devil.mp = this.mp;
			devil.mpmx = this.mpmx;
			devil.str = this.str;
			devil.mag = this.mag;
			devil.vit = this.vit;
			devil.agi = this.agi;
			devil.luk = this.luk;
			devil.patk = this.patk;
			devil.pdef = this.pdef;
			devil.matk = this.matk;
			devil.mdef = this.mdef;
			devil.wk = this.wk;
			devil.st = this.st;
			devil.av = this.av;
			devil.rp = this.rp;
			devil.dr = this.dr;
			devil.skl = this.skl;
			devil.exp = this.exp;
			devil.spt = this.spt;
			devil.is_awk = this.is_awk;
			devil.mgtms = this.mgtms;
			devil.isItem = this.isItem;
			devil.arc = this.arc;
			devil.itemId = this.itemId;
		}

		/// <summary>
		/// Copies the same fields as copyTo, but builds a new SCMagatama for each slot and fills it
		/// through SCMagatama.copyTo, so the magatama are not shared (skl still is). If the source
		/// mgtms is null or empty, the target's mgtms is left as it was rather than cleared.
		/// </summary>
		public void copyTo2(SCDevil devil) {
			devil.uniq = this.uniq;
			devil.id = this.id;
			devil.lv = this.lv;
			devil.rarity = this.rarity;
			devil.hp = this.hp;
			devil.hpmx = this.hpmx;
			devil.mp = this.mp;
			devil.mpmx = this.mpmx;
			devil.str = this.str;
			devil.mag = this.mag;
			devil.vit = this.vit;
			devil.agi = this.agi;
			devil.luk = this.luk;
			devil.patk = this.patk;
			devil.pdef = this.pdef;
			devil.matk = this.matk;
			devil.mdef = this.mdef;
			devil.wk = this.wk;
			devil.st = this.st;
			devil.av = this.av;
			devil.rp = this.rp;
			devil.dr = this.dr;
			devil.skl = this.skl;
			devil.exp = this.exp;
			devil.spt = this.spt;
			devil.is_awk = this.is_awk;
			if (this.mgtms != null && this.mgtms.Length > 0) {
				devil.mgtms = new SCMagatama[this.mgtms.Length];
				for (int counter = 0; counter < this.mgtms.Length; counter++) {
					devil.mgtms[counter] = new SCMagatama();
					this.mgtms[counter].copyTo(devil.mgtms[counter]);
				}
			}

			devil.isItem = this.isItem;
			devil.arc = this.arc;
			devil.itemId = this.itemId;
		}

		/// <summary>
		/// Makes a fresh level-1 devil with uniq 0 and HP and MP at their maximum. It creates one
		/// skill per master skill, copying the id and setting level 1. exp, spt, flags, arc and
		/// mgtms are not touched, so an instance that is reused keeps those values. scbd.skl must
		/// be non-null.
		/// </summary>
		public void createFrom(SCBD scbd) {
			this.uniq = 0;
			this.id = scbd.id;
			this.lv = 1;
			this.rarity = scbd.rarity;
			this.hp = scbd.hp_max;
			this.hpmx = scbd.hp_max;
			this.mp = scbd.mp_max;
			this.mpmx = scbd.mp_max;
			this.str = scbd.str;
			this.mag = scbd.mag;
			this.vit = scbd.vit;
			this.agi = scbd.agi;
			this.luk = scbd.luk;
			this.patk = scbd.phy_atk;
			this.pdef = scbd.phy_def;
			this.matk = scbd.mag_atk;
			this.mdef = scbd.mag_def;
			this.wk = scbd.weak;
			this.st = scbd.strong;
			this.av = scbd.avoid;
			this.rp = scbd.repel;
			this.dr = scbd.drain;
			this.skl = new SCSkill[scbd.skl.Length];
			for (int counter = 0; counter < this.skl.Length; counter++) {
				this.skl[counter] = new SCSkill();
				this.skl[counter].id = scbd.skl[counter].id;
				this.skl[counter].lv = 1;
			}
		}

		/**
		 * DevilItemからSCDevilを生成
		 */
		public static SCDevil CreateFromDevilItem(SCDevilItem devilItem) {
			// The master record is found from the item's devil_id, while the item's own id goes
			// into itemId for the Prize properties.
			SCBD bd = Context.FindDevil(devilItem.devil_id);
			SCDevil ret = new SCDevil();
			ret.createFrom(bd);
			ret.isItem = true;
			ret.itemId = devilItem.id;
			return ret;
		}

		// 指定部位に装備している魔質を返す
		public SCMagatama equippedMaga(int part) {
			// Array.Find returns the first magatama whose part matches, or null when none does.
			return Array.Find(this.mgtms, delegate(SCMagatama T) {
				return T.part == part;
			});
		}

		/// <summary>
		/// Returns the stored array on later calls. A null mgtms returns null and stores nothing,
		/// so the next call tries again.
		/// </summary>
		public SCMagatamaSetEffect[] getMgtmSetEffects() {
			if (this.mgtmEffs != null) {
				return this.mgtmEffs;
			}
			if (this.mgtms == null) {
				return null;
			}

			List<SCMagatamaSetEffect> li = new List<SCMagatamaSetEffect>();
			Dictionary<int, int> map = new Dictionary<int, int>();
			foreach (SCMagatama mgtm in this.mgtms) {
				if (mgtm == null) {
					continue;
				}
				// When the series is not yet in the map, TryGetValue leaves cnt at 0, so the first
				// magatama of a series stores 1.
				int cnt;
				map.TryGetValue(mgtm.BD.series, out cnt);
				map[mgtm.BD.series] = (cnt + 1);
			}
			foreach (KeyValuePair<int, int> pair in map) {
				SCBDMagatamaSeries ser = Context.FindMagatamaSeries(pair.Key);
				if (ser == null) {
					continue;
				}
				SCMagatamaSetEffect eff = ser.set_eff;
				if (eff == null) {
					continue;
				}
				// A num of 0 is skipped before the division below, which would otherwise divide by
				// zero.
				if (eff.num == 0) {
					continue;
				}
				if (pair.Value < eff.num) {
					continue;
				}
				// A set effect is added once per full set. For example, 5 magatama of a series
				// whose effect needs num 2 gives 5 / 2 = 2 copies, and 1 magatama gives none
				// because of the check above.
				int n = (pair.Value / eff.num);
				for (int i = 0; i < n; ++i) {
					li.Add(eff);
				}
			}
			// An empty result is stored as an empty array, not null, so later calls return it
			// without recounting.
			this.mgtmEffs = li.ToArray();
			return this.mgtmEffs;
		}

		/// <summary>
		/// Looked up again on every access.
		/// </summary>
		public SCBD BD { get { return Context.FindDevil(this.id); } }
	}
}
