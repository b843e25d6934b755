/*
 * Message carrying a single integer navigateScreen value and no other data.
 */
using MvvmCross.Plugin.Messenger;

namespace ZentaTo.Customer.Core.Model.Messenger
{
    public class NavigateCardMessanger : MvxMessage
    {
        public int navigateScreen { get; set; }
        public NavigateCardMessanger(object sender) : base(sender)
        {
        }
    }
}
