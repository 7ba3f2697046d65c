/*
 * Holds one present parsed from JSON. The reader constructor loops over keys, and __parseResponse
 * fills the present's own fields and builds a nested SCDevil for dvl. Any other key goes to
 * SCPrize's parser, which fills type, id, num and param or skips the value.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Present
{

	public class SCPresent : Peltevex.Http.Prize.SCPrize
	{
		public long present_id = 0;
		public string message = null;
		public string name = null;
		public long create_ts = 0;
		public long receive_ts = 0;
		public Peltevex.Http.Devil.SCDevil dvl = null;

		public SCPresent()
		{

		}

		public
		SCPresent(Reader __reader)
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
			case "present_id":
			{
				present_id = __reader.GetToken().Long;
				break;
			}
			case "message":
			{
				message = __reader.GetToken().String;
				break;
			}
			case "name":
			{
				name = __reader.GetToken().String;
				break;
			}
			case "create_ts":
			{
				create_ts = __reader.GetToken().Long;
				break;
			}
			case "receive_ts":
			{
				receive_ts = __reader.GetToken().Long;
				break;
			}
			case "dvl":
			{
				dvl = new Peltevex.Http.Devil.SCDevil(__reader);
				break;
			}
			default:
			{
				// SCPrize skips keys that neither class knows, which leaves the reader at the next
				// key.
				base.__parseResponse(__key, __reader);
				break;
			}
			}
		}
	}
}
