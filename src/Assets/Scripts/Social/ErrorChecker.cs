/*
 * Treats empty input as an error; otherwise it looks for an error key by substring match or as a
 * top-level key of the decoded object.
 */
using System;
using System.Collections;
using SimpleJSON;

public static class ErrorChecker
{
	public static bool IsError(string json)
	{
		return string.IsNullOrEmpty(json) || json.Contains ("error_code");
	}

	public static bool IsErrorForFile(string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			return true;
		}

		Hashtable data = JSON.JsonDecode(json) as Hashtable;

		return data != null && data.Contains("error");
	}
}
