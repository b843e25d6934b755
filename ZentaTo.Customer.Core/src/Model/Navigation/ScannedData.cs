/*
 * Decimal amount and tax, with an integer id and currency and a link string.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class ScannedData
    {
        public int Id { get; set; }
        public decimal Amount { get; set; }
        public int Currency { get; set; }
        public decimal Tax { get; set; }
        public string Link { get; set; }
    }
}
