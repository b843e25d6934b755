/*
 * Returns a bool Result and an integer TimeLeft, with no unit stated.
 */
namespace ZentaTo.Customer.Vm
{
    public class RequestActivationCodeResultVm
    {
        public bool Result { get; set; }
        public int TimeLeft { get; set; }
    }
}
