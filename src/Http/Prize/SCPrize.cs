/*
 * Holds a prize's type, id, num and param, filled either key by key from a JSON reader or by
 * copying another SCPrize. Its __parseResponse is virtual, so subclasses handle their own keys
 * first and fall back here.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Prize
{
	public class SCPrize
	{
		public int type = 0;
		public int id = 0;
		public int num = 0;
		public string param = null;

		public SCPrize()
		{

		}

		public
		SCPrize(Reader __reader)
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

		/// <summary>
		/// Copies the four fields; a null argument throws a NullReferenceException.
		/// </summary>
		public SCPrize(SCPrize prize)
		{
			this.id = prize.id;
			this.num = prize.num;
			this.type = prize.type;
			this.param = prize.param;
		}

		protected virtual void
		__parseResponse(string __key, Reader __reader)
		{
			switch (__key)
			{
			case "type":
			{
				type = __reader.GetToken().Int;
				break;
			}
			case "id":
			{
				id = __reader.GetToken().Int;
				break;
			}
			case "num":
			{
				num = __reader.GetToken().Int;
				break;
			}
			case "param":
			{
				param = __reader.GetToken().String;
				break;
			}
			default:
			{
				// Keys not known here are skipped along with their values.
				__reader.SkipValue();
				break;
			}
			}
		}
	}
}
