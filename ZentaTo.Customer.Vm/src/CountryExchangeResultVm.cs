/*
 * Nests exchange rates: each ExchangeResult names a currency and lists ExchangeItemVm entries,
 * each giving another currency and a decimal Rate.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class CountryExchangeResultVm
    {
        public List<ExchangeResult> CountryExchanges { get; set; }
    }

    public class ExchangeResult
    {
        public int CurrencyId { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// This list has the same name as the outer list, but it holds rate items rather than
        /// results.
        /// </summary>
        public List<ExchangeItemVm> CountryExchanges { get; set; }
    }

    public class ExchangeItemVm
    {
        public int CurrencyId { get; set; }
        public string Currency { get; set; }
        public decimal Rate { get; set; }
    }
}
