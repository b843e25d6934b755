/*
 * Wraps a Total count with a list of completed customer transaction results.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class CompleteTransactionByCustomerListResultVm
    {
        public int Total { get; set; }
        public List<TransactionCompleteByCustomerResultVm> Transactions { get; set; }
    }
}
