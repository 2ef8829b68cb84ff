// Stand-in for LitJson's JsonData: a parsed piece of JSON handed to the importers registered with
// JsonMapper.RegisterImporter<JsonData, T>. The game reads it as an IDictionary (((IDictionary)reader)["key"])
// and turns it back into text with ToJson(). Backed by a Newtonsoft.Json token.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
	public class JsonData : IDictionary
	{
		private readonly JToken token;

		internal JsonData(JToken token)
		{
			this.token = token ?? JValue.CreateNull();
		}

		private JObject Obj
		{
			get
			{
				var obj = token as JObject;
				if (obj == null)
				{
					throw new InvalidOperationException("Instance of JsonData is not a dictionary");
				}
				return obj;
			}
		}

		private static JsonData Wrap(JToken child)
		{
			return child == null ? null : new JsonData(child);
		}

		public string ToJson()
		{
			return token.ToString(Formatting.None);
		}

		public override string ToString()
		{
			var value = token as JValue;
			if (value == null)
			{
				return token.Type == JTokenType.Array ? "JsonData array" : "JsonData object";
			}
			if (value.Value == null)
			{
				return string.Empty;
			}
			return Convert.ToString(value.Value, CultureInfo.InvariantCulture);
		}

		#region IDictionary

		object IDictionary.this[object key]
		{
			get { return Wrap(Obj[(string)key]); }
			// A JsonData value is stored as a deep copy here, so later changes to it don't show in
			// this object, unlike LitJson, which keeps the same instance.
			set { Obj[(string)key] = ToToken(value); }
		}

		bool IDictionary.Contains(object key)
		{
			return Obj.ContainsKey((string)key);
		}

		void IDictionary.Add(object key, object value)
		{
			Obj.Add((string)key, ToToken(value));
		}

		void IDictionary.Remove(object key)
		{
			Obj.Remove((string)key);
		}

		void IDictionary.Clear()
		{
			Obj.RemoveAll();
		}

		ICollection IDictionary.Keys
		{
			get
			{
				var keys = new List<string>();
				foreach (var property in Obj.Properties())
				{
					keys.Add(property.Name);
				}
				return keys;
			}
		}

		ICollection IDictionary.Values
		{
			get
			{
				var values = new List<JsonData>();
				foreach (var property in Obj.Properties())
				{
					values.Add(Wrap(property.Value));
				}
				return values;
			}
		}

		bool IDictionary.IsFixedSize { get { return false; } }

		bool IDictionary.IsReadOnly { get { return false; } }

		/// <summary>
		/// Entries come out of a Hashtable, so in no set order, while LitJson's JsonData gives them
		/// in the order the keys were read or added.
		/// </summary>
		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			var entries = new Hashtable();
			foreach (var property in Obj.Properties())
			{
				entries[property.Name] = Wrap(property.Value);
			}
			return entries.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IDictionary)this).GetEnumerator();
		}

		int ICollection.Count { get { return Obj.Count; } }

		bool ICollection.IsSynchronized { get { return false; } }

		object ICollection.SyncRoot { get { return this; } }

		void ICollection.CopyTo(Array array, int index)
		{
			foreach (var property in Obj.Properties())
			{
				array.SetValue(new DictionaryEntry(property.Name, Wrap(property.Value)), index++);
			}
		}

		#endregion

		private static JToken ToToken(object value)
		{
			var data = value as JsonData;
			if (data != null)
			{
				return data.token.DeepClone();
			}
			return value == null ? JValue.CreateNull() : JToken.FromObject(value);
		}
	}
}
