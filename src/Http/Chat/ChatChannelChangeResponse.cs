/*
 * Decodes the JSON reply to a channel change. The constructor walks the object's keys and passes
 * each one to __parseResponse, which reads channel as an int and hands every other key to the base
 * Response parser.
 */
namespace Peltevex.Http.Chat {
using TALVORA.Http;
using TALVORA.Common.Json;

public class ChatChannelChangeResponse : Response
{
public int channel;

/// <summary> コンストラクタ 受信データ用コンバート </summary>
public ChatChannelChangeResponse(TALVORA.Common.Json.Reader __reader)
{
    // A null reader leaves channel at 0.
    if (__reader == null) return;

    while(true)
    {
        TALVORA.Common.Json.Token __token = __reader.GetToken();
        if (__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
        if (__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;
        __parseResponse(__token.GetString(), __reader);
    }
}

protected override void __parseResponse(string __key , TALVORA.Common.Json.Reader __reader)
{
    switch(__key)
    {
        case "channel":
        {
            this.channel = __reader.GetToken().Int;
            break;
        }
        default:
            base.__parseResponse(__key, __reader);
            break;
    }
}
}
}
