/*
 * Message carrying a single Enable flag for the deferral option.
 */
using MvvmCross.Plugin.Messenger;

namespace ZentaTo.Customer.Core.Model.Messenger
{
    public class DeferredEnableMessenger:MvxMessage
    {
        public bool Enable { get; set; }
        public DeferredEnableMessenger(object sender) : base(sender)
        {
        }
    }
}
