/*
 * Holds one token as a kind plus its raw text and converts that text on demand. The numeric
 * accessors all go through Long and Double, which parse with the invariant culture and fall back
 * to 0 when parsing fails.
 */
using System.Globalization;

namespace TALVORA.Common.Json
{
	/////////////////////////////////////////////////////
	//
	//	トークン( Reader.GetToken が返す一つ分 )
	//
	//		キー/文字列/数値は text に元の値を持ち、
	//		Int/Float/String などで型を合わせて取り出す
	/////////////////////////////////////////////////////
	public struct Token
	{
		public enum Type
		{
			// 終端( 入力の終わり・不正 ) 呼び出し側ごとに名前が違うので同じ値で持つ
			None = 0,
			/// <summary>
			/// These aliases all equal None, so a comparison with any of them, or a switch case on
			/// None, matches every end token.
			/// </summary>
			EOF = None,
			EOB = None,
			End = None,
			Error = None,
			Invalid = None,
			INVALID = None,
			IllegalEnd = None,
			KEYEND = None,
			TokenNone = None,
			Undefined = None,
			Unknown = None,

			ObjectBegin,
			ObjectEnd,
			ArrayBegin,
			ArrayEnd,
			Key,
			String,
			Number,
			True,
			False,
			Null,
		}

		public Type type;
		public string text;

		public Token(Type type, string text)
		{
			this.type = type;
			this.text = text;
		}

		/////////////////////////////////////////////////
		//
		//	値の取り出し
		//
		/////////////////////////////////////////////////
		public string GetString()
		{
			switch (type)
			{
			case Type.Key:
			case Type.String:
			case Type.Number:
				return text;
			case Type.True:
				return "true";
			case Type.False:
				return "false";
			}
			// Null, structural tokens and end tokens have no string form.
			return null;
		}

		public string String { get { return GetString(); } }

		public bool Bool
		{
			get
			{
				switch (type)
				{
				case Type.True:
					return true;
				case Type.Number:
					// A number counts as true when it is nonzero, so "0.0" is false.
					return Double != 0.0;
				case Type.String:
					return text == "true" || text == "1";
				}
				return false;
			}
		}

		public double Double
		{
			get
			{
				switch (type)
				{
				case Type.True:
					return 1.0;
				case Type.Number:
				case Type.String:
					double d;
					if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					{
						return d;
					}
					break;
				}
				return 0.0;
			}
		}

		public long Long
		{
			get
			{
				if (type == Type.Number || type == Type.String)
				{
					long l;
					// Exact integers parse first. Text like "2.9" or "1e3" falls back to Double
					// and is truncated toward zero, giving 2 and 1000.
					if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
					{
						return l;
					}
				}
				return (long)Double;
			}
		}

		/// <summary>
		/// These narrow Long with plain casts; in an unchecked context the high bits are dropped,
		/// so 300 read as Byte gives 44.
		/// </summary>
		public int Int { get { return (int)Long; } }
		public uint Uint { get { return (uint)Long; } }
		public short Short { get { return (short)Long; } }
		public ushort Ushort { get { return (ushort)Long; } }
		public byte Byte { get { return (byte)Long; } }
		public sbyte Sbyte { get { return (sbyte)Long; } }
		public float Float { get { return (float)Double; } }
	}
}
