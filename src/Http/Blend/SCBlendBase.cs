namespace Peltevex.Http.Blend
{
	/// <summary>
	/// 錬金
	/// </summary>
	public class SCBlendBase
	{
		/// <summary>
		/// 錬金素材
		/// </summary>
		public int mat_id;

		/// <summary>
		/// 錬金素材所持数
		/// </summary>
		public int mat_num;

		/// <summary>
		/// 生成するアイテム
		/// </summary>
		public int create_id;

		/// <summary>
		/// 生成するアイテム所持数
		/// </summary>
		public int create_num;

		/// <summary>
		/// 消費マッカ
		/// </summary>
		public int cost;

		public SCBlendBase () {
		}

		/// <summary>
		/// Each field is read with Int. Keys it does not know are skipped, so a missing field stays
		/// 0.
		/// </summary>
		public SCBlendBase (TALVORA.Common.Json.Reader __reader)
		{
			if (__reader == null) {
				return ;
			}
			for (;;)
			{
				var key = __reader.GetToken();
				if (key.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
				{
					continue;
				} else
				if (key.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
				{
					break;
				}
				__parseResponse(key.GetString(), __reader);
			}
		}

		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch (__key)
			{
			    /// <summary>
			    /// 錬金素材
			    /// </summary>
			    case "mat_id":
				{
					mat_id = __reader.GetToken().Int;
					break;
				}
			    /// <summary>
			    /// 錬金素材所持数
			    /// </summary>
			    case "mat_num":
				{
					mat_num = __reader.GetToken().Int;
					break;
				}
			    /// <summary>
			    /// 生成するアイテム
			    /// </summary>
			    case "create_id":
				{
					create_id = __reader.GetToken().Int;
					break;
				}
			    /// <summary>
			    /// 生成するアイテム所持数
			    /// </summary>
			    case "create_num":
				{
					create_num = __reader.GetToken().Int;
					break;
				}
			    /// <summary>
			    /// 消費マッカ
			    /// </summary>
			    case "cost":
				{
					// The Macca cost, kept apart from mat_num and create_num, which are counts
					// held.
					cost = __reader.GetToken().Int;
					break;
				}
			    default:
				{
					__reader.SkipValue();
					break;
				}
			}
		}
	}
}
