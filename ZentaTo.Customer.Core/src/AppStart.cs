/*
 * Sets up image loading when the app starts, then picks the first screen by comparing the
 * installed version with Settings.UpdateVersion. An older install opens UpdateViewModel; otherwise
 * GeneralHelper.FirstNavigation chooses the screen. Android compares the version code through
 * GeneralHelper.VersionToInt as integers. Other platforms compare dotted version strings with
 * System.Version in IsVersionServiceGreat.
 */
using System;
using FFImageLoading;
using FFImageLoading.Config;
using FFImageLoading.Helpers;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.ViewModel;
using ZentaTo.Customer.Core.Services;
using System.Threading.Tasks;
using ZentaTo.Customer.Core.Services.Sync;

namespace ZentaTo.Customer.Core
{
    public class AppStart : MvxAppStart
    {
        public AppStart(IMvxApplication application, IMvxNavigationService navigationService, IMvxLog log)
                    : base(application, navigationService)
        {
            // The memory cache cap is 50 × 1024 × 1024 = 52,428,800 bytes, cached files stay on
            // disk for 15 days, and GIFs are shown without animation.
            var config = new Configuration
            {
                MaxMemoryCacheSize = 50 * 1024 * 1024,
                AnimateGifs = false,
                DiskCacheDuration = TimeSpan.FromDays(15),
                Logger = new FFImageLoadingLogger(),
                HttpReadTimeout = 30,
            };
            ImageService.Instance.Initialize(config);
        }

        protected override async Task NavigateToFirstViewModel(object hint = null)
        {
            // Started before the version check, so it runs whichever screen is opened next.
            FirebaseDatabaseServices.Instance.StartUpdateObserver();

            var currentVersion = Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid ? 
                                    Mvx.IoCProvider.Resolve<IUtilServices>().GetVersionCode():
                                    Mvx.IoCProvider.Resolve<IUtilServices>().GetVersion();

            var isVersionUpdate = Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid
                ? GeneralHelper.VersionToInt(currentVersion) < GeneralHelper.VersionToInt(Settings.UpdateVersion)
                : IsVersionServiceGreat(currentVersion, Settings.UpdateVersion);

            if (isVersionUpdate)
            {
                await NavigationService.Navigate<UpdateViewModel>();
            }
            else
            {
                await GeneralHelper.FirstNavigation();
            }
        }

        /// <summary>
        /// Returns true only when v1 is strictly lower than v2; equal or higher gives false. Null
        /// or empty becomes "0.0". System.Version compares part by part as numbers, so "1.2"
        /// against "1.10" compares 2 with 10 and returns true.
        /// </summary>
        private bool IsVersionServiceGreat(string v1, string v2)
        {
            var versionA = new Version(v1.IsNullOrEmpty() ? "0.0" : v1);
            var versionB = new Version(v2.IsNullOrEmpty() ? "0.0" : v2);

            var result = versionA.CompareTo(versionB);

            if (result > 0)
            {
                Console.WriteLine("version1 is greater");
                return false;
            }
            else if (result < 0)
            {
                Console.WriteLine("version2 is greater");
                return true;
            }
            else
            {
                return false;
            }
         

        }

    }
}
