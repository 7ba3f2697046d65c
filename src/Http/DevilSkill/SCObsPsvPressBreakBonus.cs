/*
 * Reads three sbyte values from a JSON object into ObscuredSByte fields, or copies them from an
 * SCPsvPressBreakBonus. The same key loop as the other passive classes drives __parseResponse,
 * which consumes one value token for each key.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Http.DevilSkill {
    public class SCObsPsvPressBreakBonus
    {
	    public ObscuredSByte avoid;
	    public ObscuredSByte repel;
	    public ObscuredSByte drain;

	    
	    public SCObsPsvPressBreakBonus()
	    {
	    }
	    
	    public SCObsPsvPressBreakBonus(TALVORA.Common.Json.Reader __reader)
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
			    case "avoid":
				    // Each value is stored as an sbyte, so it lies in the range -128 to 127.
				    avoid = __reader.GetToken().Sbyte;
				    break;
			    case "repel":
				    repel = __reader.GetToken().Sbyte;
				    break;
			    case "drain":
				    drain = __reader.GetToken().Sbyte;
				    break;
			    default:
				    __reader.SkipValue();
				    break;
		    }
	    }

        /// <summary>
        /// Reads src without a null check, so callers must pass a non-null source.
        /// </summary>
        public void CopyFrom(SCPsvPressBreakBonus src) {
            this.avoid = src.avoid;
            this.repel = src.repel;
            this.drain = src.drain;
        }
    }    
}
