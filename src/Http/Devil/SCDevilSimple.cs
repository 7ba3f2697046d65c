/*
 * Holds a smaller devil record: identity, level, awakening and boss flags, archetype, and HP and
 * the four attack and defence values. SCDevil(SCDevilSimple) copies all twelve of these fields
 * into a full SCDevil. Parsing walks the object's keys, reads each known value and skips unknown
 * keys so the reader stays on the next key.
 */
using System;
using Peltevex.Common;
using TALVORA.Common.Json;
namespace Peltevex.Http.Devil {
	[Serializable]
	public class SCDevilSimple {
		// 悪魔ID
		public int id;
		// ユニークID
		public long uniq;
		public int rarity;
		public int lv;
		public bool is_awk;
		public bool is_bos;
		// アーキタイプ 上昇するステータスの種類
		public int arc;
		/// <summary>
		/// Only one HP value is carried, and the SCDevil conversion stores it as current hp.
		/// </summary>
		public int hp;
		public int patk;
		public int pdef;
		public int matk;
		public int mdef;
		public SCDevilSimple() {
		}
		public SCDevilSimple(Reader __reader) {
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
			case "lv":
				this.lv = __reader.GetToken().Int;
				break;
			case "is_awk":
				this.is_awk = __reader.GetToken().Bool;
				break;
			case "is_bos":
				this.is_bos = __reader.GetToken().Bool;
				break;
			case "arc":
				this.arc = __reader.GetToken().Int;
				break;
			case "hp":
				this.hp = __reader.GetToken().Int;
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
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}
