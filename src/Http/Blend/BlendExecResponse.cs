/*
 * Holds the BlendExec.do reply: an item array and macca. Keys other than these two go to the base
 * Response parser, which also supplies the res_code and msg that BlendExecRequest copies.
 */
namespace Peltevex.Http.Blend
{
	/// <summary>
	/// 錬金実行
	/// </summary>
	public class BlendExecResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// アイテム情報
		/// </summary>
		public Peltevex.Http.Item.SCItem[] items;

		/// <summary>
		/// 掛けたマッカ
		/// </summary>
		public int macca;

		/// <summary>
		/// Walks the reply object key by key, and a null reader leaves all fields at their
		/// defaults.
		/// </summary>
		public BlendExecResponse (TALVORA.Common.Json.Reader __reader) {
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

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch (__key)
			{
			    /// <summary>
			    /// アイテム情報
			    /// </summary>
			    case "items":
				{
					// items is filled only when the value opens an array, with JSON null elements
					// kept as null entries.
					var token = __reader.GetToken();
					if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
					{
						break;
					}
					else
					if (token.type == TALVORA.Common.Json.Token.Type.None)
					{
					}
					else
					if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{
						var array = new System.Collections.Generic.List<Peltevex.Http.Item.SCItem>();
						for (;;)
						{
							token = __reader.GetToken();
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							{
								break;
							}
							else
							if (token.type == TALVORA.Common.Json.Token.Type.None)
							{
								break;
							}
							else
							if (token.type == TALVORA.Common.Json.Token.Type.Null)
							{
								array.Add(null);
							}
							else
							{
								// SCItem's constructor is handed the reader after this element's
								// opening token was read, and it must consume the element through
								// its end.
								array.Add(new Peltevex.Http.Item.SCItem(__reader));
							}
						}
						items = array.ToArray();
					}
					break;
				}
			    /// <summary>
			    /// 掛けたマッカ
			    /// </summary>
			    case "macca":
				{
					macca = __reader.GetToken().Int;
					break;
				}
			    default:
				{
					// Unlisted keys go to Response.__parseResponse, so shared reply fields are
					// read there and not here.
					base.__parseResponse(__key, __reader);
					break;
				}
			}
		}
	}
}
