/*
 * Message pairing a card id with the selected deferral value.
 */
using MvvmCross.Plugin.Messenger;

namespace ZentaTo.Customer.Core.Model.Messenger
{
    public class DeferredMessenger: MvxMessage
    {
        public int CardId { get; set; }
        public int DeferredSelected { get; set; }
        public DeferredMessenger(object sender) : base(sender)
        {
        }
    }
}
