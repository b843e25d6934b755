/*
 * Flattens one card for display: identity, bank, type and brand ids, expiry, styling, status text
 * and balance. Currency, gift and day values are nullable.
 */
namespace ZentaTo.Customer.Vm
{
    public class GetCardResultVm
    {
        public int CardId { get; set; }
        public string ImageName { get; set; }
        public string Pan { get; set; }
        public string Alias { get; set; }
        public int CardStatusId { get; set; }
        public int BankId { get; set; }
        public string BankName { get; set; }
        public int CardTypeId { get; set; }
        public int CatBrandId { get; set; }
        public bool IsDefault { get; set; }
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
        public string Color { get; set; }
        public int CardConfigId { get; set; }
        public string CardHolder { get; set; }
        public string PublicStatus { get; set; }
        public bool Deleted { get; set; }
        public bool Charged { get; set; }
        /// <summary>
        /// Balance is a string rather than a decimal, so no arithmetic applies to it directly.
        /// </summary>
        public string Balance { get; set; }
        /// <summary>
        /// Currency, AdditionalGiftCards, Gift and Day are nullable, so null means not sent, which
        /// is distinct from 0 or false.
        /// </summary>
        public int? Currency { get; set; }
        public int? AdditionalGiftCards { get; set; }
        public bool? Gift { get; set; }
        public int? Day { get; set; }
    }
}
