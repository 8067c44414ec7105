// Stand-in for SimpleJSON, the JSON reader plug-in: JSON.Parse gives a JSONNode read by key or
// index; the parsing itself is System.Text.Json's. A missing key or index gives an empty node (not
// null): its Value is "", AsBool false, Count 0. Text that is not JSON is logged and read as an
// empty node. ToString gives the node as JSON text (a string in quotes); Value and the string
// conversion give a string's own text, or the JSON text of any other value.
using System;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrEmpty(text)) return new JSONNode(null);
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(text)) return new JSONNode(doc.RootElement.Clone());
			}
			catch (JsonException e)
			{
				UnityEngine.Debug.LogWarning("JSON Parse: " + e.Message);
				return new JSONNode(null);
			}
		}
	}

	public class JSONNode
	{
		readonly JsonElement? element;

		internal JSONNode(JsonElement? element) { this.element = element; }

		JsonValueKind Kind { get { return element.HasValue ? element.Value.ValueKind : JsonValueKind.Undefined; } }

		public JSONNode this[string key]
		{
			get
			{
				JsonElement child;
				return Kind == JsonValueKind.Object && element.Value.TryGetProperty(key, out child) ? new JSONNode(child) : new JSONNode(null);
			}
		}

		public JSONNode this[int index]
		{
			get
			{
				if (Kind == JsonValueKind.Array && index >= 0 && index < element.Value.GetArrayLength()) return new JSONNode(element.Value[index]);
				return new JSONNode(null);
			}
		}

		public int Count
		{
			get
			{
				if (Kind == JsonValueKind.Array) return element.Value.GetArrayLength();
				if (Kind == JsonValueKind.Object) { int n = 0; foreach (JsonProperty p in element.Value.EnumerateObject()) n++; return n; }
				return 0;
			}
		}

		public string Value
		{
			get
			{
				switch (Kind)
				{
					case JsonValueKind.Undefined: case JsonValueKind.Null: return string.Empty;
					case JsonValueKind.String: return element.Value.GetString();
					default: return element.Value.GetRawText();
				}
			}
		}

		public bool AsBool
		{
			get
			{
				switch (Kind)
				{
					case JsonValueKind.True: return true;
					case JsonValueKind.Number: return AsFloat != 0;
					case JsonValueKind.String: bool b; return bool.TryParse(Value, out b) ? b : Value.Length > 0;
					default: return false;
				}
			}
		}

		float AsFloat
		{
			get { float f; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0; }
		}

		public static implicit operator string(JSONNode node) { return node == null ? null : node.Value; }

		public override string ToString() { return Kind == JsonValueKind.Undefined ? string.Empty : element.Value.GetRawText(); }
	}
}
