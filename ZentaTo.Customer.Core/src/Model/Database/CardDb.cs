/*
 * Holds a stored payment card as a plain object and copies it into a CardDbRealm record for Realm
 * storage. ToRealm copies all fifteen card fields declared here plus the Id inherited from
 * PayFormDb. Currency, Balance and Color from the base class are not carried over.
 */
using Realms;
namespace ZentaTo.Customer.Core.Model.Database
{
    public class CardDb:PayFormDb
    {
        public int CardTypeId { get; set; }
        public string Alias { get; set; }
        public string Pan { get; set; }
        public string ImageName { get; set; }
        public int StatusId { get; set; }
        public string ExpirationDate { get; set; }
        public int ConfigId { get; set; }
        public bool IsDefault { get; set; }
        public string Holder { get; set; }
        public string Message { get; set; }
        public string Cvv { get; set; }
        public int ParentId { get; set; }
        public string Bank { get; set; }
        public int AdditionalGiftCards { get; set; }
        public bool IsGiftCard { get; set; }

        /// <summary>
        /// Builds a new CardDbRealm on each call by copying field by field, so a field added to
        /// this class reaches the Realm record only if it is also added here.
        /// </summary>
        internal CardDbRealm ToRealm()
        {
            return new CardDbRealm
            {
                CardTypeId = CardTypeId,
                Alias = Alias,
                Pan = Pan,
                ImageName = ImageName,
                StatusId = StatusId,
                ExpirationDate = ExpirationDate,
                ConfigId = ConfigId,
                IsDefault = IsDefault,
                Holder = Holder,
                Message= Message,
                Cvv = Cvv,
                ParentId = ParentId,
                Bank = Bank,
                AdditionalGiftCards =AdditionalGiftCards,
                IsGiftCard = IsGiftCard,
                Id = Id
            };
        }
    }
}
