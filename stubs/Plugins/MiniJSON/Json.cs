// Stand-in for MiniJSON: Json.Serialize, written with System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// JSON text for dictionaries (keys as text), lists, strings, numbers, bools and null;
		/// JSONObject and JSONArray as what they hold; anything else as its text.
		/// </summary>
		public static string Serialize(object value)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				JsonWriterOptions options = new JsonWriterOptions();
				options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
				{
					Write(writer, value);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static void Write(Utf8JsonWriter writer, object value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}
			if (value is string)
			{
				writer.WriteStringValue((string) value);
				return;
			}
			if (value is bool)
			{
				writer.WriteBooleanValue((bool) value);
				return;
			}
			if (value is Enum)
			{
				writer.WriteStringValue(value.ToString());
				return;
			}
			if (value is JSONObject || value is JSONArray)
			{
				writer.WriteRawValue(value.ToString());
				return;
			}
			IDictionary dictionary = value as IDictionary;
			if (dictionary != null)
			{
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in dictionary)
				{
					writer.WritePropertyName(entry.Key.ToString());
					Write(writer, entry.Value);
				}
				writer.WriteEndObject();
				return;
			}
			IEnumerable list = value as IEnumerable;
			if (list != null)
			{
				writer.WriteStartArray();
				foreach (object item in list)
					Write(writer, item);
				writer.WriteEndArray();
				return;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Single:
					// A NaN or infinite float or double makes Utf8JsonWriter throw here, where
					// MiniJSON writes the number's text.
					writer.WriteNumberValue((float) value);
					return;
				case TypeCode.Double:
					writer.WriteNumberValue((double) value);
					return;
				case TypeCode.Decimal:
					writer.WriteNumberValue((decimal) value);
					return;
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
					writer.WriteNumberValue(Convert.ToInt64(value));
					return;
				case TypeCode.UInt64:
					writer.WriteNumberValue((ulong) value);
					return;
			}
			writer.WriteStringValue(value.ToString());
		}
	}
}
