/*
 * Message that tells subscribers whether the current flow is a payment link.
 */
using MvvmCross.Plugin.Messenger;

namespace ZentaTo.Customer.Core.Model.Messenger
{
    public class CheckPaymentLinkMessenger:MvxMessage
    {
        public bool IsPaymentLink { get; set; }
        public CheckPaymentLinkMessenger(object sender) : base(sender)
        {
        }
    }
}
