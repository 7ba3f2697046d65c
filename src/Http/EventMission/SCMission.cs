using System;
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex {
namespace Http {

namespace EventMission {
	/// <summary>
	/// [SC]ミッション情報
	/// </summary>
	public class SCMission{
		/// <summary>
		/// Every field keeps its default when its key is missing; state 0 then reads as not yet
		/// achieved.
		/// </summary>
		public int id;
		/// <summary>
		/// 達成状態，0:未達成，1:達成(=報酬受取り可能)，2:報酬取得済
		/// </summary>
		public int state;
		/// <summary>
		/// 達成数量
		/// </summary>
		public int numer;
		/// <summary>
		/// 目標数量
		/// </summary>
		public int denom;
		/// <summary>
		/// 種別
		/// </summary>
		public int type;
		/// <summary>
		/// [ミッションタイトル|#]課題内容
		/// [ミッションタイトル〜ポートレート表示用|#]課題内容
		/// undefined:datに記載がない場合は，ID表示
		/// **********
		/// 例：
		/// [スクラッチくじでハズレをひく|event_109/item_e|1/1]5枚引いてハズレを見つけよう
		/// 
		/// 引き渡されるレスポンスは，
		/// スクラッチくじでハズレをひく|event_109/item_e|1/1
		/// のように全部
		/// 
		/// ポートレート表示を行うか否かだけをとりあえず入れる
		/// </summary>
		public string title;
		/// <summary>
		/// 報酬
		/// </summary>
		public Peltevex.Http.Prize.SCPrize prize;
		/// <summary>
		/// 2016年09月01日追記
		/// セクション シーン情報 0:シーンへ移動 
		/// </summary>
		public Peltevex.Http.Game.SCTransition trns;
		/// <summary>
		/// カテゴリ情報
		/// </summary>
		private static Dictionary<string, int> cro;
		public SCMission() {}

		public SCMission(Reader __reader) {
			// A null reader leaves all fields at their defaults.
			if (__reader==null) return;
			while (true) {
				Token t = __reader.GetToken();
				if(t.type == Token.Type.ObjectBegin) continue;
				if(t.type == Token.Type.ObjectEnd) break;
				__parseResponse(t.GetString(), __reader);
			}
		}

		protected virtual void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
				case "id":
					id = __reader.GetToken().Int;
					break;
				case "state":
					state = __reader.GetToken().Int;
					break;
				case "numer":
					numer = __reader.GetToken().Int;
					break;
				case "denom":
					denom = __reader.GetToken().Int;
					break;
				case "type":
					type = __reader.GetToken().Int;
					break;
				case "title":
					title = __reader.GetToken().String;
					break;
				case "prize":
					// prize and trns are null unless the key is present; the nested constructors
					// read the value's own object.
					prize = new Peltevex.Http.Prize.SCPrize(__reader);
					break;
				case "trns":
					trns = new Peltevex.Http.Game.SCTransition(__reader);
					break;
				default:
					// Unknown keys have their values skipped so later keys still line up with the
					// reader.
					__reader.SkipValue();
					break;
			}
		}
	}
} // EventMission

} // Http

} // Peltevex
