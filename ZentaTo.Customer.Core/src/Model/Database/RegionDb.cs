/*
 * Lookup entry for a region with an ISO code, a parent region and a prefix in two forms, copied
 * into a RegionDbRealm record.
 */
using Realms;
namespace ZentaTo.Customer.Core.Model.Database
{
    public class RegionDb : CatalogDb
    {
        public string Iso { get; set; }
        public int ParentId { get; set; }
        /// <summary>
        /// Prefix is numeric and PlusPrefix is text; both are copied separately and nothing keeps
        /// them in step.
        /// </summary>
        public int Prefix { get; set; }
        public string PlusPrefix { get; set; }

        internal RegionDbRealm ToRealm()
        {
            return new RegionDbRealm
            {
                Id =Id,
                Iso = Iso,
                Name=Name,
                ParentId = ParentId,
                PlusPrefix = PlusPrefix,
                Prefix = Prefix
            };
            
        }
    }
}
