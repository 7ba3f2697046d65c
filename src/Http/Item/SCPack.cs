/*
 * Parses one pack object from the shared JSON Reader. The constructor walks the object's keys, and
 * __parseResponse stores each recognised value by type: strings, longs, ints, one bool, three
 * SCPrize arrays and two nested objects. Unknown keys are skipped so the reader stays aligned. The
 * class has no base parser; subclasses can extend the virtual __parseResponse.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.Item {
	public class SCPack {
		/// <summary>
		/// Read with Long, as are end_ts, term_ts and continue_end_ts; the price and count fields
		/// use Int.
		/// </summary>
		public long uniq;
		public string name;
		public string img;
		public string sp_img;
		/// <summary>
		/// prizes, daily_prize and continue_prizes are filled by the same array routine and are
		/// independent: each stays null unless its own key arrives as an array.
		/// </summary>
		public Peltevex.Http.Prize.SCPrize[] prizes;
		public string desc;
		public long end_ts;
		public int price;
		public int org_price;
		public int price_type;
		public string product_id;
		public bool is_bought;
		public Peltevex.Http.Prize.SCPrize[] daily_prize;
		public long term_ts;
		public int login_day_num;
		public string continue_img;
		public long continue_end_ts;
		public Peltevex.Http.Prize.SCPrize[] continue_prizes;
		public Peltevex.Http.Offer.SCChara disp_chara;
		public Peltevex.Http.Facility.SCWords words;

		public SCPack() { }

		/// <summary>
		/// A null reader leaves every field at its default. ObjectBegin is skipped, ObjectEnd ends
		/// the loop, and every other token is treated as a key.
		/// </summary>
		public SCPack(Reader __reader) {
			if (__reader == null) {
				return;
			}
			for (; ; ) {
				Token __token = __reader.GetToken();
				switch (__token.type) {
					case Token.Type.ObjectBegin: continue;
					case Token.Type.ObjectEnd: goto ENDLOOP;
					default: {
						__parseResponse(__token.GetString(), __reader);
						break;
					}
				}
			}
			ENDLOOP:;
		}

		/// <summary>
		/// Each case must read exactly one value, because the constructor loop expects the next
		/// token to be a key or ObjectEnd.
		/// </summary>
		protected virtual void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
				case "uniq":
					uniq = __reader.GetToken().Long;
					break;
				case "name":
					name = __reader.GetToken().String;
					break;
				case "img":
					img = __reader.GetToken().String;
					break;
				case "sp_img":
					sp_img = __reader.GetToken().String;
					break;
				case "prizes":
					{
						Token __token = __reader.GetToken();
						// Only ArrayBegin fills prizes. For [{...}, null] it builds one SCPrize
						// from the reader, adds null for the second entry and stops on ArrayEnd,
						// giving a two-element array. [] gives an empty array, and any other first
						// token leaves prizes null.
						switch (__token.type) {
							case Token.Type.ArrayEnd: break;
							case Token.Type.EOF: break;
							case Token.Type.ArrayBegin: {
									List<Peltevex.Http.Prize.SCPrize> __list = new List<Peltevex.Http.Prize.SCPrize>();
									for (; ; ) {
										__token = __reader.GetToken();
										if (__token.type == Token.Type.ArrayEnd) break;
										if (__token.type == Token.Type.EOF) break;
										switch (__token.type) {
											case Token.Type.Null: __list.Add(null); break;
											default: __list.Add(new Peltevex.Http.Prize.SCPrize(__reader)); break;
										}
									}
									prizes = __list.ToArray();
									break;
								}
						}
					}
					break;
				case "desc":
					desc = __reader.GetToken().String;
					break;
				case "end_ts":
					end_ts = __reader.GetToken().Long;
					break;
				case "price":
					price = __reader.GetToken().Int;
					break;
				case "org_price":
					org_price = __reader.GetToken().Int;
					break;
				case "price_type":
					price_type = __reader.GetToken().Int;
					break;
				case "product_id":
					product_id = __reader.GetToken().String;
					break;
				case "is_bought":
					is_bought = __reader.GetToken().Bool;
					break;
				case "daily_prize":
					{
						Token __token = __reader.GetToken();
						// Same routine as prizes, writing to daily_prize; an empty [] still
						// replaces null with a zero-length array.
						switch (__token.type) {
							case Token.Type.ArrayEnd: break;
							case Token.Type.EOF: break;
							case Token.Type.ArrayBegin: {
									List<Peltevex.Http.Prize.SCPrize> __list = new List<Peltevex.Http.Prize.SCPrize>();
									for (; ; ) {
										__token = __reader.GetToken();
										if (__token.type == Token.Type.ArrayEnd) break;
										if (__token.type == Token.Type.EOF) break;
										switch (__token.type) {
											case Token.Type.Null: __list.Add(null); break;
											default: __list.Add(new Peltevex.Http.Prize.SCPrize(__reader)); break;
										}
									}
									daily_prize = __list.ToArray();
									break;
								}
						}
					}
					break;
				case "term_ts":
					term_ts = __reader.GetToken().Long;
					break;
				case "login_day_num":
					login_day_num = __reader.GetToken().Int;
					break;
				case "continue_img":
					continue_img = __reader.GetToken().String;
					break;
				case "continue_end_ts":
					continue_end_ts = __reader.GetToken().Long;
					break;
				case "continue_prizes":
					{
						Token __token = __reader.GetToken();
						// Same routine again for continue_prizes; EOF inside the array ends the
						// loop and keeps the elements read so far.
						switch (__token.type) {
							case Token.Type.ArrayEnd: break;
							case Token.Type.EOF: break;
							case Token.Type.ArrayBegin: {
									List<Peltevex.Http.Prize.SCPrize> __list = new List<Peltevex.Http.Prize.SCPrize>();
									for (; ; ) {
										__token = __reader.GetToken();
										if (__token.type == Token.Type.ArrayEnd) break;
										if (__token.type == Token.Type.EOF) break;
										switch (__token.type) {
											case Token.Type.Null: __list.Add(null); break;
											default: __list.Add(new Peltevex.Http.Prize.SCPrize(__reader)); break;
										}
									}
									continue_prizes = __list.ToArray();
									break;
								}
						}
					}
					break;
				case "disp_chara":
					// No token is consumed before the reader goes to the SCChara constructor;
					// words below is read the same way.
					disp_chara = new Peltevex.Http.Offer.SCChara(__reader);
					break;
				case "words":
					words = new Peltevex.Http.Facility.SCWords(__reader);
					break;
				// Unrecognised keys are skipped whole, which keeps the loop on the next key.
				default: __reader.SkipValue(); break;
			}
		}
    }
}
