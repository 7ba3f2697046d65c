/*
 * Parses the BattleAssistThank reply by reading an int fame and handing every other key to the
 * base class. The constructor loops over keys until the object's closing token.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Battle
{
    public class BattleAssistThankResponse : TALVORA.Http.Response
    {
        public int fame;

        /// <summary>
        /// A null reader leaves fame at 0.
        /// </summary>
        public BattleAssistThankResponse(Reader __reader)
        {
            if (__reader == null)
            {
                return;
            }
            while (true)
            {
                Token token = __reader.GetToken();
                if (token.type == Token.Type.ObjectBegin)
                {
                    continue;
                }
                if (token.type == Token.Type.ObjectEnd)
                {
                    break;
                }
                __parseResponse(token.GetString(), __reader);
            }
        }

        protected override void __parseResponse(string __key, Reader __reader)
        {
            switch (__key)
            {
                case "fame":
                    {
                        // fame stays 0 if the key is absent.
                        fame = __reader.GetToken().Int;
                        break;
                    }
                default:
                    base.__parseResponse(__key, __reader);
                    break;
            }
        }
    }
}
