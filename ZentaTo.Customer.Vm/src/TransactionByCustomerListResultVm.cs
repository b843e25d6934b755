/*
 * Wraps a Total count with a list of TransactionByCustomerResultVm entries.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class TransactionByCustomerListResultVm
    {
        public int Total { get; set; }
        public List<TransactionByCustomerResultVm> Transactions { get; set; }
    }
}
