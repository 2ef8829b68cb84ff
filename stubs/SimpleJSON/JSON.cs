// Stand-in for the SimpleJSON plug-in the game's social code uses (the procedural JSON.JsonDecode parser):
// JSON objects come back as Hashtable, arrays as ArrayList, numbers as double, plus string, bool and null.
// Text that is not JSON gives null. Parsing is done by Newtonsoft.Json.
using System;
using System.Collections;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public static class JSON
	{
		public static object JsonDecode(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None })
				{
					return FromToken(JToken.ReadFrom(reader));
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object FromToken(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var table = new Hashtable();
					foreach (var property in ((JObject)token).Properties())
					{
						table[property.Name] = FromToken(property.Value);
					}
					return table;
				case JTokenType.Array:
					var list = new ArrayList();
					foreach (var item in (JArray)token)
					{
						list.Add(FromToken(item));
					}
					return list;
				case JTokenType.Integer:
				case JTokenType.Float:
					return Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
				case JTokenType.Boolean:
					return (bool)((JValue)token).Value;
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture);
			}
		}
	}
}
