/*
 * Groups the stored Realm currency records that belong to one region, identified by a numeric id.
 */
using ZentaTo.Customer.Core.Model.Database;
using System.Collections.Generic;

namespace ZentaTo.Customer.Core.Model.Data
{
    public class CurrencyRegion
    {
        public int RegionId { get; set; }
        public List<CurrencyDbRealm> Currencies { get; set; }
    }
}
