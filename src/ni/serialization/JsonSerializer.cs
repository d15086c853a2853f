/*
 * Wraps a System.Text.Json object so that the rest of the game reads and writes settings by key.
 * Each getter goes through getJSONNode and then getString, parses numbers and booleans from that
 * text, and returns the caller's default when the key is absent, null or unparsable. Each adder
 * writes straight into the wrapped object. Nested serializers and Array wrap the very node they
 * are handed, so a write through a child shows up when the parent is written out by ToString.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using ni.utils.json;
using ni.utils.str;
using UnityEngine;

namespace ni.serialization
{
	public interface ISerializable
	{
		void serialize(JsonSerializer json);
		void unSerialize(JsonSerializer json);
	}

	/// <summary>
	/// Reads and writes one JSON object; nested objects and arrays are serializers of their own.
	/// </summary>
	public class JsonSerializer
	{
		/// <summary>
		/// The same object is shared with every serializer made from it by addObject or getObject;
		/// it is never copied.
		/// </summary>
		private readonly JsonObject myObject;

		public JsonSerializer() : this(new JsonObject())
		{
		}

		public JsonSerializer(JsonObject obj)
		{
			myObject = obj;
		}

		public static JsonSerializer createFromString(string text)
		{
			// Parse throws on malformed text, and AsObject throws when the root is an array or a
			// plain value.
			return new JsonSerializer(JsonNode.Parse(text).AsObject());
		}

		/// <summary>
		/// Reads a text resource. A missing one throws when required, and gives null otherwise.
		/// </summary>
		public static JsonSerializer createFromTextFile(Str path, bool required)
		{
			TextAsset asset = Resources.Load<TextAsset>(path.ToString());
			if (asset == null)
			{
				if (required)
				{
					throw new FileNotFoundException("Resource not found: " + path);
				}
				return null;
			}
			return createFromString(asset.text);
		}

		public void add(string key, string value)
		{
			myObject[key] = value;
		}

		public void add(string key, Str value)
		{
			// A null Str stores a JSON null, which getJSONNode treats as absent, so a later
			// getString returns its default.
			myObject[key] = value == null ? null : value.ToString();
		}

		public void add(string key, double value)
		{
			myObject[key] = value;
		}

		public void add(string key, float value)
		{
			myObject[key] = value;
		}

		public void add(string key, int value)
		{
			myObject[key] = value;
		}

		public void add(string key, bool value)
		{
			myObject[key] = value;
		}

		public JsonSerializer addObject(string key)
		{
			JsonObject obj = new JsonObject();
			myObject[key] = obj;
			return new JsonSerializer(obj);
		}

		public Array addArray(string key)
		{
			JsonArray arr = new JsonArray();
			myObject[key] = arr;
			return new Array(arr);
		}

		public JSONNode getJSONNode(string key)
		{
			JsonNode node;
			// An absent key and an explicit null are treated alike: both give null, so every
			// getter falls back to its default.
			if (!myObject.TryGetPropertyValue(key, out node) || node == null)
			{
				return null;
			}
			return new JSONNode(node);
		}

		public string getString(string key, string defaultValue)
		{
			JSONNode node = getJSONNode(key);
			return node == null ? defaultValue : node.Value;
		}

		public Str getStr(string key)
		{
			return Str.create(getString(key, null));
		}

		public float getFloat(string key, float defaultValue)
		{
			float v;
			string text = getString(key, null);
			// Invariant culture means "2.5" reads as 2.5 whatever the machine's locale; "abc"
			// gives the default rather than throwing.
			if (text == null || !float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
			{
				return defaultValue;
			}
			return v;
		}

		public bool getBool(string key, bool defaultValue)
		{
			bool v;
			string text = getString(key, null);
			// bool.TryParse accepts "true" or "false" in any letter case; "1" or "yes" gives the
			// default.
			if (text == null || !bool.TryParse(text, out v))
			{
				return defaultValue;
			}
			return v;
		}

		public JsonSerializer getObject(string key)
		{
			// A missing key, or a value that is not an object (a string, say), gives null rather
			// than throwing.
			JsonObject obj = myObject[key] as JsonObject;
			return obj == null ? null : new JsonSerializer(obj);
		}

		public Array getArray(string key)
		{
			JsonArray arr = myObject[key] as JsonArray;
			return arr == null ? null : new Array(arr);
		}

		public System.Collections.Generic.IEnumerable<string> getKeys()
		{
			foreach (System.Collections.Generic.KeyValuePair<string, JsonNode> property in myObject)
			{
				yield return property.Key;
			}
		}

		public override string ToString()
		{
			return myObject.ToJsonString();
		}

		public class Array
		{
			private readonly JsonArray myArray;

			public Array(JsonArray array)
			{
				myArray = array;
			}

			public int size()
			{
				return myArray.Count;
			}

			public JsonSerializer addItem()
			{
				JsonObject obj = new JsonObject();
				myArray.Add(obj);
				return new JsonSerializer(obj);
			}

			public JsonSerializer getItem(int index)
			{
				// Throws when the index is out of range or the item is not a JSON object.
				return new JsonSerializer(myArray[index].AsObject());
			}

			public string getString(int index)
			{
				return myArray[index].ToString();
			}

			public float getFloat(int index)
			{
				// Unlike the serializer's getFloat, this has no default: text that does not parse
				// throws.
				return float.Parse(myArray[index].ToString(), CultureInfo.InvariantCulture);
			}
		}
	}
}
