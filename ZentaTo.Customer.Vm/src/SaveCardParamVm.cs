/*
 * Carries a card's EncCardNumber and EncCvv bytes, expiry, holder, type, alias, password and
 * default flag. SaveMissingCardParamVm adds the id of an existing card.
 */
namespace ZentaTo.Customer.Vm
{
    public class SaveCardParamVm
    {
        public byte[] EncCardNumber { get; set; }
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
        public byte[] EncCvv { get; set; }
        public string CardHolder { get; set; }
        public int CardTypeId { get; set; }
        public string Alias { get; set; }
        public string Password { get; set; }
        public bool IsDefault { get; set; }
    }

    public class SaveMissingCardParamVm : SaveCardParamVm
    {
        public int CardId { get; set; }
    }
}
