/*
 * Plain data holder for a phone number, country code, region id, type, password text and a Screen
 * integer; it has no behavior.
 */
using System;
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class UserModel
    {
        public string PhoneNumber { get; set; }
        public string CountryCode { get; set; }
        public int RegionId { get; set; }
        public string Type { get; set; }
        public string Pass { get; set; }
        public int Screen { get; set; }
        public UserModel()
        {
        }
    }
}
