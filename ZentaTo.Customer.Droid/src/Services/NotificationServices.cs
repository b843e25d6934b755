/*
 * Tracks notification ids in an in-memory list and cancels a displayed notification only when its
 * id was registered first, removing the id afterwards. The list lives as long as this service
 * instance.
 */
using System.Collections.Generic;
using Android.Content;
using AndroidX.Core.App;
using ZentaTo.Customer.Core.Services;
using Plugin.CurrentActivity;

namespace ZentaTo.Customer.Droid.Services
{
    public class NotificationServices : INotificationServices
    {
        private List<int> _notificationsIds;

        public NotificationServices()
        {
            _notificationsIds = new List<int>();
        }

        public void RegisterNotificationId(int id)
        {
            // Registering an id that is already in the list does nothing, so each id appears at
            // most once.
            if (!_notificationsIds.Exists(x => x == id))
            {
                _notificationsIds.Add(id);
            }
        }

        public void CancelDefaultAndGeneral()
        {
            // It will cancel the general notification id -1
            CancelNotification(-1);
        }

        public void CancelNotification(int id)
        {
            var activity = CrossCurrentActivity.Current.Activity;

            if (activity == null) return;

            var manager = NotificationManagerCompat.From(activity);

            // Ids that were never registered are not cancelled. For example, after registering 5,
            // the first CancelNotification(5) cancels it and removes it, and a second call does
            // nothing.
            if (_notificationsIds.Exists(x => x == id))
            {
                manager.Cancel(id);
                _notificationsIds.Remove(id);
            }
        }
    }
}
