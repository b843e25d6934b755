/*
 * Pages stores with a Total and a list of GetStoresResultVm. Each entry gives an id, a region, a
 * distance, contact details, nullable coordinates, currencies and category data.
 */
using System.Collections.Generic;

namespace ZentaTo.Customer.Vm
{
    public class StoreByCustomerResultVm
    {
        public int Total { get; set; }
        public List<GetStoresResultVm> Stores { get; set; }
    }

    public class GetStoresResultVm
    {
        public int Id { get; set; }
        public string RegionName { get; set; }
        /// <summary>
        /// Distance is a non-nullable decimal, so an unset distance reads as 0.
        /// </summary>
        public decimal Distance { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public string Address { get; set; }
        public string PhoneNumber1 { get; set; }
        public string PhoneNumber2 { get; set; }
        /// <summary>
        /// Lat and Lng are nullable here, so a store without coordinates stays null instead of 0.
        /// </summary>
        public decimal? Lat { get; set; }
        public decimal? Lng { get; set; }
        public List<ZentaTo.Shared.Vm.CompanyCurrency> Currencies { get; set; }
        /// <summary>
        /// Categoria de comercio
        /// </summary>
        public int? CatCategoryId { get; set; }
        public string CategoryName { get; set; }
        /// <summary>
        /// Promocion
        /// </summary>
        public bool Promo { get; set; }
        /// <summary>
        /// imagen de categoria
        /// </summary>
        public string CatImage { get; set; }
    }
}
