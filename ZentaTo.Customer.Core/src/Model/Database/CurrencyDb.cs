/*
 * Extends the lookup entry with a symbol, a default flag and a minimum, and copies them into a
 * CurrencyDbRealm record.
 */
using Realms;

namespace ZentaTo.Customer.Core.Model.Database
{
    public class CurrencyDb:CatalogDb
    {
        public string Symbol { get; set; }
        public bool Default { get; set; }
        public decimal Min { get; set; }
        internal CurrencyDbRealm ToRealm()
        {
            return new CurrencyDbRealm
            {
                Name = Name,
                Default = Default,
                Id = Id,
                Min = (double)Min,
                Symbol =Symbol,
            };
        }
    }
}
