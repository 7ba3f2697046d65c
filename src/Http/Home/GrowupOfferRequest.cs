namespace Peltevex.Http.Home {
    using System;

    /**
     * <summary>growup offer request</summary>
     */
    public class GrowupOfferRequest : TALVORA.Http.Request {

        /**
        * <summary> my uniq id </summary>
        */
        public long uniq;

        /**
         * <summary>default constructor</summary>
         */
        private GrowupOfferRequest() {
           // Setting also registers the request with the manager, so every constructor must end by
           // calling it.
           Setting();
        }

        /**
        * <summary> optional field constructor </summary>
        */
        private GrowupOfferRequest(long uniq) {

           this.uniq = uniq;

           Setting();
        }

        /**
         * <summary>common Setting</summary>
         */
        private void Setting() {
            Url = "GrowupOffer.do";
            // Both server root and user agent are taken from the "sim" entry; that key must exist
            // in the manager's tables or the lookup fails.
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            // Timeout is 5 seconds; the item list request uses 10.
            TimeoutTime = 5f;
            // Sent as GET, so the fields added in SetupField travel as query parameters.
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        /**
        * <summary>static constructor</summary>
        */
        public static GrowupOfferRequest Create() {
            return new GrowupOfferRequest();
        }

        /**
        * <summary>static constructor</summary>
        */
        public static GrowupOfferRequest Create(long uniq) {
            return new GrowupOfferRequest(uniq);
        }

        /**
         * <summary>Setting post field</summary>
        */
        protected override void SetupField(TALVORA.Http.Connection __hc) {

            // When built with Create() and no argument, uniq is sent as "0".
            __hc.AddField("uniq", uniq.ToString()); // my uniq id
        }

        /**
         * <summary>packet convert inherited class</summary>
         */
        protected override TALVORA.Http.Response Parse(string __text) {

            TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
            GrowupOfferResponse __response    = new GrowupOfferResponse(__reader);

            // The result code and error message are copied onto the request so callers can check
            // for failure without casting the response.
            ResCode = __response.res_code;
            ErrMsg  = __response.msg;

            // type create
            return __response;
        }
    }

    /**
     * <summary>growup offer response</summary>
     */
    public class GrowupOfferResponse : TALVORA.Http.Response {

        /**
         * <summary> offer data</summary>
         */
        public Peltevex.Http.Offer.SCGrowupOffer offer_data;

        /**
        * <summary> packet structure ref data </summary>
        * <param name="__reader"> this packet structure reader </param>
        */
        public GrowupOfferResponse(TALVORA.Common.Json.Reader __reader) {
            if (__reader == null) {
                return;
            }
            while (true) {
                TALVORA.Common.Json.Token __key = __reader.GetToken();

                if (__key.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
                    continue;
                }
                if (__key.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
                    break;
                }

                __parseResponse(__key.GetString(), __reader);
            }
        }

        /**
        * <summary> yml file inner fuction </summary>
        * <param name="__key"> field key </param>
        * <param name="__reader"> this yml reader </param>
        */
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
            switch (__key) {
                // The nested reader consumes the whole offer object; keys not handled here fall
                // through to the base response, which handles common fields such as res_code and
                // msg.
                case "offer_data": offer_data = new Peltevex.Http.Offer.SCGrowupOffer(__reader); break;
                default: base.__parseResponse(__key, __reader); break;
            }
        }
    }
}
