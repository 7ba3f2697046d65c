/*
 * Holds one entry of magatama rank data: the rank, the series it belongs to and its acquisition
 * percentage. The reader constructor walks the object's keys and sets these three fields. Any
 * other key is skipped.
 */
using System;
using TALVORA.Common.Json;
namespace Peltevex.Http.Devil {
	[Serializable]
	public class SCMagatamaRank {
		// ランク
		public int rank;
		// シリーズID
		public int series_id;
		// 獲得比率
		public int percent;
		public SCMagatamaRank() {
		}
		public SCMagatamaRank(Reader __reader) {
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
		/// Each known key reads one integer token. Missing keys leave their fields at 0.
		/// </summary>
		protected virtual void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "rank":
				this.rank = __reader.GetToken().Int;
				break;
			case "series_id":
				this.series_id = __reader.GetToken().Int;
				break;
			case "percent":
				this.percent = __reader.GetToken().Int;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}
