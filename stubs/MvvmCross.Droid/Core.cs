// Stand-in for MvvmCross's Android platform (not served by any registry): MvvmCross.Platforms.Android.Core - the
// Android setup (platform services, plugins, converters, target bindings, default binding names, the view presenter),
// the setup singleton that initializes it once, the UI-looper dispatcher and the Serilog log provider.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using MvvmCross.Base;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Core;
using MvvmCross.Exceptions;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Plugin.Color;
using MvvmCross.Plugin.File;
using MvvmCross.Plugin.Location;
using MvvmCross.Plugin.PhoneCall;
using MvvmCross.Plugin.Visibility;
using MvvmCross.Plugin.WebBrowser;
using MvvmCross.Plugin.WebBrowser.Platforms.Android;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android
{
    /// <summary>
    /// This stub has only the application context; MvvmCross's IMvxAndroidGlobals also exposes the
    /// executable namespace and assembly.
    /// </summary>
    public interface IMvxAndroidGlobals
    {
        Context ApplicationContext { get; }
    }

    public interface IMvxAndroidCurrentTopActivity
    {
        global::Android.App.Activity Activity { get; }
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    public abstract class MvxAndroidSetup : MvxSetup, IMvxAndroidGlobals
    {
        public Context ApplicationContext { get; private set; }

        public virtual void PlatformInitialize(Context applicationContext) => ApplicationContext ??= applicationContext;

        /// <summary>Assemblies holding the view classes the app's layouts and presenter use.</summary>
        protected virtual IEnumerable<Assembly> AndroidViewAssemblies => new[] { typeof(View).Assembly, typeof(MvxRecyclerView).Assembly, GetType().Assembly };

        protected virtual IDictionary<string, string> ViewNamespaceAbbreviations => new Dictionary<string, string>
        {
            ["Mvx"] = "MvvmCross.Platforms.Android.Binding.Views",
        };

        protected override IMvxMainThreadAsyncDispatcher CreateMainThreadDispatcher() => new MvxAndroidMainThreadDispatcher();

        protected override IMvxLogProvider CreateSerilogLogProvider() => new MvxSerilogLogProvider();

        protected override IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(AndroidViewAssemblies);

        /// <summary>Platform services first (globals, current activity, request translator), then the plugins.</summary>
        protected override void InitializePlugins()
        {
            var ioc = Mvx.IoCProvider;
            ApplicationContext ??= global::Android.App.Application.Context;
            ioc.RegisterSingleton<IMvxAndroidGlobals>(this);
            ioc.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());
            ioc.RegisterSingleton<IMvxAndroidViewModelRequestTranslator>(new MvxAndroidViewModelRequestTranslator());

            ioc.RegisterSingleton<IMvxLocationWatcher>(() => new MvxAndroidLocationWatcher());
            ioc.RegisterType<IMvxWebBrowserTask, MvxWebBrowserTask>();
            ioc.RegisterType<IMvxPhoneCallTask, MvxPhoneCallTask>();
            ioc.RegisterSingleton<IMvxFileStore>(() => new MvxAndroidFileStore());
            ioc.RegisterSingleton<IMvxNativeColor>(new MvxAndroidColor());
        }

        protected override void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            registry.AddOrOverwrite("Visibility", new MvxVisibilityValueConverter());
            registry.AddOrOverwrite("InvertedVisibility", new MvxInvertedVisibilityValueConverter());
            registry.AddOrOverwrite("NativeColor", new MvxNativeColorValueConverter());
            registry.AddOrOverwrite("RGBA", new MvxRGBAValueConverter());
            base.FillValueConverters(registry);
        }

        /// <summary>The framework's Android target bindings that a plain property or event can't do.</summary>
        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // Only these six custom Android target bindings are registered, far fewer than
            // MvvmCross's own Android setup registers; other targets rely on whatever the base
            // registry resolves.
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("Visibility", v => new MvxViewVisibilityTargetBinding(v)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("Click", v => new MvxViewClickTargetBinding(v)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("BackgroundColor", v => new MvxViewBackgroundColorTargetBinding(v)));
            registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("TextColor", v => new MvxTextViewTextColorTargetBinding(v)));
            registry.RegisterFactory(new MvxCustomBindingFactory<ImageView>("DrawableId", v => new MvxImageViewDrawableIdTargetBinding(v)));
            registry.RegisterFactory(new MvxCustomBindingFactory<CompoundButton>("Checked", v => new MvxCompoundButtonCheckedTargetBinding(v)));
            base.FillTargetFactories(registry);
        }

        /// <summary>The property a binding without For(...) targets, per view type (the most derived registration wins).</summary>
        protected override void FillBindingNames(IMvxBindingNameRegistry registry)
        {
            registry.AddOrOverwrite(typeof(View), "Click");
            registry.AddOrOverwrite(typeof(TextView), "Text");
            registry.AddOrOverwrite(typeof(Button), "Click");
            registry.AddOrOverwrite(typeof(CompoundButton), "Checked");
            registry.AddOrOverwrite(typeof(SwipeRefreshLayout), "Refreshing");
            registry.AddOrOverwrite(typeof(MvxSwipeRefreshLayout), "RefreshCommand");
            registry.AddOrOverwrite(typeof(MvxRecyclerView), "ItemsSource");
            registry.AddOrOverwrite(typeof(MvxRadioGroup), "ItemsSource");
            // Image views of the view assemblies that load from a path (FFImageLoading's MvxCachedImageView).
            foreach (var type in AndroidViewAssemblies.Distinct().SelectMany(a => a.CreatableTypes()))
                if (typeof(ImageView).IsAssignableFrom(type) && type.GetProperty("ImagePath")?.CanWrite == true)
                    registry.AddOrOverwrite(type, "ImagePath");
            base.FillBindingNames(registry);
        }
    }

    public abstract class MvxAndroidSetup<TApplication> : MvxAndroidSetup where TApplication : class, IMvxApplication
    {
        protected override IMvxApplication CreateApp() => Mvx.IoCProvider.IoCConstruct<TApplication>();
    }

    /// <summary>
    /// One setup per process. Its type is the one the splash screen names, else the app's only concrete
    /// MvxAndroidSetup subclass found in the loaded assemblies. EnsureInitialized runs Setup.Initialize once (callers
    /// on other threads wait for it); RunAppStartAsync starts the registered IMvxAppStart unless it already ran.
    /// </summary>
    public class MvxAndroidSetupSingleton
    {
        private static readonly object Lock = new object();
        private static MvxAndroidSetupSingleton _instance;
        private static Type _setupType;

        private MvxAndroidSetupSingleton(MvxAndroidSetup setup) => Setup = setup;

        public MvxAndroidSetup Setup { get; }

        public static void RegisterSetupType(Type setupType)
        {
            lock (Lock)
                _setupType ??= setupType;
        }

        public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
        {
            lock (Lock)
            {
                if (_instance == null)
                {
                    var setupType = _setupType ?? FindSetupType();
                    var setup = (MvxAndroidSetup)Activator.CreateInstance(setupType, true);
                    _instance = new MvxAndroidSetupSingleton(setup);
                }
                _instance.Setup.PlatformInitialize(applicationContext?.ApplicationContext ?? applicationContext);
                return _instance;
            }
        }

        private static Type FindSetupType()
        {
            var candidates = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a != typeof(MvxAndroidSetup).Assembly)
                .SelectMany(a => a.CreatableTypes())
                .Where(t => typeof(MvxAndroidSetup).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) != null)
                .ToList();
            if (candidates.Count == 0)
                throw new MvxException("No MvxAndroidSetup subclass found in the loaded assemblies");
            return candidates[0];
        }

        /// <summary>Forgets the setup (for a host that starts the app again in the same process): the next
        /// EnsureSingletonAvailable makes a new one, whose Initialize builds a new IoC container.</summary>
        public static void Reset()
        {
            lock (Lock)
            {
                if (_instance?.Setup.IsInitialized == true && Mvx.IoCProvider.TryResolve(out IMvxViewPresenter presenter))
                    (presenter as MvxAndroidViewPresenter)?.Detach();
                _instance = null;
            }
        }

        public void EnsureInitialized()
        {
            lock (Lock)
                if (!Setup.IsInitialized)
                    Setup.Initialize();
        }

        public Task RunAppStartAsync(object hint = null)
        {
            EnsureInitialized();
            return Setup.RunAppStartAsync(hint);
        }
    }

    /// <summary>Runs actions on the Android stand-in's UI looper (inline when already on it).</summary>
    public class MvxAndroidMainThreadDispatcher : IMvxMainThreadAsyncDispatcher
    {
        public bool IsOnMainThread => Looper.MainLooper.IsCurrentThread;

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true) =>
            ExecuteOnMainThreadAsync(() =>
            {
                action();
                return Task.CompletedTask;
            }, maskExceptions);

        public Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            if (IsOnMainThread)
                return Run(action, maskExceptions);
            var done = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            Looper.MainLooper.Post(() => Run(action, maskExceptions).ContinueWith(t =>
            {
                if (t.IsFaulted)
                    done.TrySetException(t.Exception.InnerExceptions);
                else if (t.IsCanceled)
                    done.TrySetCanceled();
                else
                    done.TrySetResult(null);
            }, TaskContinuationOptions.ExecuteSynchronously));
            return done.Task;
        }

        private static async Task Run(Func<Task> action, bool maskExceptions)
        {
            try
            {
                await action();
            }
            catch (Exception e) when (maskExceptions)
            {
                MvxAndroidLog.Error(e, "Exception on main thread dispatch");
            }
        }
    }

    /// <summary>IMvxLog over Serilog's static Log.Logger (which the app's setup configures).</summary>
    public class MvxSerilogLogProvider : IMvxLogProvider
    {
        public IMvxLog GetLogFor(Type type) => GetLogFor(type.FullName);
        public IMvxLog GetLogFor<T>() => GetLogFor(typeof(T));
        public IMvxLog GetLogFor(string name) => new SerilogLog(name);

        private class SerilogLog : IMvxLog
        {
            private readonly string _name;

            public SerilogLog(string name) => _name = name;

            private static Serilog.Events.LogEventLevel Level(MvxLogLevel level) => level switch
            {
                MvxLogLevel.Trace => Serilog.Events.LogEventLevel.Verbose,
                MvxLogLevel.Debug => Serilog.Events.LogEventLevel.Debug,
                MvxLogLevel.Info => Serilog.Events.LogEventLevel.Information,
                MvxLogLevel.Warn => Serilog.Events.LogEventLevel.Warning,
                MvxLogLevel.Error => Serilog.Events.LogEventLevel.Error,
                _ => Serilog.Events.LogEventLevel.Fatal,
            };

            public bool IsLogLevelEnabled(MvxLogLevel logLevel) => Serilog.Log.Logger.IsEnabled(Level(logLevel));

            public bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
            {
                if (messageFunc == null || !IsLogLevelEnabled(logLevel))
                    return IsLogLevelEnabled(logLevel);
                var message = messageFunc();
                if (formatParameters != null && formatParameters.Length > 0)
                    message = string.Format(message, formatParameters);
                Serilog.Log.Logger.ForContext("SourceContext", _name).Write(Level(logLevel), exception, "{Message:l}", message);
                return true;
            }
        }
    }

    internal static class MvxAndroidLog
    {
        private static IMvxLog Log => Mvx.IoCProvider != null && Mvx.IoCProvider.TryResolve(out IMvxLog log) ? log : null;

        public static void Warn(string message)
        {
            var log = Log;
            if (log != null)
                log.Warn(message);
            else
                Console.Error.WriteLine("[Warn] MvxAndroid: " + message);
        }

        public static void Error(Exception e, string message)
        {
            var log = Log;
            if (log != null)
                log.Error(e, message);
            else
                Console.Error.WriteLine("[Error] MvxAndroid: " + message + System.Environment.NewLine + e);
        }
    }
}
