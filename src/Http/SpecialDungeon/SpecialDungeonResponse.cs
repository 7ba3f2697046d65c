/*
 * Reads a reply holding a categories array of SCCategory and a usr object. The constructor loop
 * feeds each key to __parseResponse, which reads those two keys and defers all others, null
 * included, to the Response base handler.
 */
using TALVORA.Http;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.SpecialDungeon
{
    public class SpecialDungeonResponse : Response
    {
		public SCCategory[] categories;

		public Peltevex.Http.User.SCUser usr;

		public SpecialDungeonResponse(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null)
			{
				return;
			}
			for (;;)
			{
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin)
				{
				}
				else
				{
					if (token.type == Token.Type.ObjectEnd)
					{
						break;
					}
					this.__parseResponse(token.GetString(), __reader);
				}
			}
		}

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			if (__key != null)
			{
				if (__key == "categories")
				{
					Token token = __reader.GetToken();
					// Anything but ArrayBegin leaves categories null, and [] gives an empty array.
					// JSON null elements become null entries, so [{...}, null] has length 2.
					if ((token.type != Token.Type.ArrayEnd) && (token.type != Token.Type.Invalid))
					{
						if (token.type == Token.Type.ArrayBegin)
						{
							System.Collections.Generic.List<SCCategory> list = new System.Collections.Generic.List<SCCategory>();
							for (;;)
							{
								token = __reader.GetToken();
								if (token.type == Token.Type.ArrayEnd)
								{
									break;
								}
								if (token.type == Token.Type.Invalid)
								{
									break;
								}
								if (token.type == Token.Type.Null)
								{
									list.Add(null);
								}
								else
								{
									list.Add(new SCCategory(__reader));
								}
							}
							this.categories = list.ToArray();
						}
					}
					// Returns even when the array was not read, so a categories key never reaches
					// the base handler.
					return;
				}
				if (__key == "usr")
				{
					this.usr = new Peltevex.Http.User.SCUser(__reader);
					return;
				}
				base.__parseResponse(__key, __reader);
			}
			else
			{
				base.__parseResponse(__key, __reader);
			}
		}
	}
}
