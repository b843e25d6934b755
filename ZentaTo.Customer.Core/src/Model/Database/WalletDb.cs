/*
 * A wallet record extending PayFormDb with a currency name, a symbol and a minimum withdrawal.
 * ToRealm copies it into a WalletDbRealm for storage, converting MinWithdraw from decimal to the
 * double the Realm class holds.
 */
namespace ZentaTo.Customer.Core.Model.Database
{
    public class WalletDb : PayFormDb
    {
        #region Properties
        public string CurrencyName { get; set; }

        /// <summary>
        /// Currency name of the Account
        /// </summary>
        public string Symbol { get; set; }

        public decimal MinWithdraw { get; set; }
        #endregion

        internal WalletDbRealm ToRealm()
        {
            return new WalletDbRealm()
            {
                Balance = Balance,
                Symbol = Symbol,
                Color = Color,
                Currency = Currency,
                MinWithdraw = (double)MinWithdraw,
                Id = Id,
                CurrencyName = CurrencyName
            };
        }
    }
}
