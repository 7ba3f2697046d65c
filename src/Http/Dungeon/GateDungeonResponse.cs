/*
 * Parses the GateDungeon.do reply, whose four known keys each hold a nested object. The key loop
 * passes the reader to the matching child constructor, which consumes that whole object, and all
 * other keys go to the base response parser.
 */
using TALVORA.Common.Json;
using System;

namespace Peltevex.Http.Dungeon {
	public class GateDungeonResponse : TALVORA.Http.Response {
		
		/// <summary>リアルタイム情報</summary>
		public Peltevex.Http.User.SCUser usr;
		
		/// <summary>いま何月</summary>
		public SCMoon moon;
		
		/// <summary>ダンジョン情報</summary>
		public SCDungeon dungeon;
		
		/// <summary>追加されたインゲームチュートリアル情報</summary>
		public Peltevex.Http.Tutorial.SCInGameTutorial igt;
		
		/// <summary>コンストラクタ</summary>
		public GateDungeonResponse(TALVORA.Common.Json.Reader __reader) {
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
		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
			switch(__key) {
			case "usr":
				// Each nested constructor reads its own ObjectBegin through ObjectEnd, which
				// leaves the reader on the next key. A key seen twice replaces the earlier object,
				// and a missing key leaves its field null.
				this.usr = new Peltevex.Http.User.SCUser(__reader);
				break;
			case "moon":
				this.moon = new SCMoon(__reader);
				break;
			case "dungeon":
				this.dungeon = new SCDungeon(__reader);
				break;
			case "igt":
				this.igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
				break;
			default:
				{
					base.__parseResponse(__key, __reader);
					break;
				}
			}
			return;
		}
	}
}
