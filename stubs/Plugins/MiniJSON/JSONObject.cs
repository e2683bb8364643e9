// Stand-in for MiniJSON (JSONObject/JSONArray dialect): JSON objects and arrays, read with System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace MiniJSON
{
	/// <summary>
	/// A JSON object over a dictionary of plain values: Dictionary&lt;string, object&gt; for objects,
	/// List&lt;object&gt; for arrays, string, long (whole numbers), double, bool and null.
	/// </summary>
	public class JSONObject : IEnumerable<KeyValuePair<string, object>>
	{
		private readonly Dictionary<string, object> values;

		/// <summary>
		/// Wraps a parsed object (a dictionary or another JSONObject); anything else gives an
		/// empty object.
		/// </summary>
		public JSONObject(object value)
		{
			JSONObject other = value as JSONObject;
			if (other != null)
				values = other.values;
			else
				values = value as Dictionary<string, object> ?? new Dictionary<string, object>();
		}

		/// <summary>
		/// The object the text holds, or null if the text is not JSON or not an object.
		/// </summary>
		public static JSONObject Parse(string text)
		{
			if (string.IsNullOrEmpty(text))
				return null;
			try
			{
				using (JsonDocument document = JsonDocument.Parse(text))
				{
					if (document.RootElement.ValueKind != JsonValueKind.Object)
						return null;
					return new JSONObject(JsonValues.From(document.RootElement));
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public bool ContainsKey(string key)
		{
			return values.ContainsKey(key);
		}

		/// <summary>The value as text (numbers and bools in invariant form); null if missing or null.</summary>
		public string GetString(string key)
		{
			object value = Get(key);
			if (value == null)
				return null;
			if (value is bool)
				return (bool) value ? "true" : "false";
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>The value as a number (text is read in invariant form); 0 if missing or not a number.</summary>
		public double GetNumber(string key)
		{
			object value = Get(key);
			if (value is long)
				return (long) value;
			if (value is double)
				return (double) value;
			double number;
			string text = value as string;
			if (text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return number;
			return 0;
		}

		public int GetInt(string key)
		{
			return (int) GetNumber(key);
		}

		/// <summary>The value as a bool ("true" text counts); false if missing or not a bool.</summary>
		public bool GetBoolean(string key)
		{
			object value = Get(key);
			if (value is bool)
				return (bool) value;
			string text = value as string;
			return text != null && string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The value as an object; null if missing or not an object.</summary>
		public JSONObject GetObject(string key)
		{
			Dictionary<string, object> value = Get(key) as Dictionary<string, object>;
			return value == null ? null : new JSONObject(value);
		}

		/// <summary>The value as an array; null if missing or not an array.</summary>
		public JSONArray GetArray(string key)
		{
			List<object> value = Get(key) as List<object>;
			return value == null ? null : new JSONArray(value);
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			return values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override string ToString()
		{
			return Json.Serialize(values);
		}

		private object Get(string key)
		{
			object value;
			return values.TryGetValue(key, out value) ? value : null;
		}
	}

	/// <summary>
	/// A JSON array; enumerating it gives the plain values (a dictionary for each object).
	/// </summary>
	public class JSONArray : IEnumerable
	{
		private readonly List<object> values;

		public JSONArray(List<object> values)
		{
			this.values = values;
		}

		public IEnumerator GetEnumerator()
		{
			return values.GetEnumerator();
		}

		public override string ToString()
		{
			return Json.Serialize(values);
		}
	}

	/// <summary>
	/// Turns parsed JSON into plain values.
	/// </summary>
	internal static class JsonValues
	{
		public static object From(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> obj = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
						obj[property.Name] = From(property.Value);
					return obj;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
						list.Add(From(item));
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long whole;
					if (element.TryGetInt64(out whole))
						return whole;
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
