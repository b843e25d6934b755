/*
 * Message with a single IsDeleteView flag about removing a balance view.
 */
using MvvmCross.Plugin.Messenger;

namespace ZentaTo.Customer.Core.Model.Messenger
{
    public class DeleteViewBalanceMessanger:MvxMessage
    {
        public bool IsDeleteView { get; set; }
        public DeleteViewBalanceMessanger(object sender) : base(sender)
        {
        }
    }
}
