/*
 * Returns an auth token string together with a numeric status id.
 */
namespace ZentaTo.Customer.Vm
{
    public class CustomerInitialRegistrationResultVm
    {
        public string AuthToken { get; set; }
        public int StatusId { get; set; }
    }
}
