/*
 * Contact entry whose equality and hash code depend only on PhoneNumber, so two contacts with the
 * same number count as duplicates.
 */
using ZentaTo.Customer.Core.Model.Navigation;
using System.Collections.Generic;
namespace ZentaTo.Customer.Core.Models
{
    public class PhoneContactModel : ImageModel
    {
        public override bool Equals(object obj)
        {
            // Name, image and Id are ignored, and two contacts whose numbers are both null are
            // equal.
            return obj is PhoneContactModel other && this.PhoneNumber == other.PhoneNumber;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiplication wrap on overflow. A null number still hashes
                // through the default comparer.
                return 1018021464 * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.PhoneNumber);
            }
        }

        public string PhoneNumber { get; set; }
        public string ImageUrl { get; set; }
    }
}
