/*
 * Extends the request with a stored Id, display names for its id fields, a BIC, a MissingData flag
 * and a currency name.
 */
namespace ZentaTo.Customer.Vm
{
    public class BankAccountResponseModel : BankAccountRequest
    {
        public int Id { get; set; }
        public string AccountType { get; set; }
        public string DocumentType { get; set; }
        public string RegionName { get; set; }
        public string BIC { get; set; }
        public bool MissingData { get; set; }
        public string Currency { get; set; }
    }
}
