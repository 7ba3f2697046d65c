/*
 * Parses the JSON reply to a PvP battle result into the enemy user, a reward, an SCPvp record and
 * the player's own user data. The constructor feeds each top-level key to __parseResponse, which
 * builds each value with that type's reader constructor. Unknown keys go to the base Response
 * parser, and absent keys leave their field null.
 */
namespace Peltevex.Http.Battle
{
    public class PvpBattleResultResponse : TALVORA.Http.Response
    {
        public Peltevex.Http.User.SCUser enemy_user;

        public Peltevex.Http.Result.SCReward reward;
        public SCPvp pvp;

        public Peltevex.Http.User.SCUser usr;

        // コンストラクタ
        public PvpBattleResultResponse(TALVORA.Common.Json.Reader __reader)
        {
            if (__reader == null) return;

            while (true)
            {
                TALVORA.Common.Json.Token __t = __reader.GetToken();
                if (__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
                if (__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;

                this.__parseResponse(__t.GetString(), __reader);
            }

        }

        // パース
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch (__key)
            {
                // enemy_user and usr are both SCUser but are filled from separate keys, so a reply
                // may carry one, both or neither.
                case "enemy_user":
                    this.enemy_user = new Peltevex.Http.User.SCUser(__reader);
                    break;
                case "reward":
                    this.reward = new Peltevex.Http.Result.SCReward(__reader);
                    break;
                case "pvp":
                    this.pvp = new SCPvp(__reader);
                    break;
                case "usr":
                    this.usr = new Peltevex.Http.User.SCUser(__reader);
                    break;
                default:
                    base.__parseResponse(__key, __reader);
                    break;
            }
        }
    }
}
