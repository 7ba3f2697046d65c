/*
 * Reads the reply to a debug talk: speak types, talk entries, contract and item details, a score,
 * recover and damage lists and a result code. The constructor walks the top-level keys.
 * __parseResponse reads scalars with one GetToken call, builds the four arrays by looping until
 * ArrayEnd, and hands the reader to Item.SCItem for the three item objects. Unknown keys go to the
 * base Response parser.
 */
using System;

namespace Peltevex.Http
{
namespace Dbg
{

	using System;
	using System.Collections.Generic;
	using TALVORA.Http;
	using TALVORA.Common.Json;

	public class DbgTalkResponse : TALVORA.Http.Response
	{
		public SCSpeakType[] speak_list;
		public Peltevex.Http.Battle.SCTalk[] talk_list;
		public Peltevex.Http.Item.SCItem need_contract;
		public int current_contract;
		public Peltevex.Http.Item.SCItem req_item;
		public Peltevex.Http.Item.SCItem get_item;
		public int current_item_num;
		public int score;
		public Peltevex.Http.Battle.SCTalkRecover[] recover;
		public Peltevex.Http.Battle.SCTalkSacrifice[] damage;
		public int result;


		/// <summary>
		/// With a null reader all arrays and items stay null and the counters stay 0.
		/// </summary>
		public DbgTalkResponse( TALVORA.Common.Json.Reader __reader)
		{
			if( __reader == null)
				return;

			while( true)
			{
				Token __key = __reader.GetToken();
				if( __key.type == Token.Type.ObjectBegin)
					continue;
				if( __key.type == Token.Type.ObjectEnd)
					break;
				__parseResponse( __key.GetString(), __reader);
			}

		}
		protected override void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch( __key){
			case "speak_list":
				{
					// A value that does not open with ArrayBegin leaves speak_list null, while []
					// yields an empty array.
					Token __token = __reader.GetToken();
					if( __token.type == Token.Type.ArrayEnd)
						break;
					if( __token.type == Token.Type.Invalid)
						break;
					if( __token.type == Token.Type.ArrayBegin)
					{
						List<SCSpeakType> __list_speak_list = new List<SCSpeakType>();
						while( true)
						{
							__token = __reader.GetToken();
							if( __token.type == Token.Type.ArrayEnd)
								break;
							if( __token.type == Token.Type.Invalid)
								break;
							// Null elements are stored as null; otherwise the loop has already
							// consumed the element's opening token and SCSpeakType reads its keys
							// up to the closing one.
							if( __token.type == Token.Type.Null)
								__list_speak_list.Add( null);
							else
								__list_speak_list.Add( new SCSpeakType( __reader));
						}
						this.speak_list = __list_speak_list.ToArray();
					}
				}
				break;
			case "talk_list":
				{
					// talk_list, recover and damage follow the same rules: a non-array value keeps
					// the field null, and Invalid stops the loop while keeping what was read so
					// far.
					Token __token = __reader.GetToken();
					if( __token.type == Token.Type.ArrayEnd)
						break;
					if( __token.type == Token.Type.Invalid)
						break;
					if( __token.type == Token.Type.ArrayBegin)
					{
						List<Peltevex.Http.Battle.SCTalk> __list_talk_list = new List<Peltevex.Http.Battle.SCTalk>();
						while( true)
						{
							__token = __reader.GetToken();
							if( __token.type == Token.Type.ArrayEnd)
								break;
							if( __token.type == Token.Type.Invalid)
								break;
							if( __token.type == Token.Type.Null)
								__list_talk_list.Add( null);
							else
								__list_talk_list.Add( new Peltevex.Http.Battle.SCTalk( __reader));
						}
						this.talk_list = __list_talk_list.ToArray();
					}
				}
				break;
			case "need_contract":
				// need_contract, req_item and get_item all use Item.SCItem, not the Daily SCItem,
				// and each starts reading from the value's first token.
				this.need_contract = new Peltevex.Http.Item.SCItem( __reader);
				break;
			case "current_contract":
				this.current_contract = __reader.GetToken().Int;
				break;
			case "req_item":
				this.req_item = new Peltevex.Http.Item.SCItem( __reader);
				break;
			case "get_item":
				this.get_item = new Peltevex.Http.Item.SCItem( __reader);
				break;
			case "current_item_num":
				this.current_item_num = __reader.GetToken().Int;
				break;
			case "score":
				this.score = __reader.GetToken().Int;
				break;
			case "recover":
				{
					Token __token = __reader.GetToken();
					if( __token.type == Token.Type.ArrayEnd)
						break;
					if( __token.type == Token.Type.Invalid)
						break;
					if( __token.type == Token.Type.ArrayBegin)
					{
						List<Peltevex.Http.Battle.SCTalkRecover> __list_recover = new List<Peltevex.Http.Battle.SCTalkRecover>();
						while( true)
						{
							__token = __reader.GetToken();
							if( __token.type == Token.Type.ArrayEnd)
								break;
							if( __token.type == Token.Type.Invalid)
								break;
							if( __token.type == Token.Type.Null)
								__list_recover.Add( null);
							else
								__list_recover.Add( new Peltevex.Http.Battle.SCTalkRecover( __reader));
						}
						// If Invalid appears after two entries, for example, recover is set to an
						// array of those two entries.
						this.recover = __list_recover.ToArray();
					}
				}
				break;
			case "damage":
				{
					Token __token = __reader.GetToken();
					if( __token.type == Token.Type.ArrayEnd)
						break;
					if( __token.type == Token.Type.Invalid)
						break;
					if( __token.type == Token.Type.ArrayBegin)
					{
						List<Peltevex.Http.Battle.SCTalkSacrifice> __list_damage = new List<Peltevex.Http.Battle.SCTalkSacrifice>();
						while( true)
						{
							__token = __reader.GetToken();
							if( __token.type == Token.Type.ArrayEnd)
								break;
							if( __token.type == Token.Type.Invalid)
								break;
							if( __token.type == Token.Type.Null)
								__list_damage.Add( null);
							else
								__list_damage.Add( new Peltevex.Http.Battle.SCTalkSacrifice( __reader));
						}
						this.damage = __list_damage.ToArray();
					}
				}
				break;
			case "result":
				this.result = __reader.GetToken().Int;
				break;
				default:
					base.__parseResponse( __key, __reader);
					break;
			}
		}
	}
}
}
