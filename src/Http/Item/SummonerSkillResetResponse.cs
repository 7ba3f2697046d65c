/*
 * Reads the reply to SummonerSkillReset.do. It declares no fields of its own, so every key goes to
 * the base Response parser.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Item
{
	public class SummonerSkillResetResponse : Response {
		/// <summary>
		/// A null reader returns at once. Otherwise the loop stops on ObjectEnd.
		/// </summary>
		public SummonerSkillResetResponse(Reader __reader){
			if(__reader == null){
				return;
			}
			for(;;){
				Token token = __reader.GetToken();
				switch(token.type){
					case Token.Type.ObjectBegin: continue;
					case Token.Type.ObjectEnd: goto ENDLOOP;
					default: __parseResponse(token.GetString(), __reader); break;
				}
			}
ENDLOOP:;
		}
		protected override void __parseResponse(string __key, Reader __reader){
			switch(__key){
				default: base.__parseResponse(__key, __reader); break;
			}
		}
	}
}
