// Stand-in for Prime31's Utils (logging helper of the plug-ins).
using Newtonsoft.Json;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(obj == null ? "null" : JsonConvert.SerializeObject(obj));
		}
	}
}
