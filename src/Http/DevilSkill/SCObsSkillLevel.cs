/*
 * Reads one skill level from JSON and converts it to and from the plain SCSkillLevel: a need_point
 * count, a level and a list of SCObsSkillLevelAffect entries. Parsing recurses, because the object
 * in each array element is handed to the SCObsSkillLevelAffect reader constructor on the same
 * reader. CopyTo and CopyFrom build fresh element objects on the target side, so the two copies
 * share no affect entries.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Http.DevilSkill {
    public class SCObsSkillLevel {
	    public int need_point;
	    public ObscuredInt level;
	    /// <summary>
	    /// Stays null until an aff_list key is parsed or copied in.
	    /// </summary>
	    public SCObsSkillLevelAffect[] aff_list;

	    
	    public SCObsSkillLevel() 
	    {
	    }

	    public SCObsSkillLevel(TALVORA.Common.Json.Reader __reader)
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
				    need_point = __reader.GetToken().Int;
				    break;
			    case "level":
				    level = __reader.GetToken().Int;
				    break;
			    // A missing, empty or malformed list ends in different states. An immediate
			    // ArrayEnd or None leaves aff_list null, while "[]" gives an empty array. A null
			    // element is kept as a null entry so that indices still match the server list.
			    case "aff_list":
			    {
				    // A value token of any other type, such as a number or a JSON null, is
				    // consumed and leaves aff_list unchanged.
				    TALVORA.Common.Json.Token __token = __reader.GetToken();
				    if(__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
					    break;
				    if(__token.type == TALVORA.Common.Json.Token.Type.None)
					    break;
				    if(__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
				    {
					    System.Collections.Generic.List<SCObsSkillLevelAffect> __list = new System.Collections.Generic.List<SCObsSkillLevelAffect>();
					    while (true)
					    {
						    __token = __reader.GetToken();
						    if(__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							    break;
						    if(__token.type == TALVORA.Common.Json.Token.Type.None)
							    break;
						    if (__token.type == TALVORA.Common.Json.Token.Type.Null)
						    {
							    __list.Add(null);
							    continue;
						    }
						    // This element's ObjectBegin is already consumed above, but the
						    // SCObsSkillLevelAffect constructor skips ObjectBegin anyway. It
						    // starts at the first key and stops after the element's ObjectEnd.
						    __list.Add(new SCObsSkillLevelAffect(__reader));
					    }
					    // A later aff_list key in the same object replaces the array rather than
					    // adding to it.
					    aff_list=__list.ToArray();
				    }
				    break;
			    }
			    default:
				    __reader.SkipValue();
				    break;
		    }
	    }

	    /// <summary>
	    /// When aff_list is null, dst.aff_list keeps whatever it held. Otherwise it gets a new
	    /// array of the same length, so three entries here give three new SCSkillLevelAffect
	    /// objects in dst.
	    /// </summary>
	    public void CopyTo(SCSkillLevel dst)
	    {
		    dst.need_point = this.need_point;
		    dst.level = this.level;
		    if (this.aff_list != null) {
			    dst.aff_list = new SCSkillLevelAffect[aff_list.Length];
			    for (int i = 0, cnt = aff_list.Length; i < cnt; ++i) {
				    dst.aff_list[i] = new SCSkillLevelAffect();
				    this.aff_list[i].CopyTo(dst.aff_list[i]);
			    }
		    }
	    }

	    /// <summary>
	    /// Mirrors CopyTo: a null src.aff_list leaves this.aff_list as it was, and src must be
	    /// non-null.
	    /// </summary>
	    public void CopyFrom(SCSkillLevel src) {
		    this.need_point = src.need_point;
		    this.level = src.level;
		    if (src.aff_list != null) {
			    this.aff_list = new SCObsSkillLevelAffect[src.aff_list.Length];
			    for (int i = 0, cnt = src.aff_list.Length; i < cnt; ++i) {
				    this.aff_list[i] = new SCObsSkillLevelAffect();
				    this.aff_list[i].CopyFrom(src.aff_list[i]);
			    }
		    }
	    }
    }   
}
