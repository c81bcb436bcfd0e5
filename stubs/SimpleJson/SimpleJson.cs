// Stand-in for SimpleJson (SimpleJson.SimpleJson, JsonObject, JsonArray): JSON parsed and written with System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJson
{
	public static class SimpleJson
	{
		// Objects become JsonObject, arrays JsonArray, whole numbers long, other numbers double.
		public static object DeserializeObject(string json)
		{
			// Invalid JSON throws System.Text.Json's JsonException here, while SimpleJson throws
			// SerializationException.
			using (JsonDocument doc = JsonDocument.Parse(json))
				return ToValue(doc.RootElement);
		}

		static object ToValue(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject obj = new JsonObject();
					foreach (JsonProperty p in e.EnumerateObject())
						obj[p.Name] = ToValue(p.Value);
					return obj;
				case JsonValueKind.Array:
					JsonArray arr = new JsonArray();
					foreach (JsonElement item in e.EnumerateArray())
						arr.Add(ToValue(item));
					return arr;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l))
						return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		internal static string Serialize(object value)
		{
			return JsonSerializer.Serialize(value);
		}
	}

	public class JsonObject : Dictionary<string, object>
	{
		public int GetInt(string key)
		{
			return Convert.ToInt32(this[key], CultureInfo.InvariantCulture);
		}

		public float GetFloat(string key)
		{
			return Convert.ToSingle(this[key], CultureInfo.InvariantCulture);
		}

		public string GetString(string key)
		{
			return Convert.ToString(this[key], CultureInfo.InvariantCulture);
		}

		public bool GetBoolean(string key)
		{
			return Convert.ToBoolean(this[key], CultureInfo.InvariantCulture);
		}

		public JsonArray GetJsonArray(string key)
		{
			return (JsonArray)this[key];
		}

		public override string ToString()
		{
			return SimpleJson.Serialize(this);
		}
	}

	public class JsonArray : List<object>
	{
		public override string ToString()
		{
			return SimpleJson.Serialize(this);
		}
	}
}
