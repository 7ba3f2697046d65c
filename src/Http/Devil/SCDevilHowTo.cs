/*
 * Lists the ways a devil can be obtained: quests, dungeons, gacha entries and a limited-fusion
 * flag. Each of the three arrays is read the same way. An empty or missing value leaves the array
 * null, JSON nulls become null entries, and every other element is built by the matching class's
 * reader constructor. Unknown keys are skipped so the stream stays aligned.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
namespace Peltevex.Http.Devil {
	[Serializable]
	// 開放方法
	public class SCDevilHowTo {
		public SCDevilQuest[] quest;
		public SCDevilDungeon[] dungeon;
		public SCData[] gacha;
		public bool limit_fusion;
		public SCDevilHowTo() {
		}
		public SCDevilHowTo(Reader __reader) {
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
			// The loop has already consumed each element's ObjectBegin before calling the element
			// constructor. The SCDevilQuest and SCDevilDungeon reader constructors skip
			// ObjectBegin anyway, so they start correctly at the first key.
			case "quest":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) {
					break;
				}
				if (__token.type == Token.Type.None) {
					break;
				}
				if (__token.type == Token.Type.ArrayBegin) {
					List<SCDevilQuest> __list = new List<SCDevilQuest>();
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
						__list.Add(new SCDevilQuest(__reader));
					}
					this.quest = __list.ToArray();
				}
			} break;
			// Elements are parsed as SCDevilDungeon, so each one also carries floor, is_open and
			// end_ts along with the quest fields.
			case "dungeon":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) {
					break;
				}
				if (__token.type == Token.Type.None) {
					break;
				}
				if (__token.type == Token.Type.ArrayBegin) {
					List<SCDevilDungeon> __list = new List<SCDevilDungeon>();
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
						__list.Add(new SCDevilDungeon(__reader));
					}
					this.dungeon = __list.ToArray();
				}
			} break;
			// Gacha entries use the base SCData type and have no quest-specific fields.
			case "gacha":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) {
					break;
				}
				if (__token.type == Token.Type.None) {
					break;
				}
				if (__token.type == Token.Type.ArrayBegin) {
					List<SCData> __list = new List<SCData>();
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
						__list.Add(new SCData(__reader));
					}
					this.gacha = __list.ToArray();
				}
			} break;
			case "limit_fusion":
				this.limit_fusion = __reader.GetToken().Bool;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}
