/*
 * Holds one chat message as plain public fields and fills them from a JSON object. The reading
 * constructor pulls keys until ObjectEnd. __parseResponse reads each value with the token accessor
 * that matches the field's type: Long, String, Int or Sbyte. The parameterless constructor leaves
 * every field at its default.
 */
namespace Peltevex.Http.Chat {
using TALVORA.Common.Json;
// ReSharper disable InconsistentNaming
public class SCChatData
{
public long uid;
public string cat;
public int user_id;
public string user;
public int level;
public int icon_id;
public string msg;
public long msg_ts;
public sbyte msg_type;
public int member_no;

public SCChatData()
{
}
///<summary> コンストラクタ 受信データ用コンバート </summary>
public SCChatData(TALVORA.Common.Json.Reader __reader)
{
    // A null reader gives an instance with every field at its default, the same as the
    // parameterless constructor.
    if (__reader == null) return;

    while(true)
    {
        TALVORA.Common.Json.Token __token = __reader.GetToken();
        if (__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
        if (__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;
        __parseResponse(__token.GetString(), __reader);
    }
}

/// <summary>
/// Declared virtual, so a subclass can handle extra keys and fall back to this switch.
/// </summary>
protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
{
    switch(__key)
    {
        case "uid":
        {
            this.uid = __reader.GetToken().Long;
            break;
        }
        case "cat":
        {
            this.cat = __reader.GetToken().String;
            break;
        }
        case "user_id":
        {
            this.user_id = __reader.GetToken().Int;
            break;
        }
        case "user":
        {
            this.user = __reader.GetToken().String;
            break;
        }
        case "level":
        {
            this.level = __reader.GetToken().Int;
            break;
        }
        case "icon_id":
        {
            this.icon_id = __reader.GetToken().Int;
            break;
        }
        case "msg":
        {
            this.msg = __reader.GetToken().String;
            break;
        }
        case "msg_ts":
        {
            this.msg_ts = __reader.GetToken().Long;
            break;
        }
        case "msg_type":
        {
            // msg_type is read as a signed byte, so the field can only hold values from -128 to
            // 127.
            this.msg_type = __reader.GetToken().Sbyte;
            break;
        }
        case "member_no":
        {
            this.member_no = __reader.GetToken().Int;
            break;
        }
        default:
        {
            // The value of an unrecognised key must be skipped, not ignored, or the next GetToken
            // in the constructor would read that value as a key.
            __reader.SkipValue();
            break;
        }
    }
}
}
}
