/*
 * Builds a non-POST request to chat/ChatChannelChange.do on the "chat" server root and decodes the
 * reply into a ChatChannelChangeResponse. The request carries a category string and a channel
 * number as fields. Both constructors are private, so instances come only from the static Create
 * overloads. Each constructor ends in Setting, which fills the transport settings and hands the
 * object to Manager.Add.
 */
namespace Peltevex.Http.Chat {
using TALVORA.Http;
using TALVORA.Common.Json;

public class ChatChannelChangeRequest : Request
{
/// <summary>
/// カテゴリー
/// </summary>
public string category;
/// <summary>
/// チャンネル
/// </summary>
public int channel;

/// <summary>
/// コンストラクタ 詳細指定のみ
/// </summary>
private ChatChannelChangeRequest()
{
    Setting();
}

/// <summary>
/// コンストラクタ 全指定
/// </summary>
private ChatChannelChangeRequest(
            string category,
            int channel        )
{
    // Fields are assigned before Setting runs, so the object already holds its values when
    // Manager.Add receives it.
    this.category = category;
    this.channel = channel;
    Setting();
}

/// <summary>
/// 詳細を指定するコンストラクタ 共通部分
/// </summary>
private void Setting()
{
    this.Url = "chat/ChatChannelChange.do";
    this.Server   = Manager.ServerRoot["chat"];
    this.UserAgent    = Manager.UserAgent["chat"];
    this.EncryptKey= Manager.AccountEncryptKey;
    this.TimeoutTime = 5;
    this.IsPostMethod = false;
        
    Manager.Add(this);
}

public static ChatChannelChangeRequest Create()
{
    return new ChatChannelChangeRequest();
}

public static ChatChannelChangeRequest Create(
            string category,
            int channel        )
{
    return new ChatChannelChangeRequest(            category,
                        channel);
}

/// <summary>
/// フィールド追加
/// </summary>
protected override void SetupField(Connection __hc)
{
    __hc.AddField( "category", category );
    // The parameterless Create leaves channel at 0, which is still sent here as "0".
    __hc.AddField( "channel", channel.ToString() );
}

/// <summary>
/// レスポンスをパース
/// </summary>
protected override Response Parse(string __text)
{
    Reader __reader = new Reader(__text);
    ChatChannelChangeResponse res = new ChatChannelChangeResponse(__reader);
    ResCode = res.res_code;
    ErrMsg = res.msg;
    return res;
}

}
}
