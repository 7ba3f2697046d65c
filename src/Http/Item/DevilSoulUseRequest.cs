namespace Peltevex.Http.Item {
    using System;

    /**
     * <summary>/item/devil_soul_use request</summary>
     */
    public class DevilSoulUseRequest : TALVORA.Http.Request {

        /**
        * <summary> uniq_id </summary>
        */
        public long uniq_id;

        /**
        * <summary> number </summary>
        */
        public int num;

        /**
         * <summary>default constructor</summary>
         */
        private DevilSoulUseRequest() {
           Setting();
        }

        /**
        * <summary> optional field constructor </summary>
        */
        private DevilSoulUseRequest(long uniq_id, int num) {

           this.uniq_id = uniq_id;

           // Both fields are sent even when they are left at 0 by the default constructor.
           this.num = num;

           Setting();
        }

        /**
         * <summary>common Setting</summary>
         */
        private void Setting() {
            Url = "DevilSoulUse.do";
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        /**
        * <summary>static constructor</summary>
        */
        public static DevilSoulUseRequest Create() {
            return new DevilSoulUseRequest();
        }

        /**
        * <summary>static constructor</summary>
        */
        public static DevilSoulUseRequest Create(long uniq_id, int num) {
            return new DevilSoulUseRequest(uniq_id, num);
        }

        /**
         * <summary>Setting post field</summary>
        */
        protected override void SetupField(TALVORA.Http.Connection __hc) {

            __hc.AddField("uniq_id", uniq_id.ToString()); // uniq_id
            // num is sent as given; no range check is made on the client.
            __hc.AddField("num", num.ToString()); // number
        }

        /**
         * <summary>packet convert inherited class</summary>
         */
        protected override TALVORA.Http.Response Parse(string __text) {

            // The response has no fields of its own; only the result code and message are used.
            TALVORA.Common.Json.Reader __reader  = new TALVORA.Common.Json.Reader(__text);
            DevilSoulUseResponse __response    = new DevilSoulUseResponse(__reader);

            ResCode = __response.res_code;
            ErrMsg  = __response.msg;

            // type create
            return __response;
        }
    }

    /**
     * <summary>devil soul use response</summary>
     */
    public class DevilSoulUseResponse : TALVORA.Http.Response {

        /**
        * <summary> packet structure ref data </summary>
        * <param name="__reader"> this packet structure reader </param>
        */
        public DevilSoulUseResponse(TALVORA.Common.Json.Reader __reader) {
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
                // Every key, including res_code and msg, is handled by the base response parser.
                default: base.__parseResponse(__key, __reader); break;
            }
        }
    }
}
