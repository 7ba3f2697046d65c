/*
 * Builds login bonus objects from a TALVORA JSON token Reader by pulling tokens one at a time from
 * a single shared stream. SCLoginBonus holds one SCLoginBonusRegular and arrays of
 * SCLoginBonusEvent and SCLoginBonusLimited. All three of those types derive from
 * SCLoginBonusBase, which reads the shared keys type, items, day and img. Each Reader constructor
 * loops over keys and hands each one to the virtual __parseResponse. A subclass therefore handles
 * its own keys first and passes the rest to the base switch, where any key not listed is skipped
 * with SkipValue. Nested objects and arrays are parsed by constructing the child type on the same
 * Reader, so every object advances the stream in document order.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.LoginBonus {
	public class SCLoginBonus
	{
		/// <summary>デイリーログインボーナス情報</summary>
		public SCLoginBonusRegular regular;
		/// <summary>ログインボーナス情報</summary>
		public SCLoginBonusEvent[] evts;
		/// <summary>期間限定ログインボーナス情報</summary>
		public SCLoginBonusLimited[] limited;

		public SCLoginBonus() {}

		/// <summary>パースする</summary>
		/// <param name="__reader">ソース</param>
		public SCLoginBonus(Reader __reader)
		{
			// A null reader leaves every field at its default, the same as the parameterless
			// constructor.
			if (__reader == null)
			{
				return;
			}
			// ObjectBegin is ignored and ObjectEnd stops the loop. This works both when the
			// opening brace is still unread (as for "regular") and when an array loop has already
			// consumed it (as for the elements of "evts"). Any other token is taken as a key.
			for (;;)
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
				// __parseResponse must consume exactly one value, so that the next GetToken lands
				// on another key or on ObjectEnd.
				__parseResponse(__key, __reader);
			}
		}

		protected virtual void __parseResponse(string __key, Reader __reader)
		{
			// A key matching no case is passed over with SkipValue, together with its whole value,
			// so the next token read by the constructor loop is again a key.
			switch (__key) {
				case "regular":
					// The opening brace of "regular" has not been read yet; the
					// SCLoginBonusRegular constructor skips it and stops after the matching
					// ObjectEnd.
					regular = new SCLoginBonusRegular(__reader);
					break;
				case "evts":
					{
						// The first token decides the case. ArrayEnd or EOF leaves evts untouched.
						// ArrayBegin starts the element loop. Any other single token, such as a
						// JSON null, is consumed and also leaves evts null.
						Token t = __reader.GetToken();
						if (t.type == Token.Type.ArrayEnd) break;
						if (t.type == Token.Type.EOF) break;
						if (t.type == Token.Type.ArrayBegin) {
							List<SCLoginBonusEvent> list = new List<SCLoginBonusEvent>();
							for (;;) {
								t = __reader.GetToken();
								if (t.type == Token.Type.ArrayEnd) break;
								if (t.type == Token.Type.EOF) break;
								// A JSON null element is kept as a null entry so positions match
								// the source; e.g. [{...}, null] gives a two-element array whose
								// second entry is null.
								if (t.type == Token.Type.Null) {list.Add(null); continue;}
								// The element's ObjectBegin was consumed by the GetToken above, so
								// SCLoginBonusEvent's loop starts directly at its first key.
								list.Add(new SCLoginBonusEvent(__reader));
							}
							// evts is assigned only after the loop ends at ArrayEnd or EOF; an
							// empty [] gives a zero-length array, not null.
							evts = list.ToArray();
						}
					}
					break;
				case "limited":
					{
						Token t = __reader.GetToken();
						if (t.type == Token.Type.ArrayEnd) break;
						if (t.type == Token.Type.EOF) break;
						// Same token handling as evts: only ArrayBegin produces an array, and null
						// elements become null entries.
						if (t.type == Token.Type.ArrayBegin) {
							List<SCLoginBonusLimited> list = new List<SCLoginBonusLimited>();
							for (;;) {
								t = __reader.GetToken();
								if (t.type == Token.Type.ArrayEnd) break;
								if (t.type == Token.Type.EOF) break;
								if (t.type == Token.Type.Null) {list.Add(null); continue;}
								list.Add(new SCLoginBonusLimited(__reader));
							}
							limited = list.ToArray();
						}
					}
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}
	}

	/// <summary>
	/// Base of the regular, event and limited bonus types; its switch is the last one consulted for
	/// every key those types receive.
	/// </summary>
	public class SCLoginBonusBase
	{
		/// <summary>1:デイリー or 2:期間限定</summary>
		public int type;
		/// <summary>報酬アイテム</summary>
		public Peltevex.Http.Prize.SCPrize[] items;
		/// <summary>日付</summary>
		public int day;
		/// <summary>画像ファイル名</summary>
		public string img;

		public SCLoginBonusBase() {}

		/// <summary>パースする</summary>
		/// <param name="__reader">ソース</param>
		public SCLoginBonusBase(Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			for (;;)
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

		/// <summary>
		/// Derived types reach this switch from their default case, so these four keys are read
		/// here for all three of them, and anything else is skipped.
		/// </summary>
		protected virtual void __parseResponse(string __key, Reader __reader)
		{
			switch (__key) {
				case "type":
					type = __reader.GetToken().Int;
					break;
				case "items":
					{
						Token t = __reader.GetToken();
						if (t.type == Token.Type.ArrayEnd) break;
						if (t.type == Token.Type.EOF) break;
						if (t.type == Token.Type.ArrayBegin) {
							List<Peltevex.Http.Prize.SCPrize> list = new List<Peltevex.Http.Prize.SCPrize>();
							for (;;) {
								t = __reader.GetToken();
								if (t.type == Token.Type.ArrayEnd) break;
								if (t.type == Token.Type.EOF) break;
								if (t.type == Token.Type.Null) {list.Add(null); continue;}
								// Each SCPrize is built on the same reader after its ObjectBegin
								// has been consumed above.
								list.Add(new Peltevex.Http.Prize.SCPrize(__reader));
							}
							items = list.ToArray();
						}
					}
					break;
				case "day":
					day = __reader.GetToken().Int;
					break;
				case "img":
					img = __reader.GetToken().String;
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}
	}

	public class SCLoginBonusEvent : SCLoginBonusBase
	{
		/// <summary>タイトル表示の有無 (未チャレンジで0, チャレンジ済みで1, 終了で2)</summary>
		public int title_chg;
		/// <summary>期間名</summary>
		public string term;
		/// <summary>期間2</summary>
		public string term2;
		/// <summary>開始時刻</summary>
		public long start_ts;
		/// <summary>終了時刻</summary>
		public long end_ts;
		/// <summary>受け取り期限時刻</summary>
		public long recieve_limit_ts;

		public SCLoginBonusEvent() {}

		/// <summary>パースする</summary>
		/// <param name="__reader">ソース</param>
		public SCLoginBonusEvent(Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			for (;;)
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

		/// <summary>
		/// Event-only keys are read here, with the three timestamps read as long; type, items, day
		/// and img fall through to the base switch.
		/// </summary>
		protected override void __parseResponse(string __key, Reader __reader)
		{
			switch (__key) {
				case "title_chg":
					title_chg = __reader.GetToken().Int;
					break;
				case "term":
					term = __reader.GetToken().String;
					break;
				case "term2":
					term2 = __reader.GetToken().String;
					break;
				case "start_ts":
					start_ts = __reader.GetToken().Long;
					break;
				case "end_ts":
					end_ts = __reader.GetToken().Long;
					break;
				case "recieve_limit_ts":
					recieve_limit_ts = __reader.GetToken().Long;
					break;
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}

	public class SCLoginBonusLimited : SCLoginBonusBase
	{
		/// <summary>商品名</summary>
		public string title;
		/// <summary>悪魔情報 種族, 性別が変わってしまうのでこの場合は使わない</summary>
		public Peltevex.Http.Devil.SCDevil devil;

		public SCLoginBonusLimited() {}

		/// <summary>パースする</summary>
		/// <param name="__reader">ソース</param>
		public SCLoginBonusLimited(Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			for (;;)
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
			switch (__key) {
				case "title":
					title = __reader.GetToken().String;
					break;
				case "devil":
					// devil is a nested object, parsed by the SCDevil constructor on the same
					// reader.
					devil = new Peltevex.Http.Devil.SCDevil(__reader);
					break;
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}

	public class SCLoginBonusRegular : SCLoginBonusBase
	{

		public SCLoginBonusRegular() {}

		/// <summary>パースする</summary>
		/// <param name="__reader">ソース</param>
		public SCLoginBonusRegular(Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			for (;;)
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

		/// <summary>
		/// Adds no keys of its own; every key goes to the base switch, so this type holds only the
		/// shared fields.
		/// </summary>
		protected override void __parseResponse(string __key, Reader __reader)
		{
			switch (__key) {
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}
}
