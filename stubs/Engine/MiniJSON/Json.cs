// Stand-in for MiniJSON (the public-domain single-file JSON reader/writer, namespace MiniJSON), written on
// System.Text.Json. Deserialize gives Dictionary<string, object>, List<object>, long, double, string, bool and
// null, and accepts trailing commas; invalid JSON gives null. Serialize writes dictionaries, lists, arrays,
// strings, numbers, bools and null; any other value is written as the string of its ToString().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		private static readonly JsonDocumentOptions ReadOptions = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
		};

		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json, ReadOptions))
				{
					return ToObject(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var table = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						table[p.Name] = ToObject(p.Value);
					}
					return table;
				case JsonValueKind.Array:
					var array = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
					{
						array.Add(ToObject(item));
					}
					return array;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					string raw = e.GetRawText();
					long l;
					// A number without '.' that has an exponent (such as 1e5) or does not fit in a
					// long becomes a double here. MiniJSON parses every number without '.' as long
					// and gives 0 when that parse fails.
					if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l))
					{
						return l;
					}
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static string Serialize(object obj)
		{
			var builder = new StringBuilder();
			SerializeValue(obj, builder);
			return builder.ToString();
		}

		private static void SerializeValue(object value, StringBuilder builder)
		{
			if (value == null)
			{
				builder.Append("null");
			}
			else if (value is string)
			{
				SerializeString((string)value, builder);
			}
			else if (value is bool)
			{
				builder.Append((bool)value ? "true" : "false");
			}
			else if (value is IDictionary)
			{
				SerializeObject((IDictionary)value, builder);
			}
			else if (value is IList)
			{
				SerializeArray((IList)value, builder);
			}
			else if (value is char)
			{
				SerializeString(new string((char)value, 1), builder);
			}
			else
			{
				SerializeOther(value, builder);
			}
		}

		private static void SerializeObject(IDictionary obj, StringBuilder builder)
		{
			bool first = true;
			builder.Append('{');
			foreach (DictionaryEntry entry in obj)
			{
				if (!first)
				{
					builder.Append(',');
				}
				SerializeString(entry.Key.ToString(), builder);
				builder.Append(':');
				SerializeValue(entry.Value, builder);
				first = false;
			}
			builder.Append('}');
		}

		private static void SerializeArray(IList array, StringBuilder builder)
		{
			bool first = true;
			builder.Append('[');
			foreach (object item in array)
			{
				if (!first)
				{
					builder.Append(',');
				}
				SerializeValue(item, builder);
				first = false;
			}
			builder.Append(']');
		}

		private static void SerializeString(string str, StringBuilder builder)
		{
			builder.Append('"');
			foreach (char c in str)
			{
				switch (c)
				{
					case '"': builder.Append("\\\""); break;
					case '\\': builder.Append("\\\\"); break;
					case '\b': builder.Append("\\b"); break;
					case '\f': builder.Append("\\f"); break;
					case '\n': builder.Append("\\n"); break;
					case '\r': builder.Append("\\r"); break;
					case '\t': builder.Append("\\t"); break;
					default:
						if (c < ' ')
						{
							builder.Append("\\u");
							builder.Append(((int)c).ToString("x4"));
						}
						else
						{
							builder.Append(c);
						}
						break;
				}
			}
			builder.Append('"');
		}

		private static void SerializeOther(object value, StringBuilder builder)
		{
			if (value is float)
			{
				builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is double)
			{
				builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is decimal)
			{
				builder.Append(((decimal)value).ToString(CultureInfo.InvariantCulture));
			}
			else if (value is int || value is uint || value is long || value is ulong
				|| value is short || value is ushort || value is sbyte || value is byte)
			{
				builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else
			{
				SerializeString(value.ToString(), builder);
			}
		}
	}
}
