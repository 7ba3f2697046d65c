/*
 * Extends SCPrize with a nested SCMagatama, a nested SCDevil and an is_bonus flag. Its parser
 * handles these three keys and passes the rest to SCPrize, which reads the base fields or skips
 * the value.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Prize
{
	public class SCPrizeEx : SCPrize
	{
		public Peltevex.Http.Magatama.SCMagatama mgtm = null;
		public Peltevex.Http.Devil.SCDevil dvl = null;
		public bool is_bonus = false;

		public SCPrizeEx()
		{

		}

		public
		SCPrizeEx(Reader __reader)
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
		/// The base constructor copies type, id, num and param; this body then takes mgtm and dvl
		/// from the same source.
		/// </summary>
		public SCPrizeEx(SCPrizeEx prize) : base(prize)
		{
			this.mgtm = prize.mgtm;
			this.dvl = prize.dvl;
		}

		protected override void
		__parseResponse(string __key, Reader __reader)
		{
			switch (__key)
			{
			case "mgtm":
			{
				mgtm = new Peltevex.Http.Magatama.SCMagatama(__reader);
				break;
			}
			case "dvl":
			{
				dvl = new Peltevex.Http.Devil.SCDevil(__reader);
				break;
			}
			case "is_bonus":
			{
				is_bonus = __reader.GetToken().Bool;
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
