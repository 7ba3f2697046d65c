/*
 * Reads two sbyte values, attr and type, from a JSON object or copies them from an SCPsvResist,
 * and stores both as ObscuredSByte. Parsing follows the shared key loop, and unknown keys are
 * skipped.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Http.DevilSkill {
    public class SCObsPsvResist
    {
	    public ObscuredSByte attr;
	    public ObscuredSByte type;
	
	    
	    public SCObsPsvResist()
	    {
	    }
	    
	    public SCObsPsvResist(TALVORA.Common.Json.Reader __reader)
	    {
		    if(__reader == null) return;
		    while (true)
		    {
			    TALVORA.Common.Json.Token __t = __reader.GetToken();
			    if (__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
				    continue;
			    if (__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
				    break;
			    String __key = __t.GetString();
			    __parseResponse(__key, __reader);
		    }
	    }
	
	    protected virtual void __parseResponse(String __key, TALVORA.Common.Json.Reader __reader)
	    {
		    switch (__key)
		    {
			    case "attr":
				    attr = __reader.GetToken().Sbyte;
				    break;
			    case "type":
				    // The JSON key "type" fills the field named type, which has nothing to do with
				    // the token's type member used in the loop.
				    type = __reader.GetToken().Sbyte;
				    break;
			    default:
				    __reader.SkipValue();
				    break;
		    }
	    }

        /// <summary>
        /// src must be non-null.
        /// </summary>
        public void CopyFrom(SCPsvResist src) {
            this.attr = src.attr;
            this.type = src.type;
        }
    }    
}
