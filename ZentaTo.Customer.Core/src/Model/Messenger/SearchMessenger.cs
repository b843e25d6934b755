/*
 * Message carrying a search string to subscribers.
 */
using MvvmCross.Plugin.Messenger;

namespace ZentaTo.Customer.Core.Model.Messenger
{
    public class SearchMessenger:MvxMessage
    {
        public string Search { get; set; }
        public SearchMessenger(object sender) : base(sender)
        {
        }
    }
}
