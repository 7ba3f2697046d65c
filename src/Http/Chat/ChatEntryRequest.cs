/*
 * Builds a non-POST request to chat/ChatEntry.do that sends no fields and decodes its reply into a
 * ChatEntryResponse. The only way to get one is Create, which runs Setting and hands the instance
 * to Manager.Add.
 */
namespace Peltevex.Http.Chat {
using TALVORA.Http;
using TALVORA.Common.Json;

public class ChatEntryRequest : Request
{

/// <summary>
/// コンストラクタ 詳細指定のみ
/// </summary>
private ChatEntryRequest()
{
    Setting();
}

/// <summary>
/// 詳細を指定するコンストラクタ 共通部分
/// </summary>
private void Setting()
{
    this.Url = "chat/ChatEntry.do";
    // This request reads the "sim" entries of ServerRoot and UserAgent, while the other chat
    // requests here read "chat"; editing these keys redirects only this request.
    this.Server   = Manager.ServerRoot["sim"];
    this.UserAgent    = Manager.UserAgent["sim"];
    this.EncryptKey= Manager.AccountEncryptKey;
    this.TimeoutTime = 5;
    this.IsPostMethod = false;
        
    Manager.Add(this);
}

public static ChatEntryRequest Create()
{
    return new ChatEntryRequest();
}

/// <summary>
/// フィールド追加
/// </summary>
protected override void SetupField(Connection __hc)
{
}

/// <summary>
/// レスポンスをパース
/// </summary>
protected override Response Parse(string __text)
{
    Reader __reader = new Reader(__text);
    ChatEntryResponse res = new ChatEntryResponse(__reader);
    ResCode = res.res_code;
    ErrMsg = res.msg;
    return res;
}

}
}
