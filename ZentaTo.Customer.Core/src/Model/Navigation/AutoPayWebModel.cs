/*
 * Groups a product id, amount, reference and currency, all of them kept as strings.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class AutoPayWebModel
    {
        public string ProductId { get; set; }
        public string Amount { get; set; }
        public string Reference { get; set; }
        public string Currency { get; set; }
    }
}
