/*
 * Reads ten short bonus values from a JSON object into ObscuredShort fields, or copies them from
 * an SCPsvUp. The key loop in the reader constructor hands each key to __parseResponse, which
 * reads one short for each known key and skips anything else. SCPassive's ratio getters read the
 * plain SCPsvUp counterpart and scale hp, mp, exp, macca and drop by 0.01.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Http.DevilSkill {
    public class SCObsPsvUp
    {
	    public ObscuredShort hp;
	    public ObscuredShort mp;
	    public ObscuredShort str;
	    public ObscuredShort mag;
	    public ObscuredShort vit;
	    public ObscuredShort agi;
	    public ObscuredShort luk;
	    public ObscuredShort exp;
	    public ObscuredShort macca;
	    public ObscuredShort drop;
	
	    
	    public SCObsPsvUp()
	    {
	    }
	    
	    /// <summary>
	    /// Keys may arrive in any order. Keys missing from the JSON leave their fields at the
	    /// default, and a repeated key overwrites the earlier value.
	    /// </summary>
	    public SCObsPsvUp(TALVORA.Common.Json.Reader __reader)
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
			    case "hp":
				    // Token.Short stores each value as a short, in the range -32768 to 32767.
				    hp = __reader.GetToken().Short;
				    break;
			    case "mp":
				    mp = __reader.GetToken().Short;
				    break;
			    case "str":
				    str = __reader.GetToken().Short;
				    break;
			    case "mag":
				    mag = __reader.GetToken().Short;
				    break;
			    case "vit":
				    vit = __reader.GetToken().Short;
				    break;
			    case "agi":
				    agi = __reader.GetToken().Short;
				    break;
			    case "luk":
				    luk = __reader.GetToken().Short;
				    break;
			    case "exp":
				    exp = __reader.GetToken().Short;
				    break;
			    case "macca":
				    macca = __reader.GetToken().Short;
				    break;
			    case "drop":
				    drop = __reader.GetToken().Short;
				    break;
			    default:
				    __reader.SkipValue();
				    break;
		    }
	    }
        /// <summary>
        /// Copies all ten fields in declaration order, and src must be non-null.
        /// </summary>
        public void CopyFrom(SCPsvUp src) {
            this.hp = src.hp;
            this.mp = src.mp;
            this.str = src.str;
            this.mag = src.mag;
            this.vit = src.vit;
            this.agi = src.agi;
            this.luk = src.luk;
            this.exp = src.exp;
            this.macca = src.macca;
            this.drop = src.drop;
        }
    }    
}
