/*
 * Holds a rarity plus HP and eight combat stats read from JSON. Rarity is a plain int, while the
 * stats are ObscuredInt values from the anti-cheat library, each set from the reader's int by
 * implicit conversion. Keys not in the switch are skipped, and stats that are missing keep their
 * default value.
 */
using System;
using TALVORA.Common.Json;
using Peltevex.Http.Devil;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Http.Battle {
	public class SCLvStatus {
		
		public int rarity;

		public ObscuredInt hp;

		public ObscuredInt str;

		public ObscuredInt mag;

		public ObscuredInt vit;

		public ObscuredInt agi;

		public ObscuredInt luk;

		public ObscuredInt patk;

		public ObscuredInt pdef;

		public ObscuredInt matk;

		public ObscuredInt mdef;

		public SCLvStatus() {}
		
		public SCLvStatus(Reader __reader) {
			if (__reader == null) {
				return;
			}
			while (true) {
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin) {
					continue;
				}
				if (token.type == Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(token.GetString(), __reader);
			}
		}

		/// <summary>
		/// Each case reads one integer token and stores it, so the keys can arrive in any order and
		/// a repeated key keeps its last value.
		/// </summary>
		protected virtual void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "rarity":
				this.rarity = __reader.GetToken().Int;
				break;
			case "hp":
				this.hp = __reader.GetToken().Int;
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
