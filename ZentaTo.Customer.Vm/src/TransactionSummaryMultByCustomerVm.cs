/*
 * Extends the shared transaction summary result with an amount and a flag for showing a voucher.
 */
namespace ZentaTo.Customer.Vm
{
    using ZentaTo.Shared.Vm;

    public class TransactionSummaryMultByCustomerVm : TransactionSummaryMultResultVm
    {
        public decimal Amount { get; set; }
        public bool ShowVoucher { get; set; }
    }
}
