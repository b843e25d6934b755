/*
 * Plain transaction summary with an id, an amount as text, an image, an integer type and a
 * currency; it has no behavior.
 */
using System;
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class PurchaseBaseModel
    {
        public long Id { get; set; }
        public string Amount { get; set; }
        public string Image { get; set; }
        public int Type { get; set; }
        public string Currency { get; set; }
        public PurchaseBaseModel()
        {
        }
    }
}
