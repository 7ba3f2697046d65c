/*
 * Holds the reply to the continue request: the constructor walks the top-level JSON object key by
 * key, keeps cp_num, and passes any other key to the base Response parser.
 */
using System;
using System.Text;
using TALVORA.Common.Json;

namespace Peltevex
{
  namespace Http
  {
    namespace Battle
    {
      public class BattleContinueResponse : TALVORA.Http.Response
      {

        public int cp_num;

        public BattleContinueResponse(Reader __reader)
        {
          if(__reader == null) return;
          for(;;) {
            Token token = __reader.GetToken();
            if(token.type == Token.Type.ObjectBegin) { continue; }
            if(token.type == Token.Type.ObjectEnd) { break; }
            __parseResponse(token.GetString(), __reader);
          }
        }

        protected override void __parseResponse(string __key, Reader __reader)
        {
          switch(__key) {
          case "cp_num":
            // Reads exactly one token; a missing key leaves cp_num at 0.
            cp_num = __reader.GetToken().Int;
            break;
          default:
            base.__parseResponse(__key, __reader);
            break;
          }
        }
      }
    }
  }
}
