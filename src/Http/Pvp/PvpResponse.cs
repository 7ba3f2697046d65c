/*
 * Parses the main PvP reply. The constructor walks the top-level keys, and __parseResponse reads
 * the user, the ranking and tier ints, two arrays of SCReward, an array of dialog strings, an
 * in-game tutorial object and a review flag, all from the same reader. It passes other keys to the
 * base Response.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Pvp
{

	public class PvpResponse : Response
	{
		public Peltevex.Http.User.SCUser user = null;
		public int ranking_point = 0;
		public int tier = 0;
		public int rank = 0;
		public int daily_victory_bonus = 0;
		public SCReward[] reward_list = null;
		public SCReward[] reward_rank_list = null;
		public string[] dialog_mes = null;
		public Peltevex.Http.Tutorial.SCInGameTutorial igt = null;
		public bool is_review = false;
		private static Dictionary<string, int> css = null;

		public PvpResponse(Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			while (true)
			{
				Token __t = __reader.GetToken();
				if (__t.type == Token.Type.ObjectBegin)
				{
					continue;
				}
				else if (__t.type == Token.Type.ObjectEnd)
				{
					break;
				}

				__parseResponse(__t.GetString(), __reader);
			}
		}

		protected override void
		__parseResponse(string __key, Reader __reader)
		{
			switch (__key)
			{
			case "user":
			{
				user = new Peltevex.Http.User.SCUser(__reader);
				break;
			}
			case "ranking_point":
			{
				ranking_point = __reader.GetToken().Int;
				break;
			}
			case "tier":
			{
				tier = __reader.GetToken().Int;
				break;
			}
			case "rank":
			{
				rank = __reader.GetToken().Int;
				break;
			}
			case "daily_victory_bonus":
			{
				daily_victory_bonus = __reader.GetToken().Int;
				break;
			}
			case "reward_list":
			{
				// reward_list is filled only when the value begins with ArrayBegin. A JSON null or
				// an error token leaves it null, and [] gives a zero-length array.
				Token __t = __reader.GetToken();
				if (__t.type == Token.Type.ArrayEnd)
				{
					/* none */
				}
				else if (__t.type == Token.Type.Error)
				{
					/* none */
				}
				else if (__t.type == Token.Type.ArrayBegin)
				{
					List<SCReward> __list = new List<SCReward>();
					while (true)
					{
						// ArrayEnd or Error ends the loop, and a Null element becomes a null
						// entry. Any other token starts an SCReward that reads the rest of its
						// object.
						__t = __reader.GetToken();
						if (__t.type == Token.Type.ArrayEnd)
						{
							break;
						}
						else if (__t.type == Token.Type.Error)
						{
							break;
						}
						else if (__t.type == Token.Type.Null)
						{
							__list.Add(null);
						}
						else
						{
							__list.Add(new SCReward(__reader));
						}
									}
					reward_list = __list.ToArray();
				}
				break;
			}
			case "reward_rank_list":
			{
				// reward_rank_list follows the same rules as reward_list.
				Token __t = __reader.GetToken();
				if (__t.type == Token.Type.ArrayEnd)
				{
					/* none */
				}
				else if (__t.type == Token.Type.Error)
				{
					/* none */
				}
				else if (__t.type == Token.Type.ArrayBegin)
				{
					List<SCReward> __list = new List<SCReward>();
					while (true)
					{
						__t = __reader.GetToken();
						if (__t.type == Token.Type.ArrayEnd)
						{
							break;
						}
						else if (__t.type == Token.Type.Error)
						{
							break;
						}
						else if (__t.type == Token.Type.Null)
						{
							__list.Add(null);
						}
						else
						{
							__list.Add(new SCReward(__reader));
						}
									}
					reward_rank_list = __list.ToArray();
				}
				break;
			}
			case "dialog_mes":
			{
				// The same array rules apply here, but the elements are plain values rather than
				// objects.
				Token __t = __reader.GetToken();
				if (__t.type == Token.Type.ArrayEnd)
				{
					/* none */
				}
				else if (__t.type == Token.Type.Error)
				{
					/* none */
				}
				else if (__t.type == Token.Type.ArrayBegin)
				{
					List<string> __list = new List<string>();
					while (true)
					{
						__t = __reader.GetToken();
						if (__t.type == Token.Type.ArrayEnd)
						{
							break;
						}
						else if (__t.type == Token.Type.Error)
						{
							break;
						}
						// Each string element is taken from the token itself with no nested reader
						// call, so ["a","b"] gives dialog_mes two entries.
						__list.Add(__t.String);
					}
					dialog_mes = __list.ToArray();
				}
				break;
			}
			case "igt":
			{
				igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
				break;
			}
			case "is_review":
			{
				// is_review stays false unless the reply carries the key.
				is_review = __reader.GetToken().Bool;
				break;
			}
			default:
			{
				// Unhandled keys go to the base Response parser.
				base.__parseResponse(__key, __reader);
				break;
			}
			}
		}
	}
}
