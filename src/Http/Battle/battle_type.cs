/*
 * Holds the JSON-readable data types for battle talk: talk lines with choices, damage entries per
 * choice, recover and sacrifice entries keyed by devil_uniq, talk targets, and a support record
 * with skill ids. Each type has an empty constructor and one that pulls tokens from a shared
 * TALVORA Json Reader. That constructor loop treats each token as a key and passes it to a virtual
 * __parseResponse, which must consume exactly that key's value. Nested objects and arrays are read
 * by constructing the element type on the same reader, so every type advances one token stream in
 * order.
 */
namespace Peltevex.Http.Battle
{
	/// <summary>
	/// 会話
	/// </summary>
	public class SCSelect
	{
		/// <summary>
		/// 選択肢ID
		/// </summary>
		public int select_id;

		/// <summary>
		/// 選択肢テキスト
		/// </summary>
		public string text;

		/// <summary>
		/// ダメージ情報
		/// </summary>
		public SCTalkSacrifice[] damage;

		/// <summary>
		/// Leaves every field at its default (0, false or null), for building a value in code
		/// instead of from JSON.
		/// </summary>
		public SCSelect () {
		}

		/// <summary>
		/// Reads one JSON object from the reader's position through its closing ObjectEnd, leaving
		/// the reader just past it so the caller can go on with sibling values.
		/// </summary>
		public SCSelect (TALVORA.Common.Json.Reader __reader)
		{
			// A null reader gives an object with default fields instead of an exception.
			if (__reader == null) {
				return ;
			}
			for (;;)
			{
				var key = __reader.GetToken();
				// ObjectBegin is skipped, so this works whether the caller already consumed the
				// opening brace (array elements) or not (plain object fields).
				if (key.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
				{
					continue;
				} else
				if (key.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
				{
					break;
				}
				// Any other token is taken as a key, and __parseResponse must read that key's
				// whole value before the next pass, or a value would be read as a key.
				__parseResponse(key.GetString(), __reader);
			}
		}

		/// <summary>
		/// Maps one key to its field; being virtual, a subclass can handle extra keys and fall back
		/// to this one.
		/// </summary>
		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch (__key)
			{
			    /// <summary>
			    /// 選択肢ID
			    /// </summary>
			    case "select_id":
				{
					select_id = __reader.GetToken().Int;
					break;
				}
			    /// <summary>
			    /// 選択肢テキスト
			    /// </summary>
			    case "text":
				{
					text = __reader.GetToken().String;
					break;
				}
			    /// <summary>
			    /// ダメージ情報
			    /// </summary>
			    case "damage":
				{
					// The first token after the key decides the shape: ArrayEnd or None leave
					// damage untouched (null by default), ArrayBegin builds the array, and any
					// other token, such as a JSON null, is consumed and damage keeps its current
					// value.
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
						// A List collects the elements because the count is not known until
						// ArrayEnd, and it is copied to an array at the end.
						var array = new System.Collections.Generic.List<SCTalkSacrifice>();
						for (;;)
						{
							// Each pass reads the first token of one element, or the array's end.
							token = __reader.GetToken();
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							{
								break;
							}
							else
							if (token.type == TALVORA.Common.Json.Token.Type.None)
							{
								// A None token stops collecting, and the elements read so far are
								// still stored in damage.
								break;
							}
							else
							if (token.type == TALVORA.Common.Json.Token.Type.Null)
							{
								// JSON null elements stay as null entries so positions match the
								// source, e.g. [{...}, null] gives a two-entry array whose second
								// entry is null.
								array.Add(null);
							}
							else
							{
								// The element's opening token was already read here, so the
								// SCTalkSacrifice constructor starts at its first key and reads
								// through that element's ObjectEnd.
								array.Add(new SCTalkSacrifice(__reader));
							}
						}
						// An empty JSON array [] gives a zero-length array, not null.
						damage = array.ToArray();
					}
					break;
				}
			    default:
				{
					// SkipValue consumes the whole value of an unknown key, so the next token read
					// is again a key.
					__reader.SkipValue();
					break;
				}
			}
		}
	}

	/// <summary>
	/// サマナー情報
	/// </summary>
	public class SCSummonerSupport
	{
		/// <summary>
		/// ユニークID
		/// </summary>
		public long uniq;

		/// <summary>
		/// ID
		/// </summary>
		public int id;

		/// <summary>
		/// 習得済みパッシブスキルIDリスト
		/// </summary>
		public int[] skl_support;

		public SCSummonerSupport () {
		}

