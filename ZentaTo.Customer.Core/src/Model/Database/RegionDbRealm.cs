using Realms;

namespace ZentaTo.Customer.Core.Model.Database
{
    /// <summary>
    /// Modelo de country
    /// </summary>
    public class RegionDbRealm : RealmObject
    {
        /// <summary>
        /// Id de local
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        /// <summary>
        /// Nombre
        /// </summary>
        [Indexed]
        public string Name { get; set; }
        /// <summary>
        /// ToString
        /// </summary>
        /// <returns>
        /// Returns name
        /// </returns>
        public override string ToString()
        {
            // Only Name is used, so two regions with the same name render identically even when
            // Iso, Prefix or ParentId differ. If Name was never set, this returns null, because
            // Realm string properties may hold null.
            return Name;
        }
        /// <summary>
        /// País ISO 
        /// </summary>
        public string Iso { get; set; }
        /// <summary>
        /// DEfault 0
        /// </summary>
        public int ParentId { get; set; }
        /// <summary>
        /// Código de área
        /// </summary>
        public int Prefix { get; set; }
        /// <summary>
        /// '+' o '0'.
        /// </summary>
        public string PlusPrefix { get; set; }
    }
}
