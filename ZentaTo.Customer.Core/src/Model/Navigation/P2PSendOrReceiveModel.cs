/*
 * Pairs a sending person with a receiving purchase model.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class P2PSendOrReceiveModel
    {
        public PersonSearchModel Sender { get; set; }
        public PurchaseStoreModel Receiver { get; set; }
    }
}
