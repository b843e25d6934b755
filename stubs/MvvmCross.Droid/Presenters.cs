// Stand-in for MvvmCross's Android view presenter (not served by any registry): MvvmCross.Platforms.Android.Presenters
// (+ .Attributes) - shows view models as activities (an intent started from the current activity), fragments (a
// transaction into the host activity's container, starting the host activity first when it isn't on top) and dialog
// fragments / bottom sheets (Show); closes them by Finish, back-stack pop / remove, Dismiss.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MvxActivityPresentationAttribute : MvxBasePresentationAttribute
    {
        public Bundle Extras { get; set; }
    }

    public enum MvxPopBackStack
    {
        None = 0,
        Inclusive = 1,
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxFragmentPresentationAttribute : MvxBasePresentationAttribute
    {
        public static int DefaultFragmentContentId = global::Android.Resource.Id.Content;

        public MvxFragmentPresentationAttribute()
        {
        }

        public MvxFragmentPresentationAttribute(Type activityHostViewModelType = null, int fragmentContentId = global::Android.Resource.Id.Content,
            bool addToBackStack = false, int enterAnimation = int.MinValue, int exitAnimation = int.MinValue, int popEnterAnimation = int.MinValue,
            int popExitAnimation = int.MinValue, int transitionStyle = int.MinValue, Type fragmentHostViewType = null, bool isCacheableFragment = false,
            string tag = null, string popBackStackImmediateName = "", MvxPopBackStack popBackStackImmediateFlag = MvxPopBackStack.Inclusive,
            bool addFragment = false)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
            AddToBackStack = addToBackStack;
            EnterAnimation = enterAnimation;
            ExitAnimation = exitAnimation;
            PopEnterAnimation = popEnterAnimation;
            PopExitAnimation = popExitAnimation;
            TransitionStyle = transitionStyle;
            FragmentHostViewType = fragmentHostViewType;
            IsCacheableFragment = isCacheableFragment;
            Tag = tag;
            PopBackStackImmediateName = popBackStackImmediateName;
            PopBackStackImmediateFlag = popBackStackImmediateFlag;
            AddFragment = addFragment;
        }

        public Type ActivityHostViewModelType { get; set; }
        public int FragmentContentId { get; set; } = DefaultFragmentContentId;
        public bool AddToBackStack { get; set; }
        public int EnterAnimation { get; set; } = int.MinValue;
        public int ExitAnimation { get; set; } = int.MinValue;
        public int PopEnterAnimation { get; set; } = int.MinValue;
        public int PopExitAnimation { get; set; } = int.MinValue;
        public int TransitionStyle { get; set; } = int.MinValue;
        public Type FragmentHostViewType { get; set; }
        public bool IsCacheableFragment { get; set; }
        public string Tag { get; set; }
        public string PopBackStackImmediateName { get; set; } = "";
        public MvxPopBackStack PopBackStackImmediateFlag { get; set; } = MvxPopBackStack.Inclusive;
        public bool AddFragment { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class MvxDialogFragmentPresentationAttribute : MvxFragmentPresentationAttribute
    {
        public MvxDialogFragmentPresentationAttribute()
        {
        }

        public bool Cancelable { get; set; } = true;
    }

    public static class MvxAndroidPresentationAttributeExtensions
    {
        public static PopBackStackFlags ToNativePopBackStackFlags(this MvxPopBackStack flag) =>
            flag == MvxPopBackStack.Inclusive ? PopBackStackFlags.Inclusive : PopBackStackFlags.None;
    }
}

namespace MvvmCross.Platforms.Android.Presenters
{
    public interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }

    /// <summary>
    /// Activities: an intent from IMvxAndroidViewModelRequestTranslator (the request rides in it), started from the
    /// current activity (from the application context in a new task when there is none). Fragments: created by type,
    /// given their view model, and put with a transaction into FragmentContentId of the current activity; when the
    /// attribute names a host activity view model that isn't on top, that activity is started first and the fragment
    /// follows once it is created. Dialog fragments and bottom sheets: Show on the current activity's fragment manager.
    /// Close: Finish the activity if it is the view model's; pop the back stack or remove the fragment (finish the current
    /// activity when that closes nothing); dismiss the dialog.
    /// </summary>
    public class MvxAndroidViewPresenter : MvxAttributeViewPresenter, IMvxAndroidViewPresenter
    {
        private readonly List<(Type View, MvxFragmentPresentationAttribute Attribute, MvxViewModelRequest Request)> _pendingFragments =
            new List<(Type, MvxFragmentPresentationAttribute, MvxViewModelRequest)>();

        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies)
        {
            ActivityStack.ActivityCreated += OnActivityCreated;
        }

        /// <summary>Stops following the activity manager (the setup is being replaced).</summary>
        public void Detach() => ActivityStack.ActivityCreated -= OnActivityCreated;

        protected virtual AppCompatActivity CurrentActivity =>
            Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity as AppCompatActivity;

        protected virtual FragmentManager CurrentFragmentManager => CurrentActivity?.SupportFragmentManager;

        public override void RegisterAttributeTypes()
        {
            AttributeTypesToActionsDictionary.Register<MvxActivityPresentationAttribute>(ShowActivity, CloseActivity);
            AttributeTypesToActionsDictionary.Register<MvxFragmentPresentationAttribute>(ShowFragment, CloseFragment);
            AttributeTypesToActionsDictionary.Register<MvxDialogFragmentPresentationAttribute>(ShowDialogFragment, CloseFragmentDialog);
        }

        public override MvxBasePresentationAttribute CreatePresentationAttribute(Type viewModelType, Type viewType)
        {
            if (typeof(DialogFragment).IsAssignableFrom(viewType))
                return new MvxDialogFragmentPresentationAttribute { ViewType = viewType, ViewModelType = viewModelType };
            if (typeof(Fragment).IsAssignableFrom(viewType))
                return new MvxFragmentPresentationAttribute { ViewType = viewType, ViewModelType = viewModelType };
            return new MvxActivityPresentationAttribute { ViewType = viewType, ViewModelType = viewModelType };
        }

        #region Activities

        protected virtual Intent CreateIntentForRequest(MvxViewModelRequest request) =>
            Mvx.IoCProvider.Resolve<IMvxAndroidViewModelRequestTranslator>().GetIntentFor(request);

        protected virtual Task<bool> ShowActivity(Type view, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var intent = CreateIntentForRequest(request);
            if (attribute.Extras != null)
                intent.PutExtras(attribute.Extras);
            ShowIntent(intent, CreateActivityTransitionOptions(intent, attribute, request));
            return Task.FromResult(true);
        }

        /// <summary>
        /// Always null in this stub, so activities start with no options bundle. MvvmCross builds
        /// scene-transition options here when the current activity supplies shared elements.
        /// </summary>
        protected virtual Bundle CreateActivityTransitionOptions(Intent intent, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request) => null;

        protected virtual void ShowIntent(Intent intent, Bundle bundle)
        {
            var activity = CurrentActivity;
            if (activity.IsActivityDead())
            {
                intent.AddFlags(ActivityFlags.NewTask);
                global::Android.App.Application.Context.StartActivity(intent, bundle);
                return;
            }
            activity.StartActivity(intent, bundle);
        }

        protected virtual Task<bool> CloseActivity(IMvxViewModel viewModel, MvxActivityPresentationAttribute attribute)
        {
            var activity = CurrentActivity;
            if (!(activity is IMvxView view) || view.ViewModel != viewModel)
                return Task.FromResult(false);
            activity.Finish();
            return Task.FromResult(true);
        }

        #endregion

        #region Fragments

        private static Type ViewModelTypeOf(Activity activity) =>
            (activity as IMvxView)?.ViewModel?.GetType() ?? (activity == null ? null : MvxViewsContainer.FindViewModelType(activity.GetType()));

        private static bool IsHostedBy(Activity activity, Type hostViewModelType) =>
            hostViewModelType == null || (ViewModelTypeOf(activity) is Type type && hostViewModelType.IsAssignableFrom(type));

        protected virtual Task<bool> ShowFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var activity = CurrentActivity;
            if (activity == null || !IsHostedBy(activity, attribute.ActivityHostViewModelType))
            {
                lock (_pendingFragments)
                    _pendingFragments.Add((view, attribute, request));
                var hostRequest = new MvxViewModelRequest(attribute.ActivityHostViewModelType);
                var hostAttribute = (MvxActivityPresentationAttribute)GetPresentationAttribute(hostRequest);
                return ShowActivity(hostAttribute.ViewType, hostAttribute, hostRequest);
            }
            PerformShowFragmentTransaction(activity.SupportFragmentManager, attribute, request);
            return Task.FromResult(true);
        }

        private void OnActivityCreated(Activity activity)
        {
            List<(Type View, MvxFragmentPresentationAttribute Attribute, MvxViewModelRequest Request)> ready;
            lock (_pendingFragments)
            {
                ready = _pendingFragments.Where(p => IsHostedBy(activity, p.Attribute.ActivityHostViewModelType)).ToList();
                _pendingFragments.RemoveAll(ready.Contains);
            }
            if (activity is AppCompatActivity host)
                foreach (var pending in ready)
                    PerformShowFragmentTransaction(host.SupportFragmentManager, pending.Attribute, pending.Request);
        }

        /// <summary>
        /// Always uses the host activity's SupportFragmentManager: this stub never reads
        /// FragmentHostViewType. MvvmCross uses that type to put the fragment into the named host
        /// fragment's child fragment manager.
        /// </summary>
        protected virtual void PerformShowFragmentTransaction(FragmentManager fragmentManager, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var tag = attribute.Tag ?? attribute.ViewType.FragmentJavaName();
            var fragmentView = CreateFragment(fragmentManager, attribute, attribute.ViewType);
            SetViewModel(fragmentView, request);
            var fragment = (Fragment)fragmentView;

            var transaction = fragmentManager.BeginTransaction();
            OnBeforeFragmentChanging(transaction, fragment, attribute, request);
            if (attribute.EnterAnimation != int.MinValue && attribute.ExitAnimation != int.MinValue)
            {
                if (attribute.PopEnterAnimation != int.MinValue && attribute.PopExitAnimation != int.MinValue)
                    transaction.SetCustomAnimations(attribute.EnterAnimation, attribute.ExitAnimation, attribute.PopEnterAnimation, attribute.PopExitAnimation);
                else
                    transaction.SetCustomAnimations(attribute.EnterAnimation, attribute.ExitAnimation);
            }
            if (attribute.TransitionStyle != int.MinValue)
                transaction.SetTransitionStyle(attribute.TransitionStyle);
            if (attribute.AddToBackStack)
                transaction.AddToBackStack(tag);
            OnFragmentChanging(transaction, fragment, attribute, request);
            if (attribute.AddFragment && !fragment.IsAdded)
                transaction.Add(attribute.FragmentContentId, fragment, tag);
            else
                transaction.Replace(attribute.FragmentContentId, fragment, tag);
            transaction.CommitAllowingStateLoss();
            OnFragmentChanged(transaction, fragment, attribute, request);
        }

        private static void SetViewModel(IMvxFragmentView fragmentView, MvxViewModelRequest request)
        {
            if (request is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance != null)
                fragmentView.ViewModel = instanceRequest.ViewModelInstance;
            else
                fragmentView.LoadViewModelFrom(request, null);
        }

        /// <summary>A cacheable fragment already in the manager under its tag is reused; otherwise a new one of the view type.</summary>
        protected virtual IMvxFragmentView CreateFragment(FragmentManager fragmentManager, MvxBasePresentationAttribute attribute, Type fragmentType)
        {
            if (attribute is MvxFragmentPresentationAttribute { IsCacheableFragment: true } fragmentAttribute
                && fragmentManager?.FindFragmentByTag(fragmentAttribute.Tag ?? fragmentType.FragmentJavaName()) is IMvxFragmentView cached)
                return cached;
            return (IMvxFragmentView)Activator.CreateInstance(fragmentType);
        }

        /// <summary>
        /// Empty in this stub, so no shared elements are ever added to the transaction. MvvmCross
        /// adds the current activity's shared elements here when that activity provides them.
        /// </summary>
        protected virtual void OnBeforeFragmentChanging(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
        }

        protected virtual void OnFragmentChanging(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
        }

        protected virtual void OnFragmentChanged(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
        }

        protected virtual void OnFragmentPopped(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute)
        {
        }

        protected virtual Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            var fragmentManager = CurrentFragmentManager;
            if (fragmentManager != null && TryPerformCloseFragmentTransaction(fragmentManager, attribute))
                return Task.FromResult(true);
            // A fragment that can't be closed closes the current activity instead.
            var activity = CurrentActivity;
            if (activity.IsActivityDead())
                return Task.FromResult(false);
            activity.Finish();
            return Task.FromResult(true);
        }

        protected virtual bool TryPerformCloseFragmentTransaction(FragmentManager fragmentManager, MvxFragmentPresentationAttribute fragmentAttribute)
        {
            var tag = fragmentAttribute.Tag ?? fragmentAttribute.ViewType.FragmentJavaName();
            if (fragmentManager.BackStackEntryCount > 0)
            {
                var name = string.IsNullOrWhiteSpace(fragmentAttribute.PopBackStackImmediateName) ? tag : fragmentAttribute.PopBackStackImmediateName;
                fragmentManager.PopBackStackImmediate(name, (int)fragmentAttribute.PopBackStackImmediateFlag.ToNativePopBackStackFlags());
                OnFragmentPopped(null, null, fragmentAttribute);
                return true;
            }
            var fragment = fragmentManager.FindFragmentByTag(tag);
            if (fragment == null)
                return false;
            var transaction = fragmentManager.BeginTransaction();
            transaction.Remove(fragment);
            transaction.CommitAllowingStateLoss();
            OnFragmentPopped(transaction, fragment, fragmentAttribute);
            return true;
        }

        #endregion

        #region Dialogs

        protected virtual Task<bool> ShowDialogFragment(Type view, MvxDialogFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var fragmentManager = CurrentFragmentManager;
            if (fragmentManager == null)
                return Task.FromResult(false);
            var tag = attribute.ViewType.FragmentJavaName();
            var fragmentView = CreateFragment(fragmentManager, attribute, attribute.ViewType);
            SetViewModel(fragmentView, request);
            var dialog = (DialogFragment)fragmentView;
            dialog.Cancelable = attribute.Cancelable;

            var transaction = fragmentManager.BeginTransaction();
            OnBeforeFragmentChanging(transaction, dialog, attribute, request);
            if (attribute.AddToBackStack)
                transaction.AddToBackStack(tag);
            OnFragmentChanging(transaction, dialog, attribute, request);
            dialog.Show(transaction, tag);
            OnFragmentChanged(transaction, dialog, attribute, request);
            return Task.FromResult(true);
        }

        protected virtual Task<bool> CloseFragmentDialog(IMvxViewModel viewModel, MvxDialogFragmentPresentationAttribute attribute)
        {
            var fragment = CurrentFragmentManager?.FindFragmentByTag(attribute.ViewType.FragmentJavaName()) as DialogFragment;
            if (fragment == null)
                return Task.FromResult(false);
            fragment.DismissAllowingStateLoss();
            return Task.FromResult(true);
        }

        #endregion
    }
}
