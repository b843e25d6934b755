/*
 * Message carrying an amount as text, with card or wallet flags and an optional deferral.
 */
using MvvmCross.Plugin.Messenger;

namespace ZentaTo.Customer.Core.Model.Messenger
{
    public class AmountMessenger : MvxMessage
    {
        public int Id { get; set; }
        public string Amount { get; set; }
        public bool IsWallet { get; set; }
        public string Message { get; set; }
        public bool Reload { get; set; }
        public int? Deferred { get; set; }
        public bool? GetTransNotif { get; set; }

        /// <summary>
        /// GetTransNotif starts as false rather than null, so readers see false unless a sender
        /// sets it.
        /// </summary>
        public AmountMessenger(object sender):base(sender){ GetTransNotif = false; }
    }
}
