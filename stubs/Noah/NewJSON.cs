// Stand-in for the Noah SDK's JSON reader (NoahUnity.NewJSON): objects become Hashtable, arrays
// ArrayList, numbers double, plus string, bool and null. Text that is not valid JSON gives null.
using System.Collections;
using System.Globalization;
using System.Text;

namespace NoahUnity
{
	public static class NewJSON
	{
		public static object JsonDecode(string json)
		{
			if (json == null)
				return null;
			int i = 0;
			bool ok = true;
			object value = Parse(json, ref i, ref ok);
			Skip(json, ref i);
			return ok && i == json.Length ? value : null;
		}

		static void Skip(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
				i++;
		}

		static object Parse(string s, ref int i, ref bool ok)
		{
			Skip(s, ref i);
			if (!ok || i >= s.Length) { ok = false; return null; }
			char c = s[i];
			if (c == '{')
			{
				var table = new Hashtable();
				i++;
				Skip(s, ref i);
				if (i < s.Length && s[i] == '}') { i++; return table; }
				while (ok)
				{
					Skip(s, ref i);
					if (i >= s.Length || s[i] != '"') { ok = false; break; }
					string key = ParseString(s, ref i, ref ok);
					Skip(s, ref i);
					if (i >= s.Length || s[i] != ':') { ok = false; break; }
					i++;
					table[key] = Parse(s, ref i, ref ok);
					Skip(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					if (i < s.Length && s[i] == '}') { i++; break; }
					ok = false;
				}
				return table;
			}
			if (c == '[')
			{
				var list = new ArrayList();
				i++;
				Skip(s, ref i);
				if (i < s.Length && s[i] == ']') { i++; return list; }
				while (ok)
				{
					list.Add(Parse(s, ref i, ref ok));
					Skip(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					if (i < s.Length && s[i] == ']') { i++; break; }
					ok = false;
				}
				return list;
			}
			if (c == '"')
				return ParseString(s, ref i, ref ok);
			if (Word(s, ref i, "true")) return true;
			if (Word(s, ref i, "false")) return false;
			if (Word(s, ref i, "null")) return null;
			int start = i;
			while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0)
				i++;
			double number;
			if (i == start || !double.TryParse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				ok = false;
				return null;
			}
			return number;
		}

		static bool Word(string s, ref int i, string word)
		{
			if (string.CompareOrdinal(s, i, word, 0, word.Length) != 0)
				return false;
			i += word.Length;
			return true;
		}

		static string ParseString(string s, ref int i, ref bool ok)
		{
			var sb = new StringBuilder();
			i++;
			while (i < s.Length)
			{
				char c = s[i++];
				if (c == '"')
					return sb.ToString();
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (i >= s.Length)
					break;
				char e = s[i++];
				switch (e)
				{
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'u':
						int code;
						if (i + 4 > s.Length || !int.TryParse(s.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
						{
							ok = false;
							return null;
						}
						sb.Append((char)code);
						i += 4;
						break;
					default: sb.Append(e); break;
				}
			}
			ok = false;
			return null;
		}
	}
}
