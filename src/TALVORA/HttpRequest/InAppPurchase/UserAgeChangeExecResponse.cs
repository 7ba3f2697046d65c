/*
 * Parses the age-change reply, keeping the single int limit and handing every other key to the
 * base Response parser.
 */
using System;
using UnityEngine;
using TALVORA.Http;
using TALVORA.Common.Json;
namespace TALVORA.HttpRequest.InAppPurchase
{
	public class UserAgeChangeExecResponse : Response
	{
	    public int limit;

	    public UserAgeChangeExecResponse(Reader __reader) 
	    {   
	        // A null reader leaves limit at 0.
	        if (__reader == null) { return;}
	        while (true) 
	        { 
	            Token token = __reader.GetToken();
	            if (token.type == Token.Type.ObjectBegin) { continue; }
	            if (token.type == Token.Type.ObjectEnd) { break; }
	            __parseResponse(token.GetString(), __reader);
	        }
	    }
	    protected override void __parseResponse(string __key, Reader __reader)		        
	    {
	        switch(__key)
	        {
				case "limit":
					// The value token is read as an int, and limit stays 0 if the key never
					// appears in the reply.
					limit = __reader.GetToken().Int;
				break;
	            default:  base.__parseResponse(__key, __reader); break;
	        }
	    }
	}
}
