/*
 * Reads a JSON object into an SCBD: it stores the "desc" string itself and hands every other key
 * to the SCDataImage base parser, so inherited fields fill from the same object.
 */
using System;
using System.Text;
using TALVORA.Common.Json;

namespace Peltevex.Http.CP
{		
	public class SCBD : SCDataImage
	{
		/// <summary>
		/// 説明
		/// </summary>
		public string desc;

		public SCBD()
		{}

		public SCBD( TALVORA.Common.Json.Reader __reader )
		{
			if( __reader == null )
			{
				return;
			}

			while(true)
			{
				var o = __reader.GetToken();
				if( o.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
				{
					continue;
				}
				else if( o.type == TALVORA.Common.Json.Token.Type.ObjectEnd )
				{
					break;
				}
				else
				{
					this.__parseResponse( o.GetString(), __reader );
				}
			}
		}

		protected override void __parseResponse( string __key , TALVORA.Common.Json.Reader __reader )
		{
			switch ( __key )
			{
				
				case "desc":	// string 任意 
					this.desc = __reader.GetToken().String;
					break;
				
				// Any key other than "desc" goes to the base class, which must consume that key's
				// value so the loop's next token is a key.
				default:
					base.__parseResponse( __key , __reader );
					break;
			}
		}
	}
}
