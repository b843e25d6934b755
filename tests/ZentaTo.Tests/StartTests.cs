/*
 * Checks that the Android app's startup fills its dependency container, then drives a first launch
 * against a local backend until a verification code is sent. The first test points the settings
 * file and app data root into a new folder, resets the MvvmCross setup singleton and initializes
 * it, then resolves each expected registration. The second test answers the splash prompts, enters
 * a phone number and country, and accepts that country's terms. It then checks that the backend
 * logged an SMS to the full number.
 */
using System.IO;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Plugin.WebBrowser;
using MvvmCross.ViewModels;
using Plugin.Fingerprint.Abstractions;
using Xunit;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Cropper;
using ZentaTo.Customer.Core.Services.Location;
using ZentaTo.Customer.Droid.Helper;

namespace ZentaTo.Tests
{
    /// <summary>
    /// xUnit runs tests in one named collection one after another, which matters because these
    /// tests share the process-wide IoC provider and setup singleton.
    /// </summary>
    [Collection("App in this process")]
    public class StartTests
    {
        [Fact]
        public void SetupWithAppResolvesEveryRegistration()
        {
            var data = Device.NewFolder();
            Plugin.Settings.CrossSettings.FilePath = Path.Combine(data, "settings.json");
            Android.App.Application.DataRoot = data;
            // Resetting first makes EnsureInitialized run setup again in this test, rather than
            // reuse a setup another test already ran in this process.
            MvxAndroidSetupSingleton.Reset();
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(Android.App.Application.Context).EnsureInitialized();

            var ioc = Mvx.IoCProvider;
            Assert.NotNull(ioc.Resolve<ICryptoServices>());
            Assert.NotNull(ioc.Resolve<IUserDialogs>());
            Assert.NotNull(ioc.Resolve<INotificationServices>());
            Assert.NotNull(ioc.Resolve<IDeviceServices>());
            Assert.NotNull(ioc.Resolve<ICrashServices>());
            Assert.NotNull(ioc.Resolve<IUtilServices>());
            Assert.NotNull(ioc.Resolve<IScanServices>());
            Assert.NotNull(ioc.Resolve<IFcmServices>());
            Assert.NotNull(ioc.Resolve<IContactsService>());
            Assert.NotNull(ioc.Resolve<ICropImageServices>());
            Assert.NotNull(ioc.Resolve<IAuth3DSService>());
            Assert.NotNull(ioc.Resolve<IMvxWebBrowserTask>());
            Assert.NotNull(ioc.Resolve<IPurchaseMessageSubscriptor>());
            Assert.NotNull(ioc.Resolve<IFingerprint>());
            // App.Initialize registers the core's *Services by interface, and the custom app start.
            Assert.NotNull(ioc.Resolve<ILocationServices>());
            // IsType demands the exact AppStart type, so a subclass or a default app start fails
            // here.
            Assert.IsType<ZentaTo.Customer.Core.AppStart>(ioc.Resolve<IMvxAppStart>());
            Assert.NotNull(ioc.Resolve<IMvxNavigationService>());
        }

        [Fact]
        public void FirstLaunchSyncsAndReachesTheCodeScreen()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Assert.Contains("SplashView", device.Screen);
            // Three "allow" answers come before the verification screen is awaited.
            device.Do("allow");
            device.Do("allow");
            device.Do("allow");
            Steps.WaitForScreen(device, "VerifyCustomerView");
            // Waiting for the logged regions request ensures the country list exists before a
            // country is picked.
            backend.WaitFor(@"GET /api/regions -> 200");

            device.Do("type edt_phone_number 991234568");
            Assert.Contains("Ecuador (593)", device.Do("tap edt_country"));
            device.Do("item recyclerView 1");
            // The terms to accept are the country's own, linked in the confirmation.
            var terms = Steps.AcceptTerms(device);
            Assert.Contains("    terms \"" + backend.Url + "terms/es/ec\"", terms);
            Assert.Contains(Texts.Of("AcceptTerms", "<br/>", "<br/>", "<a href='" + backend.Url + "terms/es/ec'>", "</a>"), terms);
            Steps.WaitForScreen(device, "ActivateCustomerView");
            // The searched recipient is the prefix 593 of the chosen country followed by the typed
            // number 991234568.
            Assert.NotEmpty(backend.Code(@"\[SMS\] to \+593991234568"));
        }
    }
}
