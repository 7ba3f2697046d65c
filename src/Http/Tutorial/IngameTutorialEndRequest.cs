/*
 * Sends the in-game tutorial end call and reads its reply. A request can only be built through
 * Create, since both constructors are private. Each constructor copies the three values into
 * public fields and then runs Setting. Setting fixes the endpoint, the "sim" server and user
 * agent, the account key, a timeout of 5 and GET, and registers the object with the shared HTTP
 * manager. SetupField turns the fields into string form fields. Parse feeds the reply text to
 * IngameTutorialEndResponse and copies its result code and message onto the request.
 */
using Json = TALVORA.Common.Json;

namespace Peltevex
{
    namespace Http
    {
        namespace Tutorial
        {
            public class IngameTutorialEndRequest : TALVORA.Http.Request
            {
                public long tgt;
                public int tutorial_id;
                public int is_skip;

                private IngameTutorialEndRequest()
                {
                    // The fields keep their default of 0 here, so a request made this way sends
                    // tgt, tutorial_id and is_skip as "0" unless they are set before SetupField
                    // runs.
                    Setting();
                }

                private IngameTutorialEndRequest(long tgt, int tutorial_id, int is_skip)
                {
                    this.tgt = tgt;
                    this.tutorial_id = tutorial_id;
                    this.is_skip = is_skip;
                    // Setting comes last so that the object already holds the caller's values when
                    // Manager.Add takes it.
                    Setting();
                }

                private void Setting()
                {
                    Url = "IngameTutorialEnd.do";
                    Server = TALVORA.Http.Manager.ServerRoot["sim"];
                    UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
                    EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
                    TimeoutTime = 5;
                    IsPostMethod = false;
                    TALVORA.Http.Manager.Add(this);
                }

                public static IngameTutorialEndRequest Create()
                {
                    return new IngameTutorialEndRequest();
                }

                public static IngameTutorialEndRequest Create(long tgt, int tutorial_id, int is_skip)
                {
                    return new IngameTutorialEndRequest(tgt, tutorial_id, is_skip);
                }

                protected override void SetupField(TALVORA.Http.Connection __hc)
                {
                    __hc.AddField("tgt", tgt.ToString());
                    __hc.AddField("tutorial_id", tutorial_id.ToString());
                    // is_skip is an int on this side and goes out as its decimal text, so 1
                    // becomes "1".
                    __hc.AddField("is_skip", is_skip.ToString());
                }

                protected override TALVORA.Http.Response Parse(string __text)
                {
                    Json.Reader __reader = new Json.Reader(__text);
                    IngameTutorialEndResponse __res = new IngameTutorialEndResponse(__reader);
                    // ResCode and ErrMsg are copied from the parsed reply so the outcome can be
                    // read from the request itself.
                    ResCode = __res.res_code;
                    ErrMsg = __res.msg;
                    return __res;
                }
            }

            public class IngameTutorialEndResponse : TALVORA.Http.Response
            {
                public int igt_id;
                public IngameTutorialEndResponse(Json.Reader __reader)
                {
                    // A null reader leaves igt_id at 0. Otherwise the loop skips the opening
                    // brace, stops at the closing brace, and treats every other token as a key
                    // whose value __parseResponse must read.
                    if(__reader == null) return;
                    while(true)
                    {
                        Json.Token __jtk = __reader.GetToken();
                        if(__jtk.type == Json.Token.Type.ObjectBegin) continue;
                        if(__jtk.type == Json.Token.Type.ObjectEnd) break;
                        __parseResponse(__jtk.GetString(), __reader);
                    }
                }
                protected override void __parseResponse(string __key, Json.Reader __reader)
                {
                    switch (__key)
                    {
                        case "igt_id":
                            igt_id = __reader.GetToken().Int;
                            break;
                        default:
                            // Every key other than igt_id is left to the base Response parser.
                            base.__parseResponse(__key, __reader);
                            break;
                    }
                }
            }
        }
    }
}
