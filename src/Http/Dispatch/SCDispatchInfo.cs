/*
 * Reads one JSON object from a TALVORA JSON reader into public fields: integers for level, bonus
 * race and experience, a long completion timestamp and an array of SCPrize rewards. The reading
 * constructor pulls tokens until the closing ObjectEnd and skips an opening ObjectBegin. It hands
 * every other token to __parseResponse as a key, and that method must consume exactly the value
 * that follows: it reads a scalar, builds the reward array, or skips the value of an unknown key.
 */
using TALVORA.Common.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peltevex.Http.Dispatch {
	public class SCDispatchInfo {
		
		/// <summary>管理者レベル</summary>
		public int level;
		
		/// <summary>報酬(ノーマル・ハードの２つ)</summary>
		public Peltevex.Http.Prize.SCPrize[] reward;
		
		/// <summary>ボーナスレイシ</summary>
		public int bonus_race;
		
		/// <summary>現在の経験値</summary>
		public int exp;
		
		/// <summary>
		/// Holds the JSON "exp_max" value as read; nothing here compares it with exp.
		/// </summary>
		public int exp_max;
		
		/// <summary>派遣完了時間</summary>
		public long comp_ts;
		
		/// <summary>コンストラクタ</summary>
		public SCDispatchInfo() {
			return;
		}
		
		/// <summary>コンストラクタ</summary>
		public SCDispatchInfo(TALVORA.Common.Json.Reader __reader) {
			// With a null reader the instance keeps its default field values: zero for the numbers
			// and null for reward.
			if(__reader == null) {
				return;
			}
			for(;;) {
				TALVORA.Common.Json.Token token = __reader.GetToken();
				if(token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				} else if(token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				this.__parseResponse(token.GetString(), __reader);
			}
			return;
		}
		
		/// <summary>レスポンス解析</summary>
		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
			switch(__key) {
			case "level":
				this.level = (__reader.GetToken()).Int;
				break;
			case "reward":
				{
					// Any number of entries is accepted. A Null element is kept as a null slot.
					// Every other element is read by the SCPrize reader constructor, whose
					// ObjectBegin token has already been consumed here. An input such as
					// [{...},null] yields a two-slot array whose second slot is null. A value that
					// is not an array leaves reward unset.
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if(token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
						break;
					} else if(token.type == TALVORA.Common.Json.Token.Type.None) {
						break;
					} else if(token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						List<Peltevex.Http.Prize.SCPrize> tmpList = new List<Peltevex.Http.Prize.SCPrize>();
						for(;;) {
							token  = __reader.GetToken();
							if(token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
								break;
							} else if(token.type == TALVORA.Common.Json.Token.Type.None) {
								break;
							} else if(token.type == TALVORA.Common.Json.Token.Type.Null) {
								tmpList.Add(null);
								continue;
							}
							tmpList.Add(new Peltevex.Http.Prize.SCPrize(__reader));
						}
						this.reward = tmpList.ToArray();
					}
					break;
				}
			case "bonus_race":
				this.bonus_race = (__reader.GetToken()).Int;
				break;
			case "exp":
				this.exp = (__reader.GetToken()).Int;
				break;
			case "exp_max":
				this.exp_max = (__reader.GetToken()).Int;
				break;
			case "comp_ts":
				this.comp_ts = (__reader.GetToken()).Long;
				break;
			default:
				{
					// SkipValue discards the value of an unrecognised key, so the next token read
					// is again a key.
					__reader.SkipValue();
					break;
				}
			}
			return;
		}
	}
}
