/*
 * Returns the debited funds and the fees as Money objects, plus wallet and account ids, a wire
 * reference, a long Id and a creation date.
 */
using System;

namespace ZentaTo.Customer.Vm
{
    public class PayoutResponseModel
    {
        public Money DebitedFunds { get; set; }
        public Money Fees { get; set; }
        public int DebitedWalletId { get; set; }
        public int BankAccountId { get; set; }
        public string BankWireRef { get; set; }
        public long Id { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
