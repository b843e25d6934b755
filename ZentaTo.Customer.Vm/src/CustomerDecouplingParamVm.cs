/*
 * Carries two strings, Token and NotificationToken, in one request body.
 */
namespace ZentaTo.Customer.Vm
{
    public class CustomerDecouplingParamVm
    {
        public string Token { get; set; }
        public string NotificationToken { get; set; }
    }
}
