/*
 * Carries Token and NotificationToken strings, the same shape as CustomerDecouplingParamVm.
 */
namespace ZentaTo.Customer.Vm
{
    public class NotificationParamVm
    {
        public string Token { get; set; }
        public string NotificationToken { get; set; }
    }
}
