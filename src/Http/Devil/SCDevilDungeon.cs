/*
 * Adds a floor, an open flag and an end timestamp to the quest fields. Keys other than these three
 * pass down through SCDevilQuest and then SCData, so one object reads all three levels of fields.
 */
using System;
using TALVORA.Common.Json;
namespace Peltevex.Http.Devil {
	[Serializable]
	public class SCDevilDungeon : SCDevilQuest {
		// 階層
		public int floor;
		// ステージ開催中
		public bool is_open;
		// 終了時刻
		public long end_ts;
		public SCDevilDungeon() {
		}
		public SCDevilDungeon(Reader __reader) {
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
		/// The derived keys are checked first, so a base key with the same name would be caught
		/// here instead.
		/// </summary>
		protected override void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "floor":
				this.floor = __reader.GetToken().Int;
				break;
			case "is_open":
				this.is_open = __reader.GetToken().Bool;
				break;
			case "end_ts":
				this.end_ts = __reader.GetToken().Long;
				break;
			default:
				base.__parseResponse(__key, __reader);
				break;
			}
		}
	}
}
