/*
 * Notification control: register or cancel notifications by int id, or cancel the default and
 * general ones.
 */
namespace ZentaTo.Customer.Core.Services
{
    public interface INotificationServices
    {
        void CancelDefaultAndGeneral();
        void CancelNotification(int id);
        void RegisterNotificationId(int id);
    }
}
