// Stand-in for MvvmCross (not served by any registry): MvvmCross.Navigation (navigation service with parameters and
// awaited results), MvvmCross.Views (view presenter, views container) and MvvmCross.Presenters (attribute presenter base).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Exceptions;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Navigation.EventArguments
{
    /// <summary>
    /// Navigation is built from three parts. MvxNavigationService constructs the view model through
    /// Mvx.IoCProvider and runs the loader lifecycle. It then raises the before and after events
    /// around the presenter's Show or Close, which it runs via MvxMainThread. MvxViewsContainer
    /// maps view model types to view types found by scanning assemblies, and walks up base types
    /// when looking one up. MvxAttributeViewPresenter chooses a presentation attribute for the view
    /// and calls the show or close action registered for that attribute's type. A navigation that
    /// expects a result waits on the view model's CloseCompletionSource until Close with a result
    /// completes it or the cancellation token cancels it.
    /// </summary>
    public interface IMvxNavigateEventArgs
    {
        IMvxViewModel ViewModel { get; }
        bool Cancel { get; set; }
    }

    public class MvxNavigateEventArgs : EventArgs, IMvxNavigateEventArgs
    {
        public MvxNavigateEventArgs(IMvxViewModel viewModel) => ViewModel = viewModel;

        public IMvxViewModel ViewModel { get; }
        public bool Cancel { get; set; }
    }
}

namespace MvvmCross.Navigation
{
    public delegate void MvxNavigateEventHandler(object sender, IMvxNavigateEventArgs e);

    public interface IMvxNavigationService
    {
        event MvxNavigateEventHandler BeforeNavigate;
        event MvxNavigateEventHandler AfterNavigate;
        event MvxNavigateEventHandler BeforeClose;
        event MvxNavigateEventHandler AfterClose;

        Task Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<TResult> Navigate<TResult>(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<TResult> Navigate<TParameter, TResult>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel;
        Task Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>;
        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter, TResult>;
        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);
        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Navigate: the view model is built through IoC (constructor injection), gets its result source (for awaited
    /// results), runs the loader lifecycle (Prepare, Init, Prepare(param), Initialize), then BeforeNavigate, the
    /// presenter's Show with an MvxViewModelInstanceRequest, AfterNavigate. A result navigation then awaits the view
    /// model's CloseCompletionSource: Close(vm, result) completes it; a cancelled source gives default(TResult).
    /// </summary>
    public class MvxNavigationService : IMvxNavigationService
    {
        public event MvxNavigateEventHandler BeforeNavigate;
        public event MvxNavigateEventHandler AfterNavigate;
        public event MvxNavigateEventHandler BeforeClose;
        public event MvxNavigateEventHandler AfterClose;

        protected virtual IMvxViewPresenter ViewPresenter => Mvx.IoCProvider.Resolve<IMvxViewPresenter>();

        protected virtual IMvxViewModelLoader ViewModelLoader =>
            Mvx.IoCProvider.TryResolve(out IMvxViewModelLoader loader) ? loader : new MvxViewModelLoader();

        protected virtual async Task<IMvxViewModel> NavigateCore(Type viewModelType, Action<IMvxViewModel> beforeLifecycle,
            Action<IMvxViewModel> prepareWithParameter, IMvxBundle presentationBundle)
        {
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(viewModelType);
            beforeLifecycle?.Invoke(viewModel);
            await ViewModelLoader.RunLifecycleAsync(viewModel, null, null, prepareWithParameter);

            var args = new MvxNavigateEventArgs(viewModel);
            BeforeNavigate?.Invoke(this, args);
            if (args.Cancel)
                return viewModel;

            var request = new MvxViewModelInstanceRequest(viewModel) { PresentationValues = presentationBundle?.Data };
            var presenter = ViewPresenter;
            await MvxMainThread.RunAsync(() => presenter.Show(request));
            AfterNavigate?.Invoke(this, args);
            return viewModel;
        }

        private static Action<IMvxViewModel> PrepareWith<TParameter>(TParameter param) => vm =>
        {
            if (vm is IMvxViewModel<TParameter> withParameter)
                withParameter.Prepare(param);
            else
                MvxInternalLog.Warn($"{vm.GetType().Name} takes no parameter of type {typeof(TParameter).Name}; it is dropped");
        };

        private async Task<TResult> NavigateForResult<TResult>(Type viewModelType, Action<IMvxViewModel> prepare, IMvxBundle presentationBundle,
            CancellationToken cancellationToken)
        {
            var source = new TaskCompletionSource<object>();
            await NavigateCore(viewModelType, vm =>
            {
                if (vm is IMvxViewModelResult<TResult> withResult)
                    withResult.CloseCompletionSource = source;
                else
                    throw new MvxException($"{vm.GetType().Name} returns no result of type {typeof(TResult).Name}");
            }, prepare, presentationBundle);
            using (cancellationToken.Register(() => source.TrySetCanceled()))
            {
                try
                {
                    return await source.Task is TResult result ? result : default;
                }
                catch (OperationCanceledException)
                {
                    return default;
                }
            }
        }

        public Task Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) =>
            NavigateCore(viewModelType, null, null, presentationBundle);

        public Task Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) =>
            NavigateCore(viewModelType, null, PrepareWith(param), presentationBundle);

