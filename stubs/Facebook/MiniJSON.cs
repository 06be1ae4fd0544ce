// Stand-in for the Facebook Unity SDK's Facebook.MiniJSON.Json (JSON helper, not rebuilt): reads and writes
// JSON through System.Text.Json, with MiniJSON's shapes (Dictionary<string,object>, List<object>, long, double).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		// Objects become Dictionary<string, object>, arrays List<object>, integers long, other numbers double.
		// Text that is not JSON gives null.
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (var document = JsonDocument.Parse(json))
				{
					return Convert(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Convert(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					var dictionary = new Dictionary<string, object>();
					foreach (var property in element.EnumerateObject())
					{
						dictionary[property.Name] = Convert(property.Value);
					}
					return dictionary;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (var item in element.EnumerateArray())
					{
						list.Add(Convert(item));
					}
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long integer;
					if (element.TryGetInt64(out integer))
					{
						return integer;
					}
					return element.GetDouble();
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
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream))
				{
					Write(writer, obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void Write(Utf8JsonWriter writer, object value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
			}
			else if (value is string s)
			{
				writer.WriteStringValue(s);
			}
			else if (value is char c)
			{
				writer.WriteStringValue(c.ToString());
			}
			else if (value is bool b)
			{
				writer.WriteBooleanValue(b);
			}
			else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
			{
				writer.WriteNumberValue(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			else if (value is ulong ul)
			{
				writer.WriteNumberValue(ul);
			}
			else if (value is float f)
			{
				Write(writer, double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
			}
			else if (value is double d)
			{
				// For a NaN or infinite double this stub writes null, while MiniJSON writes the
				// number's "R" text, such as NaN.
				if (double.IsFinite(d))
				{
					writer.WriteNumberValue(d);
				}
				else
				{
					writer.WriteNullValue();
				}
			}
			else if (value is decimal m)
			{
				writer.WriteNumberValue(m);
			}
			else if (value is IDictionary dictionary)
			{
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in dictionary)
				{
					writer.WritePropertyName(entry.Key.ToString());
					Write(writer, entry.Value);
				}
				writer.WriteEndObject();
			}
			else if (value is IEnumerable sequence)
			{
				writer.WriteStartArray();
				foreach (var item in sequence)
				{
					Write(writer, item);
				}
				writer.WriteEndArray();
			}
			else
			{
				writer.WriteStringValue(System.Convert.ToString(value, CultureInfo.InvariantCulture));
			}
		}
	}
}
