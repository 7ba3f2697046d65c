/*
 * Holds one helper entry from a reply: a fame number, a lock flag and the nested SCFriend. It has
 * no base parser, so __parseResponse skips the value of any unknown key with SkipValue to keep the
 * reader aligned on the next key.
 */
using System;
using Peltevex.Http.Friend;

using TALVORA.Common.Json;

namespace Peltevex.Http.Party
{
	public class SCHelper
	{
		public int		fame;
		public bool		is_lock;
		public SCFriend		friend;

		public SCHelper() {}

		public SCHelper(Reader __reader)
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

		protected virtual void __parseResponse(string __key, Reader __reader)
		{
			switch (__key)
			{
				case "fame":
					fame = __reader.GetToken().Int;
					break;
				case "is_lock":
					is_lock = __reader.GetToken().Bool;
					break;
				case "friend":
					// SCFriend's constructor consumes the whole nested object before the next key
					// is read.
					friend = new SCFriend(__reader);
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}
	}
}
