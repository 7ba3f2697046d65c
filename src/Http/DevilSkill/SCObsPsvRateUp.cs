/*
 * Reads five short rate values and one float from a JSON object into obscured fields, or copies
 * them from an SCPsvRateUp. The reader constructor loops over keys until ObjectEnd, and
 * __parseResponse reads the value token for each known key or skips it. SCPassive.getCriticalRatio
 * reads cri from the plain counterpart, SCPsvRateUp, and scales it by 0.01.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Http.DevilSkill {
    public class SCObsPsvRateUp
    {
	    public ObscuredShort cri;
	    public ObscuredShort hit;
	    public ObscuredShort eva;
	    public ObscuredShort status_hit;
	    public ObscuredShort status_resist;
	    public ObscuredFloat status_recover;
	
	    
	    public SCObsPsvRateUp()
	    {
	    }
	    
	    public SCObsPsvRateUp(TALVORA.Common.Json.Reader __reader)
	    {
		    if(__reader == null) return;
		    while (true)
		    {
			    TALVORA.Common.Json.Token __t = __reader.GetToken();
			    // The opening ObjectBegin is skipped here, so the constructor works whether or not
			    // the caller has already consumed it.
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
			    case "cri":
				    cri = __reader.GetToken().Short;
				    break;
			    case "hit":
				    hit = __reader.GetToken().Short;
				    break;
			    case "eva":
				    eva = __reader.GetToken().Short;
				    break;
			    case "status_hit":
				    status_hit = __reader.GetToken().Short;
				    break;
			    case "status_resist":
				    status_resist = __reader.GetToken().Short;
				    break;
			    case "status_recover":
				    // status_recover is the only float field; the others are read with
				    // Token.Short.
				    status_recover = __reader.GetToken().Float;
				    break;
			    default:
				    __reader.SkipValue();
				    break;
		    }
	    }

        /// <summary>
        /// Copies all six fields, and src must be non-null.
        /// </summary>
        public void CopyFrom(SCPsvRateUp src) {
            this.cri = src.cri;
            this.hit = src.hit;
            this.eva = src.eva;
            this.status_hit = src.status_hit;
            this.status_resist = src.status_resist;
            this.status_recover = src.status_recover;
        }
    }    
}
