/*
 * Shared base for payment forms: an Id, an integer currency, a balance kept as text and a display
 * color.
 */
namespace ZentaTo.Customer.Core.Model.Database
{
    public class PayFormDb
    {
        public int Id { get; set; }
        public int Currency { get; set; }
        public string Balance { get; set; }
        public string Color { get; set; }
    }
}
