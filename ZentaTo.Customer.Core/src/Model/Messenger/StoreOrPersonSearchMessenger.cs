/*
 * Message carrying one StorePersonSearchModel as its Result to subscribers.
 */
using MvvmCross.Plugin.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;

namespace ZentaTo.Customer.Core.Model.Messenger
{
    public class StoreOrPersonSearchMessenger : MvxMessage
    {
        public StorePersonSearchModel Result { get; set; }
        public StoreOrPersonSearchMessenger(object sender) : base(sender)
        {
        }
    }
}
