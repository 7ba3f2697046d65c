/*
 * Reads a JSON reply holding a devil stock, several id lists, devil items, integer tables, bonus
 * values, an SCItem money record, a discount value and tutorial state. The constructor loops over
 * top-level keys and hands each to __parseResponse, which reads the matching value from the shared
 * reader and leaves unknown keys to the base Response. Every array key follows one pattern: the
 * value must open with ArrayBegin, elements are collected into a List until ArrayEnd or
 * IllegalEnd, and the list is copied into the field. Object elements are built by their own
 * constructors reading from the same reader.
 */
using System.Collections.Generic;
using TALVORA.Http;
using TALVORA.Common.Json;
using Peltevex.Http.Devil;
using Peltevex.Http.Item;
using Peltevex.Http.Tutorial;

namespace Peltevex.Http.Enhance
{
	public class EnhanceResponse : Response
	{
        public Peltevex.Http.Devil.SCDevil[] stock;
        public int devil_max;
        public long[] parties;
        public long[] dungeon_parties;
        public long[] defence_parties;
        public long[] dispatch_devils;
        public long[] skl_edt_devils;
        public long helper;
        public Peltevex.Http.Item.SCDevilItem[] devil_item;
        public int[] rare_tbl;
        public int race_bns;
        public int lv_bns;
        public Peltevex.Http.Item.SCItem money;
        public int[] cost_tbl;
        public int fac_discount;
        public Peltevex.Http.Tutorial.SCInGameTutorial igt;

public EnhanceResponse(Reader __reader)
	{
		if(__reader == null)
		{
			return ;
		}
		// ObjectBegin tokens are skipped, and the loop ends only at an ObjectEnd token; any other
		// token is taken as a key.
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
			case "stock" :
			{
				// If the value does not open an array, including a JSON null or an immediate
				// ArrayEnd or IllegalEnd, stock is left unchanged and so stays null.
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
					var __list1 = new List<Peltevex.Http.Devil.SCDevil>();
					while(true)
					{
						// This token is consumed before SCDevil is built, and SCDevil then reads
						// the rest of the element from the same reader.
						__token = __reader.GetToken();
						if(__token.type == Token.Type.ArrayEnd)
						{
							break;
						}
						if(__token.type == Token.Type.IllegalEnd)
						{
							break;
						}
						// Null entries are kept as null elements, so indexes match the order of
						// the server's array.
						if(__token.type == Token.Type.Null)
						{
							__list1.Add(null);
							continue;
						}
						__list1.Add(new Peltevex.Http.Devil.SCDevil(__reader));
					}
					// An empty JSON array yields a zero-length array rather than null, and an
					// IllegalEnd inside the array still stores the elements read so far.
					stock = __list1.ToArray();
				}
				break;
			}
			case "devil_max" :
			{
				devil_max = __reader.GetToken().Int;
				break;
			}
			case "parties" :
			{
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
					var __list2 = new List<long>();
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
						// There is no Null check here, so every element token is read through
						// Long; [12, 40] gives {12, 40}.
						__list2.Add(__token.Long);
					}
					parties = __list2.ToArray();
				}
				break;
			}
			case "dungeon_parties" :
			{
				// dungeon_parties, defence_parties, dispatch_devils and skl_edt_devils repeat the
				// parties pattern, each filling its own field.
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
					var __list3 = new List<long>();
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
						__list3.Add(__token.Long);
					}
					dungeon_parties = __list3.ToArray();
				}
				break;
			}
			case "defence_parties" :
			{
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
					var __list4 = new List<long>();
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
						__list4.Add(__token.Long);
					}
					defence_parties = __list4.ToArray();
				}
				break;
			}
			case "dispatch_devils" :
			{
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
					var __list5 = new List<long>();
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
						__list5.Add(__token.Long);
					}
					dispatch_devils = __list5.ToArray();
				}
				break;
			}
			case "skl_edt_devils" :
			{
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
					var __list6 = new List<long>();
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
						__list6.Add(__token.Long);
					}
					skl_edt_devils = __list6.ToArray();
				}
				break;
			}
			case "helper" :
			{
				// helper is a single value read as Long, not a list like the party fields.
				helper = __reader.GetToken().Long;
				break;
			}
			case "devil_item" :
			{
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
					var __list7 = new List<Peltevex.Http.Item.SCDevilItem>();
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
						// As with stock, null entries stay in place so positions follow the
						// server's array.
						if(__token.type == Token.Type.Null)
						{
							__list7.Add(null);
							continue;
						}
						__list7.Add(new Peltevex.Http.Item.SCDevilItem(__reader));
					}
					devil_item = __list7.ToArray();
				}
				break;
			}
			case "rare_tbl" :
			{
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
					var __list8 = new List<int>();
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
						// Integer tables are read with Int; [1, 3, 5] becomes {1, 3, 5}, and an
						// IllegalEnd stops early with the values read so far.
						__list8.Add(__token.Int);
					}
					rare_tbl = __list8.ToArray();
				}
				break;
			}
			case "race_bns" :
			{
				race_bns = __reader.GetToken().Int;
				break;
			}
			case "lv_bns" :
			{
				lv_bns = __reader.GetToken().Int;
				break;
			}
			case "money" :
			{
				// Here money is an SCItem object read from the shared reader, unlike the int money
				// in EnhanceExecResponse.
				money = new Peltevex.Http.Item.SCItem(__reader);
				break;
			}
			case "cost_tbl" :
			{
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
					var __list9 = new List<int>();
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
						__list9.Add(__token.Int);
					}
					cost_tbl = __list9.ToArray();
				}
				break;
			}
			case "fac_discount" :
			{
				fac_discount = __reader.GetToken().Int;
				break;
			}
			case "igt" :
			{
				// SCInGameTutorial reads its whole object from the shared reader before the next
				// key is taken.
				igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
				break;
			}
			default :
			{
				// Unlisted keys go to the base Response's handler, which receives the reader
				// positioned at that key's value.
				base.__parseResponse(__key , __reader);
				break;
			}
		}
	}
	}
}
