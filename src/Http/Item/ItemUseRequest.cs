/*
 * Builds the ItemUse.do call. A factory sets the four integer parameters. Setting fills in server,
 * user agent, key and timeout and passes the request to Manager.Add. SetupField sends each
 * parameter as a string field, and Parse turns the reply text into an ItemUseResponse.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Item
{
	public class ItemUseRequest : Request {
		public int id;
		public int num;
		public int part;
		public int series_id;
		private ItemUseRequest(){
			Setting();
		}
		/// <summary>
		/// The fields are assigned before Setting runs, so they are already set when the request
		/// reaches Manager.Add.
		/// </summary>
		private ItemUseRequest(
			int id,
			int num,
			int part,
			int series_id
		){
			this.id = id;
			this.num = num;
			this.part = part;
			this.series_id = series_id;
			Setting();
		}
		private void Setting(){
			this.Url = "ItemUse.do";
			this.Server = Manager.ServerRoot["sim"];
			this.UserAgent = Manager.UserAgent["sim"];
			this.EncryptKey = Manager.AccountEncryptKey;
			this.TimeoutTime = 5.0f;
			this.IsPostMethod = false;
			Manager.Add(this);
		}
		/// <summary>
		/// The parameterless form leaves id, num, part and series_id at 0, so SetupField sends "0"
		/// for each.
		/// </summary>
		public static ItemUseRequest Create(){
			return new ItemUseRequest();
		}
		public static ItemUseRequest Create(
			int id,
			int num,
			int part,
			int series_id
		){
			return new ItemUseRequest(
				id,
				num,
				part,
				series_id
			);
		}
		protected override void SetupField(Connection __hc){
			__hc.AddField("id", id.ToString());
			__hc.AddField("num", num.ToString());
			__hc.AddField("part", part.ToString());
			__hc.AddField("series_id", series_id.ToString());
		}
		/// <summary>
		/// After parsing, the request's ResCode and ErrMsg take the response's res_code and msg.
		/// </summary>
		protected override Response Parse(string __text){
			Reader __reader = new Reader(__text);
			ItemUseResponse __response = new ItemUseResponse(__reader);
			this.ResCode = __response.res_code;
			this.ErrMsg = __response.msg;
			return __response;
		}
	}
}
