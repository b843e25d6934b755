/*
 * Plain holder for a name, a phone number and an image string.
 */
namespace ZentaTo.Customer.Core.Model
{
    public class ConfigurateModel
    {
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string Image { get; set; }
    }
}
