/*
 * Plain data carrier for one transaction summary: display strings for the amount, card and
 * reference numbers, a brand code, and flags that control which sections are shown.
 */
using Newtonsoft.Json;

namespace ZentaTo.Customer.Core.ViewModel.Transactions
{
    public class TransactionSummaryData
    {
        public long Id { get; set; }
        public string Amount { get; set; }
        public string CardPan { get; set; }
        public string TransactionNumber { get; set; }
        public string AuthorizationNumber { get; set; }
        public bool HasAuthorization { get; set; }
        public int Brand { get; set; }
        public bool BrandVisibility { get; set; }
        public bool GiftVisibility { get; set; }
        public bool PaymentTypeVisibility { get; set; }
        /// <summary>
        /// Unlike the other visibility flags, this one is an int.
        /// </summary>
        public int SenderVisibility { get; set; }
        public bool ShowVoucher { get; set; }
        public string Message { get; set; }
    }
}
