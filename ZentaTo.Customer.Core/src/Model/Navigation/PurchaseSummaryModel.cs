/*
 * Summary of one finished purchase. It adds brand, payment type, reference and voucher data to the
 * transaction model, and ImageLoading starts as the bundled store image resource.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class PurchaseSummaryModel : PurchaseTransactionModel
    {
        public int Brand { get; set; }
        public bool BrandVisibility { get; set; }
        public int PaymentType { get; set; }
        /// <summary>
        /// Reversed has an internal setter, so only code in this assembly can change it.
        /// </summary>
        public bool Reversed { get; internal set; }
        public bool Test { get; set; }
        public string Date { get; set; }
        public string ImageLoading { get; set; }
        public PurchaseSummaryModel()
        {
            ImageLoading = "res:store.png";
        }
        public string Reference { get; set; }
        public bool ShowVoucher { get; set; }
        public string PanNumber { get; set; }
    }
}
