/*
 * Wraps a Total count with a list of PromotionResultVm entries.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class PromotionList
    {
        public int Total { get; set; }
        public List<PromotionResultVm> Promotions { get; set; }
    }
}
