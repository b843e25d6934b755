/*
 * Lookup entry for a deferral option linked to a card through CardId, with a description,
 * processor id and period.
 */
namespace ZentaTo.Customer.Core.Model.Database
{
    public class DeferredDb : CatalogDb
    {
        public int CardId { get; set; }
        public string Description { get; set; }
        public int DeferredByProcessorId { get; set; }
        public int Period { get; set; }
    }
}
