/*
 * Store search result that adds a currency string and a flag named S.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class StoreScannedModel : StoreSearchModel
    {
        public string Currency { get; set; }
        public bool S { get; set; }
    }
}
