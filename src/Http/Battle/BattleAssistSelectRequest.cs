/*
 * Requests "BattleAssistSelect.do" with a long card and an int skill, each sent as its ToString
 * text, and parses the reply into a BattleAssistSelectResponse. Both fields are assigned in the
 * constructor before Setting, because Setting ends by passing the instance to Manager.Add.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Battle
{
    public class BattleAssistSelectRequest : TALVORA.Http.Request
    {
        public long card;

        public int skill;

        private BattleAssistSelectRequest()
        {
            Setting();
        }

        private BattleAssistSelectRequest(long card, int skill)
        {
            this.card = card;
            this.skill = skill;
            Setting();
        }

        private void Setting()
        {
            Url = "BattleAssistSelect.do";
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        /// <summary>
        /// Both fields stay 0 here, so card=0 and skill=0 are sent unless they are set before
        /// SetupField runs.
        /// </summary>
        public static BattleAssistSelectRequest Create()
        {
            return new BattleAssistSelectRequest();
        }

        public static BattleAssistSelectRequest Create(long card, int skill)
        {
            return new BattleAssistSelectRequest(card, skill);
        }

        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            __hc.AddField("card", card.ToString());
            __hc.AddField("skill", skill.ToString());
        }

        /// <summary>
        /// ResCode and ErrMsg are copied from the parsed reply so the request carries the outcome.
        /// </summary>
        protected override TALVORA.Http.Response Parse(string __text)
        {
            Reader __reader = new Reader(__text);
            BattleAssistSelectResponse __res = new BattleAssistSelectResponse(__reader);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;
            return __res;
        }
    }
}
