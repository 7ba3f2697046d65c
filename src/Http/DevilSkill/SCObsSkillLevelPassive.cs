/*
 * Reads one passive skill level entry from JSON into ObscuredInt fields: need_point, level and
 * aff_skill_id. It can also copy the entry from the plain SCSkillLevelPassive. SCPassive keeps the
 * plain form in skl_levels and matches level and aff_skill_id there to look up descriptions.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Http.DevilSkill {
    public class SCObsSkillLevelPassive {
	    public ObscuredInt need_point;
	    public ObscuredInt level;
	    public ObscuredInt aff_skill_id;

	    
	    public SCObsSkillLevelPassive() 
	    {
	    }

	    public SCObsSkillLevelPassive(TALVORA.Common.Json.Reader __reader)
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
			    case "need_point":
				    // Each field keeps its default when its key is absent.
				    need_point = __reader.GetToken().Int;
				    break;
			    case "level":
				    level = __reader.GetToken().Int;
				    break;
			    case "aff_skill_id":
				    aff_skill_id = __reader.GetToken().Int;
				    break;
			    default:
				    __reader.SkipValue();
				    break;
		    }
	    }
	    /// <summary>
	    /// src must be non-null, and all three fields are overwritten.
	    /// </summary>
	    public void CopyFrom(SCSkillLevelPassive src)
	    {
		    this.need_point = src.need_point;
		    this.level = src.level;
		    this.aff_skill_id = src.aff_skill_id;
	    }
    }   
}
