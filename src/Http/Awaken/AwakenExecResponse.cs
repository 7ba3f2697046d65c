/*
 * Reads the AwakenExec reply into two SCDevil values, result_devil and devil_status. Each is built
 * on the shared reader from the value after its key, and other keys go to the base class. A key
 * that is absent leaves its field null.
 */
using TALVORA.Common.Json;
using Peltevex.Http.Devil;

namespace Peltevex.Http.Awaken
{
    public class AwakenExecResponse : TALVORA.Http.Response
    {
        public SCDevil result_devil;

        public SCDevil devil_status;

        public AwakenExecResponse(Reader __reader)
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
                case "result_devil":
                    {
                        // SCDevil reads from the same reader, so it has to consume the whole value
                        // before the loop reads the next key.
                        result_devil = new SCDevil(__reader);
                        break;
                    }
                case "devil_status":
                    {
                        devil_status = new SCDevil(__reader);
                        break;
                    }
                default:
                    base.__parseResponse(__key, __reader);
                    break;
            }
        }
    }
}
