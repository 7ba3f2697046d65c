/*
 * Adds a chapter, a quest name and a stamina cost to SCData. The override handles only these three
 * keys and passes every other key to SCData's parser, which lets SCDevilDungeon build on it in
 * turn.
 */
using System;
using System.Text;
using TALVORA.Common.Json;
namespace Peltevex.Http.Devil {
	[Serializable]
	public class SCDevilQuest : SCData {
		// 章
		public string chapter;
		// クエスト名
		public string quest_name;
		// スタミナ消費量
		public int ap;
		public SCDevilQuest() {
		}

		/// <summary>
		/// Same key loop as the other classes. Because __parseResponse is virtual, keys handled by
		/// this class and by its base are both filled from one pass.
		/// </summary>
		public SCDevilQuest(Reader __reader) {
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

		protected override void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "chapter":
				this.chapter = __reader.GetToken().String;
				break;
			case "quest_name":
				this.quest_name = __reader.GetToken().String;
				break;
			case "ap":
				this.ap = __reader.GetToken().Int;
				break;
			default:
				base.__parseResponse(__key, __reader);
				break;
			}
		}
	}
}
