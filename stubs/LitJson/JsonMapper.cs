// Stand-in for the game's customised LitJson JsonMapper, handing the real work on to Newtonsoft.Json.
// As in that LitJson: public fields and public readable properties are written, non-public fields only
// with [JsonInclude], anything marked [JsonIgnore] is left out; reading fills writable ones (private setters
// too) and skips unknown keys. ToObject(json, target) fills an existing object, replacing its lists.
// Importers registered with RegisterImporter<JsonData, T> build every value whose declared type is T.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace LitJson
{
	public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

	public static class JsonMapper
	{
		private static readonly Dictionary<Type, Func<JToken, object>> importers = new Dictionary<Type, Func<JToken, object>>();

		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new LitJsonContractResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			NullValueHandling = NullValueHandling.Include,
			ReferenceLoopHandling = ReferenceLoopHandling.Error,
			// text that looks like a date stays text, as LitJson reads it
			DateParseHandling = DateParseHandling.None,
			Converters = new List<JsonConverter> { new ImporterConverter() },
		};

		#region Export

		public static void ToJson(object obj, JsonWriter writer)
		{
			writer.WriteRaw(JsonConvert.SerializeObject(obj, writer.PrettyPrint ? Formatting.Indented : Formatting.None, settings));
		}

		#endregion

		#region Import

		public static T ToObject<T>(string json)
		{
			return (T)ToObject(json, typeof(T));
		}

		public static object ToObject(string json, Type type)
		{
			return JsonConvert.DeserializeObject(json, type, settings);
		}

		public static T ToObject<T>(string json, T target)
		{
			if (target == null)
			{
				return ToObject<T>(json);
			}
			if (string.IsNullOrWhiteSpace(json))
			{
				// nothing saved yet: the object keeps what it has
				return target;
			}
			JsonConvert.PopulateObject(json, target, settings);
			return target;
		}

		public static void RegisterImporter<TJson, TValue>(ImporterFunc<TJson, TValue> importer)
		{
			lock (importers)
			{
				importers[typeof(TValue)] = token =>
				{
					TJson input;
					if (typeof(TJson) == typeof(JsonData))
					{
						input = (TJson)(object)new JsonData(token);
					}
					else
					{
						input = token.ToObject<TJson>();
					}
					return importer(input);
				};
			}
		}

		private static bool TryGetImporter(Type type, out Func<JToken, object> importer)
		{
			lock (importers)
			{
				return importers.TryGetValue(type, out importer);
			}
		}

		#endregion

		#region Newtonsoft glue

		private sealed class ImporterConverter : JsonConverter
		{
			public override bool CanWrite { get { return false; } }

			public override bool CanConvert(Type objectType)
			{
				Func<JToken, object> importer;
				return TryGetImporter(objectType, out importer);
			}

			public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				JToken token = JToken.Load(reader);
				if (token.Type == JTokenType.Null)
				{
					return null;
				}
				Func<JToken, object> importer;
				TryGetImporter(objectType, out importer);
				return importer(token);
			}

			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}
		}

		private sealed class LitJsonContractResolver : DefaultContractResolver
		{
			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
			{
				var result = new List<JsonProperty>();
				var taken = new HashSet<string>();
				// engine value types (Vector3, Color...) are written by their fields alone, as LitJson sees them
				bool withProperties = type.Assembly != typeof(JsonMapper).Assembly;

				for (Type current = type; current != null && current != typeof(object); current = current.BaseType)
				{
					var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
					foreach (FieldInfo field in current.GetFields(flags))
					{
						if (field.IsDefined(typeof(JsonIgnore), true) || IsSkippedType(field.FieldType))
						{
							continue;
						}
						if (!field.IsPublic && !field.IsDefined(typeof(JsonInclude), true))
						{
							continue;
						}
						if (!taken.Add(field.Name))
						{
							continue;
						}
						JsonProperty property = CreateProperty(field, memberSerialization);
						property.PropertyName = field.Name;
						property.Ignored = false;
						property.Readable = true;
						property.Writable = !field.IsInitOnly;
						result.Add(property);
					}

					if (!withProperties)
					{
						continue;
					}
					foreach (PropertyInfo info in current.GetProperties(flags))
					{
						MethodInfo getter = info.GetGetMethod(false);
						if (getter == null || info.GetIndexParameters().Length > 0)
						{
							continue;
						}
						if (info.IsDefined(typeof(JsonIgnore), true) || IsSkippedType(info.PropertyType))
						{
							continue;
						}
						if (!taken.Add(info.Name))
						{
							continue;
						}
						JsonProperty property = CreateProperty(info, memberSerialization);
						property.PropertyName = info.Name;
						property.Ignored = false;
						property.Readable = true;
						property.Writable = info.GetSetMethod(true) != null;
						PropertyInfo captured = info;
						// LitJson reads every readable property; one whose getter fails is left out here
						property.ShouldSerialize = instance =>
						{
							try
							{
								captured.GetValue(instance, null);
								return true;
							}
							catch (Exception)
							{
								return false;
							}
						};
						result.Add(property);
					}
				}
				return result;
			}

			private static bool IsSkippedType(Type type)
			{
				if (typeof(Delegate).IsAssignableFrom(type))
				{
					return true;
				}
				for (Type current = type; current != null; current = current.BaseType)
				{
					if (current.FullName == "UnityEngine.Object")
					{
						return true;
					}
				}
				return false;
			}
		}

		#endregion
	}
}
