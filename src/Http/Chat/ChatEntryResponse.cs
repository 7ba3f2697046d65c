/*
 * Decodes the entry reply into a key string and a room_list string array. The constructor loops
 * over the object's keys and __parseResponse consumes each value, sending any other key to the
 * base Response parser.
 */
namespace Peltevex.Http.Chat {
using TALVORA.Http;
using TALVORA.Common.Json;
using System.Collections.Generic;

public class ChatEntryResponse : Response
{
/// <summary>
/// チャット接続用キー
/// </summary>
public string key;
/// <summary>
/// ルーム名のリスト：部屋番号
/// </summary>
public string[] room_list;

/// <summary> コンストラクタ 受信データ用コンバート </summary>
public ChatEntryResponse(TALVORA.Common.Json.Reader __reader)
{
    // With a null reader, key and room_list both stay null.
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
        case "key":
        {
            this.key = __reader.GetToken().String;
            break;
        }
        case "room_list":
        {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            // An ArrayEnd, an Error, or any non-array value such as null leaves room_list
            // unassigned. Only a real array assigns it, so "[]" yields an empty array rather than
            // null.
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
                    string value = __token.String;
                    __tmpList.Add(value);
                }
                // If an Error token ends the loop early, the names gathered up to that point are
                // still stored.
                this.room_list = __tmpList.ToArray();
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
