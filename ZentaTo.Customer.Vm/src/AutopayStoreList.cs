/*
 * Pages autopay stores: a Total sits beside a Stores list of AutopayStore. AutopayStore extends
 * LatestAutopayStore with distance, flags, currencies and per-card deferred options.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class AutopayStoreList
    {
        public int Total { get; set; }
        public List<AutopayStore> Stores { get; set; }
    }

    public class AutopayStore : LatestAutopayStore
    {
        public string CategoryImage { get; set; }

        public decimal Distance { get; set; }

        public bool Autopay { get; set; }
        public List<AutoPayCurrency> Currencies { get; set; }
        public List<DeferredsToSelectResultVm> Cards { get; set; }
        public bool Tip { get; set; }
        public bool ManualTax { get; set; }
        public string ServiceUrl { get; set; }
        public bool ShowWebView { get; set; }
        public string StoreGuid { get; set; }
    }

    /// <summary>
    /// Adds no members, so it serializes like CompanyCurrency but is still a distinct type.
    /// </summary>
    public class AutoPayCurrency : ZentaTo.Shared.Vm.CompanyCurrency
    {
    }
}
