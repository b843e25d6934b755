/*
 * Splits a transaction response into a shared base of transaction id, password, deferral id and
 * location. One subclass pays with a single card, a payment type and Cvv bytes; the other lists
 * several PaymentCardVm entries.
 */
namespace ZentaTo.Customer.Vm
{
    public class CustomerResponseScTransactionParamVm : CustomerResponseScTxBaseVm
    {
        public int PaymentTypeId { get; set; }
        public int CardId { get; set; }
        public byte[] Cvv { get; set; }
    }

    public class CustomerResponseScTransactionMParamVm : CustomerResponseScTxBaseVm
    {        
        public System.Collections.Generic.List<PaymentCardVm> Cards { get; set; }
    }

    public class CustomerResponseScTxBaseVm
    {
        public long TransactionId { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// DeferredId sits in the base, so the multi-card form carries it too, unlike
        /// CustomerPushTransactionMParamVm.
        /// </summary>
        public int DeferredId { get; set; }
        public decimal Lat { get; set; }
        public decimal Lng { get; set; }
    }

    public class PaymentCardVm
    {
        public int CardId { get; set; }
        public int Type { get; set; }
        public byte[] Cvv { get; set; }
    }
}
