/*
 * Carries a long transaction id, a card id, a password and decimal Lat/Lng in one request.
 */
namespace ZentaTo.Customer.Vm
{ 
    public class AcceptP2PParamVm
    {
        public long TransactionId { get; set; }
        public int CardId { get; set; }
        public string Password { get; set; }
        public decimal Lat { get; set; }
        public decimal Lng { get; set; }
    }
}
