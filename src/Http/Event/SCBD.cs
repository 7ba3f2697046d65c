/*
 * Holds one record read from a JSON object: ids and type codes, term values read as Long, area
 * types, val_a and val_b, image and item strings, button_ and text_ integers, window texts and a
 * url. Unlike the Response classes it has no base type; __parseResponse is virtual so a subclass
 * can handle more keys, and unknown keys are passed over with SkipValue. It can be built empty
 * with the parameterless constructor or filled from a Reader.
 */
using System.Collections.Generic;
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Event
{
	public class SCBD
	{
		public int id;
		public string ticker;
		public int event_type;
		public long term_start;
		public long term_end;
		public int area_type;
		public int[] area_types;
		public int val_a;
		public int val_b;
		public long term_reward_end;
		public string img;
		public string item_name;
		public int button_r;
		public int button_g;
		public int button_b;
		public int button_a;
		public int text_r;
		public int text_g;
		public int text_b;
		public int text_a;
		public string window_info;
		public string window_announce;
		public string url;


	public SCBD() {}
	/// <summary>
	/// Skipping ObjectBegin lets this constructor run both on a fresh reader and inside an array
	/// loop that has already read the element's opening token; it stops at the first ObjectEnd
	/// token the loop reads.
	/// </summary>
	public SCBD(Reader __reader)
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

	protected virtual void __parseResponse(string __key , Reader __reader)
	{
		switch(__key)
		{
			case "id" :
			{
				id = __reader.GetToken().Int;
				break;
			}
			case "ticker" :
			{
				ticker = __reader.GetToken().String;
				break;
			}
			case "event_type" :
			{
				event_type = __reader.GetToken().Int;
				break;
			}
			case "term_start" :
			{
				term_start = __reader.GetToken().Long;
				break;
			}
			case "term_end" :
			{
				term_end = __reader.GetToken().Long;
				break;
			}
			case "area_type" :
			{
				area_type = __reader.GetToken().Int;
				break;
			}
			case "area_types" :
			{
				// Unlike area_type, this key expects an array; a non-array value or an immediate
				// ArrayEnd or IllegalEnd leaves area_types null, while [] gives a zero-length
				// array.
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
					var __list1 = new List<int>();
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
						// No Null check is made, so every element token is read through Int, and
						// an IllegalEnd keeps the values read so far.
						__list1.Add(__token.Int);
					}
					area_types = __list1.ToArray();
				}
				break;
			}
			case "val_a" :
			{
				val_a = __reader.GetToken().Int;
				break;
			}
			case "val_b" :
			{
				val_b = __reader.GetToken().Int;
				break;
			}
			case "term_reward_end" :
			{
				term_reward_end = __reader.GetToken().Long;
				break;
			}
			case "img" :
			{
				img = __reader.GetToken().String;
				break;
			}
			case "item_name" :
			{
				item_name = __reader.GetToken().String;
				break;
			}
			case "button_r" :
			{
				button_r = __reader.GetToken().Int;
				break;
			}
			case "button_g" :
			{
				button_g = __reader.GetToken().Int;
				break;
			}
			case "button_b" :
			{
				button_b = __reader.GetToken().Int;
				break;
			}
			case "button_a" :
			{
				button_a = __reader.GetToken().Int;
				break;
			}
			case "text_r" :
			{
				text_r = __reader.GetToken().Int;
				break;
			}
			case "text_g" :
			{
				text_g = __reader.GetToken().Int;
				break;
			}
			case "text_b" :
			{
				text_b = __reader.GetToken().Int;
				break;
			}
			case "text_a" :
			{
				text_a = __reader.GetToken().Int;
				break;
			}
			case "window_info" :
			{
				window_info = __reader.GetToken().String;
				break;
			}
			case "window_announce" :
			{
				window_announce = __reader.GetToken().String;
				break;
			}
			case "url" :
			{
				url = __reader.GetToken().String;
				break;
			}
			default :
			{
				// Without SkipValue the unread value would be taken as the next key by the
				// constructor loop.
				__reader.SkipValue();
				break;
			}
		}
	}



	}
}
