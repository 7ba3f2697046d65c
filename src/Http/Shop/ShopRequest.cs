/*
 * Describes a parameterless, non-POST call to Shop.do whose reply is decoded into a ShopResponse.
 * Create runs Setting, which configures the call and registers it with the HTTP manager. Parse
 * then copies the reply's res_code and msg onto the request.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Shop
{
    public class ShopRequest : TALVORA.Http.Request
    {
        private ShopRequest()
        {
            this.Setting();
        }

        private void Setting()
        {
            this.Url = "Shop.do";
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            this.TimeoutTime = 5.0f;

            this.IsPostMethod = false;

            TALVORA.Http.Manager.Add(this);
        }

        public static ShopRequest Create()
        {
            return new ShopRequest();
        }

        /// <summary>
        /// Shop.do takes no query fields, so nothing is added.
        /// </summary>
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
        }

        /// <summary>
        /// Builds a fresh Reader over the whole body text, so ShopResponse starts reading at the
        /// reply's outermost object.
        /// </summary>
        protected override TALVORA.Http.Response Parse(string __text)
        {
            Reader __r = new Reader(__text);
            ShopResponse __res = new ShopResponse(__r);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;

            return __res;
        }
    }
}
