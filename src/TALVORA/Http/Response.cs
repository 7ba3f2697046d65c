/*
 * Base for the parsed JSON replies, holding the fields any endpoint may return. Subclass
 * constructors pass each key to __parseResponse, whose switch reads the value; unknown keys go to
 * SkipValue so the reader ends up on the next key.
 */
using TALVORA.Common.Json;
using System.Collections.Generic;
using Peltevex.Http.Mission;

namespace TALVORA.Http
{
	public abstract class Response
	{
		public int res_code;
		public string msg;
		public float client_wait;
		public long server_time;
		public SCOrder[] orders;
		/// <summary>
		/// Stays -1 when the reply has no lock_flag key.
		/// </summary>
		public long lock_flag = -1L;

		protected virtual void __parseResponse(string __key, Reader __reader)
		{
			switch(__key)
			{
				case "res_code":
					res_code = __reader.GetToken().Int;
					break;
				
				case "msg":
					msg = __reader.GetToken().String;
					break;
				
				case "client_wait":
					client_wait = __reader.GetToken().Float;
					break;
				
				case "server_time":
					server_time = __reader.GetToken().Long;
					break;
				
				// A value that is not an array leaves orders null; JSON null elements become null
				// entries in the array.
				case "orders":
				{
					Token __t = __reader.GetToken();
					if(__t.type == Token.Type.ArrayEnd) break;
					if(__t.type == Token.Type.None) break;
					if(__t.type == Token.Type.ArrayBegin)
					{
						var __list = new List<Peltevex.Http.Mission.SCOrder>();
						while(true)
						{
							__t = __reader.GetToken();
							if(__t.type == Token.Type.ArrayEnd) break;
							if(__t.type == Token.Type.None) break;
							
							if(__t.type == Token.Type.Null) { __list.Add(null); continue; }
							__list.Add(new Peltevex.Http.Mission.SCOrder(__reader));
						}
						orders = __list.ToArray();
					}
					break;
				}
				
				case "lock_flag":
					lock_flag = __reader.GetToken().Long;
					break;
				
				default:
				{
					__reader.SkipValue();
					break;
				}
			}
		}
	}
}
