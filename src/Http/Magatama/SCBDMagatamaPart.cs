/*
 * Reads a JSON object into three scalar fields, id, name and main_param, reading one token for
 * each known key and skipping the value of any other key.
 */
using System;
using System.Text;
using TALVORA.Common.Json;

namespace Peltevex.Http.Magatama{
	public class SCBDMagatamaPart{
		public int id;
		public string name;
		public string main_param;
		public SCBDMagatamaPart(){}
		public SCBDMagatamaPart(Reader __reader){
			// A null reader leaves id at 0 and both strings null.
			if(__reader == null){return;}
			while(true){
				Token t = __reader.GetToken();
				if(t.type == Token.Type.ObjectBegin){continue;}
				if(t.type == Token.Type.ObjectEnd){break;}
				__parseResponse(t.GetString(),__reader);
			}
		}

		protected virtual void __parseResponse(string __key,Reader __reader){
			switch(__key){
				case "id":{
					id = __reader.GetToken().Int;
				}break;
				case "name":{
					name = __reader.GetToken().String;
				}break;
				case "main_param":{
					main_param = __reader.GetToken().String;
				}break;
				default:{
					__reader.SkipValue();
				}break;
			}
		}
	}
}
