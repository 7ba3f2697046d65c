/*
 * Parses the Party reply. It holds a devil capacity, the devils, summoners and parties lists, the
 * helper value, tutorial data, two max flags, and a set of limits given as a type, two id lists
 * and a grade. The constructor walks the top-level object, and __parseResponse either reads a
 * scalar token, hands a nested object to its own constructor, or runs an array loop. Unknown keys
 * go to the base Response parser. Every array field stays null unless its key arrives with an
 * array value.
 */
using System;
using System.Collections.Generic;
using Peltevex.Http.Devil;
using Peltevex.Http.Summoner;
using Peltevex.Http.Tutorial;

using TALVORA.Common.Json;

namespace Peltevex.Http.Party
{
	public class PartyResponse : TALVORA.Http.Response
	{
		public int		devil_max;
		public SCDevil[]		devils;
		public SCSummoner[]		summoners;
		public SCParty[]		parties;
		public long		helper;
		public Peltevex.Http.Tutorial.SCInGameTutorial		igt;
		public long		tut_organize_devil;
		public bool		is_magatama_max;
		public bool		is_card_max;
		public int		limit_type;
		public int[]		limit_smn_ids;
		public int[]		limit_race_ids;
		public int		limit_grade;

		/// <summary>
		/// A null reader returns immediately and leaves every field at its default: numbers 0,
		/// flags false, arrays and objects null.
		/// </summary>
		public PartyResponse(Reader __reader)
		{
			if (__reader == null)
			{
				return ;
			}

			for(;;)
			{
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin)
				{
					continue;
				}
				else if (token.type == Token.Type.ObjectEnd)
				{
					break ;
				}
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected override void __parseResponse(string __key, Reader __reader)
		{
			switch (__key)
			{
				case "devil_max":
					devil_max = __reader.GetToken().Int;
					break;
				case "devils":
				{
					{
						Token token = __reader.GetToken();

			// Each object array follows one pattern. The first token must be ArrayBegin, and
			// tokens are then read until ArrayEnd or Error. A Null element is kept as a null slot;
			// any other token is taken as the start of an element, and the element constructor
			// reads the rest. For example, [{...},null,{...}] gives three devils with the middle
			// one null.
			switch (token.type)
			{
				case Token.Type.ArrayEnd:
				case Token.Type.Error:
					break;

				case Token.Type.ArrayBegin:
					List<SCDevil> list = new List<SCDevil>();

				
				for(;;)
				{
					token = __reader.GetToken();
					if (token.type == Token.Type.ArrayEnd ||
					    token.type == Token.Type.Error)
					{
						break ;
					}
					
					if (token.type == Token.Type.Null)
					{
						list.Add(null);
					}
					else
					{
						list.Add(new SCDevil(__reader));
					}
				}
					devils = list.ToArray();
					break;
			}


					}
					break;
				}
				case "summoners":
				{
					{
						Token token = __reader.GetToken();

			switch (token.type)
			{
				case Token.Type.ArrayEnd:
				case Token.Type.Error:
					break;

				case Token.Type.ArrayBegin:
					List<SCSummoner> list = new List<SCSummoner>();

				
				for(;;)
				{
					token = __reader.GetToken();
					if (token.type == Token.Type.ArrayEnd ||
					    token.type == Token.Type.Error)
					{
						break ;
					}
					
					if (token.type == Token.Type.Null)
					{
						list.Add(null);
					}
					else
					{
						list.Add(new SCSummoner(__reader));
					}
				}
					summoners = list.ToArray();
					break;
			}


					}
					break;
				}
				case "parties":
				{
					{
						Token token = __reader.GetToken();

			// Each SCParty entry's currentDevils lookup depends on that entry's data array being
			// filled here.
			switch (token.type)
			{
				case Token.Type.ArrayEnd:
				case Token.Type.Error:
					break;

				case Token.Type.ArrayBegin:
					List<SCParty> list = new List<SCParty>();

				
				for(;;)
				{
					token = __reader.GetToken();
					if (token.type == Token.Type.ArrayEnd ||
					    token.type == Token.Type.Error)
					{
						break ;
					}
					
					if (token.type == Token.Type.Null)
					{
						list.Add(null);
					}
					else
					{
						list.Add(new SCParty(__reader));
					}
				}
					parties = list.ToArray();
					break;
			}


					}
					break;
				}
				case "helper":
					helper = __reader.GetToken().Long;
					break;
				case "igt":
					igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
					break;
				case "tut_organize_devil":
					tut_organize_devil = __reader.GetToken().Long;
					break;
				case "is_magatama_max":
					is_magatama_max = __reader.GetToken().Bool;
					break;
				case "is_card_max":
					is_card_max = __reader.GetToken().Bool;
					break;
				case "limit_type":
					limit_type = __reader.GetToken().Int;
					break;
				case "limit_smn_ids":
				{
					{
						Token token = __reader.GetToken();

			// The id lists hold plain ints. Each element token is converted with Int and has no
			// Null check, so [3,7] gives {3,7}. An Error token ends the list with the ids read so
			// far.
			switch (token.type)
			{
				case Token.Type.ArrayEnd:
				case Token.Type.Error:
					break;

				case Token.Type.ArrayBegin:
					List<int> list = new List<int>();

				
				for(;;)
				{
					token = __reader.GetToken();
					if (token.type == Token.Type.ArrayEnd ||
					    token.type == Token.Type.Error)
					{
						break ;
					}
					list.Add(token.Int);
				}
					limit_smn_ids = list.ToArray();
					break;
			}


					}
					break;
				}
				case "limit_race_ids":
				{
					{
						Token token = __reader.GetToken();

			// Same handling as limit_smn_ids. If the key is absent, limit_race_ids stays null
			// rather than becoming empty.
			switch (token.type)
			{
				case Token.Type.ArrayEnd:
				case Token.Type.Error:
					break;

				case Token.Type.ArrayBegin:
					List<int> list = new List<int>();

				
				for(;;)
				{
					token = __reader.GetToken();
					if (token.type == Token.Type.ArrayEnd ||
					    token.type == Token.Type.Error)
					{
						break ;
					}
					list.Add(token.Int);
				}
					limit_race_ids = list.ToArray();
					break;
			}


					}
					break;
				}
				case "limit_grade":
					limit_grade = __reader.GetToken().Int;
					break;
				// Keys not matched above, including any field the server adds later, reach the
				// base Response parser.
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}
}
