namespace ZentaTo.Shared.Vm
{
    /// <summary>
    /// Reduced place data holding only the formatted address and place id.
    /// </summary>
    public class PlaceDetailResultVm
    {
        /// <summary>
        /// Dirección Formateada
        /// </summary>
        public string AddressFormatted { get; set; }

        /// <summary>
        /// PlaceId Google
        /// </summary>
        public string PlaceId { get; set; }
    }
}
