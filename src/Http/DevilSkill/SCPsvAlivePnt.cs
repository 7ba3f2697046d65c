/*
 * Reads target and attr as sbyte values and two sbyte arrays, bad and good, from a JSON object
 * into plain fields rather than obscured ones. The reader constructor passes each key to
 * __parseResponse. For the scalar keys it reads a single number, and for bad and good it walks the
 * array and collects each element token's Sbyte value.
 */
using System;
using System.Collections.Generic;

namespace Peltevex.Http.DevilSkill {
    public class SCPsvAlivePnt
    {
	    /// <summary>
	    /// target and attr are read with Token.Sbyte, in the range -128 to 127, and absent keys
	    /// leave them at 0.
	    /// </summary>
	    public sbyte target;
	    public sbyte[] bad;
	    public sbyte[] good;
	    public sbyte attr;
	
	    
	    public SCPsvAlivePnt()
	    {
	    }
	    
	    /// <summary>
	    /// A null reader gives an object with both arrays null and both scalars at 0.
	    /// </summary>
	    public SCPsvAlivePnt(TALVORA.Common.Json.Reader __reader)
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
			    case "target":
				    target = __reader.GetToken().Sbyte;
				    break;
			    // As with the other array fields, an immediate ArrayEnd or None leaves bad null,
			    // while "[]" gives an empty array. Elements are read as values directly, with no
			    // check for null tokens and no recursion into objects.
			    case "bad":
			    {						
				    // A value token other than ArrayBegin, ArrayEnd or None, such as a bare
				    // number, is consumed and leaves bad unchanged.
				    TALVORA.Common.Json.Token __token = __reader.GetToken();
				    if(__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
					    break;
				    if(__token.type == TALVORA.Common.Json.Token.Type.None)
					    break;
				    if(__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
				    {
					    System.Collections.Generic.List<sbyte> __list = new System.Collections.Generic.List<sbyte>();
					    while (true)
					    {
						    __token = __reader.GetToken();
						    if(__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							    break;
						    if(__token.type == TALVORA.Common.Json.Token.Type.None)
							    break;
						    // Every element token is read as an sbyte number, including a JSON
						    // null.
						    __list.Add(__token.Sbyte);
					    }
					    bad=__list.ToArray();
				    }
				    break;
			    }
			    case "good":
			    {						
				    // Follows the same rules as bad above but stores into good, and a later good
				    // key replaces the array.
				    TALVORA.Common.Json.Token __token = __reader.GetToken();
				    if(__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
					    break;
				    if(__token.type == TALVORA.Common.Json.Token.Type.None)
					    break;
				    if(__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
				    {
					    System.Collections.Generic.List<sbyte> __list = new System.Collections.Generic.List<sbyte>();
					    while (true)
					    {
						    __token = __reader.GetToken();
						    if(__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							    break;
						    if(__token.type == TALVORA.Common.Json.Token.Type.None)
							    break;
						    __list.Add(__token.Sbyte);
					    }
					    good=__list.ToArray();
				    }
				    break;
			    }
			    case "attr":
				    // A repeated attr key overwrites the earlier value.
				    attr = __reader.GetToken().Sbyte;
				    break;
			    default:
				    __reader.SkipValue();
				    break;
		    }
	    }
    }    
}
