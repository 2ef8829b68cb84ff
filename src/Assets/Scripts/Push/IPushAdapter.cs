namespace Assets.Scripts.Push
{
	/// <summary>
	/// Адаптер локальных push-уведомлений платформы
	/// </summary>
	public interface IPushAdapter
	{
		void ClearLocalNotifications();

		void CheckNotifications();

		void CancelNotification(int notificationId);

		int FireNotification(string title, string subtitle, string tickerText, int secondsFromNow, ExtraNotificationData data);

		bool IsEnabledNotificatios();
	}
}
