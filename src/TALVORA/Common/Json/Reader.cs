/*
 * Tokenizes JSON text with a forward-only cursor and returns one Token per GetToken call. Next
 * does the scanning, and GetToken records the kinds of the last two tokens. SkipValue uses those
 * two kinds to spot a null sitting where an object was expected, then closes it through the
 * closeNullObject flag. Parsing is lenient about separators and number spelling, and errors
 * surface as FormatException.
 */
using System;
using System.Globalization;
using System.Text;

namespace TALVORA.Common.Json
{
	/////////////////////////////////////////////////////
	//
	//	JSONの読み込み( 前から順にトークンを取り出す )
	//
	//		{ "a" : 1, "b" : [ true, null ] }
	//		→ ObjectBegin, Key(a), Number(1), Key(b), ArrayBegin, True, Null, ArrayEnd, ObjectEnd
	//		区切りの ',' ':' は読み飛ばす。終わりに着いたら None を返し、
	//		それより先を更に読もうとしたら FormatException を投げる( 壊れた応答で止まらないように )
	//		オブジェクトを期待した所の null は空のオブジェクトとして読ませる( SkipValue 参照 )
	/////////////////////////////////////////////////////
	public class Reader
	{
		private string text;
		private int pos = 0;
		/// <summary>
		/// Counts how often the end was reached: the first time returns None and the second throws.
		/// </summary>
		private int endCount = 0;
		// 直前とその前に返したトークン
		private Token.Type last = Token.Type.None;
		private Token.Type beforeLast = Token.Type.None;
		/// <summary>
		/// Set by SkipValue; the next Next call returns a made-up ObjectEnd without reading any
		/// text.
		/// </summary>
		private bool closeNullObject = false;

		/////////////////////////////////////////////////
		//
		//	初期化
		//
		/////////////////////////////////////////////////
		public Reader(string text)
		{
			// Null input becomes empty text, which yields a single None token.
			this.text = text != null ? text : string.Empty;
		}

		/////////////////////////////////////////////////
		//
		//	次のトークンを取得
		//
		/////////////////////////////////////////////////
		public Token GetToken()
		{
			Token t = Next();
			beforeLast = last;
			last = t.type;
			return t;
		}

		private Token Next()
		{
			if (closeNullObject)
			{
				closeNullObject = false;
				return new Token(Token.Type.ObjectEnd, null);
			}

			// Commas and colons are skipped like whitespace and never checked, so "[1 2]" reads
			// the same as "[1,2]".
			SkipSeparator();
			if (pos >= text.Length)
			{
				if (++endCount > 1)
				{
					throw new FormatException("json: read past the end");
				}
				return new Token(Token.Type.None, null);
			}

			char c = text[pos];
			switch (c)
			{
			case '{':
				pos++;
				return new Token(Token.Type.ObjectBegin, null);
			case '}':
				pos++;
				return new Token(Token.Type.ObjectEnd, null);
			case '[':
				pos++;
				return new Token(Token.Type.ArrayBegin, null);
			case ']':
				pos++;
				return new Token(Token.Type.ArrayEnd, null);
			case '"':
				{
					string s = ReadString();
					// 後ろに ':' があればキー
					int p = pos;
					while (p < text.Length && char.IsWhiteSpace(text[p]))
					{
						p++;
					}
					// pos moves past the colon only for keys; a plain string leaves pos right
					// after its closing quote.
					if (p < text.Length && text[p] == ':')
					{
						pos = p + 1;
						return new Token(Token.Type.Key, s);
					}
					return new Token(Token.Type.String, s);
				}
			}

			if (c == '-' || (c >= '0' && c <= '9'))
			{
				int start = pos;
				// Any run of these characters forms one token, such as "-1.5e+3"; whether it is a
				// valid number is left to the parsing accessors.
				while (pos < text.Length && "+-0123456789.eE".IndexOf(text[pos]) >= 0)
				{
					pos++;
				}
				return new Token(Token.Type.Number, text.Substring(start, pos - start));
			}

			// Literals are matched case-sensitively with an ordinal compare.
			if (Match("true"))
			{
				return new Token(Token.Type.True, null);
			}
			if (Match("false"))
			{
				return new Token(Token.Type.False, null);
			}
			if (Match("null"))
			{
				return new Token(Token.Type.Null, null);
			}

			throw new FormatException(string.Format("json: unexpected '{0}' at {1}", c, pos));
		}

		/////////////////////////////////////////////////
		//
		//	次の値を一つ読み飛ばす( オブジェクト・配列は中身ごと )
		//
		/////////////////////////////////////////////////
		public void SkipValue()
		{
			// オブジェクトの値が null だった時( 読み込み側はキーと取り違えてここに来る )は、
			// 何も読まずに次を ObjectEnd にして、そのオブジェクトを空で閉じさせる
			if (last == Token.Type.Null && beforeLast == Token.Type.Key)
			{
				closeNullObject = true;
				// Clearing last keeps a second SkipValue from taking this branch again.
				last = Token.Type.None;
				return;
			}

			// Depth rises on each opening token and falls on each closing one, and the value is
			// done once depth is 0 or below after a token. A scalar ends after one token and [1,2]
			// ends after its ArrayEnd. A closing token read first drops depth to -1 and is
			// consumed too.
			int depth = 0;
			while (true)
			{
				Token t = GetToken();
				switch (t.type)
				{
				case Token.Type.ObjectBegin:
				case Token.Type.ArrayBegin:
					depth++;
					break;
				case Token.Type.ObjectEnd:
				case Token.Type.ArrayEnd:
					depth--;
					break;
				case Token.Type.None:
					return;
				case Token.Type.Key:
					// キーの後ろの値も続けて読む
					if (depth == 0)
					{
						// A key at the top level is not a value by itself, so the loop goes on to
						// read its value.
						continue;
					}
					break;
				}
				if (depth <= 0)
				{
					return;
				}
			}
		}

		private void SkipSeparator()
		{
			while (pos < text.Length)
			{
				char c = text[pos];
				if (char.IsWhiteSpace(c) || c == ',' || c == ':')
				{
					pos++;
					continue;
				}
				break;
			}
		}

		private bool Match(string word)
		{
			if (string.CompareOrdinal(text, pos, word, 0, word.Length) == 0)
			{
				pos += word.Length;
				return true;
			}
			return false;
		}

		private string ReadString()
		{
			StringBuilder sb = new StringBuilder();
			pos++;
			while (pos < text.Length)
			{
				char c = text[pos++];
				if (c == '"')
				{
					return sb.ToString();
				}
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (pos >= text.Length)
				{
					break;
				}
				char e = text[pos++];
				switch (e)
				{
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'u':
					if (pos + 4 > text.Length)
					{
						throw new FormatException("json: broken \\u escape");
					}
					sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
					pos += 4;
					break;
				// Any other escaped character is kept as it is, which covers an escaped quote,
				// backslash or slash.
				default: sb.Append(e); break;
				}
			}
			// Reached when the text ends before a closing quote, including after a lone trailing
			// backslash.
			throw new FormatException("json: unterminated string");
		}
	}
}
