/*
 * Extends TransactionResultVm with card details, event and status data, the processor response
 * code, the authorization, an exchange block, and flags for receiver, gift card, wallet and
 * voucher display.
 */
using ZentaTo.Shared.Vm;

namespace ZentaTo.Customer.Vm
{
    public class TransactionCompleteByCustomerResultVm : TransactionResultVm
    {
        public int Brand { get; set; }

        /// <summary>
        /// Deferred is a string here, while Period holds a number separately as an int.
        /// </summary>
        public string Deferred { get; set; }

        public string Pan { get; set; }

        public int CardType { get; set; }

        public string Event { get; set; }

        public int EventId { get; set; }

        public int Period { get; set; }

        public string ProcessorResponseCode { get; set; }

        public bool Receiver { get; set; }
        public int StatusId { get; set; }
        public string Status { get; set; }
        public string Authorization { get; set; }
        /// <summary>
        /// Exchange is a reference, so it stays null unless set.
        /// </summary>
        public ExchangeResultVm Exchange{ get; set; }

        /// <summary>
        /// icono de la categoria, Store y Receiver
        /// </summary>
        public string CatImage { get; set; }

        /// <summary>
        /// Transferecia es una giftcard 
        /// </summary>
        public bool GiftCard { get; set; }

        /// <summary>
        /// Es de una transfer
        /// </summary>
        public bool Wallet { get; set; }

        public bool ShowVoucher { get; set; }
    }
}
