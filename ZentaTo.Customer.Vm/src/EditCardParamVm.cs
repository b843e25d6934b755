/*
 * Carries a card's alias, config id, default flag, holder, EncCvv bytes, expiry month and year,
 * plus a password.
 */
namespace ZentaTo.Customer.Vm
{
    public class EditCardParamVm
    {
        public int CardId { get; set; }
        public string Alias { get; set; }
        public int CardConfigId { get; set; }
        public bool IsDefault { get; set; }
        public string CardHolder { get; set; }
        public byte[] EncCvv { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// The expiration values are plain ints with no range check here.
        /// </summary>
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
    }
}
