/*
 * Holds a card authorization outcome: a record id, a transaction id, an integer status and error
 * text.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class CardAuthorizationModel
    {
        public int Id { get; set; }
        public long TransactionId { get; set; }
        public int Status { get; set; }
        public string ErrorMessage { get; set; }
    }
}
