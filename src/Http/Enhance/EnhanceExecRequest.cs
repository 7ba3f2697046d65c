/*
 * Describes one GET call to EnhanceExec.do and turns its reply into an EnhanceExecResponse. A
 * Create overload runs a private constructor, which stores any arguments and then calls Setting to
 * fill in endpoint, server, user agent, key and timeout and hand the request to
 * TALVORA.Http.Manager.Add. SetupField later writes the stored values as fields, and Parse reads
 * the reply and copies its result code and message onto the request.
 */
using TALVORA.Http;
using TALVORA.Common.Json;

namespace Peltevex.Http.Enhance
{
	public class EnhanceExecRequest : Request
	{
		public long base_devil;
		public long[] ingredient_devils;
		public int[] devil_item_id;
		public int[] devil_item_num;


		/// <summary>
		/// Fields keep their defaults, so base_devil is sent as "0" and no array fields are added.
		/// </summary>
		EnhanceExecRequest()
		{
			 this.Setting();;
		}

		/// <summary>
		/// Arguments are assigned before Setting runs, so they are already stored when the request
		/// is handed to the manager.
		/// </summary>
		EnhanceExecRequest(long base_devil , long[] ingredient_devils , int[] devil_item_id , int[] devil_item_num)
		{
			this.base_devil = base_devil;
			this.ingredient_devils = ingredient_devils;
			this.devil_item_id = devil_item_id;
			this.devil_item_num = devil_item_num;
			this.Setting();
		}

		void Setting()
		{
          	Url = "EnhanceExec.do";
          	this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
        }

		public static EnhanceExecRequest Create()
		{
			return new EnhanceExecRequest();
		}

		public static EnhanceExecRequest Create(long base_devil , long[] ingredient_devils , int[] devil_item_id , int[] devil_item_num)
		{
			return new EnhanceExecRequest(base_devil , ingredient_devils , devil_item_id , devil_item_num);
		}

		protected override void SetupField(Connection __hc)
		{
			__hc.AddField("base_devil" , base_devil.ToString());
			// Each element goes out as its own field under the same key, so {5, 9} adds
			// ingredient_devils=5 and ingredient_devils=9; a null array adds nothing, and the two
			// item arrays are written independently with no length comparison.
			if(ingredient_devils != null)
			{
				for(int __i1 = 0 ; __i1 < ingredient_devils.Length ; __i1++)
				{
					__hc.AddField("ingredient_devils" , ingredient_devils[__i1].ToString());
				}
			}
			if(devil_item_id != null)
			{
				for(int __i2 = 0 ; __i2 < devil_item_id.Length ; __i2++)
				{
					__hc.AddField("devil_item_id" , devil_item_id[__i2].ToString());
				}
			}
			if(devil_item_num != null)
			{
				for(int __i3 = 0 ; __i3 < devil_item_num.Length ; __i3++)
				{
					__hc.AddField("devil_item_num" , devil_item_num[__i3].ToString());
				}
			}
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			var __reader = new Reader(__text);
			var __response = new EnhanceExecResponse(__reader);
			this.ResCode = __response.res_code;
			this.ErrMsg = __response.msg;
			return __response;
		}
	}
}
