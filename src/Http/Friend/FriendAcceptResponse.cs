/*
 * Reads the reply to an accept call. The constructor walks the JSON object token by token,
 * skipping opening braces and stopping at the first closing one. It passes each key to
 * __parseResponse, which has no cases of its own and hands every key to the base Response. A null
 * reader leaves the defaults.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Friend
{
    public class FriendAcceptResponse : TALVORA.Http.Response
    {
        public FriendAcceptResponse(Reader __reader)
        {
            if (__reader == null) return;
            while(true)
            {
                Token token = __reader.GetToken();
                if(token.type == Token.Type.ObjectBegin) continue;
                if(token.type == Token.Type.ObjectEnd) break;
                __parseResponse(token.GetString(), __reader);
            }
        }

        protected override void __parseResponse(string __key, Reader __reader)
        {
            switch (__key)
            {
            default:
                {
                    base.__parseResponse(__key, __reader);
                    break;
                }
            }
        }
    }
}
