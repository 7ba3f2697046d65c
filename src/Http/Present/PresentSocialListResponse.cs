/*
 * Reads a reply object key by key. The constructor walks the tokens and hands each key to
 * __parseResponse, which consumes that key's value. It builds present_social_list from an array of
 * SCPresent objects, reads igt, and passes any other key to the base Response.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Present
{

	public class PresentSocialListResponse : Response
	{
		public SCPresent[] present_social_list = null;
		public Peltevex.Http.Tutorial.SCInGameTutorial igt = null;

		public PresentSocialListResponse(Reader __reader)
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
			case "present_social_list":
			{
				Token __t = __reader.GetToken();
				// If the value is not an array start, present_social_list stays null; this covers
				// an error token, a JSON null and any other value. An empty array gives a
				// zero-length array instead.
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
					List<SCPresent> __list = new List<SCPresent>();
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
							// The element's opening token was just read, so SCPresent's
							// constructor starts at its first key and stops at its ObjectEnd.
							__list.Add(new SCPresent(__reader));
						}
									}
					present_social_list = __list.ToArray();
				}
				break;
			}
			case "igt":
			{
				igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
				break;
			}
			default:
			{
				base.__parseResponse(__key, __reader);
				break;
			}
			}
		}
	}
}
