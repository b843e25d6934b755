/*
 * Transfer outcome holding a long transaction id and a success flag.
 */
namespace ZentaTo.Customer.Vm
{
    public class TransferResultVm
    {
        public long TransactionId { get; set; }
        public bool Success { get; set; }
    }
}
