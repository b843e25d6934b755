/*
 * Carries a phone number and a token string in one request.
 */
namespace ZentaTo.Customer.Vm
{
    public class ForgotCustomerPasswordParamVm
    {
        public string PhoneNumber { get; set; }
        public string Token { get; set; }
    }
}
