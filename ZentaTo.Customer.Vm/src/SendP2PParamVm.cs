/*
 * Pairs a string ReceiverId with a currency id, a decimal Amount, a card id, a password and
 * Lat/Lng.
 */
namespace ZentaTo.Customer.Vm
{
    public class SendP2PParamVm
    {
        public string ReceiverId { get; set; }
        public int CurrencyId { get; set; }
        public decimal Amount { get; set; }
        public int CardId { get; set; }
        public string Password { get; set; }
        public decimal Lat { get; set; }
        public decimal Lng { get; set; }
    }
}
