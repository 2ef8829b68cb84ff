// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK), only the members the game calls.
// Nothing is sent anywhere: each event is kept in GameAnalytics.Events (for tests) and written to the log.
using System;
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType
	{
		Undefined = 0,
		Source = 1,
		Sink = 2
	}

	public enum GAProgressionStatus
	{
		Undefined = 0,
		Start = 1,
		Complete = 2,
		Fail = 3
	}

	public enum GAErrorSeverity
	{
		Undefined = 0,
		Debug = 1,
		Info = 2,
		Warning = 3,
		Error = 4,
		Critical = 5
	}

	public static class GameAnalytics
	{
		private static readonly List<string> events = new List<string>();

		// Stand-in only: the events sent so far, as "kind:field:field...".
		public static List<string> Events
		{
			get { return events; }
		}

		public static void StartSession()
		{
			Add("session", "start");
		}

		public static void EndSession()
		{
			Add("session", "end");
		}

		public static void NewDesignEvent(string eventName)
		{
			Add("design", eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Add("design", eventName, eventValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Receipt and signature are dropped here, while the SDK sends them with the event so the
		/// purchase can be validated.
		/// </summary>
		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			Add("business", currency, amount.ToString(), itemType, itemId, cartType);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Add("resource", flowType.ToString(), currency, amount.ToString(System.Globalization.CultureInfo.InvariantCulture), itemType, itemId);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
		{
			Add("progression", progressionStatus.ToString(), progression01);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
		{
			Add("progression", progressionStatus.ToString(), progression01, score.ToString());
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
		{
			Add("progression", progressionStatus.ToString(), progression01, progression02);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
		{
			Add("progression", progressionStatus.ToString(), progression01, progression02, score.ToString());
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
		{
			Add("progression", progressionStatus.ToString(), progression01, progression02, progression03);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
		{
			Add("progression", progressionStatus.ToString(), progression01, progression02, progression03, score.ToString());
		}

		public static void NewErrorEvent(GAErrorSeverity severity, string message)
		{
			Add("error", severity.ToString(), message);
		}

		private static void Add(params string[] fields)
		{
			var line = string.Join(":", fields);
			lock (events)
			{
				events.Add(line);
			}
			Console.WriteLine("[GameAnalytics stand-in] " + line);
		}
	}
}
