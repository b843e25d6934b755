/*
 * Starts a registration with a phone number and a region id, plus token, referrer guid and phone
 * hash strings.
 */
namespace ZentaTo.Customer.Vm
{
    public class CustomerInitialRegistrationParamVm
    {
        public string PhoneNumber { get; set; }
        public int RegionId { get; set; }
        public string Token { get; set; }
        public string ReferrerGuid { get; set; }
        public string PhoneHash { get; set; }
    }
}
