/*
 * Parses a JSON object into this class's fields, reading set_eff as a nested SCMagatamaSetEffect.
 * Keys it does not know are passed to SCDataImage's __parseResponse, so a single pass fills both
 * the base fields and the derived fields.
 */
using System;
using System.Text;
using TALVORA.Common.Json;

namespace Peltevex.Http.Magatama{
	public class SCBDMagatamaSeries : SCDataImage{
		public int color;
		public SCMagatamaSetEffect set_eff;
		public string desc;
		public bool is_box_hide;
		public SCBDMagatamaSeries(){}
		public SCBDMagatamaSeries(Reader __reader){
			if(__reader == null){return;}
			while(true){
				Token t = __reader.GetToken();
				if(t.type == Token.Type.ObjectBegin){continue;}
				if(t.type == Token.Type.ObjectEnd){break;}
				__parseResponse(t.GetString(),__reader);
			}
		}

		protected override void __parseResponse(string __key,Reader __reader){
			switch(__key){
				case "color":{
					color = __reader.GetToken().Int;
				}break;
				case "set_eff":{
					// The same reader is passed on, so set_eff is read from the current position
					// before the loop resumes.
					set_eff = new SCMagatamaSetEffect(__reader);
				}break;
				case "desc":{
					desc = __reader.GetToken().String;
				}break;
				case "is_box_hide":{
					is_box_hide = __reader.GetToken().Bool;
				}break;
				default:{
					base.__parseResponse(__key,__reader);
				}break;
			}
		}
	}
}
