/*
 * Extends the MvvmCross Android presenter. Activities marked with the custom attribute open with
 * intent flags taken from a navigation mode, optional shared-element scene transitions and custom
 * enter and exit animations. RegisterAttributeTypes routes that attribute to ShowActivity and
 * CloseActivity. ShowActivity builds the intent, gets a bundle from
 * CreateActivityTransitionOptions and passes both to ShowCustomIntent. When the tracked
 * CurrentActivity or CurrentFragmentManager is null, the show and close paths fall back to the
 * activity from Plugin.CurrentActivity. The chained ValidateArguments overloads throw
 * ArgumentNullException for a missing view, attribute or request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Messenger;
using Xamarin.Essentials;
using Exception = System.Exception;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using Plugin.CurrentActivity;
using ZentaTo.Customer.Core.ViewModel.MainMenu;
using ZentaTo.Customer.Droid.Views.Fragment;

namespace ZentaTo.Customer.Droid.Helper.Presenter
{
    public class MvxCustomDroidPresenter : MvxAndroidViewPresenter
    {
        /// <summary>
        /// Resolved once in the constructor and used to warn when shared-element transitions are
        /// skipped.
        /// </summary>
        private IMvxLog _log;

        #region CustomRoute

        /// <summary>
        /// IMvxLogProvider must already be registered in the IoC container when the presenter is
        /// constructed.
        /// </summary>
        public MvxCustomDroidPresenter(IEnumerable<Assembly> AndroidViewAssemblies) :
            base(AndroidViewAssemblies)
        {
            _log = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<MvxCustomDroidPresenter>();
        }

        /// <summary>
        /// Registration activity with makeScept animation
        /// </summary>
        public override void RegisterAttributeTypes()
        {
            base.RegisterAttributeTypes();
            // Added after the base registrations. Both delegates point at the overrides in this
            // class, so activities with the custom attribute are shown and closed through
            // ShowActivity and CloseActivity below.
            AttributeTypesToActionsDictionary.Register<MvxCustomActivityPresentationAttribute>((viewType, attribute, request) => ShowActivity(viewType, attribute, request), (viewModel, attribute) => CloseActivity(viewModel, attribute));
        }

        /// <summary>
        /// Function for presenting activity with makeScept animation
        /// </summary>
        protected override Task<bool> ShowActivity(Type view, MvxActivityPresentationAttribute attribute,
            MvxViewModelRequest request)
        {
            ValidateArguments(view, attribute, request);
            ValidateArguments(view, attribute, request);

            // Extras set on the attribute are merged into the intent built from the request before
            // any navigation flags are applied.
            var intent = CreateIntentForRequest(request);
            if (attribute.Extras != null)
            {
                intent.PutExtras(attribute.Extras);
            }

            // The optional NavigationMode presentation value is compared against the enum member
            // names as strings. Any other value, or no value at all, leaves the intent's flags as
            // created.
            if (request != null && request.PresentationValues != null  && request.PresentationValues.ContainsKey("NavigationMode"))
            {
                var navigationMethod = request.PresentationValues["NavigationMode"];
                if (navigationMethod == NavigationModeEnum.ClearAllNew.ToString())
                {
                    // ClearAllNew starts a fresh task and clears the existing back stack.
                    intent.SetFlags( ActivityFlags.NewTask | ActivityFlags.ClearTask);
                }

                if (navigationMethod == NavigationModeEnum.FirstTop.ToString())
                {
                    // SetFlags replaces any flags already on the intent, so FirstTop drops
                    // earlier flags such as NewTask.
                    intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop | ActivityFlags.ClearTask);
                }
            }

            // The result may be Bundle.Empty when no shared element qualifies. ShowCustomIntent
            // starts the activity with it either way.
            var bundle = CreateActivityTransitionOptions(intent, attribute, request);

            ShowCustomIntent(intent, bundle, attribute);
            // Completes synchronously with true once the start request has been issued.
            return Task.FromResult(true);
        }

        /// <summary>
        /// Starts the intent from the tracked current activity if there is one, otherwise from the
        /// plugin's current activity. The custom animation override runs immediately after
        /// StartActivity, because OverridePendingTransition affects the transition that was just
        /// requested.
        /// </summary>
        public void ShowCustomIntent(Intent intent, Bundle bundle, MvxActivityPresentationAttribute attribute)
        {
            if (intent == null)
                throw new ArgumentNullException("intent");

            var context = CurrentActivity;
            if (context == null)
            {
                context = CrossCurrentActivity.Current?.Activity as AppCompatActivity;
                // If the fallback activity is dead, the intent is started from the application
                // context. Starting from a non-activity context requires NewTask, and the
                // animation override is skipped on this path.
                if (context.IsActivityDead())
                {
                    intent.AddFlags(ActivityFlags.NewTask);
                    StartActivity(Application.Context, intent, bundle);
                    return;
                }
            }

            context.StartActivity(intent, bundle);
            
            if (attribute is MvxCustomActivityPresentationAttribute customActivity)
            {
                // Both ids at the sentinel means no animation was configured, so the system's
                // default transition is kept. If only one id is set, both are passed on.
                if (customActivity.EnterAnimation.Equals(int.MinValue) &&
                    customActivity.ExitAnimation.Equals(int.MinValue))
                    return;
                context.OverridePendingTransition(customActivity.EnterAnimation, customActivity.ExitAnimation);
            }
        }


        /// <summary>
        /// Follows the usual dialog flow but tolerates a null tracked activity or fragment manager.
        /// It falls back to the plugin's activity and its SupportFragmentManager, and returns false
        /// when neither is available. The dialog is tagged with the view type's Java name, which is
        /// the same tag CloseFragmentDialog searches for.
        /// </summary>
        protected override Task<bool> ShowDialogFragment(Type view, MvxDialogFragmentPresentationAttribute attribute,
            MvxViewModelRequest request)
        {
            ValidateArguments(view, attribute, request);

            var activity = CurrentActivity;
            if (activity == null)
            {
                // try to fetch the current activity from the Plugin.CurrentActivity
                activity = CrossCurrentActivity.Current.Activity as AppCompatActivity;
                if (activity == null)
                {
                    return Task.FromResult(false);
                }
            }

            var fragmentManager = CurrentFragmentManager;
            if (fragmentManager == null)
            {
                fragmentManager = activity.SupportFragmentManager;
                if (fragmentManager == null)
                {
                    return Task.FromResult(false);
                }
            }

            var tag = attribute.ViewType.FragmentJavaName();

            IMvxFragmentView fragment = CreateFragment(activity.SupportFragmentManager, attribute, attribute.ViewType);

            // The attribute's view type must derive from DialogFragment; any other fragment type
            // throws InvalidCastException here.
            var dialogFragment = (DialogFragment) fragment;

            // An instance request hands over an existing view model. Any other request has the
            // fragment load or create its view model from the request.
            switch (request)
            {
                case MvxViewModelInstanceRequest instanceRequest:
                    fragment.ViewModel = instanceRequest.ViewModelInstance;
                    break;
                default:
                    fragment.LoadViewModelFrom(request, null);
                    break;
            }

            dialogFragment.Cancelable = attribute.Cancelable;

            var fragmentTransaction = fragmentManager.BeginTransaction();
            // The three hooks run before back-stack setup, after it, and after Show, so overrides
            // can adjust the transaction at each point.
            OnBeforeFragmentChanging(fragmentTransaction, (AndroidX.Fragment.App.Fragment) fragment, attribute, request);

            if (attribute.AddToBackStack)
            {
                fragmentTransaction.AddToBackStack(tag);
            }

            OnFragmentChanging(fragmentTransaction, (AndroidX.Fragment.App.Fragment) fragment, attribute, request);


            // Show adds the fragment with the tag and commits the transaction itself, so no
            // separate Commit follows.
            dialogFragment.Show(fragmentTransaction, tag);

            OnFragmentChanged(fragmentTransaction, (AndroidX.Fragment.App.Fragment) fragment, attribute, request);
            return Task.FromResult(true);
        }
        #endregion

        #region RESTORE SAT POSCE

        /// <summary>
        /// Returns Bundle.Empty unless four things hold: the current activity is alive, it
        /// implements IMvxAndroidSharedElements, the device runs API 21 or later, and at least one
        /// offered view has a transition name. For example, two offered views where one has an
        /// empty transition name give one pair and a bundle from MakeSceneTransitionAnimation.
        /// </summary>
        protected override Bundle CreateActivityTransitionOptions(Intent intent,
            MvxActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            ValidateArguments(attribute, request);

            if (intent == null)
                throw new ArgumentNullException("intent");

            var options = Bundle.Empty;

            if (CurrentActivity.IsActivityAlive() && CurrentActivity is IMvxAndroidSharedElements sharedElementsActivity
                                                  && (int) Build.VERSION.SdkInt >= 21)
            {
                var (elements, transitionElementPairs) =
                    GetTransitionElements(attribute, request, sharedElementsActivity);

                if (transitionElementPairs.Count == 0)
                    return options;

                // A null bundle here means MakeSceneTransitionAnimation returned nothing, and the
                // method falls through to the empty options.
                var bundle = CreateTransitionElementsBundle(intent, transitionElementPairs, elements);
                if (bundle != null)
                    return bundle;
            }

            else
                _log.Warn("Shared element transition requires Android v21+.");

            return options;
        }
        

        /// <summary>
        /// Also writes the matched elements into the intent under "__sharedElementsKey" as
        /// id:transitionName entries joined by "|". For example, two elements give "a:x|b:y". If
        /// the activity options are null, no extra is written and null is returned.
        /// </summary>
        private Bundle CreateTransitionElementsBundle(Intent intent, IEnumerable<Android.Util.Pair> transitionElementPairs,
            IEnumerable<string> elements)
        {
            var activityOptions = ActivityOptions.MakeSceneTransitionAnimation(CurrentActivity, transitionElementPairs.ToArray());
            if (activityOptions == null)
                return null;
            intent.PutExtra("__sharedElementsKey", string.Join("|", elements));

            var bundle = activityOptions.ToBundle();

            return bundle;
        }

        /// <summary>
        /// Keeps the two lists parallel. An entry goes into both lists only when the view has a
        /// non-empty transition name and a pair is created, so elements[i] always describes
        /// transitionElementPairs[i].
        /// </summary>
        private (List<string> elements, List<Android.Util.Pair> transitionElementPairs) GetTransitionElements(
            MvxBasePresentationAttribute attribute, MvxViewModelRequest request,
            IMvxAndroidSharedElements sharedElementsActivity)
        {
            var elements = new List<string>();
            var transitionElementPairs = new List<Android.Util.Pair>();
            foreach (var (id, view) in sharedElementsActivity.FetchSharedElementsToAnimate(attribute, request))
            {
                var transitionName = view.GetTransitionNameSupport();

                if (string.IsNullOrEmpty(transitionName))
                    continue;

                var pair = Android.Util.Pair.Create(view, transitionName);

                if (pair == null)
                    continue;

                transitionElementPairs.Add(pair);
                elements.Add(id + ":" + transitionName);
            }

            return (elements, transitionElementPairs);
        }

        #endregion

        #region Overrides of MvxAndroidViewPresenter

        /// <summary>
        /// With any entry on the back stack, it pops by name and returns true once the pop is
        /// requested. Otherwise it removes the fragment found under the view type's tag, and
        /// reports whether such a fragment existed. Any exception on either path is caught and
        /// reported as false.
        /// </summary>
        protected override bool TryPerformCloseFragmentTransaction(FragmentManager fragmentManager,
            MvxFragmentPresentationAttribute fragmentAttribute)
        {
            ValidateArguments(fragmentAttribute);

            if (fragmentManager == null)
                throw new ArgumentNullException("fragmentManager");

            try
            {
                var tag = fragmentAttribute.ViewType.FragmentJavaName();

                if (fragmentManager.BackStackEntryCount > 0)
                {
                    PopOnBackstackEntries(tag, fragmentManager, fragmentAttribute);
                    return true;
                }

                // Otherwise see if there is a fragment in our activity.
                var fragmentToPop = fragmentManager.FindFragmentByTag(tag);
                if (fragmentToPop != null)
                {
                    PopFragment(fragmentManager, fragmentAttribute, fragmentToPop);
                }

                return fragmentToPop != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Finishes only when the found view's ViewModel is the same reference as the given one; a
        /// missing or different view yields false. True is still returned when the matching
        /// activity is no longer alive and nothing is finished.
        /// </summary>
        protected override Task<bool> CloseActivity(IMvxViewModel viewModel, MvxActivityPresentationAttribute attribute)
        {
            var view = CurrentActivity as IMvxView ?? CrossCurrentActivity.Current.Activity as IMvxView;
            if (view == null)
                return Task.FromResult(false);
            if (view.ViewModel != viewModel)
                return Task.FromResult(false);

            // The activity that holds the view is finished, whether it came from the tracked
            // current activity or the plugin fallback.
            if (view is Activity activity && activity.IsActivityAlive())
                activity.Finish();

            return Task.FromResult(true);
        }

        /// <summary>
        /// Finds the dialog by the view-type tag used in ShowDialogFragment. It dismisses the
        /// dialog with DismissAllowingStateLoss, which does not throw after the activity has saved
        /// its state. No fragment, or a non-dialog fragment under that tag, gives false.
        /// </summary>
        protected override Task<bool> CloseFragmentDialog(IMvxViewModel viewModel,
            MvxDialogFragmentPresentationAttribute attribute)
        {
            ValidateArguments(attribute);

            var fragmentManager = CurrentFragmentManager;

            if (CurrentFragmentManager == null)
            {
                if (CrossCurrentActivity.Current.Activity is AppCompatActivity currentActivity)
                {
                    fragmentManager = currentActivity.SupportFragmentManager;
                }

                if (fragmentManager == null)
                    return Task.FromResult(false);
            }

            var tag = attribute.ViewType.FragmentJavaName();
            var fragment = fragmentManager.FindFragmentByTag(tag);

            if (fragment != null)
            {
                if ((fragment as DialogFragment) != null)
                {
                    ((DialogFragment) fragment).DismissAllowingStateLoss();
                    return Task.FromResult(true);
                }
            }

            return Task.FromResult(false);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Uses the overload without options when no bundle is supplied.
        /// </summary>
        static void StartActivity(Context context, Intent intent, Bundle bundle)
        {
            if (bundle != null)
                context.StartActivity(intent, bundle);
            else
                context.StartActivity(intent);
        }

        /// <summary>
        /// The overloads chain from widest to narrowest, so each caller checks exactly the
        /// arguments it holds. A null request throws too, so both show paths require a request.
        /// </summary>
        static void ValidateArguments(Type view, MvxBasePresentationAttribute attribute,
            MvxViewModelRequest request)
        {
            if (view == null)
                throw new ArgumentNullException("view");

            ValidateArguments(attribute, request);
        }

        static void ValidateArguments(MvxBasePresentationAttribute attribute, MvxViewModelRequest request)
        {
            ValidateArguments(attribute);
            ValidateArguments(request);
        }

        static void ValidateArguments(MvxBasePresentationAttribute attribute)
        {
            if (attribute == null)
                throw new ArgumentNullException("attribute");
        }

        static void ValidateArguments(MvxViewModelRequest request)
        {
            if (request == null)
                throw new ArgumentNullException("request");
        }

        /// <summary>
        /// Pops to PopBackStackImmediateName when it has non-whitespace text, otherwise to the
        /// fragment tag; a name of "  " falls back to the tag. The converted flag is passed to
        /// Android, where the inclusive flag also pops the named entry itself. OnFragmentPopped
        /// gets default values because an immediate pop has no transaction or single fragment
        /// object here.
        /// </summary>
        void PopOnBackstackEntries(string fragmentName, FragmentManager fragmentManager,
            MvxFragmentPresentationAttribute fragmentAttribute)
        {
            var popItemName = string.IsNullOrEmpty(fragmentAttribute.PopBackStackImmediateName?.Trim())
                ? fragmentName
                : fragmentAttribute.PopBackStackImmediateName;
            fragmentManager.PopBackStackImmediate(popItemName,
                (int) fragmentAttribute.PopBackStackImmediateFlag.ToNativePopBackStackFlags());

            OnFragmentPopped(default, default, fragmentAttribute);
        }

        /// <summary>
        /// Custom animations are set only when both the enter and exit ids are set. The pop pair is
        /// added only if it is fully set as well. TransitionStyle is applied on its own.
        /// </summary>
        void PopFragment(FragmentManager fragmentManager, MvxFragmentPresentationAttribute fragmentAttribute,
            AndroidX.Fragment.App.Fragment fragmentToPop)
        {
            var transaction = fragmentManager.BeginTransaction();

            if (!fragmentAttribute.EnterAnimation.Equals(int.MinValue) &&
                !fragmentAttribute.ExitAnimation.Equals(int.MinValue))
            {
                if (!fragmentAttribute.PopEnterAnimation.Equals(int.MinValue) &&
                    !fragmentAttribute.PopExitAnimation.Equals(int.MinValue))
                {
                    transaction.SetCustomAnimations(fragmentAttribute.EnterAnimation,
                        fragmentAttribute.ExitAnimation,
                        fragmentAttribute.PopEnterAnimation,
                        fragmentAttribute.PopExitAnimation);
                }
                else
                {
                    transaction.SetCustomAnimations(fragmentAttribute.EnterAnimation,
                        fragmentAttribute.ExitAnimation);
                }
            }

            if (fragmentAttribute.TransitionStyle != int.MinValue)
            {
                transaction.SetTransitionStyle(fragmentAttribute.TransitionStyle);
            }

            transaction.Remove(fragmentToPop);
            // CommitAllowingStateLoss lets the removal go through even after the activity has
            // saved its state, at the cost of the change missing from that saved state.
            transaction.CommitAllowingStateLoss();

            OnFragmentPopped(transaction, fragmentToPop, fragmentAttribute);
        }

        #endregion
    }
}
