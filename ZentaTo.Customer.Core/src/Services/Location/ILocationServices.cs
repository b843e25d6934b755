/*
 * Location over MvvmCross: current coordinates, plus Start, which by default asks no permission,
 * and Stop.
 */
using MvvmCross.Plugin.Location;
using System.Threading.Tasks;

namespace ZentaTo.Customer.Core.Services.Location
{
    public interface ILocationServices
    {
        MvxCoordinates GetCurrentLocation();
        Task Start(bool askPermission = false, bool stop = true);
        void Stop();
    }
}
