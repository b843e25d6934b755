/*
 * Wraps a Total count with a list of GetCardResultVm card entries.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class CardList
    {
        public int Total { get; set; }
        public List<GetCardResultVm> Cards { get; set; }
    }
}
