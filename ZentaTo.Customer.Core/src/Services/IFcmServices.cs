/*
 * Subscribes to FCM topics and fetches the FCM token, both asynchronously.
 */
using System.Threading.Tasks;

namespace ZentaTo.Customer.Core.Services
{
    public interface IFcmServices
    {
        Task<string> SuscribeToTopics(string[] topics);
        Task<string> FcmToken();
    }
}
