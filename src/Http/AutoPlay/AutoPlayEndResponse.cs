/*
 * Parses the AutoPlayEnd reply by walking the object's keys until its closing token. Every key
 * goes straight to the base class, so res_code and msg, which the request reads, are the only
 * values in play.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.AutoPlay
{
    public class AutoPlayEndResponse : TALVORA.Http.Response
    {
        public AutoPlayEndResponse(Reader __reader)
        {
            if (__reader == null) { return; }
            while (true)
            {
                Token __token = __reader.GetToken();
                if (__token.type == Token.Type.ObjectBegin) { continue; }
                if (__token.type == Token.Type.ObjectEnd) { break; }
                __parseResponse(__token.GetString(), __reader);
            }
        }

        protected override void __parseResponse(string __key, Reader __reader)
        {
            base.__parseResponse(__key, __reader);
        }
    }
}
