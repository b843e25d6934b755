/*
 * Names a currency id, a decimal Amount and a card id, with a password, Lat/Lng, raw Cvv bytes and
 * a tag string.
 */
namespace ZentaTo.Customer.Vm
{
    public class RechargeWalletParamVm
    {
        public int CurrencyId { get; set; }
        public decimal Amount { get; set; }
        public int CardId { get; set; }
        public string Password { get; set; }
        public decimal Lat { get; set; }
        public decimal Lng { get; set; }
        public byte[] Cvv { get; set; }
        public string Tag { get; set; }
    }
}
