/*
 * Holds one support assist: a uniq id, a skill number, the helping user and their devil card, all
 * read from JSON, plus a local thank_ state. uniq and skill are obscured types, assigned from the
 * plain long and int the reader returns. thank_ is never set by the parser; it starts at 0, which
 * equals Thank_None, and clear puts it back there.
 */
namespace Peltevex.Http.Battle
{
    public class SCAssist
    {// サポートアシスト

        public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong uniq;

        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt skill;

        public Peltevex.Http.User.SCUser user;

        public Peltevex.Http.Devil.SCObsDevil card;

        public const int Thank_None = 0; //!< 未送信
        public const int Thank_OK = 1; //!< 送信済み

        /// <summary>
        /// Only Thank_None and Thank_OK are defined for this field.
        /// </summary>
        public int thank_;

        // デフォルトコンストラクタ
        public SCAssist()
        {
        }



        // コンストラクタ
        public SCAssist(TALVORA.Common.Json.Reader __reader)
        {
            // A null reader leaves uniq and skill at their defaults and user and card null.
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
        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch (__key)
            {
                case "uniq":
                    this.uniq = __reader.GetToken().Long;
                    break;
                case "skill":
                    this.skill = __reader.GetToken().Int;
                    break;
                case "user":
                    this.user = new Peltevex.Http.User.SCUser(__reader);
                    break;
                case "card":
                    this.card = new Peltevex.Http.Devil.SCObsDevil(__reader);
                    break;
                default:
                    __reader.SkipValue();
                    break;
            }
        }

        /**
         * @brief 初期値に戻す
         */
        public void clear()
        {
            // Resets only thank_; parsed fields such as user and card are kept.
            this.thank_ = Thank_None;
        }
    }
}
