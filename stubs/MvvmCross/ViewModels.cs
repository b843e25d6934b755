// Stand-in for MvvmCross (not served by any registry): MvvmCross.ViewModels - property change notification,
// view models and their lifecycle, bundles, requests, interactions, observable collection, application and app start,
// and the view model loader.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Binding;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property) =>
            RaisePropertyChanged(MvxExpressionPath.LastName(property));

        public Task RaisePropertyChanged([CallerMemberName] string whichProperty = "") =>
            RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));

        public Task RaiseAllPropertiesChanged() => RaisePropertyChanged(new PropertyChangedEventArgs(string.Empty));

        /// <summary>Raised through the main-thread dispatcher (inline unless a platform registers its own).</summary>
        public virtual Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            if (PropertyChanged == null)
                return Task.CompletedTask;
            return MvxMainThread.Run(() => PropertyChanged?.Invoke(this, changedArgs));
        }
    }

    public interface IMvxViewModel
    {
        void ViewCreated();
        void ViewAppearing();
        void ViewAppeared();
        void ViewDisappearing();
        void ViewDisappeared();
        void ViewDestroy(bool viewFinishing = true);
        Task Init(IMvxBundle parameters);
        void ReloadState(IMvxBundle state);
        void SaveState(IMvxBundle state);
        void Prepare();
        Task Initialize();
        Task InitializeTask { get; set; }
    }

    public interface IMvxViewModel<in TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public interface IMvxViewModelResult<TResult> : IMvxViewModel
    {
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }

    public interface IMvxViewModel<in TParameter, TResult> : IMvxViewModel<TParameter>, IMvxViewModelResult<TResult>
    {
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        protected MvxViewModel() { }

        public virtual void ViewCreated() { }
        public virtual void ViewAppearing() { }
        public virtual void ViewAppeared() { }
        public virtual void ViewDisappearing() { }
        public virtual void ViewDisappeared() { }
        public virtual void ViewDestroy(bool viewFinishing = true) { }
        public virtual void Prepare() { }
        public virtual Task Initialize() => Task.CompletedTask;
        public Task InitializeTask { get; set; }

        /// <summary>Navigation parameters: InitFromBundle, then every public method named "Init" declared by the subclass,
        /// its arguments taken by parameter name from the bundle.</summary>
        public Task Init(IMvxBundle parameters)
        {
            InitFromBundle(parameters);
            return CallBundleMethods("Init", parameters);
        }

        public void ReloadState(IMvxBundle state)
        {
            CallBundleMethods("ReloadState", state);
            ReloadFromBundle(state);
        }

        public void SaveState(IMvxBundle state) => SaveStateToBundle(state);

        protected virtual void InitFromBundle(IMvxBundle parameters) { }
        protected virtual void ReloadFromBundle(IMvxBundle state) { }
        protected virtual void SaveStateToBundle(IMvxBundle bundle) { }

        private Task CallBundleMethods(string name, IMvxBundle bundle)
        {
            var tasks = new List<Task>();
            var data = bundle?.Data ?? new Dictionary<string, string>();
            var methods = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == name && m.DeclaringType != typeof(MvxViewModel) && !m.ContainsGenericParameters);
            foreach (var method in methods)
            {
                var args = method.GetParameters().Select(p =>
                {
                    var found = data.FirstOrDefault(kv => string.Equals(kv.Key, p.Name, StringComparison.OrdinalIgnoreCase));
                    if (found.Key != null)
                        return MvxValueTypeHelper.MakeSafeValue(p.ParameterType, found.Value);
                    return p.HasDefaultValue ? p.DefaultValue : MvxValueTypeHelper.MakeSafeValue(p.ParameterType, null);
                }).ToArray();
                if (method.Invoke(this, args) is Task task)
                    tasks.Add(task);
            }
            return Task.WhenAll(tasks);
        }
    }

    public interface IMvxInteraction<T>
    {
        event EventHandler<MvxValueEventArgs<T>> Requested;
    }

    public class MvxInteraction<T> : IMvxInteraction<T>
    {
        public event EventHandler<MvxValueEventArgs<T>> Requested;

        public void Raise(T request) => Requested?.Invoke(this, new MvxValueEventArgs<T>(request));
    }

    /// <summary>Range operations raise one Reset; change events go through the main-thread dispatcher.</summary>
    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        private bool _suppress;

        public MvxObservableCollection() { }

        public MvxObservableCollection(IEnumerable<T> items) : base(items) { }

        public void AddRange(IEnumerable<T> items)
        {
            RunSuppressed(() =>
            {
                foreach (var item in items.ToList())
                    Add(item);
            });
        }

        public void ReplaceWith(IEnumerable<T> items)
        {
            var list = items.ToList();
            RunSuppressed(() =>
            {
                Clear();
                foreach (var item in list)
                    Add(item);
            });
        }

        private void RunSuppressed(Action action)
        {
            _suppress = true;
            try
            {
                action();
            }
            finally
            {
                _suppress = false;
            }
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_suppress)
                MvxMainThread.Run(() => base.OnCollectionChanged(e));
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (!_suppress)
                MvxMainThread.Run(() => base.OnPropertyChanged(e));
        }
    }

    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle() : this(null) { }

        public MvxBundle(IDictionary<string, string> data) => Data = data ?? new Dictionary<string, string>();

        public IDictionary<string, string> Data { get; }
    }

    public static class MvxBundleExtensions
    {
        public static IDictionary<string, string> SafeGetData(this IMvxBundle bundle) => bundle?.Data;
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest() { }

        public MvxViewModelRequest(Type viewModelType, IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterBundle?.Data;
            PresentationValues = presentationBundle?.Data;
        }

        public Type ViewModelType { get; set; }
        public IDictionary<string, string> ParameterValues { get; set; }
        public IDictionary<string, string> PresentationValues { get; set; }

        public static MvxViewModelRequest GetDefaultRequest(Type viewModelType) => new MvxViewModelRequest(viewModelType);
    }

    public class MvxViewModelRequest<TViewModel> : MvxViewModelRequest where TViewModel : IMvxViewModel
    {
        public MvxViewModelRequest(IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null)
            : base(typeof(TViewModel), parameterBundle, presentationBundle)
        {
        }

        public static MvxViewModelRequest GetDefaultRequest() => new MvxViewModelRequest<TViewModel>();
    }

    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(Type viewModelType) : base(viewModelType) { }

        public MvxViewModelInstanceRequest(IMvxViewModel viewModelInstance) : base(viewModelInstance.GetType()) => ViewModelInstance = viewModelInstance;

        public IMvxViewModel ViewModelInstance { get; set; }
    }

    /// <summary>
    /// Builds a view model for a request and runs its start-up lifecycle: construct through IoC, Prepare(),
    /// Init(parameter bundle), ReloadState(saved state) when there is one, the typed Prepare(parameter), then Initialize().
    /// </summary>
    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);
        Task<IMvxViewModel> LoadViewModelAsync(MvxViewModelRequest request, IMvxBundle savedState);
        Task RunLifecycleAsync(IMvxViewModel viewModel, IMvxBundle parameters, IMvxBundle savedState, Action<IMvxViewModel> prepareWithParameter);
    }

    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        /// <summary>For views started without a navigation (Android re-creation, notification intents): the lifecycle
        /// runs synchronously up to its first incomplete await; faults of the synchronous part are thrown here.</summary>
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
        {
            if (TryGetInstance(request, savedState, out var instance))
                return instance;
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);
            var task = RunLifecycleAsync(viewModel, new MvxBundle(request.ParameterValues), savedState, null);
            if (task.IsCompleted)
                task.GetAwaiter().GetResult();
            else
                task.ContinueWith(t => MvxInternalLog.Error(t.Exception, "Loading view model failed"), TaskContinuationOptions.OnlyOnFaulted);
            return viewModel;
        }

        public async Task<IMvxViewModel> LoadViewModelAsync(MvxViewModelRequest request, IMvxBundle savedState)
        {
            if (TryGetInstance(request, savedState, out var instance))
                return instance;
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);
            await RunLifecycleAsync(viewModel, new MvxBundle(request.ParameterValues), savedState, null);
            return viewModel;
        }

        private static bool TryGetInstance(MvxViewModelRequest request, IMvxBundle savedState, out IMvxViewModel instance)
        {
            instance = (request as MvxViewModelInstanceRequest)?.ViewModelInstance;
            if (instance != null && savedState != null)
                instance.ReloadState(savedState);
            return instance != null;
        }

        /// <summary>
        /// This stub runs the parameterless Prepare before Init and then awaits Initialize itself,
        /// so the returned task ends only when Initialize does. MvvmCross's loader works
        /// differently: it calls Init and ReloadState first, then Start and Prepare, and it starts
        /// Initialize into InitializeTask without awaiting it.
        /// </summary>
        public async Task RunLifecycleAsync(IMvxViewModel viewModel, IMvxBundle parameters, IMvxBundle savedState, Action<IMvxViewModel> prepareWithParameter)
        {
            viewModel.Prepare();
            await viewModel.Init(parameters ?? new MvxBundle());
            if (savedState != null)
                viewModel.ReloadState(savedState);
            prepareWithParameter?.Invoke(viewModel);
            viewModel.InitializeTask = viewModel.Initialize();
            await viewModel.InitializeTask;
        }
    }

    public interface IMvxApplication
    {
        void Initialize();
        object Startup(object hint);
        void Reset();
    }

    public class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }

        /// <summary>Runs before the first view model; returns the hint passed on to NavigateToFirstViewModel.</summary>
        public virtual object Startup(object hint) => hint;

        public virtual void Reset() { }

        protected IEnumerable<Type> CreatableTypes() => CreatableTypes(GetType().Assembly);

        protected IEnumerable<Type> CreatableTypes(Assembly assembly) => assembly.CreatableTypes();

        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart =>
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart, TMvxAppStart>();
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
        Task StartAsync(object hint = null);
        bool IsStarted { get; }
        void ResetStart();
    }

    public abstract class MvxAppStart : IMvxAppStart
    {
        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            Application = application;
            NavigationService = navigationService;
        }

        protected IMvxApplication Application { get; }
        protected IMvxNavigationService NavigationService { get; }
        public bool IsStarted { get; private set; }

        public void Start(object hint = null) =>
            StartAsync(hint).ContinueWith(t => MvxInternalLog.Error(t.Exception, "App start failed"), TaskContinuationOptions.OnlyOnFaulted);

        /// <summary>
        /// StartAsync here never checks IsStarted, so a second call runs Startup and the first
        /// navigation again. MvvmCross's app start returns early once a start has begun. Only
        /// Setup.RunAppStartAsync checks IsStarted beforehand, and Start does not.
        /// </summary>
        public virtual async Task StartAsync(object hint = null)
        {
            IsStarted = true;
            var applicationHint = Application.Startup(hint);
            await NavigateToFirstViewModel(applicationHint);
        }

        protected abstract Task NavigateToFirstViewModel(object hint = null);

        public virtual void ResetStart()
        {
            Application.Reset();
            IsStarted = false;
        }
    }
}
