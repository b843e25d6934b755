/*
 * Pairs a card id with an activation code string in one request.
 */
namespace ZentaTo.Customer.Vm
{
    public class ActivateCardParamVm
    {
        public int CardId { get; set; }
        public string ActivationCode { get; set; }
    }
}
