/*
 * Carries the fields of one bank account: number, owner, bank, document, region and address, plus
 * ids for account type, document type and currency.
 */
namespace ZentaTo.Customer.Vm
{
    public class BankAccountRequest
    {
        public string AccountNumber { get; set; }
        public string OwnerName { get; set; }
        public int AccountTypeId { get; set; }
        /// <summary>
        /// BankId and BankName are sent together, and nothing here keeps them in agreement.
        /// </summary>
        public int BankId { get; set; }
        public string BankName { get; set; }
        public string DocumentId { get; set; }
        public int DocumentTypeId { get; set; }
        public int RegionId { get; set; }
        public string Address { get; set; }
        public int CurrencyId { get; set; }
    }
}
