/*
 * Holds one recent transfer contact with name, phone, image, customer id and an Order number, and
 * copies all six fields into a LastTransferDbRealm record.
 */
using Realms;

namespace ZentaTo.Customer.Core.Model.Database
{
    public class LastTransferDb
    {
        public string Name { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string Image { get; set; }
        public string CustomerId { get; set; }
        /// <summary>
        /// A long ordering value stored with the contact and copied unchanged into the Realm
        /// record.
        /// </summary>
        public long Order { get; set; }

        internal LastTransferDbRealm ToRealm()
        {
            return new LastTransferDbRealm
            {
                CustomerId = CustomerId,
                Image = Image,
                LastName =LastName,
                Name = Name,
                Order = Order,
                PhoneNumber = PhoneNumber
            };
        }
    }
}
