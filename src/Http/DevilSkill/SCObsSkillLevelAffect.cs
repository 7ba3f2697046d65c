/*
 * Reads one affect entry from JSON into ObscuredInt fields: an affect_type and two int parameters.
 * It also copies the entry to and from the plain SCSkillLevelAffect. SCObsSkillLevel builds these
 * while parsing its aff_list array and calls CopyTo or CopyFrom for each entry.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Http.DevilSkill {
    public class SCObsSkillLevelAffect {
	    public ObscuredInt affect_type;
	    public ObscuredInt param1;
	    public ObscuredInt param2;

	    
	    public SCObsSkillLevelAffect() 
	    {
	    }

	    /// <summary>
	    /// SCObsSkillLevel calls this in the middle of an array, after consuming this object's
	    /// ObjectBegin. The loop returns once this object's ObjectEnd is read, which leaves the
	    /// reader at the next array element.
	    /// </summary>
	    public SCObsSkillLevelAffect(TALVORA.Common.Json.Reader __reader)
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
			    case "affect_type":
				    affect_type = __reader.GetToken().Int;
				    break;
			    case "param1":
				    param1 = __reader.GetToken().Int;
				    break;
			    case "param2":
				    param2 = __reader.GetToken().Int;
				    break;
			    default:
				    __reader.SkipValue();
				    break;
		    }
	    }

	    /// <summary>
	    /// dst must be non-null; SCObsSkillLevel.CopyTo passes a freshly made instance.
	    /// </summary>
	    public void CopyTo(SCSkillLevelAffect dst)
	    {
		    dst.affect_type = this.affect_type;
		    dst.param1 = this.param1;
		    dst.param2 = this.param2;
	    }

	    public void CopyFrom(SCSkillLevelAffect src)
	    {
		    this.affect_type = src.affect_type;
		    this.param1 = src.param1;
		    this.param2 = src.param2;
	    }
    }   
}