		/// <summary>
		/// Same key-by-key loop as the other types; fields whose keys are absent keep their
		/// defaults.
		/// </summary>
		public SCSummonerSupport (TALVORA.Common.Json.Reader __reader)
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
			    /// ユニークID
			    /// </summary>
			    case "uniq":
				{
					// uniq is read as Long, so ids above the int range are kept whole.
					uniq = __reader.GetToken().Long;
					break;
				}
			    /// <summary>
			    /// ID
			    /// </summary>
			    case "id":
				{
					id = __reader.GetToken().Int;
					break;
				}
			    /// <summary>
			    /// 習得済みパッシブスキルIDリスト
			    /// </summary>
			    case "skl_support":
				{
					// Same shape rules as the object arrays: only ArrayBegin fills skl_support,
					// and ArrayEnd, None or a scalar leave it as it was.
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
						var array = new System.Collections.Generic.List<int>();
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
							{
								// There is no Null case for ints, so every token before ArrayEnd
								// or None goes through Int.
								array.Add(token.Int);
							}
						}
						// For example [3, 7] gives skl_support = {3, 7}, and [] gives an empty
						// array.
						skl_support = array.ToArray();
					}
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

	/// <summary>
	/// 会話
	/// </summary>
	public class SCTalk
	{
		/// <summary>
		/// 本文
		/// </summary>
		public string msg;

		/// <summary>
		/// 選択肢
		/// </summary>
		public SCSelect[] select_list;

		/// <summary>
		/// キャラ会話フラグ
		/// </summary>
		public bool is_character_talk;

		public SCTalk () {
		}

		public SCTalk (TALVORA.Common.Json.Reader __reader)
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
			    /// 本文
			    /// </summary>
			    case "msg":
				{
					msg = __reader.GetToken().String;
					break;
				}
			    /// <summary>
			    /// 選択肢
			    /// </summary>
			    case "select_list":
				{
					// select_list is filled only when the value opens an array; any other first
					// token leaves it as it was.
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
						var array = new System.Collections.Generic.List<SCSelect>();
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
								// Each SCSelect element reads its own nested damage array before
								// control returns here for the next element.
								array.Add(new SCSelect(__reader));
							}
						}
						select_list = array.ToArray();
					}
					break;
				}
			    /// <summary>
			    /// キャラ会話フラグ
			    /// </summary>
			    case "is_character_talk":
				{
					// The value token is converted with Bool, so is_character_talk stays false
					// when the key is absent.
					is_character_talk = __reader.GetToken().Bool;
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

	/// <summary>
	/// 回復
	/// </summary>
	public class SCTalkRecover
	{
		/// <summary>
		/// ユニークID
		/// </summary>
		public long devil_uniq;

		/// <summary>
		/// 回復率
		/// </summary>
		public int recover_rate;

		public SCTalkRecover () {
		}

		/// <summary>
		/// Reads devil_uniq and recover_rate, and skips any other key.
		/// </summary>
		public SCTalkRecover (TALVORA.Common.Json.Reader __reader)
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
			    /// ユニークID
			    /// </summary>
			    case "devil_uniq":
				{
					devil_uniq = __reader.GetToken().Long;
					break;
				}
			    /// <summary>
			    /// 回復率
			    /// </summary>
			    case "recover_rate":
				{
					recover_rate = __reader.GetToken().Int;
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

	/// <summary>
	/// 生贄
	/// </summary>
	public class SCTalkSacrifice
	{
		/// <summary>
		/// ユニークID
		/// </summary>
		public long devil_uniq;

		/// <summary>
		/// ダメージ率
		/// </summary>
		public int damage_rate;

		public SCTalkSacrifice () {
		}

		/// <summary>
		/// Built one per element of SCSelect.damage, reading devil_uniq and damage_rate.
		/// </summary>
		public SCTalkSacrifice (TALVORA.Common.Json.Reader __reader)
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
			    /// ユニークID
			    /// </summary>
			    case "devil_uniq":
				{
					devil_uniq = __reader.GetToken().Long;
					break;
				}
			    /// <summary>
			    /// ダメージ率
			    /// </summary>
			    case "damage_rate":
				{
					damage_rate = __reader.GetToken().Int;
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

	/// <summary>
	/// 会話
	/// </summary>
	public class SCTalkTarget
	{
		/// <summary>
		/// 会話対象
		/// </summary>
		public long talk_tgt;

		/// <summary>
		/// 会話開始タイプ
		/// </summary>
		public int talk_start_type;

		/// <summary>
		/// 降伏ボーダー
		/// </summary>
		public int surrender_border;

		public SCTalkTarget () {
		}

		/// <summary>
		/// Reads talk_tgt as Long and the two int fields as Int, and skips any other key.
		/// </summary>
		public SCTalkTarget (TALVORA.Common.Json.Reader __reader)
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
			    /// 会話対象
			    /// </summary>
			    case "talk_tgt":
				{
					talk_tgt = __reader.GetToken().Long;
					break;
				}
			    /// <summary>
			    /// 会話開始タイプ
			    /// </summary>
			    case "talk_start_type":
				{
					talk_start_type = __reader.GetToken().Int;
					break;
				}
			    /// <summary>
			    /// 降伏ボーダー
			    /// </summary>
			    case "surrender_border":
				{
					surrender_border = __reader.GetToken().Int;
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
