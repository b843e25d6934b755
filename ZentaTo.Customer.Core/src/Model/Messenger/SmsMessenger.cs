/*
 * Message carrying a code string that is set once in the constructor and read-only afterwards.
 */
using MvvmCross.Plugin.Messenger;

namespace ZentaTo.Customer.Core.Model.Messenger
{
    public class SmsMessenger: MvxMessage
    {
        public string Code { get; }
        public SmsMessenger(object sender, string code) : base(sender)
        {
            Code = code;
        }
    }
}
