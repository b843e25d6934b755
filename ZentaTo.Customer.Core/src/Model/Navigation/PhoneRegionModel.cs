/*
 * Phone number split into an integer prefix and the number, with a validity flag.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class PhoneRegionModel
    {
        public int Prefix { get; set; }
        public string PhoneNumber { get; set; }
        public bool Valid { get; set; }
    }
}
