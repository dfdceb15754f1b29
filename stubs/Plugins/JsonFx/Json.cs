// Stand-in for JsonFx 1.x (JsonFx.Json): reads and writes JSON as JsonFx did, parsing handed to System.Text.Json.
// Integral numbers read as int (long past int), objects as Dictionary<string, object>, an array of only strings
// as string[], an array of only string[] as string[][], an array of only ints as int[], any other array as object[].
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		private readonly string mText;

		public JsonReader(Stream input)
		{
			mText = new StreamReader(input).ReadToEnd();
		}

		public JsonReader(string input)
		{
			mText = input;
		}

		public object Deserialize()
		{
			using (JsonDocument document = JsonDocument.Parse(mText))
			{
				return Read(document.RootElement);
			}
		}

		public static object Deserialize(string value)
		{
			return new JsonReader(value).Deserialize();
		}

		private static object Read(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> map = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
						map[property.Name] = Read(property.Value);
					return map;
				case JsonValueKind.Array:
					List<object> items = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
						items.Add(Read(item));
					return ToArray(items);
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					int i;
					long l;
					if (element.TryGetInt32(out i))
						return i;
					if (element.TryGetInt64(out l))
						return l;
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		private static object ToArray(List<object> items)
		{
			if (items.Count == 0)
				return items.ToArray();
			Type type = items[0] == null ? null : items[0].GetType();
			if (type != typeof(string) && type != typeof(string[]) && type != typeof(int))
				return items.ToArray();
			foreach (object item in items)
				if (item == null || item.GetType() != type)
					return items.ToArray();
			Array typed = Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++)
				typed.SetValue(items[i], i);
			return typed;
		}
	}

	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonSerializer.Serialize(Plain(value));
		}

		private static object Plain(object value)
		{
			if (value == null || value is string)
				return value;
			IDictionary dictionary = value as IDictionary;
			if (dictionary != null)
			{
				Dictionary<string, object> map = new Dictionary<string, object>();
				foreach (DictionaryEntry entry in dictionary)
					map[entry.Key.ToString()] = Plain(entry.Value);
				return map;
			}
			IEnumerable list = value as IEnumerable;
			if (list != null)
			{
				List<object> items = new List<object>();
				foreach (object item in list)
					items.Add(Plain(item));
				return items;
			}
			// Any other object goes to System.Text.Json as is. By default that writes only its
			// public properties and drops public fields, unlike JsonFx, which writes public fields
			// too.
			return value;
		}
	}
}
