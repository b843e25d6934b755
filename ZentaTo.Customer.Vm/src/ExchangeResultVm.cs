/*
 * Pairs a nullable decimal Amount with a symbol, an ISO code and an ExchangeRate held as a string.
 */
using System;

namespace ZentaTo.Customer.Vm
{
    public class ExchangeResultVm
    {
        public string Symbol { get; set; }

        public Decimal? Amount { get; set; }

        public string IsoCode { get; set; }

        public string ExchangeRate { get; set; }
    }
}
