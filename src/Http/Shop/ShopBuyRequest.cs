/*
 * Describes a non-POST call to ShopBuy.do that sends a product's uniq and offer_flag and decodes
 * the reply into a ShopBuyResponse. Either Create overload runs Setting, which fills in the URL,
 * the server and user agent stored under "sim", the account encrypt key and a timeout of 5.0, and
 * then registers the request with the HTTP manager. SetupField supplies the two query fields, and
 * Parse turns the body text into the response object.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Shop
{
    public class ShopBuyRequest : TALVORA.Http.Request
    {
        public long uniq;
        public int offer_flag;

        /// <summary>
        /// Used by the parameterless Create, which leaves uniq and offer_flag at 0, so SetupField
        /// still sends both as "0".
        /// </summary>
        private ShopBuyRequest()
        {
            this.Setting();
        }

        private ShopBuyRequest(long uniq, int offer_flag)
        {
            this.uniq = uniq;
            this.offer_flag = offer_flag;
            this.Setting();
        }

        private void Setting()
        {
            this.Url = "ShopBuy.do";
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            this.TimeoutTime = 5.0f;

            this.IsPostMethod = false;

            // Registration happens inside the constructor, so calling Create is enough to hand the
            // request to the manager; nothing here sends it separately.
            TALVORA.Http.Manager.Add(this);
        }

        public static ShopBuyRequest Create()
        {
            return new ShopBuyRequest();
        }

        public static ShopBuyRequest Create(long uniq, int offer_flag)
        {
            return new ShopBuyRequest(uniq, offer_flag);
        }

        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            __hc.AddField("uniq", this.uniq.ToString());
            __hc.AddField("offer_flag", this.offer_flag.ToString());
        }

        /// <summary>
        /// Copies res_code and msg onto the request, so a caller can check the outcome on the
        /// request itself as well as on the returned response.
        /// </summary>
        protected override TALVORA.Http.Response Parse(string __text)
        {
            Reader __r = new Reader(__text);
            ShopBuyResponse __res = new ShopBuyResponse(__r);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;

            return __res;
        }
    }
}
