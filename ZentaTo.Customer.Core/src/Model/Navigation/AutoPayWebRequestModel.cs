/*
 * Pairs a URL with a store's guid string and its integer id.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class AutoPayWebRequestModel
    {
        public string Url { get; set; }
        public string StoreGuid { get; set; }
        public int StoreId { get; set; }
    }
}
