/*
 * Names a bank account and a wallet by id, with a long Amount, a reference, a tag and a password.
 */
namespace ZentaTo.Customer.Vm
{
    public class PayoutRequestModel
    {
        public int BankAccountId { get; set; }
        public int WalletId { get; set; }
        public string Reference { get; set; }
        public long Amount { get; set; }
        public string Tag { get; set; }
        public string Password { get; set; }
    }
}
