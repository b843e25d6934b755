/*
 * Holds a notification's title, message, numeric id and the MvvmCross view-model request it
 * carries.
 */
using MvvmCross.ViewModels;

namespace ZentaTo.Customer.Core.Services
{
    public class BaseNotification
    {
        public MvxViewModelRequest Request { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public int NotificationId { get; set; }
    }
}
