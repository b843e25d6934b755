/*
 * MvvmCross messenger message that records its sender and carries one HideKeyboard flag, which
 * defaults to false.
 */
using MvvmCross.Plugin.Messenger;
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class FocusFieldMessenger : MvxMessage
    {
        public FocusFieldMessenger(object sender, bool hideKeyboard = false) : base(sender)
        {
            this.HideKeyboard = hideKeyboard;
        }

        public bool HideKeyboard { get; set; }
    }
}
