/*
 * Extends SCPrize with a txt string; the reader constructor sends each key to __parseResponse,
 * which reads txt itself and leaves the base fields and unknown keys to SCPrize.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Prize
{
	public class SCPrizeText : SCPrize
	{
		public string txt = null;

		public SCPrizeText()
		{

		}

		public
		SCPrizeText(Reader __reader)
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
			case "txt":
			{
				txt = __reader.GetToken().String;
				break;
			}
			default:
			{
				// SCPrize reads type, id, num or param here, or skips the value.
				base.__parseResponse(__key, __reader);
				break;
			}
			}
		}
	}
}
