/*
 * Reads one battle gimmick from a JSON object: a type, two parameters and a btl_spd value, each
 * held as an ObscuredInt assigned from the reader's plain int. Keys other than these four are
 * skipped, and absent ones keep the ObscuredInt default.
 */
namespace Peltevex.Http.Battle
{
    public class SCBattleGimmick
    {
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt type;

        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt param1;

        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt param2;

        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt btl_spd;

        // デフォルトコンストラクタ
        public SCBattleGimmick()
        {
        }



        // コンストラクタ
        public SCBattleGimmick(TALVORA.Common.Json.Reader __reader)
        {
            // A null reader returns the same state as the default constructor.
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
                case "type":
                    this.type = __reader.GetToken().Int;
                    break;
                case "param1":
                    this.param1 = __reader.GetToken().Int;
                    break;
                case "param2":
                    this.param2 = __reader.GetToken().Int;
                    break;
                case "btl_spd":
                    this.btl_spd = __reader.GetToken().Int;
                    break;
                default:
                    // Skipping the whole value keeps the constructor's loop positioned on the next
                    // key or the closing brace.
                    __reader.SkipValue();
                    break;
            }
        }
    }
}
