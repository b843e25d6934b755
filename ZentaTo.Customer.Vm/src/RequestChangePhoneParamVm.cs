/*
 * Plain settable data for a phone change request: country id, phone number, password and phone
 * hash.
 */
namespace ZentaTo.Customer.Vm
{
    public class RequestChangePhoneParamVm
    {
        public int CountryId { get; set; }
        public string PhoneNumber { get; set; }
        public string Password { get; set; }
        public string PhoneHash { get; set; }
    }
}
