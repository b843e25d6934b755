/*
 * Extends StoreBaseVm with an id, a company name, an image, a region, base promotions, an Autopay
 * flag and currencies as bare integer ids.
 */
using ZentaTo.Shared.Vm;
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class StoreSummaryVm : StoreBaseVm
    {
        public int Id { get; set; }
        public string CompanyName { get; set; }
        
        public string Image { get; set; }

        public string RegionName { get; set; }

        public List<PromotionBaseResult> Promotions { get; set; }

        public bool Autopay { get; set; }

        public List<int> Currencies { get; set; }
    }
}
