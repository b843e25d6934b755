/*
 * Configures how the MvvmCross Android app starts up. It sets which assemblies are searched for
 * view classes, sends Serilog logging to the Android log and registers platform services in the
 * IoC container. It also supplies a custom view presenter, adds a layout namespace abbreviation
 * and registers custom binding target properties. MvvmCross calls these overrides itself during
 * setup, and each one either extends the base behaviour or calls it.
 */
using System.Collections.Generic;
using System.Reflection;
using Acr.UserDialogs;
using Android.Widget;
using FFImageLoading.Cross;
using MvvmCross;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Plugin.WebBrowser;
using MvvmCross.Plugin.WebBrowser.Platforms.Android;
using ZentaTo.Customer.Core;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Cropper;
using ZentaTo.Customer.Droid.Helper;
using ZentaTo.Customer.Droid.Helper.Bindings;
using ZentaTo.Customer.Droid.Helper.Presenter;
using ZentaTo.Customer.Droid.Services;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Serilog;
using Serilog.Events;
using Serilog.Sinks.Xamarin;

namespace ZentaTo.Customer.Droid
{
    public class Setup : MvxAndroidSetup<App>
    {
        protected override IEnumerable<Assembly> AndroidViewAssemblies
        {
            get
            {
                // Copies the base list rather than changing it, then appends the assemblies of the
                // RecyclerView, swipe-refresh, image, cached-image and radio-group controls so
                // layout inflation can resolve those view types by name.
                var assemblies = new List<Assembly>(base.AndroidViewAssemblies);

                assemblies.Add(typeof(MvxRecyclerView).Assembly);
                assemblies.Add(typeof(MvxSwipeRefreshLayout).Assembly);
                assemblies.Add(typeof(ImageView).Assembly);
                assemblies.Add(typeof(MvxCachedImageView).Assembly);
                assemblies.Add(typeof(MvxAppCompatRadioGroup).Assembly);

                return assemblies;
            }
        }

        public override MvxLogProviderType GetDefaultLogProviderType()
        {
            return MvxLogProviderType.Serilog;
        }

        /// <summary>
        /// Assigns the static Serilog logger before the base call, so the Serilog provider chosen
        /// above already has a configured logger writing Debug and higher to the Android log when
        /// it is built.
        /// </summary>
        protected override IMvxLogProvider CreateLogProvider()
        {
            Log.Logger = new LoggerConfiguration()
               .MinimumLevel.Debug()
               .WriteTo.AndroidLog()
               .CreateLogger();

            return base.CreateLogProvider();
        }

        protected override void InitializeFirstChance()
        {
            base.InitializeFirstChance();
            // RegisterType creates a new CryptoServices on each resolve, while the dialogs factory
            // registers UserDialogs.Instance as a singleton.
            Mvx.IoCProvider.RegisterType<ICryptoServices, CryptoServices>();
            Mvx.IoCProvider.RegisterSingleton<IUserDialogs>(() => UserDialogs.Instance);
        }

        protected override void InitializeLastChance()
        {
            base.InitializeLastChance();
            // These services are constructed here, when setup runs, and every resolve returns that
            // same instance.
            Mvx.IoCProvider.RegisterSingleton<INotificationServices>(new NotificationServices());
            Mvx.IoCProvider.RegisterSingleton<IDeviceServices>(new DeviceServices());
            Mvx.IoCProvider.RegisterSingleton<ICrashServices>(new CrashServices());
            Mvx.IoCProvider.RegisterSingleton<IUtilServices>(new UtilServices());
            Mvx.IoCProvider.RegisterSingleton<IScanServices>(new ScanServices());
            Mvx.IoCProvider.RegisterSingleton<IFcmServices>(new FcmServices());
            Mvx.IoCProvider.RegisterSingleton<IContactsService>(new ContactsService());
            Mvx.IoCProvider.RegisterSingleton<ICropImageServices>(new CropImageServices());
            Mvx.IoCProvider.RegisterSingleton<IAuth3DSService>(new Auth3DSService());
            Mvx.IoCProvider.RegisterType<IMvxWebBrowserTask, MvxWebBrowserTask>();
            // Builds the subscriptor through the container and then resolves that singleton and
            // starts it, so its subscription is running before any view model uses it.
            Mvx.IoCProvider.ConstructAndRegisterSingleton<IPurchaseMessageSubscriptor, PurchaseMessageSubscriptor>();
            Mvx.IoCProvider.Resolve<IPurchaseMessageSubscriptor>().Start();
            // The factory is deferred, so CrossFingerprint.Current is read only on the first
            // resolve of IFingerprint.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IFingerprint>(() => CrossFingerprint.Current);
        }


        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            // Passes the extended assembly list so the presenter sees the same extra view
            // assemblies as layout inflation.
            return new MvxCustomDroidPresenter(AndroidViewAssemblies);
        }


        protected override IDictionary<string, string> ViewNamespaceAbbreviations
        {
            get
            {
                var baseNamespaces = base.ViewNamespaceAbbreviations;
                // Lets layout XML write CS.SomeControl for controls in that namespace; the indexer
                // replaces any existing CS entry.
                baseNamespaces["CS"] = "ZentaTo.Customer.Droid.CustomControls.Inputs";
                return baseNamespaces;
            }
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // Each factory adds a named bindable property for one Android view type, such as
            // VectorColor on ImageView. The base call comes afterwards so the standard targets are
            // still registered.
            registry.RegisterFactory(new MvxCustomBindingFactory<ImageView>("VectorColor", (image) =>
            {
                return new MvxTintImageViewTargetBinding(image);
            }));

            registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("BackgroundTintColor", (textView) =>
            {
                return new MvxBackgroundTintTextViewTargetBinding(textView);
            }));

            registry.RegisterFactory(new MvxCustomBindingFactory<ProgressBar>("CurrentProgress", (button) =>
            {
                return new MvxProgressBarProgressTargetBinding(button);
            }));

            registry.RegisterFactory(new MvxCustomBindingFactory<ImageView>("ImageRotation", (image) =>
            {
                return new MvxRotationVisibleImageViewTargetBinding(image);
            }));

            registry.RegisterFactory(new MvxCustomBindingFactory<EditText>("HtmlEditText", (editText) =>
            {
                return new MvxHtmlTextViewTargetBinding(editText);
            }));

            base.FillTargetFactories(registry);
        }
    }
}
