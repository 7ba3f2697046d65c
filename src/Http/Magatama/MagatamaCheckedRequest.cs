/*
 * Sends a list of checked ids to "MagatamaChecked.do" and parses the reply. The constructors are
 * private, so instances come from Create. Setting selects AccountEncryptKey, a 5 second timeout
 * and POST, then calls Manager.Add. MagatamaCheckedResponse declares no fields and passes every
 * key to Response's own __parseResponse.
 */
using System;
using System.Text;
using TALVORA.Http;
using TALVORA.Common.Json;
namespace Peltevex.Http.Magatama
{
	public class MagatamaCheckedRequest : Request
	{
		/// <summary>チェック済みのリスト</summary>
		public long[] chk_mgtms;
		
		/// <summary>生成</summary>
		MagatamaCheckedRequest()
		{
		    Setting();
		}
		
		/// <summary>生成</summary>
		/// <param name="chk_mgtms">チェック済みのリスト</param>
		MagatamaCheckedRequest(long[] chk_mgtms)
		{
		    // Assigned before Setting, so the list is in place when Manager.Add receives the
		    // request.
		    this.chk_mgtms = chk_mgtms;
		    Setting();
		}

		/// <summary>設定</summary>
		private void Setting()
		{
		    Url = "MagatamaChecked.do";
            Server = Manager.ServerRoot["sim"];
            UserAgent = Manager.UserAgent["sim"];
            EncryptKey = Manager.AccountEncryptKey;
            TimeoutTime = 5.0f;
            IsPostMethod = true;
		    Manager.Add(this);
		}
		
		/// <summary>生成</summary>
		public static MagatamaCheckedRequest Create()
		{
		    return new MagatamaCheckedRequest();
		}
		
		/// <summary>生成</summary>
		/// <param name="chk_mgtms">チェック済みのリスト</param>
		public static MagatamaCheckedRequest Create(long[] chk_mgtms)
		{
		    return new MagatamaCheckedRequest(chk_mgtms);
		}
		
		/// <summary>SetupField</summary>
		protected override void SetupField(Connection __hc)
		{
			// A null or empty array adds no field. Each element is added under the same name, e.g.
			// {3, 7} sends chk_mgtms=3 and then chk_mgtms=7.
			if (chk_mgtms != null)
			{
				for(int i = 0; i < chk_mgtms.Length; ++i)
				{
		    __hc.AddField("chk_mgtms", chk_mgtms[i].ToString());
				}
			}
		}

		/// <summary>パース</summary>
		/// <param name="__text">パースするテキスト</param>
		protected override Response Parse(string __text)
		{
            TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
            MagatamaCheckedResponse __ret = new MagatamaCheckedResponse(__reader);
            // Copies the parsed result code and message onto the request.
            ResCode = __ret.res_code;
            ErrMsg = __ret.msg;
            return __ret;
		}
	}
	
	public class MagatamaCheckedResponse : TALVORA.Http.Response
	{
		
		
		/// <summary>パースする</summary>
		/// <param name="__reader">ソース</param>
		public MagatamaCheckedResponse(Reader __reader)
		{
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
			// Every key is handled by Response's __parseResponse.
			switch (__key) {
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}
}
