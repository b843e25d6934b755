/*
 * Holds the base registration fields that both register models inherit: name, last name, document,
 * raw photo bytes and promo code.
 */
namespace ZentaTo.Customer.Vm
{
    public class CustomerCompleteWebRegistrationParamVm
    {
        public string Name { get; set; }
        public string LastName { get; set; }
        public string DocumentId { get; set; }
        public byte[] Photo { get; set; }
        public string PromoCode { get; set; }        
    }
}
