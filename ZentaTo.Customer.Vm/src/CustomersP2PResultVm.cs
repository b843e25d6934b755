/*
 * Wraps a list of transfer recipients with a Total count.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class CustomersP2PResultVm
    {
        public List<CustomerP2PResultVm> Customers { get; set; }
        public int Total { get; set; }
    }
}
