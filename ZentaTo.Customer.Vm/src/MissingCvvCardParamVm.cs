/*
 * Pairs a card id and a password with the EncCvv bytes for that card.
 */
namespace ZentaTo.Customer.Vm
{
    public class MissingCvvCardParamVm
    {
        public int CardId { get; set; }
        public string Password { get; set; }
        public byte[] EncCvv { get; set; }
    }
}
