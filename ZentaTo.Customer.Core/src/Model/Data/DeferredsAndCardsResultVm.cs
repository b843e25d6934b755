/*
 * Plain data holders that pair a card id with two lists of deferred plan entries, each entry
 * giving a description, a period count and a processor id.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Core.Model.Data
{
    public class DeferredsAndCardsResultVm
    {
        public int CardId { get; set; }
        public List<DeferredCardModel> DeferredsWithInteset { get; set; }
        public List<DeferredCardModel> DeferredsWithoutInteset { get; set; }
    }

    public class DeferredCardModel
    {
        public string Description { get; set; }

        public int Period { get; set; }

        public int DeferredByProcessorId { get; set; }
    }
}
