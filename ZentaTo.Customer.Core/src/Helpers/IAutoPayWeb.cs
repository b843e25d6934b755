/*
 * Callbacks for an auto-pay web flow: a page load that takes a token and returns a flag and a
 * string, plus completion, error, close and timeout handlers.
 */
using System.Threading.Tasks;

namespace ZentaTo.Customer.Core.Helpers
{
    public interface IAutoPayWeb
    {
        Task<System.Tuple<bool, string>> OnPageLoadAsync(string token);
        Task OnCompleteAsync(string productId, string amount, string reference, string currency, string token);
        Task OnErrorAsync(string message);
        Task CloseAsync();
        Task TimeoutAsync();
    }
}
