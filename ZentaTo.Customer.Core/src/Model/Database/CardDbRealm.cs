using Realms;
using System;
using Random = System.Random;

namespace ZentaTo.Customer.Core.Model.Database
{
    /// <summary>
    /// Modelo de Tarjeta BD
    /// </summary>
    public class CardDbRealm : RealmObject, Realm.IPayFormDb
    {
        /// <summary>
        /// Id de tarjeta local
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        /// <summary>
        /// Id de currency
        /// </summary>
        public int Currency { get; set; }
        /// <summary>
        /// Balance de tarjeta
        /// </summary>
        public string Balance { get; set; }
        /// <summary>
        /// Color de card
        /// </summary>
        public string Color { get; set; }
        /// <summary>
        /// Tipo de tarjeta Id
        /// </summary>
        public int CardTypeId { get; set; }
        /// <summary>
        /// Alias de tarjeta
        /// </summary>
        public string Alias { get; set; }
        /// <summary>
        /// PAN de tarjeta
        /// </summary>
        public string Pan { get; set; }
        /// <summary>
        /// Image name de la tarjeta
        /// </summary>
        [Indexed]
        public string ImageName { get; set; }
        /// <summary>
        /// Id del estado de la tarjeta
        /// </summary>
        [Indexed]
        public int StatusId { get; set; }
        /// <summary>
        /// Expiration date, formato MMYY
        /// </summary>
        public string ExpirationDate { get; set; }
        /// <summary>
        /// Id de la configuración de tarjeta
        /// </summary>
        public int ConfigId { get; set; }
        /// <summary>
        /// Indica si es la tarjeta seleccionada por defatult
        /// </summary>
        public bool IsDefault { get; set; }
        /// <summary>
        /// Titular de tarjeta
        /// </summary>
        public string Holder { get; set; }
        /// <summary>
        /// Mensaje de tarjeta, solo requerido para tarjetas de regalo
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// CVV de tarjeta
        /// </summary>
        public string Cvv { get; set; }
        /// <summary>
        /// Id de card padre
        /// </summary>
        public int ParentId { get; set; }
        /// <summary>
        /// Nombre de Banco
        /// </summary>
        public string Bank { get; set; }
        /// <summary>
        /// Número de tarjetas regalo agregadas a tarjeta
        /// </summary>
        public int AdditionalGiftCards { get; set; }
        /// <summary>
        /// Indica si card es tr giftcard
        /// </summary>
        public bool IsGiftCard { get; set; }
    }
}
