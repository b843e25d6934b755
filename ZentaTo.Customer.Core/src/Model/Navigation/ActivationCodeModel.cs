/*
 * Carries a boolean result together with an integer amount of time left.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class ActivationCodeModel
    {
        public bool Result { get; set; }
        public int TimeLeft { get; set; }
    }
}
