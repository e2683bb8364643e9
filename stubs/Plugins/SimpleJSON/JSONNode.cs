// Stand-in for SimpleJSON: JSON.Parse and JSONNode, read with System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>
	/// A node of a parsed JSON text. A string, number or bool has its text as Value (numbers as
	/// written, null as "null"); an object or array has the Value "". A missing key gives an empty
	/// node: Value "", AsInt 0, AsFloat 0, no children.
	/// </summary>
	public class JSONNode
	{
		private readonly string value;
		private readonly Dictionary<string, JSONNode> fields;
		private readonly List<JSONNode> items;

		private JSONNode(string value, Dictionary<string, JSONNode> fields, List<JSONNode> items)
		{
			this.value = value;
			this.fields = fields;
			this.items = items;
		}

		/// <summary>The field of an object; an empty node if there is none.</summary>
		public JSONNode this[string key]
		{
			get
			{
				JSONNode node;
				if (fields != null && key != null && fields.TryGetValue(key, out node))
					return node;
				return new JSONNode(string.Empty, null, null);
			}
		}

		/// <summary>The values of an object or the items of an array, in the order written.</summary>
		public IEnumerable<JSONNode> Children
		{
			get
			{
				if (fields != null)
					return fields.Values.ToList();
				if (items != null)
					return items.ToList();
				return Enumerable.Empty<JSONNode>();
			}
		}

		public string Value
		{
			get { return value; }
		}

		/// <summary>The Value as a whole number (a fraction is cut off); 0 if it is not a number.</summary>
		public int AsInt
		{
			get
			{
				double number;
				if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
					return (int) number;
				return 0;
			}
		}

		/// <summary>The Value as a number, read in invariant form; 0 if it is not a number.</summary>
		public float AsFloat
		{
			get
			{
				float number;
				if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
					return number;
				return 0f;
			}
		}

		public override string ToString()
		{
			return value;
		}

		internal static JSONNode From(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, JSONNode> fields = new Dictionary<string, JSONNode>();
					foreach (JsonProperty property in element.EnumerateObject())
						fields[property.Name] = From(property.Value);
					return new JSONNode(string.Empty, fields, null);
				case JsonValueKind.Array:
					List<JSONNode> items = new List<JSONNode>();
					foreach (JsonElement item in element.EnumerateArray())
						items.Add(From(item));
					return new JSONNode(string.Empty, null, items);
				case JsonValueKind.String:
					return new JSONNode(element.GetString(), null, null);
				case JsonValueKind.Null:
					return new JSONNode("null", null, null);
				default:
					// Numbers and true/false keep the text they were written with.
					return new JSONNode(element.GetRawText(), null, null);
			}
		}
	}

	public static class JSON
	{
		/// <summary>
		/// The root node of the text; malformed JSON throws System.Text.Json.JsonException.
		/// </summary>
		public static JSONNode Parse(string text)
		{
			JsonDocumentOptions options = new JsonDocumentOptions();
			options.AllowTrailingCommas = true;
			options.CommentHandling = JsonCommentHandling.Skip;
			using (JsonDocument document = JsonDocument.Parse(text, options))
			{
				return JSONNode.From(document.RootElement);
			}
		}
	}
}
