/*
 * Holds a link and a QR link string with an amount and a currency id.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class TransferLinkModel
    {
        public long CurrencyId { get; set; }
        public string Amount { get; set; }
        public string Link { get; set; }
        public string LinkQr { get; set; }
    }
}
