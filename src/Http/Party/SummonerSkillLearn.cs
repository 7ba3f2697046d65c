/*
 * Sends a uniq and skill_id pair to SummonerSkillLearn.do and reads back one SCSummoner object.
 * Create is the only way to build the request, and building it runs Setting, which sets the
 * server, user agent, key and timeout and registers the request with TALVORA.Http.Manager. Parse
 * reads the reply into SummonerSkillLearnResponse and copies res_code and msg onto the request.
 */
using System;
using Peltevex.Http.Summoner;
namespace Peltevex.Http.Party
{
	/// <summary>HTTP API 要求</summary>
	public class SummonerSkillLearnRequest : TALVORA.Http.Request
	{
		public long uniq;	 // ユニークなID
		public int skill_id;	 // スキルID
		private SummonerSkillLearnRequest()
		{
			this.Setting();
		}
		private SummonerSkillLearnRequest(long uniq, int skill_id)
		{
			// Both values are assigned before Setting registers the request; Create() with no
			// arguments leaves both at 0, and since the fields are public they can still be
			// assigned afterwards.
			this.uniq = uniq;
			this.skill_id = skill_id;
			this.Setting();
		}
		private void Setting()
		{
			this.Url = "SummonerSkillLearn.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 5;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		/// <summary>new SummonerSkillLearnRequest</summary>
		public static SummonerSkillLearnRequest Create()
		{
			return new SummonerSkillLearnRequest();
		}

		/// <summary>new SummonerSkillLearnRequest</summary>
		public static SummonerSkillLearnRequest Create(long uniq, int skill_id)
		{
			return new SummonerSkillLearnRequest(uniq, skill_id);
		}

		/// <summary>通信要求のフィールドをセットアップ</summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("uniq", this.uniq.ToString());
			// SetupField adds the fields in a fixed order, uniq first and then skill_id, each
			// written as decimal text.
			__hc.AddField("skill_id", this.skill_id.ToString());
		}

		/// <summary>戻り値の解析</summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
			// レスポンス
			SummonerSkillLearnResponse response = new SummonerSkillLearnResponse(reader);
			this.ResCode = response.res_code;
			this.ErrMsg = response.msg;
			return response;
		} 
	} // public class SummonerSkillLearnRequest : TALVORA.Http.Request

	/// <summary>HTTP API 応答</summary>
	public class SummonerSkillLearnResponse : TALVORA.Http.Response
	{
		/// <summary>召喚士情報</summary>
		public Peltevex.Http.Summoner.SCSummoner summoner;

		public SummonerSkillLearnResponse(TALVORA.Common.Json.Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			while(true)
			{
				TALVORA.Common.Json.Token tk = __reader.GetToken();
				if (tk.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
				{
					continue;
				}
				else if (tk.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
				{
					break;
				}
				// Each key is dispatched to __parseResponse, which must consume exactly that key's
				// value before the next token is read.
				this.__parseResponse(tk.GetString(), __reader);
			}
		} 

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch( __key )
			{
			case "summoner": {
					// The SCSummoner constructor reads the nested value from the shared reader; if
					// the key is absent, summoner stays null.
					this.summoner = new Peltevex.Http.Summoner.SCSummoner(__reader);
				}
				break;
			default:
				// Keys other than summoner go to the base Response handler.
				base.__parseResponse(__key, __reader);
				break;
			}
		} 
	} // public class SummonerSkillLearnResponse : TALVORA.Http.Response
}
