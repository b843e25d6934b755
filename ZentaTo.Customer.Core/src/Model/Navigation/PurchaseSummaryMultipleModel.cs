/*
 * Summary of a purchase split over several cards. It holds the shared store, status and reference
 * data and one PurchaseSummaryMultipleItem per transaction.
 */
using System.Collections.Generic;
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class PurchaseSummaryMultipleModel : PurchaseBaseModel
    {
        public string Message { get; set; }
        public string Store { get; set; }
        public int StatusId { get; set; }
        public string Date { get; set; }
        public bool Reversed { get; set; }
        /// <summary>
        /// Fixed at 75 and not virtual, unlike the downsample width on PurchaseTransactionModel.
        /// </summary>
        public double DownsampleWidth => 75;
        public bool Test { get; set; }
        public int PaymentType { get; set; }
        public string Reference { get; set; }
        public bool ShowVoucher { get; set; }
        public List<PurchaseSummaryMultipleItem> Transactions { get; set; }
    }
}
