/*
 * Image item that adds address and distance text.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class StoreModel : ImageModel
    {
        public string Address { get; set; }
        public string Distance { get; set; }
    }
}
