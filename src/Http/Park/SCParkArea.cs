/*
 * Holds one park area parsed from a reply object: its quests, open and new flags, opening level,
 * drop, image and several display strings. It derives from SCDataImage, whose parser receives
 * every key not listed here. The parameterless constructor gives an empty instance with default
 * values.
 */
using System;
using System.Collections.Generic;
using Peltevex.Http.Map;
using Peltevex.Http.Quest;

using TALVORA.Common.Json;

namespace Peltevex.Http.Park
{
	public class SCParkArea : SCDataImage
	{
		public SCQuestPark[]		quests;
		public bool		is_open;
		public bool		is_new;
		public int		open_level;
		public bool		is_add;
		public SCDrop		drop;
		public string		devil_img;
		public string		chara_name;
		public string		chara_text;
		public string		area_name;
		public string		pref_name;
		public string		gimmick_name;

		public SCParkArea() {}

		/// <summary>
		/// Skipping ObjectBegin tokens lets this constructor work whether or not the opening brace
		/// was already read, as it is in the quests-style array loops that call element
		/// constructors after taking one token.
		/// </summary>
		public SCParkArea(Reader __reader)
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
				case "quests":
				{
					{
						Token token = __reader.GetToken();

			// Quest entries follow the same array rule: a JSON null is kept as a null slot, and an
			// Error token ends the list early with whatever was read so far.
			switch (token.type)
			{
				case Token.Type.ArrayEnd:
				case Token.Type.Error:
					break;

				case Token.Type.ArrayBegin:
					List<SCQuestPark> list = new List<SCQuestPark>();

				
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
						list.Add(new SCQuestPark(__reader));
					}
				}
					quests = list.ToArray();
					break;
			}


					}
					break;
				}
				case "is_open":
					is_open = __reader.GetToken().Bool;
					break;
				case "is_new":
					is_new = __reader.GetToken().Bool;
					break;
				case "open_level":
					open_level = __reader.GetToken().Int;
					break;
				case "is_add":
					is_add = __reader.GetToken().Bool;
					break;
				// SCDrop reads its own nested object from the reader, so the next key is read only
				// after that object has been fully consumed.
				case "drop":
					drop = new SCDrop(__reader);
					break;
				case "devil_img":
					devil_img = __reader.GetToken().String;
					break;
				case "chara_name":
					chara_name = __reader.GetToken().String;
					break;
				case "chara_text":
					chara_text = __reader.GetToken().String;
					break;
				case "area_name":
					area_name = __reader.GetToken().String;
					break;
				case "pref_name":
					pref_name = __reader.GetToken().String;
					break;
				case "gimmick_name":
					gimmick_name = __reader.GetToken().String;
					break;
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}
}
