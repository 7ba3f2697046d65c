/*
 * Reads the reply of EventMissionMissionExec.do into a missions array of SCMission objects and a
 * dialog_msg string, sending other keys to the base Response. The constructor loops over top-level
 * keys until ObjectEnd, and __parseResponse reads each value from the shared reader.
 */
using System.Collections.Generic;
using TALVORA.Http;
using TALVORA.Common.Json;
using Peltevex.Http.EventMission;

namespace Peltevex.Http.EventMission
{
	public class EventMissionMissionExecResponse : Response
	{
		public SCMission[] missions;
		public string dialog_msg;


		public EventMissionMissionExecResponse(Reader __reader)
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
				case "missions" :
				{
					// missions stays null unless the value opens an array; an empty array gives
					// zero length, null elements stay null in place, and an IllegalEnd keeps the
					// elements read so far.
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
							__list1.Add(new Peltevex.Http.EventMission.SCMission(__reader));
						}
						missions = __list1.ToArray();
					}
					break;
				}
				case "dialog_msg" :
				{
					// dialog_msg is taken with String from the single token after the key.
					dialog_msg = __reader.GetToken().String;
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
