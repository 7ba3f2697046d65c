/*
 * Requests "BattleAssistSend.do" with three fields, an int type, a long card and an int skill, in
 * that order, and parses the reply into a BattleAssistSendResponse. Setting sets the sim server
 * and account key, a timeout of 5 and non-POST, then registers the instance with Manager.Add. For
 * that reason the three-argument constructor stores its values first.
 */
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Battle
{
    public class BattleAssistSendRequest : TALVORA.Http.Request
    {
        public int type;

        public long card;

        public int skill;

        private BattleAssistSendRequest()
        {
            Setting();
        }

        private BattleAssistSendRequest(int type, long card, int skill)
        {
            this.type = type;
            this.card = card;
            this.skill = skill;
            Setting();
        }

        private void Setting()
        {
            Url = "BattleAssistSend.do";
            Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5f;
            IsPostMethod = false;
            TALVORA.Http.Manager.Add(this);
        }

        public static BattleAssistSendRequest Create()
        {
            return new BattleAssistSendRequest();
        }

        public static BattleAssistSendRequest Create(int type, long card, int skill)
        {
            return new BattleAssistSendRequest(type, card, skill);
        }

        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            // For Create(2, 1001, 3) the fields sent are type="2", card="1001" and skill="3"; the
            // parameterless Create sends "0" for all three.
            __hc.AddField("type", type.ToString());
            __hc.AddField("card", card.ToString());
            __hc.AddField("skill", skill.ToString());
        }

        protected override TALVORA.Http.Response Parse(string __text)
        {
            Reader __reader = new Reader(__text);
            BattleAssistSendResponse __res = new BattleAssistSendResponse(__reader);
            ResCode = __res.res_code;
            ErrMsg = __res.msg;
            return __res;
        }
    }
}
