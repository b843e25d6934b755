/*
 * One transaction row in a multi-card summary, with amount, authorization, card and brand display
 * data. ImageLoading defaults to the bundled store image resource, and ShowVoucher is a per-row
 * flag.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class PurchaseSummaryMultipleItem
    {

        public string TransactionNumber { get; set; }
        public string Amount { get; set; }
        public string AuthorizatioNumber { get; set; }
        public int Brand { get; set; }
        public bool BrandVisibility { get; set; }
        public string CardPan { get; set; }
        public string Message { get; set; }
        public int CardType { get; set; }
        public bool IsGift { get; set; }
        public string ImageLoading { get; set; }
        public bool ShowVoucher { get; set; }
        public PurchaseSummaryMultipleItem()
        {
            ImageLoading = "res:store.png";
        }
    }
}
