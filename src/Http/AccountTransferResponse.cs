/*
 * Reads the account-transfer reply into account_id, transfer_id and uuid as strings and year,
 * month and day as ints, passing any other key to the base parser.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http
{
    //
    // 引継番号取得レスポンスデータクラス
    //
    public class AccountTransferResponse : TALVORA.Http.Response
    {

        // アカウントID
        public string account_id;

        //アカウント引き継ぎ用ID
        public string transfer_id;

        public string uuid;

        // 前回ログインしている日
        public int year;
        public int month;
        public int day;



        // Http通信の結果から作成
        public AccountTransferResponse(Reader __reader)
        {
            // A null reader returns at once, leaving the strings null and the date parts 0.
            if (__reader == null)
            {
                return;
            }

            // Opening braces are skipped and the first ObjectEnd stops the loop; each other token
            // is a key whose value __parseResponse consumes.
            for (; ; )
            {
                Token __token = __reader.GetToken();
                if (__token.type == Token.Type.ObjectBegin)
                {
                    continue;
                }
                if (__token.type == Token.Type.ObjectEnd)
                {
                    break;
                }
                __parseResponse(__token.GetString(), __reader);
            }
        }


        // JSONオブジェクトをレスポンスデータに格納する
        protected override void __parseResponse(string __key, Reader __reader)
        {
            switch (__key)
            {
                // Each case reads exactly one token, the value, so the next GetToken in the
                // constructor returns the following key.
                case "account_id":
                    account_id = __reader.GetToken().String;
                    break;
                case "transfer_id":
                    transfer_id = __reader.GetToken().String;
                    break;
                case "uuid":
                    uuid = __reader.GetToken().String;
                    break;
                case "year":
                    year = __reader.GetToken().Int;
                    break;
                case "month":
                    month = __reader.GetToken().Int;
                    break;
                case "day":
                    day = __reader.GetToken().Int;
                    break;
                default:
                    base.__parseResponse(__key, __reader);
                    break;
            }
        }
    }
}
