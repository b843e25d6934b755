/*
 * Pairs an integer id with a token string.
 */
namespace ZentaTo.Customer.Vm
{
    public class ValidateTokenParamVm
    {
        public int Id { get; set; }
        public string Token { get; set; }
    }
}
