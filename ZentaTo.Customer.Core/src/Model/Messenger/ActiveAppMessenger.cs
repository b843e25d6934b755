/*
 * MvvmCross message that tells subscribers whether the app is now in the foreground.
 */
using MvvmCross.Plugin.Messenger;

namespace ZentaTo.Customer.Core.Model.Messenger
{
    public class ActiveAppMessenger:MvxMessage
    {
        public bool IsActiveForeground { get; set; }
        public ActiveAppMessenger(object sender) : base(sender)
        {
        }
    }
}
