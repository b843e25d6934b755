using Realms;
using ZentaTo.Customer.Core.Model.Database.Realm;

namespace ZentaTo.Customer.Core.Model.Database
{
    /// <summary>
    /// Realm copy of a wallet; MinWithdraw is stored as double because this model holds no decimal
    /// field.
    /// </summary>
    [Realms.PreserveAttribute(AllMembers = true)]
    public class WalletDbRealm : RealmObject, IPayFormDb
    {
        #region Properties

        /// <summary>
        /// Primary key in server, not found in our entity because wallet is our principal account
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// Currency of the Account
        /// </summary>
        public int Currency { get; set; }

        /// <summary>
        /// Balance of the Account
        /// </summary>
        public string Balance { get; set; }

        /// <summary>
        /// Color of the entity
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Indexed for lookups by currency name.
        /// </summary>
        [Indexed]
        public string CurrencyName { get; set; }

        /// <summary>
        /// Currency name of the Account
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// Min Withdraw Wallet 
        /// </summary>
        public double MinWithdraw { get; set; }
        #endregion
    }
}