        public Task<TResult> Navigate<TResult>(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) =>
            NavigateForResult<TResult>(viewModelType, null, presentationBundle, cancellationToken);

        public Task<TResult> Navigate<TParameter, TResult>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null,
            CancellationToken cancellationToken = default) =>
            NavigateForResult<TResult>(viewModelType, PrepareWith(param), presentationBundle, cancellationToken);

        public Task Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel =>
            Navigate(typeof(TViewModel), presentationBundle, cancellationToken);

        public Task Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter> =>
            Navigate(typeof(TViewModel), param, presentationBundle, cancellationToken);

        public Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null,
            CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter, TResult> =>
            Navigate<TParameter, TResult>(typeof(TViewModel), param, presentationBundle, cancellationToken);

        public async Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
        {
            var args = new MvxNavigateEventArgs(viewModel);
            BeforeClose?.Invoke(this, args);
            if (args.Cancel)
                return false;
            var presenter = ViewPresenter;
            var closed = await MvxMainThread.RunAsync(() => presenter.Close(viewModel));
            if (closed)
                AfterClose?.Invoke(this, args);
            return closed;
        }

        /// <summary>The result source is detached while the view closes, so a ViewDestroy that cancels a pending
        /// source does not swallow the result; it gets the result once the close succeeded.</summary>
        public async Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default)
        {
            var source = viewModel.CloseCompletionSource;
            viewModel.CloseCompletionSource = null;
            var closed = await Close((IMvxViewModel)viewModel, cancellationToken);
            if (closed)
                source?.TrySetResult(result);
            else
                viewModel.CloseCompletionSource = source;
            return closed;
        }
    }
}

namespace MvvmCross.Views
{
    public interface IMvxView
    {
        IMvxViewModel ViewModel { get; set; }
    }

    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> Close(IMvxViewModel viewModel);
    }

    /// <summary>View model type to view type, found by scanning assemblies for IMvxView classes.</summary>
    public interface IMvxViewsContainer
    {
        void Add(Type viewModelType, Type viewType);
        void AddAll(IEnumerable<Assembly> viewAssemblies);
        Type GetViewType(Type viewModelType);
    }

    public class MvxViewsContainer : IMvxViewsContainer
    {
        private readonly Dictionary<Type, Type> _views = new Dictionary<Type, Type>();

        public void Add(Type viewModelType, Type viewType)
        {
            lock (_views)
                _views.TryAdd(viewModelType, viewType);
        }

        public void AddAll(IEnumerable<Assembly> viewAssemblies)
        {
            foreach (var assembly in viewAssemblies.Where(a => a != null).Distinct())
                foreach (var type in assembly.CreatableTypes().Where(t => typeof(IMvxView).IsAssignableFrom(t)))
                {
                    var viewModelType = FindViewModelType(type);
                    if (viewModelType != null)
                        Add(viewModelType, type);
                }
        }

        /// <summary>The view model class a view is written for: a generic argument of one of its base classes
        /// (BaseView&lt;TViewModel&gt;), else the type of its most derived ViewModel property.</summary>
        public static Type FindViewModelType(Type viewType)
        {
            for (var t = viewType; t != null; t = t.BaseType)
            {
                if (!t.IsGenericType)
                    continue;
                var argument = t.GetGenericArguments().FirstOrDefault(a => !a.IsGenericParameter && !a.IsInterface && typeof(IMvxViewModel).IsAssignableFrom(a));
                if (argument != null)
                    return argument;
            }
            for (var t = viewType; t != null; t = t.BaseType)
            {
                var property = t.GetProperty("ViewModel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && !property.PropertyType.IsInterface && typeof(IMvxViewModel).IsAssignableFrom(property.PropertyType))
                    return property.PropertyType;
            }
            return null;
        }

        public Type GetViewType(Type viewModelType)
        {
            lock (_views)
                for (var t = viewModelType; t != null; t = t.BaseType)
                    if (_views.TryGetValue(t, out var viewType))
                        return viewType;
            throw new MvxException($"No view found for {viewModelType?.FullName}");
        }
    }
}

