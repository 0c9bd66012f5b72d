/*
 * A JSON object: values by key. Parse reads text through System.Text.Json and gives null when the text
 * is not valid JSON or its top level is not an object.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace Boomlagoon.JSON
{
	public class JSONObject
	{
		private readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

		/// <summary>
		/// The value under key, or null when the object has no such key.
		/// </summary>
		public JSONValue this[string key]
		{
			get
			{
				JSONValue value;
				return values.TryGetValue(key, out value) ? value : null;
			}
		}

		public bool ContainsKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static JSONObject Parse(string jsonString)
		{
			if (string.IsNullOrEmpty(jsonString))
			{
				return null;
			}
			try
			{
				using (JsonDocument document = JsonDocument.Parse(jsonString))
				{
					if (document.RootElement.ValueKind != JsonValueKind.Object)
					{
						return null;
					}
					return ReadObject(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static JSONObject ReadObject(JsonElement element)
		{
			JSONObject obj = new JSONObject();
			foreach (JsonProperty property in element.EnumerateObject())
			{
				// A repeated key keeps its last value.
				obj.values[property.Name] = ReadValue(property.Value);
			}
			return obj;
		}

		private static JSONValue ReadValue(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.String:
					return new JSONValue(element.GetString());
				case JsonValueKind.Number:
					return new JSONValue(element.GetDouble());
				case JsonValueKind.Object:
					return new JSONValue(ReadObject(element));
				case JsonValueKind.Array:
					JSONArray array = new JSONArray();
					foreach (JsonElement item in element.EnumerateArray())
					{
						array.Add(ReadValue(item));
					}
					return new JSONValue(array);
				case JsonValueKind.True:
				case JsonValueKind.False:
					return new JSONValue(JSONValueType.Boolean);
				default:
					return new JSONValue(JSONValueType.Null);
			}
		}
	}
}
