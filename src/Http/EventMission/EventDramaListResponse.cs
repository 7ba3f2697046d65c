/*
 * Reads the reply of EventDramaList.do, whose only own key is drama_list, an array of
 * SCDramaReadBack objects. The constructor hands each top-level key to __parseResponse, and other
 * keys go to the base Response.
 */
using System.Collections.Generic;
using TALVORA.Http;
using TALVORA.Common.Json;
using Peltevex.Http.Drama;

namespace Peltevex.Http.EventMission
{
	public class EventDramaListResponse : Response
	{
		public Peltevex.Http.Drama.SCDramaReadBack[] drama_list;


		public EventDramaListResponse(Reader __reader)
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
				case "drama_list" :
				{
					// drama_list stays null unless the value opens an array; [] gives a
					// zero-length array, a null element is stored as null, and an IllegalEnd
					// inside the array keeps the entries read so far.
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
						var __list1 = new List<Peltevex.Http.Drama.SCDramaReadBack>();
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
							// The element's first token has already been read here, and
							// SCDramaReadBack takes the rest of the element from the same reader.
							__list1.Add(new Peltevex.Http.Drama.SCDramaReadBack(__reader));
						}
						drama_list = __list1.ToArray();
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
