/*
 * Wraps a Total count with a list of LatestAutopayStore entries.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class LatestAutopayStoreList
    {
        public int Total { get; set; }
        public List<LatestAutopayStore> Stores { get; set; }
    }
}
