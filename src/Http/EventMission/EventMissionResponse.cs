/*
 * Reads the reply of EventMission.do into two item counts read as Long, seven Bool flags, a
 * drama_scenes string array and a drama_next string. The constructor passes each top-level key to
 * __parseResponse, which reads the value from the shared reader and sends unknown keys to the base
 * Response. Keys missing from the reply leave their fields at 0, false or null.
 */
using System.Collections.Generic;
using TALVORA.Http;
using TALVORA.Common.Json;
using Peltevex.Http.Event;
using Peltevex.Http.EventMission;

namespace Peltevex.Http.EventMission
{
	public class EventMissionResponse : Response
	{
		public long event_item;
		public long total_event_item;
		public bool mission_badge;
		public bool shop_badge;
		public bool reward_badge;
		public bool is_mission;
		public bool is_shop;
		public bool is_reward;
		public bool is_drama;
		public string[] drama_scenes;
		public string drama_next;



	public EventMissionResponse(Reader __reader)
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
			case "event_item" :
			{
				event_item = __reader.GetToken().Long;
				break;
			}
			case "total_event_item" :
			{
				total_event_item = __reader.GetToken().Long;
				break;
			}
			case "mission_badge" :
			{
				mission_badge = __reader.GetToken().Bool;
				break;
			}
			case "shop_badge" :
			{
				shop_badge = __reader.GetToken().Bool;
				break;
			}
			case "reward_badge" :
			{
				reward_badge = __reader.GetToken().Bool;
				break;
			}
			case "is_mission" :
			{
				is_mission = __reader.GetToken().Bool;
				break;
			}
			case "is_shop" :
			{
				is_shop = __reader.GetToken().Bool;
				break;
			}
			case "is_reward" :
			{
				is_reward = __reader.GetToken().Bool;
				break;
			}
			case "is_drama" :
			{
				is_drama = __reader.GetToken().Bool;
				break;
			}
			case "drama_scenes" :
			{
				// drama_scenes stays null unless the value opens an array; [] gives an empty
				// array, and an IllegalEnd keeps the strings read so far.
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
					var __list1 = new List<string>();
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
						// There is no Null check, so every element token is read through String.
						__list1.Add(__token.String);
					}
					drama_scenes = __list1.ToArray();
				}
				break;
			}
			case "drama_next" :
			{
				// drama_next is a single string taken from the token after the key, separate from
				// the drama_scenes list.
				drama_next = __reader.GetToken().String;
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
