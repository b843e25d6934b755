/*
 * Extends PromotionBaseResult with a list of integer store ids and a company name.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class PromotionResultVm : PromotionBaseResult
    {
        public List<int> Stores { get; set; }
        public string CompanyName { get; set; }
    }
}
