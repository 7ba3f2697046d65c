/*
 * Parses a Helper reply into the helper list, a helper_max count and an in-game tutorial object;
 * keys it does not know go to the base Response parser.
 */
using System;
using System.Collections.Generic;
using Peltevex.Http.Tutorial;

using TALVORA.Common.Json;

namespace Peltevex.Http.Party
{
	public class HelperResponse : TALVORA.Http.Response
	{
		public SCHelper[]		helpers;
		public int		helper_max;
		public Peltevex.Http.Tutorial.SCInGameTutorial		igt;

		/// <summary>
		/// A null reader returns at once, leaving helpers null and helper_max 0. Otherwise keys are
		/// dispatched until the object's closing brace.
		/// </summary>
		public HelperResponse(Reader __reader)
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
				case "helpers":
				{
					{
						Token token = __reader.GetToken();

			// helpers is assigned only when an array starts, and a JSON null element is stored as
			// a null slot. Code that reads helpers must therefore allow both for null entries and
			// for the field itself staying null.
			switch (token.type)
			{
				case Token.Type.ArrayEnd:
				case Token.Type.Error:
					break;

				case Token.Type.ArrayBegin:
					List<SCHelper> list = new List<SCHelper>();

				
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
						list.Add(new SCHelper(__reader));
					}
				}
					helpers = list.ToArray();
					break;
			}


					}
					break;
				}
				case "helper_max":
					helper_max = __reader.GetToken().Int;
					break;
				case "igt":
					igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
					break;
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}

	}
}
