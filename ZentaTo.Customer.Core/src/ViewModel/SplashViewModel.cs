/*
 * Runs the startup screen. It shows a syncing state, and on first launch it checks permissions
 * (skipped on iOS) and downloads the region catalog into Realm. It then routes to phone
 * verification, the main screen or login. ViewAppeared fires SyncCommand only on the first
 * appearance, and the command runs SyncCatalogsAsync through BaseViewModel.ExecuteCommand.
 * Message, ContinueEnabled, RelativeVisibility and the bool Interaction change together, through
 * SyncMessage (false) or NoContentMessage (true). Settings.FirstTimeLaunch is cleared only after a
 * successful catalog sync and navigation, so a failed first launch repeats the whole path next
 * time.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Location;
using MvvmCross.ViewModels;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Sync;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.Services.Location;
using ZentaTo.Customer.Core.Services.Sync;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Auth;
using ZentaTo.Customer.Core.ViewModel.Register;
using ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.ViewModel
{
    public class SplashViewModel : BaseViewModel
    {
        /// <summary>
        /// These texts are read from resources once, in the constructor, and RetryText is
        /// upper-cased there.
        /// </summary>
        public string RetryText { get; private set; }
        public string SyncText { get; private set; }
        public string PermissionNeedText { get; private set; }
        public string DeviceMustDownloadContentText { get; private set; }

        string _message;
        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        bool _continueEnabled;
        public bool ContinueEnabled
        {
            get { return _continueEnabled; }
            set { SetProperty(ref _continueEnabled, value); }
        }

        bool _relativeVisibility;
        public bool RelativeVisibility
        {
            get { return _relativeVisibility; }
            set { SetProperty(ref _relativeVisibility, value); }
        }


        /// <summary>
        /// Raised with true whenever an error or permission message replaces the sync state, and
        /// with false when syncing starts again.
        /// </summary>
        readonly MvxInteraction<bool> _interaction = new MvxInteraction<bool>();
        public IMvxInteraction<bool> Interaction => _interaction;

        private IUtilServices _utils;

        public SplashViewModel(IUtilServices utils)
            : base()
        {
            _utils = utils;
            this.PermissionNeedText = utils.GetStringResource(Strings.PermissionNeed);
            this.RetryText = utils.GetStringResource(Strings.Retry).ToUpper();
            this.SyncText = utils.GetStringResource(Strings.Synchronizing);
            this.DeviceMustDownloadContentText = utils.GetStringResource(Strings.DeviceMustDownloadContent);
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            Mvx.IoCProvider.Resolve<INotificationServices>().CancelDefaultAndGeneral();
        }

        /// <summary>
        /// Set after the first ViewAppeared, so later appearances don't start a second sync.
        /// </summary>
        bool _executing;
        public override void ViewAppeared()
        {
            base.ViewAppeared();

            if (!_executing)
            {
                SyncCommand.Execute(null);
            }
            _executing = true;
        }

        /// <summary>
        /// Every read builds a new MvxAsyncCommand, so each read returns a separate command
        /// instance.
        /// </summary>
        public IMvxAsyncCommand SyncCommand
        {
            get
            {
                return new MvxAsyncCommand(SyncAction);
            }
        }

        async Task SyncAction()
        {
            await ExecuteCommand(async () => {
                await SyncCatalogsAsync();
            });
        }    

        async Task SyncCatalogsAsync()
        {
            // Puts the screen back into the syncing state before each attempt, replacing any
            // earlier message.
            SyncMessage();

            if (Settings.FirstTimeLaunch)
            {
                // iOS skips the permission checks and goes straight to the catalog download.
                if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
                {
                    await GetCatalogsAsync();
                }
                else
                {
                    // A status not yet read when the plugin throws stays Denied, because the empty
                    // catch lets execution continue. Such a status then counts as not granted
                    // below.
                    PermissionStatus locationPermission = PermissionStatus.Denied;
                    PermissionStatus storagePermission = PermissionStatus.Denied;
                    PermissionStatus phonePermission = PermissionStatus.Denied;

                    try
                    {
                        phonePermission = await CrossPermissions.Current.CheckPermissionStatusAsync<PhonePermission>();
                        storagePermission = await CrossPermissions.Current.CheckPermissionStatusAsync<StoragePermission>();
                        locationPermission = await CrossPermissions.Current.CheckPermissionStatusAsync<LocationWhenInUsePermission>();

                        if (phonePermission != PermissionStatus.Granted ||
                            storagePermission != PermissionStatus.Granted ||
                            locationPermission != PermissionStatus.Granted)
                        {
                            // If a rationale should be shown for phone or storage, the permission
                            // message is displayed before the request dialogs.
                            var canPhone = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Phone);
                            var canStorage = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage);

                            if (canPhone || canStorage)
                            {
                                NoContentMessage(PermissionNeedText);
                            }

                            // The three requests run one after another, and each is requested
                            // again even if it was already granted.
                            phonePermission = await CrossPermissions.Current.RequestPermissionAsync<PhonePermission>();
                            storagePermission = await CrossPermissions.Current.RequestPermissionAsync<StoragePermission>();
                            locationPermission = await CrossPermissions.Current.RequestPermissionAsync<LocationWhenInUsePermission>();
                        }
                    }
                    catch
                    {
                    }

                    // Not awaited, so the location lookup runs alongside the catalog sync and
                    // handles its own exceptions.
                    if (locationPermission == PermissionStatus.Granted)
                        GetLocationAsync(locationPermission).ConfigureAwait(false);

                    if (phonePermission == PermissionStatus.Granted && storagePermission == PermissionStatus.Granted)
                    {
                        await GetCatalogsAsync();
                    }
                    else if (phonePermission != PermissionStatus.Unknown || storagePermission != PermissionStatus.Unknown)
                    {
                        // Shown unless both phone and storage are Unknown; in that case the sync
                        // message stays on screen.
                        NoContentMessage(PermissionNeedText);
                    }
                }
            }
            else
            {
                // Later launches skip permissions and catalog sync and only route, after a 250 ms
                // delay.
                await Navigate(true);
            }
        }

        async Task GetCatalogsAsync()
        {
            if (await SyncCatalogsData() == false)
                return;

            await Navigate();

            // Cleared after navigation, and only when SyncCatalogsData returned true.
            Settings.FirstTimeLaunch = false;
        }

        private async Task Navigate(bool delay = false)
        {
            if (delay)
                await Task.Delay(250);
          
            // With no stored phone number the user goes to VerifyCustomerViewModel. Otherwise
            // authenticated users reach the main screen and everyone else goes to LoginViewModel.
            if (string.IsNullOrEmpty(Settings.PhoneNumber))
            {
                await NavigationService.Navigate<VerifyCustomerViewModel>();
            }
            else
            {
                FirebaseDatabaseServices.Instance.StartCatalogObserver();
                if (Settings.IsAuthenticated())
                {
                    // Keeps the part of PhoneNumber before the first occurrence of
                    // PhoneNumberShort, so "XXYYYY" with "YYYY" gives "XX". PhoneNumberShort must
                    // occur in PhoneNumber, since IndexOf would return -1 and Substring would then
                    // throw.
                    var phoneNumber = Settings.PhoneNumber.Substring(0, Settings.PhoneNumber.IndexOf(Settings.PhoneNumberShort));

                    // The observer for this number is started only if it isn't already running.
                    if (!FirebaseDatabaseServices.Instance.IsStarted(phoneNumber))
                        FirebaseDatabaseServices.Instance.StartObserver(phoneNumber);

                    await NavigateToMain();
                }
                else
                {
                    await NavigationService.Navigate<LoginViewModel>();
                }
            }
        }

        /// <summary>
        /// Returns false only when the remote catalog version is -1 or the region download fails. A
        /// null version skips all work and returns true.
        /// </summary>
        private async Task<bool> SyncCatalogsData()
        {
            var catRegion = Settings.RegionVersion;

            var catVersion = await FirebaseDatabaseServices.Instance.GetCatalogVersionAsync();

            if (catVersion != null && catVersion.CatRegionVersion == -1)
            {
                NoContentMessage(DeviceMustDownloadContentText);
                return false;
            }


            if (catVersion != null)
            {
                var countRegion = RealmDatabaseServices.Instance.Count<RegionDbRealm>();

                // Downloads when the remote version is newer or the local Realm table is empty.
                // With 4 stored and 5 remote it downloads; with 4 and 4 and regions already
                // present it skips.
                if (catVersion.CatRegionVersion > catRegion || countRegion == 0)
                {
                    if (!GetCatalogo(() => { return CatalogRegion(3); }))
                    {
                        NoContentMessage(DeviceMustDownloadContentText);
                        return false;
                    }

                    // Stored only after a successful download, so a failure keeps the old version
                    // and the next run tries again.
                    Settings.RegionVersion = catVersion.CatRegionVersion;
                }

                FirebaseDatabaseServices.Instance.StartCatalogObserver();
            }

            return true;
        }

        /// <summary>
        /// Calls execute up to 3 times, with a blocking 5-second wait after each failure, the last
        /// one included. When every call fails, that adds up to 15 seconds of waiting.
        /// </summary>
        private bool GetCatalogo(Func<bool> execute)
        {
            bool success = false;

            for (int i = 0; i < 3; i++)
            {
                success = execute.Invoke();

                if (success)
                    break;

                Task.Delay(5000).Wait();
            }

            return success;
        }
        /// <summary>
        /// Recurses on a null or error result, lowering counter each time, so CatalogRegion(3)
        /// calls GetRegions at most 3 times. Together with GetCatalogo's retries that makes at most
        /// 9 calls.
        /// </summary>
        private bool CatalogRegion(int counter)
        {
            if (counter == 0)
                return false;

                var result = CatalogData.GetRegions(0);

                if (result == null || result.HasErrors)
                {
                    counter--;
                    return CatalogRegion(counter);
                }

                // An empty result with no errors returns false at once, without using the counter
                // that is left.
                if (result.Result == null || !result.Result.Any())
                    return false;

                // Converts each region with ToRealm and adds the whole list in a single Add call.
                RealmDatabaseServices.Instance.Add(result.Result.Select(x => x.ToRealm()).ToList());
                return true;

        }

        async Task GetLocationAsync(PermissionStatus location)
        {
            if (location == PermissionStatus.Granted)
            {
                try
                {
                    var locationServices = Mvx.IoCProvider.Resolve<ILocationServices>();
                    await locationServices.Start(false, true);

                    var currentLocation = locationServices.GetCurrentLocation();
                    Settings.MobileLatitude = Convert.ToDecimal(currentLocation.Latitude);
                    Settings.MobileLongitude = Convert.ToDecimal(currentLocation.Longitude);
                }
                catch (Exception ex)
                {
                    // An exception whose message is exactly SERVICE_VERSION_UPDATE_REQUIRED is
                    // dropped without logging; every other one is logged as non-fatal.
                    if (!ex.Message.Equals("SERVICE_VERSION_UPDATE_REQUIRED"))
                    {
                        Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex, "Al obtener la ubicación");
                    }
                }
            }
        }

        void NoContentMessage(string message)
        {
            Message = message;
            RelativeVisibility = true;
            ContinueEnabled = true;
            _interaction.Raise(true);
        }

        void SyncMessage()
        {
            Message = SyncText;
            RelativeVisibility = false;
            ContinueEnabled = false;
            _interaction.Raise(false);
        }
    }
}