namespace MvvmCross.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public abstract class MvxBasePresentationAttribute : Attribute
    {
        public Type ViewType { get; set; }
        public Type ViewModelType { get; set; }
    }

    public interface IMvxOverridePresentationAttribute
    {
        MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request);
    }
}

namespace MvvmCross.Presenters
{
    public class MvxPresentationAttributeAction
    {
        public Func<Type, MvxBasePresentationAttribute, MvxViewModelRequest, Task<bool>> ShowAction { get; set; }
        public Func<IMvxViewModel, MvxBasePresentationAttribute, Task<bool>> CloseAction { get; set; }
    }

    public static class MvxPresentationAttributeDictionaryExtensions
    {
        public static void Register<TMvxPresentationAttribute>(this IDictionary<Type, MvxPresentationAttributeAction> attributeTypesToActionsDictionary,
            Func<Type, TMvxPresentationAttribute, MvxViewModelRequest, Task<bool>> showAction,
            Func<IMvxViewModel, TMvxPresentationAttribute, Task<bool>> closeAction)
            where TMvxPresentationAttribute : MvxBasePresentationAttribute
        {
            attributeTypesToActionsDictionary[typeof(TMvxPresentationAttribute)] = new MvxPresentationAttributeAction
            {
                ShowAction = (view, attribute, request) => showAction(view, (TMvxPresentationAttribute)attribute, request),
                CloseAction = (viewModel, attribute) => closeAction(viewModel, (TMvxPresentationAttribute)attribute),
            };
        }
    }

    /// <summary>
    /// Show/Close through presentation attributes: the view for the request's view model comes from the views
    /// container; its attribute from IMvxOverridePresentationAttribute (called on an uninitialized instance of the view
    /// type, no constructor run), else a MvxBasePresentationAttribute on the view class, else CreatePresentationAttribute.
    /// The action registered (RegisterAttributeTypes) for the attribute's type, or its nearest base type, does the work.
    /// </summary>
    public abstract class MvxAttributeViewPresenter : IMvxViewPresenter
    {
        private IDictionary<Type, MvxPresentationAttributeAction> _actions;

        protected MvxAttributeViewPresenter(IEnumerable<Assembly> viewAssemblies = null)
        {
            ViewsContainer = Mvx.IoCProvider != null && Mvx.IoCProvider.TryResolve(out IMvxViewsContainer container)
                ? container
                : new MvxViewsContainer();
            if (viewAssemblies != null)
                ViewsContainer.AddAll(viewAssemblies);
        }

        public IMvxViewsContainer ViewsContainer { get; }

        public IDictionary<Type, MvxPresentationAttributeAction> AttributeTypesToActionsDictionary
        {
            get
            {
                if (_actions == null)
                {
                    _actions = new Dictionary<Type, MvxPresentationAttributeAction>();
                    RegisterAttributeTypes();
                }
                return _actions;
            }
        }

        public abstract void RegisterAttributeTypes();

        public abstract MvxBasePresentationAttribute CreatePresentationAttribute(Type viewModelType, Type viewType);

        public virtual MvxBasePresentationAttribute GetPresentationAttribute(MvxViewModelRequest request)
        {
            var viewType = ViewsContainer.GetViewType(request.ViewModelType);
            MvxBasePresentationAttribute attribute = null;
            if (typeof(IMvxOverridePresentationAttribute).IsAssignableFrom(viewType))
                attribute = ((IMvxOverridePresentationAttribute)RuntimeHelpers.GetUninitializedObject(viewType)).PresentationAttribute(request);
            attribute ??= viewType.GetCustomAttributes(typeof(MvxBasePresentationAttribute), true).Cast<MvxBasePresentationAttribute>().FirstOrDefault();
            attribute ??= CreatePresentationAttribute(request.ViewModelType, viewType);
            attribute.ViewType ??= viewType;
            attribute.ViewModelType ??= request.ViewModelType;
            return attribute;
        }

        protected MvxPresentationAttributeAction GetPresentationAttributeAction(MvxBasePresentationAttribute attribute)
        {
            for (var t = attribute.GetType(); t != null; t = t.BaseType)
                if (AttributeTypesToActionsDictionary.TryGetValue(t, out var action))
                    return action;
            throw new MvxException($"No presentation action registered for {attribute.GetType().Name}");
        }

        public virtual Task<bool> Show(MvxViewModelRequest request)
        {
            var attribute = GetPresentationAttribute(request);
            return GetPresentationAttributeAction(attribute).ShowAction(attribute.ViewType, attribute, request);
        }

        public virtual Task<bool> Close(IMvxViewModel viewModel)
        {
            var attribute = GetPresentationAttribute(new MvxViewModelInstanceRequest(viewModel));
            return GetPresentationAttributeAction(attribute).CloseAction(viewModel, attribute);
        }
    }
}
