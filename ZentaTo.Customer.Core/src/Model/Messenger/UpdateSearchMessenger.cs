/*
 * Message with no data; receiving it is the whole signal.
 */
using MvvmCross.Plugin.Messenger;

namespace ZentaTo.Customer.Core.Model.Messenger
{
    public class UpdateSearchMessenger:MvxMessage
    {
        public UpdateSearchMessenger(object sender) : base(sender)
        {
        }
    }
}
