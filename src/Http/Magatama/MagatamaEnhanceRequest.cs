/*
 * Sends one id and a tutorial value to "MagatamaEnhance.do" and parses the reply into
 * MagatamaEnhanceResponse. The constructors are private, so instances come from Create. Setting
 * selects AccountEncryptKey, a 5 second timeout and a non-POST method, then calls Manager.Add.
 * SetupField writes both longs as strings. The response reads success, makka and two nested
 * objects, and passes every other key to Response.
 */
using System;
using System.Text;
using TALVORA.Http;
using TALVORA.Common.Json;
namespace Peltevex.Http.Magatama
{
	public class MagatamaEnhanceRequest : Request
	{
		/// <summary>マグネタイトID</summary>
		public long mgtm;
		/// <summary>強化する悪魔(チュートリアル用)</summary>
		public long tut_devil;
		
		/// <summary>生成</summary>
		MagatamaEnhanceRequest()
		{
		    Setting();
		}
		
		/// <summary>生成</summary>
		/// <param name="mgtm">マグネタイトID</param>
		/// <param name="tut_devil">強化する悪魔(チュートリアル用)</param>
		MagatamaEnhanceRequest(long mgtm, long tut_devil)
		{
		    // Both values are stored before Setting runs, so the request is complete when
		    // Manager.Add gets it.
		    this.mgtm = mgtm;
		    this.tut_devil = tut_devil;
		    Setting();
		}

		/// <summary>設定</summary>
		private void Setting()
		{
		    Url = "MagatamaEnhance.do";
            Server = Manager.ServerRoot["sim"];
            UserAgent = Manager.UserAgent["sim"];
            EncryptKey = Manager.AccountEncryptKey;
            TimeoutTime = 5.0f;
            IsPostMethod = false;
		    Manager.Add(this);
		}
		
		/// <summary>生成</summary>
		public static MagatamaEnhanceRequest Create()
		{
		    // Leaves mgtm and tut_devil at 0, so SetupField sends "0" for both unless they are set
		    // first.
		    return new MagatamaEnhanceRequest();
		}
		
		/// <summary>生成</summary>
		/// <param name="mgtm">マグネタイトID</param>
		/// <param name="tut_devil">強化する悪魔(チュートリアル用)</param>
		public static MagatamaEnhanceRequest Create(long mgtm, long tut_devil)
		{
		    return new MagatamaEnhanceRequest(mgtm, tut_devil);
		}
		
		/// <summary>SetupField</summary>
		protected override void SetupField(Connection __hc)
		{
		    // マグネタイトID
		    __hc.AddField("mgtm", mgtm.ToString());
		    // 強化する悪魔(チュートリアル用)
		    __hc.AddField("tut_devil", tut_devil.ToString());
		}

		/// <summary>パース</summary>
		/// <param name="__text">パースするテキスト</param>
		protected override Response Parse(string __text)
		{
            // The reply is read from its opening brace by MagatamaEnhanceResponse's key loop.
            TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
            MagatamaEnhanceResponse __ret = new MagatamaEnhanceResponse(__reader);
            // Copies the parsed result code and message onto the request.
            ResCode = __ret.res_code;
            ErrMsg = __ret.msg;
            return __ret;
		}
	}
	
	public class MagatamaEnhanceResponse : TALVORA.Http.Response
	{
		/// <summary>錬成成功かどうか</summary>
		public bool success;
		/// <summary>錬成後のデビル情報</summary>
		public Peltevex.Http.Devil.SCDevil result_devil;
		/// <summary>生成するマグネタイト</summary>
		public SCMagatama result_mgtm;
		/// <summary>マッカ（所持しているマッカから錬成に必要とするマッカを差し引かれた後のマッカ数）</summary>
		public int makka;
		
		
		/// <summary>パースする</summary>
		/// <param name="__reader">ソース</param>
		public MagatamaEnhanceResponse(Reader __reader)
		{
			// A null reader leaves success false, the two objects null and makka 0.
			if (__reader == null)
            {
                return;
            }
            while (true)
            {
				Token __t = __reader.GetToken();
                if (__t.type == Token.Type.ObjectBegin)
                {
                    continue;
                }
                else if (__t.type == Token.Type.ObjectEnd)
                {
                    break;
                }
                // キーを取得
                string __key = __t.GetString();
				__parseResponse(__key, __reader);
            }
		}

		protected override void __parseResponse(string __key, Reader __reader)
		{
			switch (__key) {
				case "success":
					success = __reader.GetToken().Bool;
					break;
				case "result_devil":
					// result_devil and result_mgtm are nested objects, built on the same reader so
					// it ends up after each closing brace.
					result_devil = new Peltevex.Http.Devil.SCDevil(__reader);
					break;
				case "result_mgtm":
					result_mgtm = new SCMagatama(__reader);
					break;
				case "makka":
					// makka is read as an int.
					makka = __reader.GetToken().Int;
					break;
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}
}
