/*
 * Wraps a Total count with a list of StoreByPromoItemVm entries.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class StoreByPromoResultVm
    {
        public int Total { get; set; }
        public List<StoreByPromoItemVm> Stores { get; set; }
    }
}
