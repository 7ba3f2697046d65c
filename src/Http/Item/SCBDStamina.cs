/*
 * Parses one stamina object. The constructor walks its keys and stores the recover type, point and
 * description, and __parseResponse passes any other key to SCDataImage's parser.
 */
using System;
using TALVORA.Common.Json;
using TALVORA.Http;


namespace Peltevex.Http.Item
{
	public class SCBDStamina : SCDataImage {
		public int recover_type;
		public int point;
		public string desc;
		public SCBDStamina(){
		}
		/// <summary>
		/// A null reader leaves the fields at their defaults. ObjectEnd ends the key loop.
		/// </summary>
		public SCBDStamina(Reader __reader){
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
				case "recover_type":
					recover_type = __reader.GetToken().Int;
						break;
				case "point":
					point = __reader.GetToken().Int;
						break;
				case "desc":
					desc = __reader.GetToken().String;
						break;
				// Unknown keys go to the base class rather than being skipped here, so they can
				// still fill inherited fields.
				default: base.__parseResponse(__key, __reader); break;
			}
		}
	}
}
