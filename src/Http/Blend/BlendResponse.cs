/*
 * Holds the Blend.do reply: an item array, a list of SCBlendBase blend entries, macca, and nested
 * facility and tutorial objects. Each key is read into its field, and keys not listed here go to
 * the base Response parser.
 */
namespace Peltevex.Http.Blend
{
	/// <summary>
	/// 錬金
	/// </summary>
	public class BlendResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// アイテム情報
		/// </summary>
		public Peltevex.Http.Item.SCItem[] items;

		/// <summary>
		/// 錬金リスト
		/// </summary>
		public SCBlendBase[] blend_data;

		/// <summary>
		/// マッカ
		/// </summary>
		public int macca;

		/// <summary>
		/// 施設情報
		/// </summary>
		public Peltevex.Http.Facility.SCFacility facility;

		/// <summary>
		/// チュートリアル
		/// </summary>
		public Peltevex.Http.Tutorial.SCInGameTutorial igt;

		/// <summary>
		/// Reads the reply object one key at a time, and fields whose keys are absent stay null or
		/// 0.
		/// </summary>
		public BlendResponse (TALVORA.Common.Json.Reader __reader) {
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
					// items is filled only from an array value, and ArrayEnd, None or any scalar
					// leave it null.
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
								array.Add(new Peltevex.Http.Item.SCItem(__reader));
							}
						}
						items = array.ToArray();
					}
					break;
				}
			    /// <summary>
			    /// 錬金リスト
			    /// </summary>
			    case "blend_data":
				{
					// Same array rules as items, with SCBlendBase built for each non-null element.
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
						var array = new System.Collections.Generic.List<SCBlendBase>();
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
								// The element's opening token was already read, so SCBlendBase
								// starts at its first key.
								array.Add(new SCBlendBase(__reader));
							}
						}
						blend_data = array.ToArray();
					}
					break;
				}
			    /// <summary>
			    /// マッカ
			    /// </summary>
			    case "macca":
				{
					macca = __reader.GetToken().Int;
					break;
				}
			    /// <summary>
			    /// 施設情報
			    /// </summary>
			    case "facility":
				{
					// SCFacility is given the reader before the value's opening token is read, and
					// it must consume the entire value so the next key lines up.
					facility = new Peltevex.Http.Facility.SCFacility(__reader);
					break;
				}
			    /// <summary>
			    /// チュートリアル
			    /// </summary>
			    case "igt":
				{
					// igt is rebuilt from the nested object, and a repeated key replaces the
					// earlier one.
					igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
					break;
				}
			    default:
				{
					// Keys this class does not name are passed to the base Response parser.
					base.__parseResponse(__key, __reader);
					break;
				}
			}
		}
	}
}
