/*
 * Reads the reply to a Google purchase start from a token stream. It keeps the parental-confirm
 * value, the item id and the unique id, and passes every other key to the base Response parser.
 */
using System;
using UnityEngine;
using TALVORA.Http;
using TALVORA.Common.Json;
namespace TALVORA.HttpRequest.InAppPurchase
{
	public class StartIapPurchaseGoogleResponse : Response
	{
	    public int need_parental_confirm;
	    public string item_id;
	    public string uniq_id;

	    public StartIapPurchaseGoogleResponse(Reader __reader) 
	    {   
	        // With a null reader every field keeps its default: 0 for the int and null for the
	        // strings.
	        if (__reader == null) { return;}
	        while (true) 
	        { 
	            Token token = __reader.GetToken();
	            if (token.type == Token.Type.ObjectBegin) { continue; }
	            if (token.type == Token.Type.ObjectEnd) { break; }
	            // Each token other than a brace is taken as a key, and __parseResponse then reads
	            // that key's value token.
	            __parseResponse(token.GetString(), __reader);
	        }
	    }
	    protected override void __parseResponse(string __key, Reader __reader)		        
	    {
	        switch(__key)
	        {
				case "need_parental_confirm":
					need_parental_confirm = __reader.GetToken().Int;
				break;
				case "item_id":
					item_id = __reader.GetToken().String;
				break;
				case "uniq_id":
					uniq_id = __reader.GetToken().String;
				break;
	            default:  base.__parseResponse(__key, __reader); break;
	        }
	    }
	}
}
