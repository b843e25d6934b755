/*
 * Extends the recharge wallet parameters with transfer fields: debited wallet, customer and phone,
 * credited region, reference, store and sender ids, parent transaction, payment type, deferred id
 * and link id.
 */
namespace ZentaTo.Customer.Vm
{
    public class TransferWalletParamVm : RechargeWalletParamVm
    {
        public int DebitedWalletId { get; set; }
        /// <summary>
        /// CustomerId is a string here, unlike the int customer ids in the movement models.
        /// </summary>
        public string CustomerId { get; set; }
        public string PhoneNumber { get; set; }
        public int CreditedRegionId { get; set; }
        public string Ref { get; set; }
        /// <summary>
        /// Store, sender and parent transaction ids are nullable and stay null unless set.
        /// </summary>
        public int? StoreId { get; set; }
        public int? UserStoreSenderId{ get; set; }
        public int? StoreSenderId { get; set; }
        public long? TransactionParentId { get; set; }
        public int PaymentTypeId { get; set; }
        public int DeferredId { get; set; }
        public string LinkId { get; set; }
    }
}
