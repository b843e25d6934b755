/*
 * Pairs a Count with an IEnumerable of InvoiceDataModel items.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class InvoiceDataResponseModel
    {
        public int Count { get; set; }
        public IEnumerable<InvoiceDataModel> Items { get; set; }
    }
}
