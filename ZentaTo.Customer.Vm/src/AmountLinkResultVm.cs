/*
 * Returns two strings, Link and QrLink, with no logic or checks.
 */
namespace ZentaTo.Customer.Vm
{
    public class AmountLinkResultVm
    {
        public string Link { get; set; }
        public string QrLink { get; set; }
    }
}
