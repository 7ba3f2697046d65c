/*
 * Builds the SummonerSkillReset.do call with one long parameter. Setting configures server, user
 * agent, key and a 5.0 timeout and passes the request to Manager.Add. SetupField sends uniq_id as
 * a string, and Parse builds a SummonerSkillResetResponse and copies its result code and message
 * onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Item
{
	public class SummonerSkillResetRequest : Request {
		public long uniq_id;
		private SummonerSkillResetRequest(){
			Setting();
		}
		/// <summary>
		/// uniq_id is set before Setting, so it is in place when Manager.Add receives the request.
		/// </summary>
		private SummonerSkillResetRequest(
			long uniq_id
		){
			this.uniq_id = uniq_id;
			Setting();
		}
		private void Setting(){
			this.Url = "SummonerSkillReset.do";
			this.Server = Manager.ServerRoot["sim"];
			this.UserAgent = Manager.UserAgent["sim"];
			this.EncryptKey = Manager.AccountEncryptKey;
			this.TimeoutTime = 5.0f;
			this.IsPostMethod = false;
			Manager.Add(this);
		}
		/// <summary>
		/// This form leaves uniq_id at 0, which SetupField sends as "0".
		/// </summary>
		public static SummonerSkillResetRequest Create(){
			return new SummonerSkillResetRequest();
		}
		public static SummonerSkillResetRequest Create(
			long uniq_id
		){
			return new SummonerSkillResetRequest(
				uniq_id
			);
		}
		protected override void SetupField(Connection __hc){
			__hc.AddField("uniq_id", uniq_id.ToString());
		}
		protected override Response Parse(string __text){
			Reader __reader = new Reader(__text);
			SummonerSkillResetResponse __response = new SummonerSkillResetResponse(__reader);
			this.ResCode = __response.res_code;
			this.ErrMsg = __response.msg;
			return __response;
		}
	}
}
