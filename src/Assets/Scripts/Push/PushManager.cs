/*
 * Schedules local push notifications and reacts when the app is opened from one. Restore routines
 * and FireNotification(BasePushData) build PushNotification objects into readyNotifications, each
 * with a delay measured from the game's current Unix time. RestoreAllNotifications runs the
 * routines in a fixed order and then gives every queued entry to the adapter. The id the adapter
 * returns is kept in the persisted notification data so ClearScheduledNotifications can cancel it
 * later. When a notification opens the app, the adapter callback opens the matching window and
 * starts a camera path.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.PushNotification;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.PusnNotification;
using Assets.Scripts.Game.UserData.PushData;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.IAP;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;

namespace Assets.Scripts.Push
{
	public class PushManager
	{
		private const string REWARD_BODY_TOKEN = "PUSH_REWARD_MESSAGE_BODY";
		/// <summary>
		/// Passed as the OK-button text of both calendar reward message boxes, while
		/// REWARD_BODY_TOKEN is their shared body key.
		/// </summary>
		private string GET_REWARD_TOKEN = "PUSH_GET_BUTTON";

		private IPushAdapter adapter;
		private NotificationsData _data;
		private PushNotificationConfig _config;
		/// <summary>
		/// Queue of built notifications not yet given to the adapter. Restore methods and
		/// FireNotification(BasePushData) fill it, RestoreReadyNotifications drains it, and
		/// ClearScheduledNotifications empties it.
		/// </summary>
		public List<PushNotification> readyNotifications;
		/// <summary>
		/// Set only through UpdateLastUserAction; while it stays None,
		/// RestoreCalendarRegularNotification queues nothing.
		/// </summary>
		private LastUserAction lastAction;
		/// <summary>
		/// Last notification type handled by the open callback. It starts as None and is only ever
		/// set there, so a later open from a notification of that same type is ignored.
		/// </summary>
		private NotificationType runNotificationType;

		public PushManager()
		{
			runNotificationType = NotificationType.None;
			lastAction = LastUserAction.None;
			readyNotifications = new List<PushNotification>();
			// Reads user data and config through GameController, so GameController must be set up
			// before this constructor runs.
			_data = GameController.UserData.notifications;
			_config = GameController.ConfigManager.NotificationConfig;
		    // The adapter gets OpenFromNotificationListener as its callback, which is how opening
		    // a notification reaches the switch below.
		    adapter = new AndroidPushAdapter(OpenFromNotificationListener);
        }

		/// <summary>
		/// Routes an app-open from a notification to its window. Null data and a repeat of the type
		/// last handled both return early, and types with no case only update runNotificationType.
		/// </summary>
		private void OpenFromNotificationListener(ExtraNotificationData data)
		{
		    if ( data == null )
		        return;

			var type = data.type;
			if ( this.runNotificationType == type )
				return;

			this.runNotificationType = type;
			switch ( type )
			{
				case NotificationType.CraftCar:
				{
					var openData = new OpenData(WindowId.CarCraft);
					// Marks the window as opened from a notification, as every OpenData built in
					// this switch does.
					openData.isPushManager = true;
					WindowManager.Instance.Open(openData, false);
					GameController.ViewPathController.StartMovement(ViewPathType.ToCrafting2);
				}
					break;
				case NotificationType.CalendarRegular:
				{
					var openId = (int)WindowId.MessageBox;
					var data2 = new MessageBoxWindowData();
					data2.headerKey = "MessageBox_Header_NotificationRewardRegular";
					data2.bodyKey = REWARD_BODY_TOKEN;
					data2.needOKButton = true;
					data2.needRewarContainer = true;
					data2.needCancleButton = false;
					data2.textOK = GET_REWARD_TOKEN;
					data2.reward = _config.calendarRegular.reward;
					// The regular calendar reward is granted through this close callback, using
					// the same config reward that the box displays.
					data2.OnCloseClick = ApplyRegularReward;
					var openData = new OpenData((WindowId)openId, data2);
					openData.isPushManager = true;
					WindowManager.Instance.Open(openData, false);
					GameController.ViewPathController.StartMovement(ViewPathType.ToPlayer);
				}
					break;
				case NotificationType.CalendarUnActive:
				{
					var openId = (int)WindowId.MessageBox;
					var data2 = new MessageBoxWindowData();
					data2.headerKey = "MessageBox_Header_NotificationRewardUnactive";
					data2.bodyKey = REWARD_BODY_TOKEN;
					data2.needOKButton = true;
					data2.needRewarContainer = true;
					data2.needCancleButton = false;
					data2.textOK = GET_REWARD_TOKEN;
					data2.reward = _config.calendarUnActive.reward;
					// Same pattern as the regular reward, but it shows and grants the
					// inactive-player reward.
					data2.OnCloseClick = ApplyUnActiveReward;
					var openData = new OpenData((WindowId)openId, data2);
					openData.isPushManager = true;
					WindowManager.Instance.Open(openData, false);
					GameController.ViewPathController.StartMovement(ViewPathType.ToPlayer);
				}
					break;
				case NotificationType.WithoutSalaryUnit:
				{
					var storeData = new UnitStoreWindowData();
					storeData.tabNum = 1;
					WindowManager.Open(WindowId.UnitStoreWindow, storeData, true);
					GameController.ViewPathController.StartMovement(ViewPathType.ToUnit);
				}
					break;
				case NotificationType.WithoutSalaryManager:
				{
					WindowManager.Open(WindowId.Managers);
					GameController.ViewPathController.StartMovement(ViewPathType.Shop1);
				}
					break;
				case NotificationType.NearlyContract:
				{
					// The quest id comes from the extra data stored when RestoreQuestNotification
					// queued the notification.
					GameController.ProxyController.OpenQuestWIndow(data.questId);
					GameController.ViewPathController.StartMovement(ViewPathType.ToPlayer);
				}
					break;
				case NotificationType.EndContract:
				{
					GameController.ProxyController.OpenQuestWIndow(data.questId);
					GameController.ViewPathController.StartMovement(ViewPathType.ToPlayer);
				}
					break;
				case NotificationType.NearlyOffer:
				{
					// The offer config travels inside the notification's extra data, set by
					// RestoreOffersNotifications.
					var openD = new OpenData(WindowId.OfferWindow, new OfferWindowData{CurrentConfig = data.offer, isPushOpen = true});
					openD.isPushManager = true;
					WindowManager.Instance.Open(openD, false);
					GameController.ViewPathController.StartMovement(ViewPathType.ToPlayer);
				}
					break;
				case NotificationType.EndOffer:
				{
					var openD = new OpenData(WindowId.OfferWindow, new OfferWindowData{CurrentConfig = data.offer, isPushOpen = true});
					
					openD.isPushManager = true;
					WindowManager.Instance.Open(openD, false);
					GameController.ViewPathController.StartMovement(ViewPathType.ToPlayer);
				}
					break;
			}
			
		}

		private void ApplyRegularReward()
		{
			ApplyReward(_config.calendarRegular.reward);
		}

		private void ApplyUnActiveReward()
		{
			ApplyReward(_config.calendarUnActive.reward);
		}
		
		private void ApplyReward(UseResource reward)
		{
			GameController.ResourceController.AddResource(reward);
		}

		public void UpdateLastUserAction(LastUserAction action)
		{
			lastAction = action;
		}

		/// <summary>
		/// True when the hour lies in the inclusive config window, but only the exact first minute
		/// of maxShowHour counts. With min 9 and max 21: 9:00 and 21:00:45 pass, while 21:01 and
		/// 8:59 fail. Seconds are never checked.
		/// </summary>
		public bool CheckTimeNotification(DateTime time)
		{
			if ( time.Hour >= _config.timeConfig.minShowHour && time.Hour <= _config.timeConfig.maxShowHour )
			{
				if ( time.Hour == _config.timeConfig.maxShowHour && time.Minute > 0 )
					return false;

				return true;
			}
			return false;
		}

		/// <summary>
		/// Queues a holiday entry for each configured calendar date still later than now; dates
		/// already past are skipped.
		/// </summary>
		private void ReadyCalendarNotifications()
		{
			var now = DateTime.Now;
			for ( var i = 0; i < _config.calendarNotifications.Count; ++i )
			{
				if ( now.CompareTo(_config.calendarNotifications[i].CurrentValue) < 0 )
				{
					AddToReadyNotification(_config.calendarNotifications[i].CurrentValue, NotificationType.CalendarHoliday,
						PushType.Calendar, _config.calendarNotifications[i]);
				}
			}
		}
		
		/// <summary>
		/// Seconds from the game's current Unix time to fireDate, negative if fireDate is already
		/// past. For example, a fire time of 5000 at a current time of 4000 gives 1000.
		/// </summary>
		public int GetAddSeconds(DateTime fireDate)
		{
			var before = GameController.utils.ConvertToUnixTime(fireDate);
			return before - GameController.CurrentUnixTime;
		}
		
		/// <summary>
		/// Every adapter call in this class except CancelNotification, ClearScheduledNotifications
		/// and IsEnableNotifications first checks that the adapter exists, logging and returning if
		/// it does not.
		/// </summary>
		public void ClearNotifications()
		{
		    if ( adapter == null )
		    {
		        Debug.LogError("push adapter is not created");
		        return;
		    }
			
            adapter.ClearLocalNotifications();
		}
		
        public void CheckNotifications()
		{
		    if ( adapter == null )
		    {
		        Debug.LogError("push adapter is not created");
		        return;
		    }
			
            adapter.CheckNotifications();
		}

	    public void CancelNotification(int notificationId)
	    {
	        adapter.CancelNotification(notificationId);
	    }
		
		/// <summary>
		/// Fire date is today plus addDays at the configured hour, minute and second. With addDays
		/// 1 and 10:00:00, calling at 23:30 on Monday gives Tuesday 10:00.
		/// </summary>
		private void RestoreCalendarRegularNotification()
		{
			if ( lastAction == LastUserAction.None )
				return;
			var nowTime = DateTime.Now;
			var nextDay = nowTime.AddDays(_config.calendarRegular.addDays);
			var fireDate = new DateTime(nextDay.Year, nextDay.Month, nextDay.Day, _config.calendarRegular.showHours, _config.calendarRegular.showMinutes, _config.calendarRegular.showSeconds);
			var locale = GameController.ConfigManager.NotificationConfig.GetCalendarRegularLocalization(lastAction);
			AddToReadyNotification(fireDate, NotificationType.CalendarRegular, PushType.Calendar, locale);
		}

	    /// <summary>
	    /// Gives one notification to the adapter and writes the returned id back into its extra
	    /// data. It then records that extra data in _data so ClearScheduledNotifications can cancel
	    /// it.
	    /// </summary>
	    public void FireNotificatin(PushNotification notification)
	    {
	        if ( this.adapter == null )
	        {
	            Debug.LogError("push adapter is not created");
	            return;
	        }
			
	        if ( notification == null )
	        {
	            Debug.LogError("notification is not created");
	            return;
	        }
			
	        var notificationId = adapter.FireNotification(notification.title, notification.subtitle, notification.tickerText, notification.addSeconds, notification.extraData);
	        notification.extraData.notificationId = notificationId;
			
	        _data.AddNotification(notification.extraData);
	    }

		/// <summary>
		/// Only queues a game notification; nothing reaches the adapter until
		/// RestoreReadyNotifications runs.
		/// </summary>
		public void FireNotification(BasePushData pushData)
		{
			var locale = ProcessLocale(GameController.ConfigManager.NotificationConfig.GetLocalizationFromType(pushData.type), pushData);
			var extraData = BuildExtraData(pushData);
			
			readyNotifications.Add(new PushNotification
			{
				addSeconds = pushData.addSeconds,
				extraData = extraData,
				subtitle = locale.subTitle,
				title = locale.title,
				tickerText = locale.tickerText,
				type = PushType.Game
			});
		}

		/// <summary>
		/// firedTime is absolute, so addSeconds 600 at current time 10000 gives 10600.
		/// </summary>
		private ExtraNotificationData BuildExtraData(BasePushData pushData)
		{
			return new ExtraNotificationData
			{
				type = pushData.type,
				firedTime = GameController.CurrentUnixTime + pushData.addSeconds
			};
		}

		/// <summary>
		/// Resolves the three locale keys, then formats the ticker and subtitle with tier as {0}
		/// and count as {1}; the title is left unformatted. CraftCar data is read as
		/// CarCraftPushData and every other type as DetailPushData.
		/// </summary>
		private LocaleNotification ProcessLocale(LocaleNotification locale, BasePushData pushData)
		{
			var msg = new LocaleNotification();
			msg.title = Locale.Instance.GetLocale(locale.title);
			msg.subTitle = Locale.Instance.GetLocale(locale.subTitle);
			msg.tickerText = Locale.Instance.GetLocale(locale.tickerText);
			switch ( pushData.type )
			{
				case NotificationType.CraftCar:
					var carData = pushData as CarCraftPushData;
					msg.tickerText = string.Format(msg.tickerText, carData.tier, carData.count);
					msg.subTitle = string.Format(msg.subTitle, carData.tier, carData.count);
					break;
				default:
					var data = pushData as DetailPushData;
					msg.tickerText = string.Format(msg.tickerText, data.tier, data.count);
					msg.subTitle = string.Format(msg.subTitle, data.tier, data.count);
					break;
			}

			return msg;
		}

		/// <summary>
		/// The restore steps only add to readyNotifications, so RestoreReadyNotifications must stay
		/// last to hand everything queued above to the adapter in one pass.
		/// </summary>
		public void RestoreAllNotifications()
		{
			GameController.CraftPlaceController.FireNotifications();
			GameController.CarCraftController.FireNotifications();
			ReadyCalendarNotifications();
			RestoreCalendarRegularNotification();
			RestoreCalendarRegular();
			RestoreCalendarUnActive();
			RestoreOffersNotifications();
			RestoreBankNotifications();
			RestoreQuestNotification();
			RestoreReadyNotifications();
		}

		/// <summary>
		/// Picks the in-progress quest with the earliest endTime, skipping quests whose endTime is
		/// -1, and queues its contract notifications.
		/// </summary>
		private void RestoreQuestNotification()
		{
			if ( GameController.QuestController != null )
			{
				var qList = GameController.QuestController.QuestList;
				var indx = -1;
				var minEndTime = -1;
				for ( var i = 0; i < qList.Count; ++i )
				{
					if ( qList[i].state != QuestState.InProgress || qList[i].endTime == -1 )
						continue;
					
					if ( minEndTime == -1 )
					{
						minEndTime = qList[i].endTime;
						indx = i;
					}
					else
					{
						if ( qList[i].endTime < minEndTime )
						{
							minEndTime = qList[i].endTime;
							indx = i;
						}
					}
				}

				if ( indx != -1 )
				{
					// The early warning is queued only while its time is still ahead. With endTime
					// 10000 and interval 600, a current time of 9000 queues warnings at 9400 and
					// 10000, but a current time of 9500 queues only the end one.
					if ( GameController.CurrentUnixTime < minEndTime - _config.timeConfig.endContractInterval )
					{
						var locale = _config.GetLocalizationFromType(NotificationType.NearlyContract);
						var time = minEndTime - _config.timeConfig.endContractInterval;
						AddToReadyNotification(new ExtraNotificationData
							{
								type = NotificationType.NearlyContract,
								questId = qList[indx].id,
								firedTime = time
							}, NotificationType.NearlyContract,
							PushType.Game, locale);
					}

					// The end-of-contract notification is queued whenever a quest was found, even
					// if its end time is already past.
					var l = _config.GetLocalizationFromType(NotificationType.EndContract);
					AddToReadyNotification(new ExtraNotificationData
					{
						type = NotificationType.EndContract,
						questId = qList[indx].id,
						firedTime = minEndTime
					}, NotificationType.EndContract, PushType.Game, l);
				}
			}
		}

		/// <summary>
		/// Mirrors the quest logic for the active offer: an early warning at endTime minus
		/// endOfferInterval while that time is still ahead, and always an end notice at endTime.
		/// </summary>
		private void RestoreOffersNotifications()
		{
			if ( GameController.OfferController != null && GameController.OfferController.IsActiveOffer() )
			{
				var endTime = GameController.OfferController.GetEndTimeOffer();
				if ( GameController.CurrentUnixTime < endTime - _config.timeConfig.endOfferInterval )
				{
					var locale = _config.GetLocalizationFromType(NotificationType.NearlyOffer);
					var time = endTime - _config.timeConfig.endOfferInterval;
					AddToReadyNotification(new ExtraNotificationData
						{
							type = NotificationType.NearlyOffer,
							offer = GameController.OfferController.CurrentOffer,
							firedTime = time
						}, NotificationType.NearlyOffer,
						PushType.Game, locale);
				}

				var l = _config.GetLocalizationFromType(NotificationType.EndOffer);
				AddToReadyNotification(new ExtraNotificationData
				{
					type = NotificationType.EndOffer,
					offer = GameController.OfferController.CurrentOffer,
					firedTime = endTime
				}, NotificationType.EndOffer, PushType.Game, l);
			}
		}

		/// <summary>
		/// Paying users get no bank notification. Others get one at the drop's endActionTime plus
		/// the active or inactive interval. With endActionTime 1000, interval 3600 and a current
		/// time of 2000, it fires 2600 seconds from now.
		/// </summary>
		private void RestoreBankNotifications()
		{
			if ( GameController.BankController.UserClassifier.IsPaymentUser() )
				return;

			var dropData = GameController.UserData.purchaseData.dropData;
			var iapConfig = GameController.ConfigManager.IAPConfig;

			var interval = GameController.BankController.UserClassifier.IsActiveUser()
				? iapConfig.Drops.discountInterval
				: iapConfig.Drops.noActiveDiscountInterval;
			var showDropTime = dropData.endActionTime + interval;
			var addSeconds = showDropTime - GameController.CurrentUnixTime;
			// Text is taken from the BankDiscount locale entry, while the extra data below carries
			// BankDrop as the type.
			var locale = _config.GetLocalizationFromType(NotificationType.BankDiscount);

			// Nothing is queued when the show time is now or already past.
			if ( addSeconds > 0 )
			{
				var title = Locale.Instance.GetLocale(locale.title);
				var subtitle = Locale.Instance.GetLocale(locale.subTitle);
				var ticker = Locale.Instance.GetLocale(locale.tickerText);

				var extra = BuildExtraData(new BasePushData
				{
					addSeconds = addSeconds,
					type = NotificationType.BankDrop
				});
				var notification = new PushNotification
				{
					type = PushType.Game,
					addSeconds = addSeconds,
					extraData = extra,
					subtitle = subtitle,
					title = title,
					tickerText = ticker,
					showUnixTime = showDropTime
				};
				readyNotifications.Add(notification);
			}
		}

		/// <summary>
		/// If some unit is found by GetWithoutSalaryUnit, queues a notice after the configured
		/// delay, with the unit's localized name substituted as {0} in title, subtitle and ticker.
		/// </summary>
		private void RestoreUnitNotification()
		{
			var unit = GameController.UnitController.GetWithoutSalaryUnit();
			if ( unit != null )
			{
				var delay = _config.unitNotificationDelay;
				var extra = BuildExtraData(new BasePushData
				{
					addSeconds = delay,
					type = NotificationType.WithoutSalaryUnit
				});
				var locale = _config.GetLocalizationFromType(NotificationType.WithoutSalaryUnit);
			    string name = Locale.Instance.GetLocale(unit.UnitParam.GetName());
				var title = string.Format(Locale.Instance.GetLocale(locale.title), name);
				var subtitle = string.Format(Locale.Instance.GetLocale(locale.subTitle), name);
				var ticker = string.Format(Locale.Instance.GetLocale(locale.tickerText), name);

				var notification = new PushNotification
				{
					type = PushType.Game,
					addSeconds = delay,
					extraData = extra,
					subtitle = subtitle,
					title = title,
					tickerText = ticker,
					showUnixTime = GameController.CurrentUnixTime + delay
				};
				readyNotifications.Add(notification);
			}

		}

		private void RestoreManagerNotification()
		{
		}

		/// <summary>
		/// Queues one inactive-player notification per config entry, at today plus dayNumber and
		/// the entry's showTime. showTime must be three colon-separated integers such as 18:30:00,
		/// or the split and parse throw.
		/// </summary>
		private void RestoreCalendarUnActive()
		{
			for ( var i = 0; i < _config.calendarUnActive.notificationsList.Count; ++i )
			{
				var nc = _config.calendarUnActive.notificationsList[i];
				var currentDay = DateTime.Today.AddDays(nc.dayNumber);
				var tSplit = nc.showTime.Split(new char[]{':'});
				var fireTime = new DateTime(currentDay.Year, currentDay.Month, currentDay.Day,
				int.Parse(tSplit[0]), int.Parse(tSplit[1]), int.Parse(tSplit[2]));
				AddToReadyNotification(fireTime, NotificationType.CalendarUnActive, PushType.Calendar, _config.calendarUnActive.locale);
			}
		}
		
		/// <summary>
		/// Hands each queued notification to the adapter in order, then empties the queue so a
		/// later restore does not schedule them again.
		/// </summary>
		private void RestoreReadyNotifications()
		{
			for ( var i = 0; i < readyNotifications.Count; ++i )
			{
				FireNotificatin(readyNotifications[i]);
			}
			
			readyNotifications.Clear();
		}

		/// <summary>
		/// Drops the unsent queue, cancels every id recorded in the persisted data, then clears
		/// that record.
		/// </summary>
		public void ClearScheduledNotifications()
		{
			readyNotifications.Clear();
			var notifications = _data.scheduledNotifications;
			for ( var i = 0; i < notifications.Count; ++i )
			{
				adapter.CancelNotification(notifications[i].notificationId);
			}
			
			_data.CancelAllNotifications();
		}

		/// <summary>
		/// Keeps one weekly CalendarActive notification pending. If the stored one already fired,
		/// the next configured day after lastSheduleDay is scheduled. If it is still ahead, it is
		/// re-queued at its stored time and locale. With no history, the first configured day is
		/// scheduled starting from now.
		/// </summary>
		public void RestoreCalendarRegular()
		{
			if ( _data.lastNotification != null )
			{
				if ( GameController.CurrentUnixTime > _data.lastNotification.showUnixTime )
				{
					var nextDay = _config.calendarActive.GetNextDay(_data.lastSheduleDay);
					FireCalendarNotification(nextDay);
				}
				else
				{
					AddToReadyNotification(GameController.utils.ConvertFromUnixTimestamp(_data.lastNotification.showUnixTime),
						NotificationType.CalendarActive, PushType.Calendar, _data.lastNotification.GetLocale());
				}
			}
			else
			{
				var day = _config.calendarActive.days[0];
				FireCalendarNotification(day, true);
			}
		}

		/// <summary>
		/// IsFirstTime chooses between the first and second time and locale. lastSheduleDay is
		/// stored before the date search, which starts from now or from tomorrow. The time string
		/// must be three colon-separated integers.
		/// </summary>
		private void FireCalendarNotification(CalendarActive conf, bool isNow = false)
		{
			var isFirst = conf.IsFirstTime();
			var time = isFirst ? conf.firstTime : conf.secondTime;
			var locale = isFirst ? conf.firstLocale : conf.secondLocale;

			_data.lastSheduleDay = conf.day;
			var nextDay = isNow ? DateTime.Now : DateTime.Today.AddDays(1);
			var fireDate = GameController.utils.GetNextWeekDay(nextDay, conf.day);
			var tSplit = time.Split(new char[]{':'});
			var fireTime = new DateTime(fireDate.Year, fireDate.Month, fireDate.Day,
				int.Parse(tSplit[0]), int.Parse(tSplit[1]), int.Parse(tSplit[2]));
			AddToReadyNotification(fireTime, NotificationType.CalendarActive, PushType.Calendar, locale);
		}

		/// <summary>
		/// Converts a wall-clock time to a delay. A CalendarActive notification is also stored as
		/// _data.lastNotification, which RestoreCalendarRegular reads on the next restore.
		/// </summary>
		private void AddToReadyNotification(DateTime showTime, NotificationType type, PushType push, BaseNotification locale)
		{
			var addSeconds = GetAddSeconds(showTime);
			var extra = BuildExtraData(new BasePushData
			{
				addSeconds = addSeconds,
				type = type
			}); 
			var notification = new PushNotification
			{
				type = push,
				addSeconds = addSeconds,
				extraData = extra,
				subtitle = Locale.Instance.GetLocale(locale.subTitle),
				title = Locale.Instance.GetLocale(locale.title),
				tickerText = Locale.Instance.GetLocale(locale.tickerText),
				showUnixTime = GameController.CurrentUnixTime + addSeconds
			};
			if ( type == NotificationType.CalendarActive )
			{
				_data.lastNotification = notification;
			}
			readyNotifications.Add(notification);
		}

		/// <summary>
		/// Rewrites the caller's extraData.firedTime to the current time plus the computed delay
		/// after a round trip through DateTime, so the stored fire time and showUnixTime match.
		/// </summary>
		public void AddToReadyNotification(ExtraNotificationData extraData, NotificationType type, PushType push, BaseNotification locale)
		{
			var showTime = GameController.utils.ConvertFromUnixTimestamp(extraData.firedTime);
			var addSeconds = GetAddSeconds(showTime);
			extraData.firedTime = GameController.CurrentUnixTime + addSeconds;
			var notification = new PushNotification
			{
				type = push,
				addSeconds = addSeconds,
				extraData = extraData,
				subtitle = Locale.Instance.GetLocale(locale.subTitle),
				title = Locale.Instance.GetLocale(locale.title),
				tickerText = Locale.Instance.GetLocale(locale.tickerText),
				showUnixTime = GameController.CurrentUnixTime + addSeconds
			};
			if ( type == NotificationType.CalendarActive )
			{
				_data.lastNotification = notification;
			}
			readyNotifications.Add(notification);
		}

	    public bool IsEnableNotifications()
	    {
	        return adapter.IsEnabledNotificatios();
	    }
	}
}
