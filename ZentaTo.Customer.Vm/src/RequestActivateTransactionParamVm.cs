/*
 * Pairs a card id with EncCvv bytes and a password.
 */
namespace ZentaTo.Customer.Vm
{
    public class RequestActivateTransactionParamVm
    {
        public int CardId { get; set; }
        public byte[] EncCvv { get; set; }
        public string Password { get; set; }
    }
}
