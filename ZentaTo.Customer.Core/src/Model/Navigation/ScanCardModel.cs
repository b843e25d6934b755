/*
 * Named item that holds the card number, holder, expiry and CVV as strings.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class ScanCardModel : ItemModel
    {
        public string CardNumber { get; set; }
        public string CardHolder { get; set; }
        public string CardExpire { get; set; }
        public string Cvv { get; set; }
    }
}
