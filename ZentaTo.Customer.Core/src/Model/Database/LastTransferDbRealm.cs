using Realms;

namespace ZentaTo.Customer.Core.Model.Database
{
    /// <summary>
    /// PreserveAttribute keeps every member from being stripped by the linker, since Realm reaches
    /// them by reflection.
    /// </summary>
    [Realms.PreserveAttribute(AllMembers = true)]
    public class LastTransferDbRealm : RealmObject
    {
        #region Properties
        /// <summary>
        /// Name of the friend to send money
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// LastName of the friend to send money(Optional)
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// PhoneNumber of the friend to send money with country iso (Optional)
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Image url to show as picture of the contact
        /// </summary>
        [Indexed]
        public string Image { get; set; }

        /// <summary>
        /// Primary key to determine the contact for updates
        /// </summary>
        [PrimaryKey]
        public string CustomerId { get; set; }

        /// <summary>
        /// Order
        /// </summary>
        public double Order { get; set; }
        #endregion
    }
}
