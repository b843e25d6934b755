/*
 * Runs 3DS authentication on a TresDSModel and yields a CardAuthorizationModel asynchronously.
 */
using ZentaTo.Customer.Core.Model.Navigation;
using System.Threading.Tasks;

namespace ZentaTo.Customer.Core.Services
{
    public interface IAuth3DSService
    {
        Task<CardAuthorizationModel> Authenticate3DS(TresDSModel model);
    }
}
