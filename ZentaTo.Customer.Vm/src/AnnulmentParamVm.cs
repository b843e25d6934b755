/*
 * Names a transaction by its long id and adds a password and decimal Lat/Lng.
 */
namespace ZentaTo.Customer.Vm
{
    public class AnnulmentParamVm
    {
        public long TransactionId { get; set; }
        public string Password { get; set; }
        public decimal Lat { get; set; }
        public decimal Lng { get; set; }
    }
}
