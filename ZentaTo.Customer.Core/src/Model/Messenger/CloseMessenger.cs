/*
 * Message naming a view model type, with a MustClose flag, for subscribers that handle close
 * requests.
 */
using System;
using MvvmCross.Plugin.Messenger;

namespace ZentaTo.Customer.Core.Model.Messenger
{
    public class CloseMessenger : MvxMessage
    {
        public Type ViewModelToClose { get; set; }
        public bool MustClose { get; set; }
        public CloseMessenger(object sender) : base(sender)
        {
        }
    }
}
