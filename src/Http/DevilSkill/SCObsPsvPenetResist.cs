/*
 * Holds four flags read from a JSON object into CodeStage Anti-Cheat ObscuredBool fields, either
 * by parsing a reader or by copying from an SCPsvPenetResist. The reader constructor walks the key
 * tokens and hands each one to __parseResponse, which reads the value token that follows it. A
 * subclass can override that method to take extra keys.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Http.DevilSkill {
    public class SCObsPsvPenetResist
    {
	    public ObscuredBool strong;
	    public ObscuredBool avoid;
	    public ObscuredBool repel;
	    public ObscuredBool drain;
	
	    
	    public SCObsPsvPenetResist()
	    {
	    }
	    
	    public SCObsPsvPenetResist(TALVORA.Common.Json.Reader __reader)
	    {
		    // A null reader leaves every field at its default.
		    if(__reader == null) return;
		    while (true)
		    {
			    TALVORA.Common.Json.Token __t = __reader.GetToken();
			    if (__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
				    continue;
			    if (__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
				    break;
			    String __key = __t.GetString();
			    // The key token is already consumed here, so __parseResponse must read or skip
			    // exactly one value to keep the reader on the next key.
			    __parseResponse(__key, __reader);
		    }
	    }
	
	    protected virtual void __parseResponse(String __key, TALVORA.Common.Json.Reader __reader)
	    {
		    switch (__key)
		    {
			    case "strong":
				    strong = __reader.GetToken().Bool;
				    break;
			    case "avoid":
				    avoid = __reader.GetToken().Bool;
				    break;
			    case "repel":
				    repel = __reader.GetToken().Bool;
				    break;
			    case "drain":
				    drain = __reader.GetToken().Bool;
				    break;
			    default:
				    // The whole value of an unrecognized key is skipped, so the loop stays aligned
				    // on the next key.
				    __reader.SkipValue();
				    break;
		    }
	    }

        /// <summary>
        /// src must be non-null, since its fields are read without a check.
        /// </summary>
        public void CopyFrom(SCPsvPenetResist src) {
            this.strong = src.strong;
            this.avoid = src.avoid;
            this.repel = src.repel;
            this.drain = src.drain;
        }
    }    
}
