/*
 * Decodes the society status reply into two flags, is_clear_mission and is_rankup. The constructor
 * walks one JSON object, and __parseResponse reads each flag from a single Bool token. It passes
 * every other key to the base Response parser.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Society
{
    public class SocietyResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// ミッション報酬もらったかどうか true:まだもらっていないミッションが残っている false:もらったミッションのみ
        /// </summary>
        public bool is_clear_mission;

        /// <summary>
        /// 昇格フラグ true:昇格条件が達成された false:それ以外
        /// </summary>
        public bool is_rankup;

        /// <summary>
        /// A null reader leaves both flags false, which looks the same as a reply that sent false.
        /// </summary>
        public SocietyResponse(Reader __reader)
        {
            if (__reader == null)
            {
                return;
            }

            for (;;)
            {
                Token __t = __reader.GetToken();
                if (__t.type == Token.Type.ObjectBegin)
                {
                    continue;
                }
                if (__t.type == Token.Type.ObjectEnd)
                {
                    break;
                }

                this.__parseResponse(__t.GetString(), __reader);
            }
        }

        protected override void __parseResponse(string __key, Reader __reader)
        {
            switch (__key)
            {
                // Each flag consumes exactly one token, so the constructor loop's next read is the
                // following key.
                case "is_clear_mission":
                {
                    this.is_clear_mission = __reader.GetToken().Bool;
                    break;
                }
                case "is_rankup":
                {
                    this.is_rankup = __reader.GetToken().Bool;
                    break;
                }
                default:
                {
                    // Keys other than the two flags are left to the base parser, which must
                    // consume their value.
                    base.__parseResponse(__key, __reader);
                    break;
                }
            }
        }
    }
}
