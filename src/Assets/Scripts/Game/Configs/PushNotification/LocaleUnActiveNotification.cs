/*
 * Notification texts tagged with a LastUserAction, which PushNotificationConfig matches on.
 */
using Assets.Scripts.Game.PusnNotification;
using UnityEngine;

namespace Assets.Scripts.Game.Configs.PushNotification
{
    public class LocaleUnActiveNotification : BaseNotification
    {
        public LastUserAction action;
    }
}
