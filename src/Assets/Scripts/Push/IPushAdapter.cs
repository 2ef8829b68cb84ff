/*
 * Contract for a notification backend: fire, cancel and clear local notifications, check them, and
 * report whether notifications are enabled.
 */
namespace Assets.Scripts.Push
{
	public interface IPushAdapter
	{
		void ClearLocalNotifications();

		void CheckNotifications();

		void CancelNotification(int notificationId);

		int FireNotification(string title, string subtitle, string tickerText, int secondsFromNow, ExtraNotificationData data);

		bool IsEnabledNotificatios();
	}
}
