// Stand-in for Prime31's Etcetera Android plug-in (local notifications), only the members the game calls.
// No device here: scheduled notifications are kept in EtceteraAndroid.ScheduledNotifications (for tests)
// and logged; none is shown. checkForNotifications raises notificationReceivedEvent with the extra data
// of the notification the app was "opened from", which a test sets in EtceteraAndroid.LaunchNotificationData.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Prime31
{
	public class AndroidNotificationConfiguration
	{
		public long secondsFromNow;
		public string title;
		public string subtitle;
		public string extraData;
		public string smallIcon;
		public string largeIcon;
		public int requestCode;

		/// <summary>
		/// The tickerText argument is dropped here, while the plug-in's configuration keeps it in a
		/// tickerText field.
		/// </summary>
		public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
		{
			this.secondsFromNow = secondsFromNow;
			this.title = title;
			this.subtitle = subtitle;
		}
	}

	public static class EtceteraAndroidManager
	{
		public static event Action<string> notificationReceivedEvent;

		static EtceteraAndroidManager() { UnityEngine.EngineHost.Resetting += () => notificationReceivedEvent = null; }

		internal static void RaiseNotificationReceived(string extraData)
		{
			var handler = notificationReceivedEvent;
			if (handler != null)
			{
				handler(extraData);
			}
		}
	}

	public static class EtceteraAndroid
	{
		private static int lastRequestCode;

		// Stand-in only: the notifications scheduled and not cancelled.
		public static readonly List<AndroidNotificationConfiguration> ScheduledNotifications = new List<AndroidNotificationConfiguration>();

		// Stand-in only: extra data of the notification the app was opened from (null: none).
		public static string LaunchNotificationData;

		public static int scheduleNotification(AndroidNotificationConfiguration config)
		{
			config.requestCode = ++lastRequestCode;
			ScheduledNotifications.Add(config);
			Console.WriteLine("[Etcetera stand-in] notification #" + config.requestCode + " in " + config.secondsFromNow + " s: " + config.title);
			return config.requestCode;
		}

		public static void cancelNotification(int notificationId)
		{
			ScheduledNotifications.RemoveAll(item => item.requestCode == notificationId);
		}

		public static void cancelAllNotifications()
		{
			ScheduledNotifications.Clear();
		}

		public static void checkForNotifications()
		{
			var data = LaunchNotificationData;
			LaunchNotificationData = null;
			if (data != null)
			{
				EtceteraAndroidManager.RaiseNotificationReceived(data);
			}
		}
	}

	public static class Json
	{
		public static string encode(object obj)
		{
			return JsonConvert.SerializeObject(obj, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
		}
	}
}
