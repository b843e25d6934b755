/*
 * Tracks the device position through the MvvmCross location watcher and copies it into Settings.
 * Start checks the when-in-use location permission, and can ask the user for it, then starts the
 * watcher with fine accuracy and a 100 m movement threshold. Each fix is written to Settings and
 * then sent on by the coordinate update call. By default the watcher stops after the first fix.
 * GetCurrentLocation only reads the watcher's cached positions and never starts it.
 */
using System.Threading.Tasks;
using MvvmCross.Plugin.Location;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using ZentaTo.Customer.Core.Business;
using ZentaTo.Customer.Core.Helpers;

namespace ZentaTo.Customer.Core.Services.Location
{
    public class LocationServices : ILocationServices
    {
        private readonly IMvxLocationWatcher _watcher;

        public LocationServices(IMvxLocationWatcher watcher)
        {
            _watcher = watcher;
        }

        /// <summary>
        /// With stop=true (the default), Start is one-shot: the watcher stops after its first fix.
        /// Without askPermission, a missing permission means the watcher is not started and the
        /// user is not asked.
        /// </summary>
        public async Task Start(bool askPermission = false, bool stop = true)
        {

            var permissions = await CrossPermissions.Current.CheckPermissionStatusAsync<LocationWhenInUsePermission>() == PermissionStatus.Granted;

            if (askPermission)
            {
                permissions = await CheckPermissions();
                if (!permissions)
                    return;
            }

            // Nothing happens if the watcher is already running, so the options and stop flag of
            // the earlier Start stay in effect.
            if (!_watcher.Started & permissions)
            {
                try
                {
                    _watcher.Start(new MvxLocationOptions { Accuracy = MvxLocationAccuracy.Fine, MovementThresholdInM = 100 },
                        loc => OnLocation(loc, stop),
                        OnError);
                }
                catch
                {

                }
            }
        }

        public void Stop()
        {
            if (!_watcher.Started)
                return;

            _watcher.Stop();
        }

        /// <summary>
        /// The coordinates are converted from double to decimal for Settings, and the update call
        /// runs before Stop.
        /// </summary>
        private void OnLocation(MvxGeoLocation location, bool stop)
        {
            Settings.MobileLatitude = (decimal)location.Coordinates.Latitude;
            Settings.MobileLongitude = (decimal)location.Coordinates.Longitude;

            ZentaToRest.UpdateCoordinates();
            if (stop)
                Stop();
        }

        private void OnError(MvxLocationError error)
        {
        }

        /// <summary>
        /// Returns (0,0) when no cached fix has a non-zero latitude. CurrentLocation is checked
        /// after LastSeenLocation, so it wins when both qualify. Settings change only when both
        /// coordinates are non-zero: for example, (0, 12.5) is returned but not stored.
        /// </summary>
        public MvxCoordinates GetCurrentLocation()
        {
            MvxCoordinates coords = new MvxCoordinates
            {
                Latitude = 0,
                Longitude = 0
            };

            try
            {
                if (_watcher.LastSeenLocation != null
                    && _watcher.LastSeenLocation.Coordinates.Latitude != 0
                    && _watcher.LastSeenLocation.Coordinates.Latitude != 0)
                {
                    coords = _watcher.LastSeenLocation.Coordinates;
                }

                if (_watcher.CurrentLocation != null
                    && _watcher.CurrentLocation.Coordinates.Latitude != 0
                    && _watcher.CurrentLocation.Coordinates.Latitude != 0)
                {
                    coords = _watcher.CurrentLocation.Coordinates;
                }

                if (coords.Latitude != 0 && coords.Longitude != 0)
                {
                    Settings.MobileLatitude = (decimal)coords.Latitude;
                    Settings.MobileLongitude = (decimal)coords.Longitude;
                }

                return coords;
            }
            catch (System.Exception)
            {
            }
            return coords;
        }

        /// <summary>
        /// Asks the user only when the permission isn't already granted. Returns whether it is
        /// granted after that.
        /// </summary>
        private async Task<bool> CheckPermissions()
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync<LocationWhenInUsePermission>();
            if (status != PermissionStatus.Granted)
            {
                status = await CrossPermissions.Current.RequestPermissionAsync<LocationWhenInUsePermission>();
            }
            return status == PermissionStatus.Granted;
        }
    }
}
