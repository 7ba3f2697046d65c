/*
 * Element type of ChatStartResponse.room. A constructor reads keys until ObjectEnd and dispatches
 * each one to __parseResponse. Unknown keys are skipped with SkipValue so that later keys are
 * still read in step.
 */
namespace Peltevex.Http.Chat {
using TALVORA.Common.Json;
// ReSharper disable InconsistentNaming
public class SCChatRoom
{
/// <summary>
/// ルーム名のprefix
/// </summary>
public string cat;
/// <summary>
/// ルーム名
/// </summary>
public string name;
/// <summary>
/// 発言権フラグ（0:制限無し　1:アイドラロック 2：アイドラ、レンタルロック　3：司令官のみ）
/// </summary>
public int say;
/// <summary>
/// 部屋毎チャンネル数
/// </summary>
public int chan;

public SCChatRoom()
{
}
///<summary> コンストラクタ 受信データ用コンバート </summary>
public SCChatRoom(TALVORA.Common.Json.Reader __reader)
{
    // A null reader leaves cat and name null and say and chan at 0.
    if (__reader == null) return;

    while(true)
    {
        TALVORA.Common.Json.Token __token = __reader.GetToken();
        if (__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
        if (__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;
        __parseResponse(__token.GetString(), __reader);
    }
}

protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
{
    switch(__key)
    {
        case "cat":
        {
            this.cat = __reader.GetToken().String;
            break;
        }
        case "name":
        {
            this.name = __reader.GetToken().String;
            break;
        }
        case "say":
        {
            // say and chan are stored as plain ints; the parser does not check say against the
            // flag values listed on the field.
            this.say = __reader.GetToken().Int;
            break;
        }
        case "chan":
        {
            this.chan = __reader.GetToken().Int;
            break;
        }
        default:
        {
            __reader.SkipValue();
            break;
        }
    }
}
}
}
