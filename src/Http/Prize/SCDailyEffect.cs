/*
 * Parses a JSON object with a name, a nested SCNotification, an end timestamp and a nested
 * SCContinue. Each nested constructor reads from the shared reader and stops at its own closing
 * brace, so parsing resumes at this object's next key.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Prize
{
	public class SCDailyEffect
	{
		public string name = null;
		public Peltevex.Http.Notification.SCNotification notice_effect = null;
		public long term_end_ts = 0;
		public SCContinue continue_data = null;

		public SCDailyEffect()
		{

		}

		public
		SCDailyEffect(Reader __reader)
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

		protected virtual void
		__parseResponse(string __key, Reader __reader)
		{
			switch (__key)
			{
			case "name":
			{
				name = __reader.GetToken().String;
				break;
			}
			case "notice_effect":
			{
				notice_effect = new Peltevex.Http.Notification.SCNotification(__reader);
				break;
			}
			case "term_end_ts":
			{
				term_end_ts = __reader.GetToken().Long;
				break;
			}
			case "continue_data":
			{
				continue_data = new SCContinue(__reader);
				break;
			}
			default:
			{
				// Unknown keys have their values skipped; without this step the value would be
				// read as the next key.
				__reader.SkipValue();
				break;
			}
			}
		}
	}
}
