// Stand-in for MvvmCross (not served by any registry): MvvmCross.Core.MvxSetup - the start-up sequence a platform
// setup derives from (IoC, framework services, binding registries, the app, the view presenter, then app start).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Core
{
    public abstract class MvxSetup
    {
        public bool IsInitialized { get; private set; }

        protected IMvxApplication Application { get; private set; }

        /// <summary>
        /// IoC container (Mvx.IoCProvider); log provider and IMvxLog; main-thread dispatcher; JSON converter; messenger;
        /// view model loader; navigation service; converter, target-binding-factory and binding-name registries and the
        /// binder; views container; then InitializePlugins, InitializeFirstChance, the app (CreateApp, registered as
        /// IMvxApplication, Initialize), FillValueConverters, FillTargetFactories, FillBindingNames, views from
        /// ViewAssemblies, CreateViewPresenter (registered as IMvxViewPresenter), InitializeLastChance.
        /// </summary>
        public virtual void Initialize()
        {
            if (IsInitialized)
                return;
            var ioc = CreateIocProvider();
            Mvx.IoCProvider = ioc;
            ioc.RegisterSingleton<IMvxIoCProvider>(ioc);

            var logProvider = CreateLogProvider();
            ioc.RegisterSingleton<IMvxLogProvider>(logProvider);
            ioc.RegisterSingleton<IMvxLog>(logProvider.GetLogFor("Mvx"));
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(CreateMainThreadDispatcher());
            ioc.RegisterSingleton<IMvxJsonConverter>(new MvxJsonConverter());
            ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            ioc.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            ioc.RegisterSingleton<IMvxNavigationService>(CreateNavigationService());

            var converters = new MvxValueConverterRegistry();
            ioc.RegisterSingleton<IMvxValueConverterLookup>(converters);
            ioc.RegisterSingleton<IMvxValueConverterRegistry>(converters);
            var factories = new MvxTargetBindingFactoryRegistry();
            ioc.RegisterSingleton<IMvxTargetBindingFactory>(factories);
            ioc.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(factories);
            var names = new MvxBindingNameRegistry();
            ioc.RegisterSingleton<IMvxBindingNameLookup>(names);
            ioc.RegisterSingleton<IMvxBindingNameRegistry>(names);
            ioc.RegisterSingleton<IMvxBinder>(new MvxBinder());
            var views = new MvxViewsContainer();
            ioc.RegisterSingleton<IMvxViewsContainer>(views);

            InitializePlugins();
            InitializeFirstChance();

            Application = CreateApp();
            ioc.RegisterSingleton(Application);
            Application.Initialize();

            FillValueConverters(converters);
            FillTargetFactories(factories);
            FillBindingNames(names);
            views.AddAll(ViewAssemblies);
            ioc.RegisterSingleton(CreateViewPresenter());

            InitializeLastChance();
            IsInitialized = true;
        }

        /// <summary>Starts the registered IMvxAppStart (RegisterCustomAppStart in the app) unless already started.</summary>
        public virtual Task RunAppStartAsync(object hint = null)
        {
            if (!Mvx.IoCProvider.TryResolve(out IMvxAppStart appStart))
            {
                MvxInternalLog.Warn("No IMvxAppStart registered");
                return Task.CompletedTask;
            }
            return appStart.IsStarted ? Task.CompletedTask : appStart.StartAsync(hint);
        }

        protected virtual IMvxIoCProvider CreateIocProvider() => new MvxIoCContainer();

        public virtual MvxLogProviderType GetDefaultLogProviderType() => MvxLogProviderType.Console;

        protected virtual IMvxLogProvider CreateLogProvider()
        {
            switch (GetDefaultLogProviderType())
            {
                case MvxLogProviderType.None:
                    return new MvxNoLogProvider();
                case MvxLogProviderType.Serilog:
                    return CreateSerilogLogProvider();
                default:
                    return new MvxConsoleLogProvider();
            }
        }

        /// <summary>This assembly does not reference Serilog; a platform that does can override. Default: console.</summary>
        protected virtual IMvxLogProvider CreateSerilogLogProvider() => new MvxConsoleLogProvider();

        protected virtual IMvxMainThreadAsyncDispatcher CreateMainThreadDispatcher() => new MvxInlineMainThreadDispatcher();

        protected virtual IMvxNavigationService CreateNavigationService() => new MvxNavigationService();

        /// <summary>Platform plugins (location watcher, web browser, phone call, file store, native color...).</summary>
        protected virtual void InitializePlugins() { }

        protected virtual void InitializeFirstChance() { }

        protected virtual void InitializeLastChance() { }

        protected abstract IMvxApplication CreateApp();

        protected abstract IMvxViewPresenter CreateViewPresenter();

        /// <summary>The setup's (head project's) assembly and the app's.</summary>
        protected virtual IEnumerable<Assembly> ValueConverterAssemblies =>
            new[] { GetType().Assembly, Application?.GetType().Assembly }.Where(a => a != null).Distinct();

        protected virtual IEnumerable<Assembly> ViewAssemblies => new[] { GetType().Assembly };

        /// <summary>"CommandParameter", then every converter found in ValueConverterAssemblies by class name.</summary>
        protected virtual void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            registry.AddOrOverwrite("CommandParameter", new MvxCommandParameterValueConverter());
            foreach (var assembly in ValueConverterAssemblies)
                registry.AddOrOverwriteFrom(assembly);
        }

        /// <summary>Custom target bindings; without any, properties and events of the target bind by reflection.</summary>
        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry) { }

        /// <summary>Default target property names per view type, for bindings that name none.</summary>
        protected virtual void FillBindingNames(IMvxBindingNameRegistry registry) { }
    }

    public abstract class MvxSetup<TApplication> : MvxSetup where TApplication : class, IMvxApplication
    {
        protected override IMvxApplication CreateApp() => Mvx.IoCProvider.IoCConstruct<TApplication>();
    }
}
