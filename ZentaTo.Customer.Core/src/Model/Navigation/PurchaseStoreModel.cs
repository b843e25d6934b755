/*
 * Purchase data for a store, built on PurchaseBaseModel. It adds store text, a background image, a
 * date string, the deferral, the selected card, card ids and products.
 */
using ZentaTo.Customer.Vm;
using System.Collections.Generic;
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class PurchaseStoreModel : PurchaseBaseModel
    {
        public string ImageBack { get; set; }
        public string Store { get; set; }
        public string DateTime { get; set; }
        public bool Test { get; set; }
        public int Deferred { get; set; }
        public CardModel SelectedCard { get; set; }
        public List<int> Cards { get; set; }
        public List<ProductItem> Products { get; set; }
    }
}
