/*
 * Messenger message carrying an integer navigateScreen that the publisher sets after construction.
 */
using MvvmCross.Plugin.Messenger;
namespace ZentaTo.Customer.iOS.Models
{
    public class NavigateMessenger : MvxMessage
    {
        public int navigateScreen { get; set; }
        public NavigateMessenger(object sender) : base(sender)
        {
        }
    }
}
