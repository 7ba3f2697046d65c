/*
 * Extends SCDataImage with an int type and a desc string read from JSON; the reader constructor
 * feeds each key to __parseResponse, which handles those two keys itself.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Prize
{
	public class SCBDPrize : SCDataImage
	{
		public int type = 0;
		public string desc = null;

		public SCBDPrize()
		{

		}

		public
		SCBDPrize(Reader __reader)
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
			case "type":
			{
				type = __reader.GetToken().Int;
				break;
			}
			case "desc":
			{
				desc = __reader.GetToken().String;
				break;
			}
			default:
			{
				// Every other key is left to SCDataImage's parser, together with its value.
				base.__parseResponse(__key, __reader);
				break;
			}
			}
		}
	}
}
