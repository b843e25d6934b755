/*
 * Holds a single catalog region version number.
 */
namespace ZentaTo.Customer.Core.Model.Sync
{
    public class CatalogVersionConfig
    {
        public int CatRegionVersion { get; set; }
    }
}
