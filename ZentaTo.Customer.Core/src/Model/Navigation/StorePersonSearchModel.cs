/*
 * Shared base for store and person search results. It holds card lists, currencies, reference data
 * and image display settings.
 */
using FFImageLoading.Work;
using ZentaTo.Customer.Core.Model.Database;
using System.Collections.Generic;
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class StorePersonSearchModel
    {
        public string Name { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// The setter is protected, so only this class and its subclasses assign it. The shown
        /// subclasses use 1 for stores and 3 or 5 for persons.
        /// </summary>
        public int TypeTransaction { get; protected set; }
        public List<int> Cards { get; set; }
        public List<DeferredToSelect> CardsStores { get; set; }
        public virtual int DownsampleWidth => 150;
        public virtual List<ITransformation> Transformations { get; set; }
        public List<CurrencyDb> Currencies { get; set; }
        public string Reference { get; set; }
        public string LinkId { get; set; }
    }
    /// <summary>
    /// Pairs a card id with a deferral flag.
    /// </summary>
    public class DeferredToSelect
    {
        public int CardId { get; set; }
        public bool Deferred { get; set; }
    }
}
