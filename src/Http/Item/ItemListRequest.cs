/*
 * Builds the item list call, which sends no fields. Create runs Setting, which registers the
 * request with the manager. Parse reads the reply through ItemListResponse and copies its result
 * code and message back onto the request.
 */
namespace Peltevex.Http.Item {

    /**
     * <summary>アイテム一覧リクエスト</summary>
     */
    public class ItemListRequest : TALVORA.Http.Request {

        /**
         * <summary>デフォルトコンストラクタ</summary>
         */
        private ItemListRequest() {
           Setting();
        }

        /**
         * <summary>共通Setting設定</summary>
         */
        private void Setting() {
            Url = "ItemList.do";
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            // The timeout here is 10, twice the 5 used by the other calls.
            TimeoutTime = 10f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        /**
        * <summary>静的コンストラクタ</summary>
        */
        public static ItemListRequest Create() {
            return new ItemListRequest();
        }

        /**
         * <summary>ポストフィールドの設定</summary>
        */
        protected override void SetupField(TALVORA.Http.Connection __hc) {
        }

        /**
         * <summary>パケット変換継承クラス</summary>
         */
        protected override TALVORA.Http.Response Parse(string __text) {

            // The reply body becomes one reader, and ItemListResponse consumes it to build the
            // result.
            TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
            ItemListResponse __response                = new ItemListResponse(__reader);

            ResCode = __response.res_code;
            ErrMsg  = __response.msg;

            // データ形式で生成
            return __response;
        }
    }
}
