/*
 * Carries a store's name, contact details, postal code, map position and region as settable
 * properties with no logic.
 */
namespace ZentaTo.Shared.Vm
{
    /// <summary>
    /// Store contact and location data.
    /// </summary>
    public class StoreBaseVm
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string Email { get; set; }
        public string PhoneNumber1 { get; set; }
        public string PhoneNumber2 { get; set; }
        public string PostalCode { get; set; }
        /// <summary>
        /// Latitude and Longitude are nullable, so a store without coordinates keeps them null,
        /// while RegionId defaults to 0.
        /// </summary>
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public int RegionId { get; set; }
    }
}
