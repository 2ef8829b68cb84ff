/*
 * Lazily created singleton facade over the static GameAnalytics SDK. Session, business, resource,
 * progression and error calls are forwarded unchanged to the SDK. Design events are routed through
 * GameController.AnalyticsController instead and are dropped when that controller is null. Destroy
 * ends the session and clears the instance, so the next access to Instance builds a new one.
 */
using GameAnalyticsSDK;
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.GameAnalytics
{
	public class GAHelper
	{
		#region Singleton

		private static GAHelper _instance =  null;
		/// <summary>
		/// The constructor is public, so instances created directly bypass the shared _instance.
		/// </summary>
		public GAHelper()
		{
		}
		/// <summary>
		/// Creates the instance on first access and returns the same one until Destroy clears it.
		/// </summary>
		public static GAHelper Instance
		{
			get {
				if(_instance == null)
				{
					_instance = new GAHelper();
				}
				return _instance;
			}
		}

		#endregion Singleton

		public void StartSession()
		{
			global::GameAnalyticsSDK.GameAnalytics.StartSession();
		}


		public void EndSession()
		{
			global::GameAnalyticsSDK.GameAnalytics.EndSession();
		}


		/// <summary>
		/// Ends the session before clearing the instance; call this when shutting analytics down.
		/// </summary>
		public void Destroy()
		{
			EndSession();
			_instance = null;
		}

		public void BusinnesEventIOS(string currency, int amount, string itemType, string itemId, string cartType, string receipt)
		{
		}


		public void BusinessEventAndroid(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			global::GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay(currency, amount, itemType, itemId, cartType, receipt, signature);
		}


		public void ResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			global::GameAnalyticsSDK.GameAnalytics.NewResourceEvent(flowType, currency, amount, itemType, itemId);
		}


		/// <summary>
		/// The progression overloads pass one to three hierarchy levels, with or without a score,
		/// straight to the matching SDK overload.
		/// </summary>
		public void ProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
		{
			global::GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(progressionStatus, progression01);
		}


		public void ProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
		{
			global::GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(progressionStatus, progression01, score);
		}


		public void ProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
		{
			global::GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(progressionStatus, progression01, progression02, score);
		}


		public void ProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
		{
			global::GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(progressionStatus, progression01, progression02);
		}


		public void ProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
		{
			global::GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(progressionStatus, progression01, progression02, progression03, score);
		}


		public void ProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
		{
			global::GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(progressionStatus, progression01, progression02, progression03);
		}


		public void ErrorEvent(GAErrorSeverity severity, string message)
		{
			global::GameAnalyticsSDK.GameAnalytics.NewErrorEvent(severity, message);
		}


		/// <summary>
		/// Design events go through the game's analytics controller rather than the SDK directly.
		/// If that controller is null, nothing is sent and no error is raised.
		/// </summary>
		public void DesignEvent(params string[] evenStrings)
		{
			if (GameController.AnalyticsController != null) {
				GameController.AnalyticsController.SendEvent(evenStrings);
			}
		}


		public void DesignEvent(string[] evenStrings, float eventValue)
		{
			if (GameController.AnalyticsController != null) {
				GameController.AnalyticsController.SendEvent(evenStrings, eventValue);
			} 
		}


		public void DesignEvent(string eventName, float eventValue)
		{
			if (GameController.AnalyticsController != null) {
				GameController.AnalyticsController.SendEvent(eventName, eventValue);
			}
		}
	}
}
