/*
 * Holds one parsed object with a description, a skill, an effect type and a parameter string. The
 * constructor walks the object's keys, and __parseResponse stores the four known ones and sends
 * every other key to SCDataImage's parser.
 */
using UnityEngine;
using UnityEngine.UI;

using TALVORA.Common.Json;


namespace Peltevex.Http.Item
{
	public class SCBD : SCDataImage {
		public string desc;
		public int skill;
		public int effect_type;
		public string param;
		public SCBD(){
		}
		/// <summary>
		/// A null reader leaves the fields at their defaults. ObjectBegin is skipped and ObjectEnd
		/// stops the loop.
		/// </summary>
		public SCBD(Reader __reader){
			if (__reader == null) {
				return;
			}
			for(;;){
				Token __token = __reader.GetToken();
				switch(__token.type){
					case Token.Type.ObjectBegin: continue;
					case Token.Type.ObjectEnd: goto ENDLOOP;
					default: {
						__parseResponse(__token.GetString(), __reader);
						break;
					}
				}
			}
ENDLOOP:;
		}
		protected override void __parseResponse(string __key, Reader __reader){
			switch(__key){
				case "desc":
					desc = __reader.GetToken().String;
					break;
				case "skill":
					skill = __reader.GetToken().Int;
					break;
				case "effect_type":
					effect_type = __reader.GetToken().Int;
					break;
				case "param":
					// param is kept as the raw string; nothing here interprets it.
					param = __reader.GetToken().String;
					break;
				default: base.__parseResponse(__key, __reader); break;
			}
		}
	}
}
