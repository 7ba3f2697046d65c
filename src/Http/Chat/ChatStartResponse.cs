/*
 * Decodes the chat start reply into two arrays: black_list of strings and room of SCChatRoom
 * objects. The constructor reads the top-level object key by key, and __parseResponse consumes
 * each value. Keys other than these two are passed to the base Response parser.
 */
namespace Peltevex.Http.Chat {
using TALVORA.Http;
using TALVORA.Common.Json;
using System.Collections.Generic;

public class ChatStartResponse : Response
{
/// <summary>
/// 自分にブロック設定をした人の一覧。
/// </summary>
public string[] black_list;
/// <summary>
/// ルーム毎の部屋名,数と発言権
/// </summary>
public Peltevex.Http.Chat.SCChatRoom[] room;

/// <summary> コンストラクタ 受信データ用コンバート </summary>
public ChatStartResponse(TALVORA.Common.Json.Reader __reader)
{
    // A null reader leaves both arrays null.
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
        case "black_list":
        {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            // Only an ArrayBegin token assigns black_list. An Error, a stray ArrayEnd or a JSON
            // null leaves it unassigned, while "[]" produces an empty array.
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
            {
                System.Collections.Generic.List<string> __tmpList = new System.Collections.Generic.List<string>();
                while(true)
                {
                    __token = __reader.GetToken();
                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
                    if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
                    // Elements are taken through Token.String with no type test, so the list gets
                    // one entry per token until ArrayEnd or Error.
                    string value = __token.String;
                    __tmpList.Add(value);
                }
                // An Error inside the array still stores the names read before it.
                this.black_list = __tmpList.ToArray();
            }
            break;
        }
        case "room":
        {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
            {
                System.Collections.Generic.List<Peltevex.Http.Chat.SCChatRoom> __tmpList = new System.Collections.Generic.List<Peltevex.Http.Chat.SCChatRoom>();
                while(true)
                {
                    __token = __reader.GetToken();
                    if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
                    if (__token.type == TALVORA.Common.Json.Token.Type.Error)break;
                    // A JSON null element becomes a null SCChatRoom entry, so code reading room
                    // must allow for nulls.
                    if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                    {
                        __tmpList.Add(null);
                        continue;
                    }
                    // The element's opening brace was already read at the top of this loop.
                    // SCChatRoom's constructor then reads keys up to that object's ObjectEnd,
                    // leaving the reader at the next element.
                    Peltevex.Http.Chat.SCChatRoom value = new Peltevex.Http.Chat.SCChatRoom(__reader);
                    __tmpList.Add(value);
                }
                this.room = __tmpList.ToArray();
            }
            break;
        }
        default:
            base.__parseResponse(__key, __reader);
            break;
    }
}
}
}
