/*
 * Decodes the reply to a shop purchase. The constructor walks one JSON object and keeps the usr
 * block as an SCUser. Every other key goes to the base Response parser.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Shop
{
    public class ShopBuyResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// ユーザー情報
        /// </summary>
        public Peltevex.Http.User.SCUser usr;

        /// <summary>
        /// With a null reader, usr stays null and nothing is read.
        /// </summary>
        public ShopBuyResponse(Reader __reader)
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
                case "usr":
                {
                    // SCUser reads its own nested object from the same reader, leaving it
                    // positioned at the next key of this reply.
                    this.usr = new Peltevex.Http.User.SCUser(__reader);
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
