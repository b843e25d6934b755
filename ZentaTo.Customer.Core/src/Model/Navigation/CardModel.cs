/*
 * Card entry built on CardWalletModel. It adds card details such as type, status, holder, PAN and
 * expiration date, plus flags that control which parts of its view are shown.
 */
using ZentaTo.Customer.Core.Helpers;
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class CardModel : CardWalletModel
    {
        public int CardTypeId { get; set; }
        public string Status { get; set; }
        public int StatusId { get; set; }
        public string Holder { get; set; }
        public string Pan { get; set; }
        public string Message { get; set; }
        public bool Default { get; set; }
        public bool Test { get; set; }
        public string ExpirationDate { get; set; }

        /// <summary>
        /// Overrides the inherited DownsampleWidth with a fixed 75.
        /// </summary>
        public override int DownsampleWidth => 75;

        public bool AmountVisibility { get; set; }
        public bool DeferredVisibility { get; set; }
        public bool EditVisibility { get; set; }

        public bool IsGift { get; set; }

        public bool OpaqueVisibility { get; set; }

        public bool IsExpired { get; set; }
    }
}
