/*
 * Amount is a nullable Int64, so it holds whole numbers only and may be null.
 */
using System;

namespace ZentaTo.Customer.Vm
{
    public class MoneyVm
    {
        public Int64? Amount { get; set; }
        public string Currency { get; set; }
        public string Symbol { get; set; }
        public int CurrencyId { get; set; }
    }
}
