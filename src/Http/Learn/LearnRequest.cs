/*
 * Builds the Learn.do call, which carries no parameters: SetupField adds no fields, and the
 * timeout is 10.0 rather than the 5.0 used by the item requests. Parse returns a LearnResponse
 * with its result code and message copied onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Learn
{
	public class LearnRequest : Request {
		private LearnRequest(){
			Setting();
		}
		private void Setting(){
			this.Url = "Learn.do";
			this.Server = Manager.ServerRoot["sim"];
			this.UserAgent = Manager.UserAgent["sim"];
			this.EncryptKey = Manager.AccountEncryptKey;
			this.TimeoutTime = 10.0f;
			this.IsPostMethod = false;
			Manager.Add(this);
		}
		/// <summary>
		/// The only way to create the request, since the constructor is private; each call also
		/// registers through Manager.Add.
		/// </summary>
		public static LearnRequest Create(){
			return new LearnRequest();
		}
		protected override void SetupField(Connection __hc){
		}
		protected override Response Parse(string __text){
			Reader __reader = new Reader(__text);
			LearnResponse __response = new LearnResponse(__reader);
			this.ResCode = __response.res_code;
			this.ErrMsg = __response.msg;
			return __response;
		}
	}
}
