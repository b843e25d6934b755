/*
 * Carries a customer's identifier, name and image as strings; this Id is a string, unlike
 * CatalogResultVm's integer Id.
 */
namespace ZentaTo.Shared.Vm
{
    public class CustomerResultVm
    {
        /// <summary>
        /// CustomerId
        /// </summary>
        public string Id { get; set; }

        public string Name { get; set; }

        public string Image { get; set; }
    }
}
