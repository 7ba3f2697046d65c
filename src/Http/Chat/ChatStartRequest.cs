/*
 * Builds a non-POST request to chat/ChatStart.do on the "chat" server root that sends a key string
 * and a channel number, and decodes the reply into a ChatStartResponse. Construction goes only
 * through the Create overloads. Both constructors finish in Setting, which sets the transport
 * options and hands the instance to Manager.Add.
 */
namespace Peltevex.Http.Chat {
using TALVORA.Http;
using TALVORA.Common.Json;

public class ChatStartRequest : Request
{
/// <summary>
/// チャット接続用キー
/// </summary>
public string key;
/// <summary>
/// 部屋番号
/// </summary>
public int channel;

/// <summary>
/// コンストラクタ 詳細指定のみ
/// </summary>
private ChatStartRequest()
{
    Setting();
}

/// <summary>
/// コンストラクタ 全指定
/// </summary>
private ChatStartRequest(
            string key,
            int channel        )
{
    // Values are stored before Setting so the instance is complete when Manager.Add receives it.
    this.key = key;
    this.channel = channel;
    Setting();
}

/// <summary>
/// 詳細を指定するコンストラクタ 共通部分
/// </summary>
private void Setting()
{
    this.Url = "chat/ChatStart.do";
    this.Server   = Manager.ServerRoot["chat"];
    this.UserAgent    = Manager.UserAgent["chat"];
    // This request uses Manager.DefaultEncryptKey, whereas ChatEntry and ChatChannelChange use
    // AccountEncryptKey.
    this.EncryptKey= Manager.DefaultEncryptKey;
    this.TimeoutTime = 5;
    this.IsPostMethod = false;
        
    Manager.Add(this);
}

public static ChatStartRequest Create()
{
    return new ChatStartRequest();
}

public static ChatStartRequest Create(
            string key,
            int channel        )
{
    return new ChatStartRequest(            key,
                        channel);
}

/// <summary>
/// フィールド追加
/// </summary>
protected override void SetupField(Connection __hc)
{
    __hc.AddField( "key", key );
    // The parameterless Create leaves channel at 0, which is still sent as "0".
    __hc.AddField( "channel", channel.ToString() );
}

/// <summary>
/// レスポンスをパース
/// </summary>
protected override Response Parse(string __text)
{
    Reader __reader = new Reader(__text);
    ChatStartResponse res = new ChatStartResponse(__reader);
    ResCode = res.res_code;
    ErrMsg = res.msg;
    return res;
}

}
}
