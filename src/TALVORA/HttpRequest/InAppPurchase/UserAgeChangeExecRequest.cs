/*
 * Builds the request that sends a date, given as year, month and day, to the
 * iap/UserAgeChangeExec.do endpoint. It uses the same server, user agent, key and 15-second
 * timeout as the purchase-start request and registers itself with Manager during construction.
 * Parse turns the reply into a UserAgeChangeExecResponse and copies its result code and message
 * onto ResCode and ErrMsg.
 */
using UnityEngine;
using TALVORA.Http;
using TALVORA.Common.Json;
namespace TALVORA.HttpRequest.InAppPurchase
{
    public class UserAgeChangeExecRequest : Request
    {
		public int year;
		public int month;
		public int day;

        private UserAgeChangeExecRequest() { Setting(); }
        /// <summary>
        /// Values are stored as given, and nothing checks whether the month or day is in range.
        /// </summary>
        private UserAgeChangeExecRequest(int year, int month, int day)
        {
			this.year = year;
			this.month = month;
			this.day = day;
            Setting();
        }

        void Setting()
        {
            Url = "iap/UserAgeChangeExec.do";
            Server = Manager.ServerRoot["sim"];
            UserAgent = Manager.UserAgent["sim"];
            EncryptKey = Manager.AccountEncryptKey;
            TimeoutTime = 15.0f;
            IsPostMethod = false;
            Manager.Add(this);
        }


        public static UserAgeChangeExecRequest Create()
        { 
            return new UserAgeChangeExecRequest();
        }
        public static UserAgeChangeExecRequest Create(int year, int month, int day)
        { 
            return new UserAgeChangeExecRequest(year, month, day);
        }

        #region Set/Parse

        protected override void SetupField(Connection __hc)
        {
            // Numbers are sent without padding, so 2010, 4, 1 goes out as "2010", "4", "1".
            __hc.AddField("year", year.ToString());
            __hc.AddField("month", month.ToString());
            __hc.AddField("day", day.ToString());
        }

        protected override Response Parse(string __text)
        {
            Reader reader = new Reader(__text);
            UserAgeChangeExecResponse response = new UserAgeChangeExecResponse(reader);
            ResCode = response.res_code;
            ErrMsg = response.msg;
            return response;
        }

        #endregion
    }
}
