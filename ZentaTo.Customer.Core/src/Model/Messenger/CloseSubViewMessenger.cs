/*
 * Message with one IsClose flag that subscribers read to close or keep a sub view.
 */
using MvvmCross.Plugin.Messenger;

namespace ZentaTo.Customer.Core.Model.Messenger
{
    public class CloseSubViewMessenger : MvxMessage
    {
        public bool IsClose { get; set; }
        public CloseSubViewMessenger(object sender) : base(sender)
        {
        }
    }
}
