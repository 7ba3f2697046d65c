/*
 * Builds an in-memory JSON tree from text by pulling tokens from a Reader and recursing once per
 * value. Each node keeps its kind and one of three payloads: a child dictionary, a child list, or
 * the raw token text. The accessors read these back, and numbers stay as text until Double parses
 * them.
 */
using System.Collections.Generic;
using System.Globalization;

namespace TALVORA.Common.Json
{
	/////////////////////////////////////////////////////
	//
	//	JSONの値( 木構造 )
	//
	//		Type に合わせて Dict / List / String / Double などで取り出す
	/////////////////////////////////////////////////////
	public class Data
	{
		private Type type = Type.Invalid;
		private Dictionary<string, Data> dict = null;
		private List<Data> list = null;
		private string text = null;

		public Dictionary<string, Data> Dict { get { return dict; } }
		public List<Data> List { get { return list; } }

		public string String
		{
			// A JSON null gives null; numbers and booleans give their raw text, such as "42" or
			// "true".
			get { return type == Type.Null ? null : text; }
		}

		public double Double
		{
			get
			{
				double d;
				if (text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				{
					return d;
				}
				// Text that is not numeric, such as a boolean's "true", and nodes with no text,
				// like objects, read as 0.
				return 0.0;
			}
		}

		/////////////////////////////////////////////////
		//
		//	JSONの文字列から作る
		//
		/////////////////////////////////////////////////
		public static Data CreateFromJsonText(string json)
		{
			Reader reader = new Reader(json);
			// Only the first value is read and any text after it is ignored; empty input gives a
			// node that keeps the Invalid type.
			return Read(reader, reader.GetToken());
		}

		private static Data Read(Reader reader, Token t)
		{
			Data data = new Data();
			switch (t.type)
			{
			case Token.Type.ObjectBegin:
				data.type = Type.Dictionary;
				data.dict = new Dictionary<string, Data>();
				while (true)
				{
					Token k = reader.GetToken();
					// Any token other than a key ends the object, normally its ObjectEnd; a
					// repeated key keeps the last value.
					if (k.type != Token.Type.Key)
					{
						break;
					}
					data.dict[k.GetString()] = Read(reader, reader.GetToken());
				}
				break;
			case Token.Type.ArrayBegin:
				data.type = Type.Array;
				data.list = new List<Data>();
				while (true)
				{
					Token e = reader.GetToken();
					if (e.type == Token.Type.ArrayEnd || e.type == Token.Type.None)
					{
						break;
					}
					data.list.Add(Read(reader, e));
				}
				break;
			case Token.Type.String:
				data.type = Type.String;
				data.text = t.GetString();
				break;
			case Token.Type.Number:
				// The kind is chosen by spelling: "10" is Integer, while "1.5" and "1e3" are
				// Floating.
				data.type = t.text.IndexOfAny(new char[] { '.', 'e', 'E' }) >= 0 ? Type.Floating : Type.Integer;
				data.text = t.text;
				break;
			case Token.Type.True:
			case Token.Type.False:
				data.type = Type.Boolean;
				data.text = t.GetString();
				break;
			case Token.Type.Null:
				data.type = Type.Null;
				break;
			}
			return data;
		}
	}
}
