using Realms;

namespace ZentaTo.Customer.Core.Model.Database
{
    /// <summary>
    /// Modelo BD CurrencyDbRealm
    /// </summary>
    public class CurrencyDbRealm : RealmObject
    {
        /// <summary>
        /// Id de local de currency
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        /// <summary>
        /// Nombre de curenncy
        /// </summary>
        [Indexed]
        public string Name { get; set; }
        /// <summary>
        /// ToString, returns Name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns only Name, so any place that turns a currency into text shows the name, not
            // Symbol or Min. If Name was never set, this returns null, because Realm string
            // properties may hold null.
            return Name;
        }
        /// <summary>
        /// Symbol de currency
        /// </summary>
        public string Symbol { get; set; }
        /// <summary>
        /// Indica si tipo de moneda es por default
        /// </summary>
        public bool Default { get; set; }
        /// <summary>
        /// Valor mínimo de tarjetas Zentato
        /// </summary>
        public double Min { get; set; }
    }
}
