/*
 * Holds a currency string, a Ref string and an Amount that is a long, so it has no fractional
 * part.
 */
namespace ZentaTo.Customer.Vm
{
    public class AmountLinkVm
    {
        public string Currency { get; set; }
        public long Amount { get; set; }
        public string Ref { get; set; }
    }
}
