/*
 * Reads the reply of EventMissionMissionGet.do into a daily_end_ts value read as Long and a
 * missions array of SCMission objects, leaving other keys to the base Response. The missions array
 * is parsed the same way as in EventMissionMissionExecResponse.
 */
using System.Collections.Generic;
using TALVORA.Http;
using TALVORA.Common.Json;
using Peltevex.Http.EventMission;

namespace Peltevex.Http.EventMission
{
	public class EventMissionMissionGetResponse : Response
	{
		public long daily_end_ts;
		public SCMission[] missions;


		public EventMissionMissionGetResponse(Reader __reader)
		{
			if(__reader == null)
			{
				return ;
			}
			while(true)
			{
				Token t = __reader.GetToken();
				if(t.type == Token.Type.ObjectBegin)
				{
					continue;
				}
				if(t.type == Token.Type.ObjectEnd)
				{
					break;
				}
				__parseResponse(t.GetString() , __reader);
			}
		}

		protected override void __parseResponse(string __key , Reader __reader)
		{
			switch(__key)
			{
				case "daily_end_ts" :
				{
					daily_end_ts = __reader.GetToken().Long;
					break;
				}
				case "missions" :
				{
					// A non-array value leaves missions null, whereas [] yields an empty array;
					// each null element is kept so indexes follow the server's order, and an
					// IllegalEnd stops the loop with the elements read so far.
					var __token = __reader.GetToken();
					if(__token.type == Token.Type.ArrayEnd)
					{
						break;
					}
					if(__token.type == Token.Type.IllegalEnd)
					{
						break;
					}
					if(__token.type == Token.Type.ArrayBegin)
					{
						var __list1 = new List<Peltevex.Http.EventMission.SCMission>();
						while(true)
						{
							__token = __reader.GetToken();
							if(__token.type == Token.Type.ArrayEnd)
							{
								break;
							}
							if(__token.type == Token.Type.IllegalEnd)
							{
								break;
							}
							if(__token.type == Token.Type.Null)
							{
								__list1.Add(null);
								continue;
							}
							// The element's first token was consumed above, and SCMission reads
							// the rest of the element from the same reader.
							__list1.Add(new Peltevex.Http.EventMission.SCMission(__reader));
						}
						missions = __list1.ToArray();
					}
					break;
				}
				default :
				{
					base.__parseResponse(__key , __reader);
					break;
				}
			}
		}



	}
}
