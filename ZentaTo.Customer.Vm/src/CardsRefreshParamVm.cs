/*
 * Sends CardInfo entries, each holding a card id, a status id and a DefaultCard value that is an
 * int rather than a bool.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class CardsRefreshParamVm
    {
        public IEnumerable<CardInfo> Cards { get; set; }
    }
    public class CardInfo
    {
        public int CardId { get; set; }
        public int CardStatusId { get; set; }
        public int DefaultCard { get; set; }
    }
}
