/*
 * Decodes a reply holding an array of SCChatData messages plus interval and channel integers. The
 * constructor walks the top-level keys, and __parseResponse reads each value. For chat it reads
 * the array token by token and lets each SCChatData constructor consume one element object from
 * the same reader. Unknown keys go to the base Response parser.
 */
namespace Peltevex.Http.Chat {

public class ChatResponse : TALVORA.Http.Response
{
/// <summary>
/// 今受け取った分以降で受け取っていないチャット
/// </summary>
public Peltevex.Http.Chat.SCChatData[] chat;
public int interval;
public int channel;

///<summary> コンストラクタ 受信データ用コンバート </summary>
public ChatResponse(TALVORA.Common.Json.Reader __reader)
{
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
        case "chat":
        {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
            {
                System.Collections.Generic.List<Peltevex.Http.Chat.SCChatData> __tmpList = new System.Collections.Generic.List<Peltevex.Http.Chat.SCChatData>();
                while(true)
                {
                    // The element's opening token is consumed here, so the SCChatData constructor
                    // starts at the first key. Its ObjectBegin skip only matters when it is handed
                    // a reader positioned before the brace.
                    __token = __reader.GetToken();
                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
                    if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
                    // JSON null elements are kept as null entries, so chat may contain nulls and
                    // its indexes line up with the JSON array.
                    if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                    {
                        __tmpList.Add(null);
                        continue;
                    }
                    Peltevex.Http.Chat.SCChatData value = new Peltevex.Http.Chat.SCChatData(__reader);
                    __tmpList.Add(value);
                }
                // An absent or non-array chat value leaves this field null, while "[]" gives a
                // zero-length array.
                this.chat = __tmpList.ToArray();
            }
            break;
        }
        case "interval":
        {
            this.interval = __reader.GetToken().Int;
            break;
        }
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
