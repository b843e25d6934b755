/*
 * Wraps one ReferrerLink string so it travels as an object.
 */
namespace ZentaTo.Customer.Vm
{
    public class ReferrerLinkParamVm
    {
        public string ReferrerLink { get; set; }
    }
}
