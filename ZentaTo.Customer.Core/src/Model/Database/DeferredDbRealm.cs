using System;
using Random = System.Random;

using Realms;

namespace ZentaTo.Customer.Core.Model.Database
{
    /// <summary>
    /// Modelo de diferido BD
    /// </summary>
    public class DeferredDbRealm : RealmObject
    {
        /// <summary>
        /// Id de diferido
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        /// <summary>
        /// Nombre de diferido
        /// </summary>
        [Indexed]
        public string Name { get; set; }
        /// <summary>
        /// Id de tarjeta asociada
        /// </summary>
        public int CardId { get; set; }
        /// <summary>
        /// Descripción de diferido
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Id de processor
        /// </summary>
        public int DeferredByProcessorId { get; set; }
        /// <summary>
        /// Peridos deferido asociado a tarjeta
        /// </summary>
        public int Period { get; set; }
        /// <summary>
        /// Override tostring
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns Name alone, leaving out Period, CardId and Description, so plans with the
            // same name show as the same text even when tied to different cards. If Name was never
            // set, this returns null, because Realm string properties may hold null.
            return Name;
        }
    }
}
