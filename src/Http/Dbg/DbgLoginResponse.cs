/*
 * Reads the debug login reply: session and account identifiers, user and tutorial state, base-data
 * versions, offer gacha data and several flags. The constructor walks the top-level keys, and
 * __parseResponse fills the matching field. Scalars take one GetToken call, nested objects are
 * read by handing the reader to the nested type's constructor, and arrays are read by a loop that
 * collects elements until ArrayEnd. Keys without a case go to the base Response parser.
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

	public class DbgLoginResponse : TALVORA.Http.Response
	{
		public string sid;
		public string transfer_id;
		public int user_id;
		public string user_name;
		public string rank_name;
		public int gnd;
		public int tutorial_step;
		public string tutorial_quest_name;
		public int tutorial_quest_id;
		public SCBDVersion[] basedata_version;
		public int tips_lv;
		public int[] igt_list;
		public Peltevex.Http.Devil.SCCapacityUp capacity_up;
		public int devil_num;
		public bool is_age_entry;
		public string[] rand_names;
		public string tutorial_prefix;
		public string latest_version;
		public long login_bonus_ts;
		public Peltevex.Http.Offer.SCOfferGacha ofr_gch;
		public Peltevex.Http.Offer.SCOfferGachaNext next_ofr_gch;
		public string ek;
		public string gm_msg;
		public bool disable_ar;
		public string account;
		public string uuid;


		/// <summary>
		/// With a null reader every field keeps its default: null references, zero numbers and
		/// false flags.
		/// </summary>
		public DbgLoginResponse( TALVORA.Common.Json.Reader __reader)
		{
			if( __reader == null)
				return;

			while( true)
			{
				// The loop ends only at the object's closing token; every other token is taken as
				// a key via GetString.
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
			case "sid":
				this.sid = __reader.GetToken().String;
				break;
			case "transfer_id":
				this.transfer_id = __reader.GetToken().String;
				break;
			case "user_id":
				this.user_id = __reader.GetToken().Int;
				break;
			case "user_name":
				this.user_name = __reader.GetToken().String;
				break;
			case "rank_name":
				this.rank_name = __reader.GetToken().String;
				break;
			case "gnd":
				this.gnd = __reader.GetToken().Int;
				break;
			case "tutorial_step":
				this.tutorial_step = __reader.GetToken().Int;
				break;
			case "tutorial_quest_name":
				this.tutorial_quest_name = __reader.GetToken().String;
				break;
			case "tutorial_quest_id":
				this.tutorial_quest_id = __reader.GetToken().Int;
				break;
			case "basedata_version":
				{
					// If the value starts with ArrayEnd, Invalid or anything but ArrayBegin,
					// basedata_version stays null; [] gives an empty array.
					Token __token = __reader.GetToken();
					if( __token.type == Token.Type.ArrayEnd)
						break;
					if( __token.type == Token.Type.Invalid)
						break;
					if( __token.type == Token.Type.ArrayBegin)
					{
						List<SCBDVersion> __list_basedata_version = new List<SCBDVersion>();
						while( true)
						{
							// Invalid ends the loop early, and the entries read so far are still
							// stored. Null elements stay as null entries, and for any other
							// element SCBDVersion reads the object from the reader.
							__token = __reader.GetToken();
							if( __token.type == Token.Type.ArrayEnd)
								break;
							if( __token.type == Token.Type.Invalid)
								break;
							if( __token.type == Token.Type.Null)
								__list_basedata_version.Add( null);
							else
								__list_basedata_version.Add( new SCBDVersion( __reader));
						}
						this.basedata_version = __list_basedata_version.ToArray();
					}
				}
				break;
			case "tips_lv":
				this.tips_lv = __reader.GetToken().Int;
				break;
			case "igt_list":
				{
					Token __token = __reader.GetToken();
					if( __token.type == Token.Type.ArrayEnd)
						break;
					if( __token.type == Token.Type.Invalid)
						break;
					if( __token.type == Token.Type.ArrayBegin)
					{
						// Elements are read straight from their tokens with Int, so [3,5] gives an
						// array holding 3 and 5.
						List<int> __list_igt_list = new List<int>();
						while( true)
						{
							__token = __reader.GetToken();
							if( __token.type == Token.Type.ArrayEnd)
								break;
							if( __token.type == Token.Type.Invalid)
								break;
								__list_igt_list.Add( __token.Int);
						}
						this.igt_list = __list_igt_list.ToArray();
					}
				}
				break;
			case "capacity_up":
				// No token is read here first, so the nested constructor starts from the value's
				// opening token.
				this.capacity_up = new Peltevex.Http.Devil.SCCapacityUp( __reader);
				break;
			case "devil_num":
				this.devil_num = __reader.GetToken().Int;
				break;
			case "is_age_entry":
				this.is_age_entry = __reader.GetToken().Bool;
				break;
			case "rand_names":
				{
					Token __token = __reader.GetToken();
					if( __token.type == Token.Type.ArrayEnd)
						break;
					if( __token.type == Token.Type.Invalid)
						break;
					if( __token.type == Token.Type.ArrayBegin)
					{
						// Names are kept in the order received, so ["a","b"] gives a two-element
						// array.
						List<string> __list_rand_names = new List<string>();
						while( true)
						{
							__token = __reader.GetToken();
							if( __token.type == Token.Type.ArrayEnd)
								break;
							if( __token.type == Token.Type.Invalid)
								break;
								__list_rand_names.Add( __token.String);
						}
						this.rand_names = __list_rand_names.ToArray();
					}
				}
				break;
			case "tutorial_prefix":
				this.tutorial_prefix = __reader.GetToken().String;
				break;
			case "latest_version":
				this.latest_version = __reader.GetToken().String;
				break;
			case "login_bonus_ts":
				// login_bonus_ts is read as a 64-bit Long, unlike the Int counters.
				this.login_bonus_ts = __reader.GetToken().Long;
				break;
			case "ofr_gch":
				// As with capacity_up, the gacha objects are parsed by their own constructors from
				// the current reader position.
				this.ofr_gch = new Peltevex.Http.Offer.SCOfferGacha( __reader);
				break;
			case "next_ofr_gch":
				this.next_ofr_gch = new Peltevex.Http.Offer.SCOfferGachaNext( __reader);
				break;
			case "ek":
				this.ek = __reader.GetToken().String;
				break;
			case "gm_msg":
				this.gm_msg = __reader.GetToken().String;
				break;
			case "disable_ar":
				this.disable_ar = __reader.GetToken().Bool;
				break;
			case "account":
				this.account = __reader.GetToken().String;
				break;
			case "uuid":
				this.uuid = __reader.GetToken().String;
				break;
				default:
					base.__parseResponse( __key, __reader);
					break;
			}
		}
	}
}
}
