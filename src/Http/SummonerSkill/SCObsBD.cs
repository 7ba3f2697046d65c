/*
 * Reads the same skill keys as SummonerSkill.SCBD apart from icon_type, but keeps the numeric
 * values in ObscuredInt and ObscuredFloat from the CodeStage.AntiCheat.ObscuredTypes library. The
 * constructor loop hands each key to __parseResponse, which switches on the key string. It
 * converts each token value explicitly into the obscured type and passes other keys to the SCData
 * handler.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using TALVORA.Common;
using CodeStage.AntiCheat.ObscuredTypes;
using Peltevex.Http;

namespace Peltevex.Http.SummonerSkill
{
    public class SCObsBD : SCData
    {
		public string desc;

		public string desc_s;

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt type;

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat param1;

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat param2;

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt cond_timing_type;

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt cond_timing_target;

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt cond_timing_conditions;

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt skill_id;

		/// <summary>
		/// disp_type stays a plain sbyte, unlike the other numeric fields.
		/// </summary>
		public sbyte disp_type;

		private static System.Collections.Generic.Dictionary<string, int> keyIndex;
        public SCObsBD()
        {
        }

        public SCObsBD(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) {
				return;
			}
			for (;;) {
				Token __token__ = __reader.GetToken();
				if (__token__.type == Token.Type.ObjectBegin) {
                }
                else
                {
                    if (__token__.type == Token.Type.ObjectEnd) {
						break;
					}
					this.__parseResponse(__token__.GetString(), __reader);
                }
			}
		}

        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            // A null key matches no case label, so C# sends it to default and on to the base
            // handler, as SCBD's null branch does.
            switch(__key)
				{
					case "desc":
						this.desc = __reader.GetToken().String;
						break;
					case "desc_s":
						this.desc_s = __reader.GetToken().String;
						break;
					case "type":
						// The explicit cast turns the plain int from the token into an
						// ObscuredInt; the float cases do the same with ObscuredFloat.
						this.type = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)__reader.GetToken().Int;
						break;
					case "param1":
						this.param1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
						break;
					case "param2":
						this.param2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)__reader.GetToken().Float;
						break;
					case "cond_timing_type":
						this.cond_timing_type = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)__reader.GetToken().Int;
						break;
					case "cond_timing_target":
						this.cond_timing_target = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)__reader.GetToken().Int;
						break;
					case "cond_timing_conditions":
						this.cond_timing_conditions = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)__reader.GetToken().Int;
						break;
					case "skill_id":
						this.skill_id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)__reader.GetToken().Int;
						break;
					case "disp_type":
						this.disp_type = __reader.GetToken().Sbyte;
						break;
					default:
						base.__parseResponse(__key, __reader);
						break;		
				}
		}
	}
}
