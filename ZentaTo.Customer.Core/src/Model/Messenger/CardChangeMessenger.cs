/*
 * Message announcing a chosen card or wallet, with an amount and a deferral choice.
 */
using MvvmCross.Plugin.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;

namespace ZentaTo.Customer.Core.Model.Messenger
{
    public class CardChangeMessenger:MvxMessage
    {
        public string Amount { get; set; }
        public CardModel Card { get; set; }
        public int WalletId { get; set; }
        /// <summary>
        /// Set only through the constructor, so a message stays a wallet or a card change for its
        /// whole life.
        /// </summary>
        public bool IsWallet { get; private set; }
        public bool UseCard { get; set; }
        public int Deferred { get; set; }
        public CardChangeMessenger(object sender, bool isWallet) : base(sender)
        {
            IsWallet = isWallet;
        }
    }
}
