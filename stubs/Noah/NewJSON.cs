// Stand-in for the Noah SDK's JSON reader (NoahUnity.NewJSON): objects become Hashtable, arrays
// ArrayList, numbers double, plus string, bool and null. Text that is not valid JSON gives null.
using System.Collections;
using System.Text.Json;

namespace NoahUnity
{
	public static class NewJSON
	{
		public static object JsonDecode(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (var doc = JsonDocument.Parse(json))
					return Value(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Value(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var table = new Hashtable();
					foreach (var p in e.EnumerateObject())
						table[p.Name] = Value(p.Value);
					return table;
				case JsonValueKind.Array:
					var list = new ArrayList();
					foreach (var item in e.EnumerateArray())
						list.Add(Value(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
