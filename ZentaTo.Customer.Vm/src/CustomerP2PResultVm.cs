/*
 * Describes one transfer recipient with a string Id, a name, an image, a phone number and a list
 * of integer card ids.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class CustomerP2PResultVm
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public List<int> Cards { get; set; }
        public string PhoneNumber { get; set; }
    }
}
