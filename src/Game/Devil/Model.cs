/*
 * Keeps the state of the devil detail screen: the devils being paged through, the index of the one
 * shown, the party slot it came from, the open tab and description texts already fetched. The two
 * Initialize overloads replace the list and reset the index, and Selected then moves the index to
 * a devil by uniq. The static helpers are separate from that state: one picks the level text
 * colour, and the other folds passive skill resistances into five attribute bitmasks.
 */
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Http.Devil;

namespace Peltevex.Game.Devil {
	/// <summary>
	/// 悪魔詳細のモデル. 表示中の悪魔の一覧と位置、タブ、取得済みの解説文を持つ.
	/// </summary>
	public class Model {
		/// <summary>
		/// 解説文
		/// </summary>
		public class Desc {
			public int id;
			public string msg;
		}

		public bool mainMenu;
		public object arg;

		/// <summary>
		/// Starts as an empty array, so Devil returns null before Initialize rather than throwing.
		/// </summary>
		private SCDevil[] devils_ = new SCDevil[0];
		private int index_;
		/// <summary>
		/// Stays -1 for the single-devil Initialize; the list overload stores whatever the caller
		/// passes.
		/// </summary>
		private int partyIndex_ = -1;
		/// <summary>
		/// Cache keyed by id; AddDesc overwrites an entry with the same id.
		/// </summary>
		private Dictionary<int, Desc> descs_ = new Dictionary<int, Desc>();

		public SCDevil[] Devils { get { return devils_; } }
		/// <summary>
		/// The setter has no range check; Devil returns null for an index outside the array.
		/// </summary>
		public int Index { get { return index_; } set { index_ = value; } }
		public int PartyIndex { get { return partyIndex_; } }
		public View.Tab Tab { get; set; }

		/// <summary>
		/// 表示中の悪魔. 一覧が空ならnull.
		/// </summary>
		public SCDevil Devil { get { return (0 <= index_ && index_ < devils_.Length) ? devils_[index_] : null; } }

		/// <summary>
		/// 所持悪魔のuniqの一覧から初期化し、selectedを表示する. 所持していないuniqは飛ばす.
		/// </summary>
		public void Initialize(long[] uniqIds, long selected, int partyIndex, bool mainMenu) {
			var list = new List<SCDevil>();
			foreach(long uniq in uniqIds) {
				// Devils that DevilList cannot find are dropped, so positions in devils_ need not
				// match positions in uniqIds.
				var devil = DevilList.Model.GetDevil(uniq);
				if(devil != null) {
					list.Add(devil);
				}
			}
			devils_ = list.ToArray();
			// Reset before Selected, so if selected is not in the list the first devil is shown,
			// or Devil is null when the list is empty.
			index_ = 0;
			partyIndex_ = partyIndex;
			this.mainMenu = mainMenu;
			Selected(selected);
		}

		/// <summary>
		/// 一体だけで初期化する.
		/// </summary>
		public void Initialize(SCDevil devil, bool mainMenu) {
			devils_ = new SCDevil[] { devil };
			index_ = 0;
			partyIndex_ = -1;
			this.mainMenu = mainMenu;
		}

		/// <summary>
		/// uniqの悪魔を表示中にする. 一覧になければ変えない.
		/// </summary>
		public void Selected(long uniq) {
			for(int i = 0; i < devils_.Length; ++i) {
				if(devils_[i] != null && devils_[i].uniq == uniq) {
					index_ = i;
					return;
				}
			}
		}

		public Desc GetDesc(int id) {
			Desc desc;
			return descs_.TryGetValue(id, out desc) ? desc : null;
		}

		public Desc AddDesc(int id, string msg) {
			var desc = new Desc() { id = id, msg = msg };
			descs_[id] = desc;
			return desc;
		}

		/// <summary>
		/// レベル表示の色. 最大レベルなら強調色.
		/// </summary>
		public static Color GetLevelColor(int lv, int rarity) {
			// At or above the rarity's maximum gives yellow: with a maximum of 50, levels 50 and
			// 60 are yellow and 49 is white.
			return (Context.GetDevilMaxLevel(rarity) <= lv) ? Color.yellow : Color.white;
		}

		/// <summary>
		/// 所持スキルのパッシブ耐性を弱点・耐性・無効・反射・吸収のビットに反映する.
		/// 耐性の付いた属性は元のビットを消してから付け直す.
		/// </summary>
		public static void ApplySkillResist(SCDevil devil, ref int weak, ref int strong, ref int avoid, ref int repel, ref int drain) {
			if(devil == null || devil.skl == null) {
				return;
			}
			foreach(var skill in devil.skl) {
				if(skill == null) {
					continue;
				}
				var bd = Context.FindDevilSkill(skill.id);
				if(bd == null || bd.passive == null || bd.passive.resist == null) {
					continue;
				}
				foreach(var resist in bd.passive.resist) {
					// Attribute values of zero or below are skipped and change no mask.
					if(resist == null || resist.attr <= 0) {
						continue;
					}
					// Skills are applied in order, so a later resistance wins: WEAK then REPEL on
					// one attribute leaves that bit only in repel. An unknown type matches no case
					// and leaves all masks unchanged.
					int bit = Attribute.toFlag(resist.attr);
					switch(resist.type) {
					case Server.Define.Game.ATTRIBUTE_RESISTANCE_WEAK:		ClearBit(bit, ref weak, ref strong, ref avoid, ref repel, ref drain); weak |= bit; break;
					case Server.Define.Game.ATTRIBUTE_RESISTANCE_STRONG:	ClearBit(bit, ref weak, ref strong, ref avoid, ref repel, ref drain); strong |= bit; break;
					case Server.Define.Game.ATTRIBUTE_RESISTANCE_AVOID:		ClearBit(bit, ref weak, ref strong, ref avoid, ref repel, ref drain); avoid |= bit; break;
					case Server.Define.Game.ATTRIBUTE_RESISTANCE_REPEL:		ClearBit(bit, ref weak, ref strong, ref avoid, ref repel, ref drain); repel |= bit; break;
					case Server.Define.Game.ATTRIBUTE_RESISTANCE_DRAIN:		ClearBit(bit, ref weak, ref strong, ref avoid, ref repel, ref drain); drain |= bit; break;
					}
				}
			}
		}

		/// <summary>
		/// The bit is removed from all five masks, so after an override each attribute sits in at
		/// most one of them.
		/// </summary>
		private static void ClearBit(int bit, ref int weak, ref int strong, ref int avoid, ref int repel, ref int drain) {
			weak &= ~bit;
			strong &= ~bit;
			avoid &= ~bit;
			repel &= ~bit;
			drain &= ~bit;
		}
	}
}
