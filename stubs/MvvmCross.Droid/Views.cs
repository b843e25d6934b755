// Stand-in for MvvmCross's Android platform (not served by any registry): MvvmCross.Platforms.Android.Views -
// activities bound to their view models (loaded from the intent's request, lifecycle forwarded), the splash screen
// that initializes the setup and runs the app start, the request translator (view model request <-> intent),
// the current top activity, fragments bound to view models, and the caching fragment pager adapter.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Newtonsoft.Json;

namespace MvvmCross.Platforms.Android
{
    public static class MvxJavaObjectExtensions
    {
        public static bool IsActivityAlive(this Activity activity) => activity != null && !activity.IsFinishing && !activity.IsDestroyed;

        public static bool IsActivityDead(this Activity activity) => !activity.IsActivityAlive();
    }
}

namespace MvvmCross.Platforms.Android.Views
{
    /// <summary>The activity on top of the Android stand-in's activity stack.</summary>
    public class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        public Activity Activity => ActivityStack.Top;
    }

    public interface IMvxAndroidViewModelRequestTranslator
    {
        Intent GetIntentFor(MvxViewModelRequest request);
    }

    /// <summary>
    /// A request travels in the intent: its view model type and parameters as JSON under "MvxLaunchData", and,
    /// for a request carrying a view model instance, a key into a table of waiting instances under
    /// "MvxSubViewModelKey" (the instance can't be put in an intent).
    /// </summary>
    public class MvxAndroidViewModelRequestTranslator : IMvxAndroidViewModelRequestTranslator
    {
        public const string ExtraLaunchData = "MvxLaunchData";
        public const string ExtraSubViewModelKey = "MvxSubViewModelKey";

        private static readonly Dictionary<int, IMvxViewModel> Instances = new Dictionary<int, IMvxViewModel>();
        private static int _nextKey;

        private class LaunchData
        {
            public string ViewModelType { get; set; }
            public IDictionary<string, string> ParameterValues { get; set; }
            public IDictionary<string, string> PresentationValues { get; set; }
        }

        public Intent GetIntentFor(MvxViewModelRequest request)
        {
            var viewType = Mvx.IoCProvider.Resolve<IMvxViewsContainer>().GetViewType(request.ViewModelType);
            var intent = new Intent(Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext, viewType);
            intent.PutExtra(ExtraLaunchData, JsonConvert.SerializeObject(new LaunchData
            {
                ViewModelType = request.ViewModelType.AssemblyQualifiedName,
                ParameterValues = request.ParameterValues,
                PresentationValues = request.PresentationValues,
            }));
            if (request is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance != null)
            {
                lock (Instances)
                {
                    var key = ++_nextKey;
                    Instances[key] = instanceRequest.ViewModelInstance;
                    intent.PutExtra(ExtraSubViewModelKey, key);
                }
            }
            return intent;
        }

        /// <summary>The request an activity was started with; a default request for its view model type when the
        /// intent carries none (the launcher, an intent filter). Null for a view without a view model type.</summary>
        public static MvxViewModelRequest RequestFromIntent(Intent intent, Type viewType)
        {
            var key = intent?.GetIntExtra(ExtraSubViewModelKey, 0) ?? 0;
            if (key != 0)
            {
                IMvxViewModel instance;
                lock (Instances)
                    if (Instances.Remove(key, out instance))
                        return new MvxViewModelInstanceRequest(instance);
            }
            var json = intent?.GetStringExtra(ExtraLaunchData);
            if (json != null)
            {
                var data = JsonConvert.DeserializeObject<LaunchData>(json);
                var type = Type.GetType(data.ViewModelType);
                if (type != null)
                    return new MvxViewModelRequest(type) { ParameterValues = data.ParameterValues, PresentationValues = data.PresentationValues };
            }
            var viewModelType = MvxViewsContainer.FindViewModelType(viewType);
            return viewModelType == null ? null : new MvxViewModelRequest(viewModelType);
        }
    }

    public interface IMvxAndroidSharedElements
    {
        IDictionary<string, View> FetchSharedElementsToAnimate(MvxBasePresentationAttribute attribute, MvxViewModelRequest request);
    }

    public static class MvxSharedElementsExtensions
    {
        public static string GetTransitionNameSupport(this View view) =>
            (int)Build.VERSION.SdkInt >= 21 ? view?.TransitionName : null;
    }

    /// <summary>
    /// An activity bound to a view model. OnCreate makes sure the setup ran, then takes its view model from the
    /// intent (the navigated instance, else one loaded through IMvxViewModelLoader) and calls ViewCreated;
    /// start/resume/pause/stop call ViewAppearing/ViewAppeared/ViewDisappearing/ViewDisappeared; destroy calls
    /// ViewDestroy(IsFinishing) and clears the bindings.
    /// </summary>
    public abstract class MvxActivity : AppCompatActivity, IMvxView, IMvxBindingContextOwner, IMvxLayoutInflaterHolder
    {
        protected MvxActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        protected MvxActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        public MvxViewModelRequest Request { get; private set; }

        protected virtual void OnViewModelSet()
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            EnsureSetupInitialized();
            base.OnCreate(bundle);
            if (ViewModel == null)
                ViewModel = LoadViewModel(bundle);
            ViewModel?.ViewCreated();
        }

        protected virtual void EnsureSetupInitialized() =>
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).EnsureInitialized();

        /// <summary>The layout is inflated with this activity's binding context, so its MvxBind attributes bind.</summary>
        public override void SetContentView(int layoutResId) => SetContentView(this.BindingInflate(layoutResId, null));

        protected virtual IMvxViewModel LoadViewModel(Bundle bundle)
        {
            Request = MvxAndroidViewModelRequestTranslator.RequestFromIntent(Intent, GetType());
            return Request == null ? null : Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(Request, null);
        }

        protected override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        protected override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        protected override void OnStop()
        {
            base.OnStop();
            ViewModel?.ViewDisappeared();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy(IsFinishing);
            BindingContext?.ClearAllBindings();
        }
    }

    public abstract class MvxActivity<TViewModel> : MvxActivity where TViewModel : class, IMvxViewModel
    {
        protected MvxActivity()
        {
        }

        protected MvxActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    /// <summary>
    /// The launcher: OnCreate creates the setup (TMvxAndroidSetup) and initializes it, then shows the layout; the
    /// first resume runs the app start (IMvxAppStart: navigation to the first view model, whose activity the
    /// presenter starts) and finishes the splash.
    /// </summary>
    public abstract class MvxSplashScreenActivity<TMvxAndroidSetup, TApplication> : MvxActivity
        where TMvxAndroidSetup : MvxAndroidSetup<TApplication>
        where TApplication : class, IMvxApplication
    {
        private readonly int _resourceId;
        private Bundle _bundle;
        private bool _started;

        protected MvxSplashScreenActivity(int resourceId)
        {
            _resourceId = resourceId;
            MvxAndroidSetupSingleton.RegisterSetupType(typeof(TMvxAndroidSetup));
        }

        protected override void OnCreate(Bundle bundle)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            _bundle = bundle;
            base.OnCreate(bundle);
            SetContentView(_resourceId);
        }

        protected override IMvxViewModel LoadViewModel(Bundle bundle) => null;

        protected override async void OnResume()
        {
            base.OnResume();
            if (_started)
                return;
            _started = true;
            try
            {
                await MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).RunAppStartAsync(GetAppStartHint(_bundle));
            }
            catch (Exception e)
            {
                MvxAndroidLog.Error(e, "App start failed");
            }
            Finish();
        }

        protected virtual object GetAppStartHint(object hint = null) => hint;
    }
}

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    public interface IMvxFragmentView : IMvxView, IMvxBindingContextOwner
    {
        void LoadViewModelFrom(MvxViewModelRequest request, IMvxBundle savedState = null);
    }

    internal static class MvxFragmentViewHelper
    {
        public static void LoadViewModelFrom(IMvxFragmentView view, MvxViewModelRequest request, IMvxBundle savedState) =>
            view.ViewModel = request is MvxViewModelInstanceRequest instance && instance.ViewModelInstance != null
                ? instance.ViewModelInstance
                : Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, savedState);
    }

    /// <summary>
    /// A fragment bound to a view model: the presenter (or a pager adapter) gives it its view model; OnCreateView
    /// makes its binding context inflate with the given inflater; start/resume/pause/stop/destroy forward the view
    /// model lifecycle; OnDestroyView clears the bindings.
    /// </summary>
    public class MvxFragment : AndroidX.Fragment.App.Fragment, IMvxFragmentView, IMvxLayoutInflaterHolder
    {
        private LayoutInflater _inflater;

        public MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        protected MvxFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public LayoutInflater LayoutInflater => _inflater ?? Activity?.LayoutInflater;

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public virtual IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        protected virtual void OnViewModelSet()
        {
        }

        public void LoadViewModelFrom(MvxViewModelRequest request, IMvxBundle savedState = null) =>
            MvxFragmentViewHelper.LoadViewModelFrom(this, request, savedState);

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ViewModel?.ViewCreated();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _inflater = inflater;
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        public override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        public override void OnStop()
        {
            base.OnStop();
            ViewModel?.ViewDisappeared();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext?.ClearAllBindings();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy(IsRemoving || Activity == null || Activity.IsFinishing);
        }
    }

    public class MvxFragment<TViewModel> : MvxFragment where TViewModel : class, IMvxViewModel
    {
        public MvxFragment()
        {
        }

        protected MvxFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    public static class MvxFragmentExtensions
    {
        /// <summary>The fragment's Java class name as Xamarin generates it (lower-cased namespace), used as its tag.</summary>
        public static string FragmentJavaName(this Type fragmentType) =>
            (fragmentType.Namespace ?? string.Empty).ToLowerInvariant() + "." + fragmentType.Name;
    }
}

namespace MvvmCross.Platforms.Android.Views.ViewPager
{
    using MvvmCross.Platforms.Android.Views.Fragments;
    using Fragment = AndroidX.Fragment.App.Fragment;
    using FragmentManager = AndroidX.Fragment.App.FragmentManager;

    public class MvxViewPagerFragmentInfo
    {
        public MvxViewPagerFragmentInfo(string title, string tag, Type fragmentType, MvxViewModelRequest request)
        {
            Title = title;
            Tag = tag;
            FragmentType = fragmentType;
            Request = request;
        }

        public string Title { get; }
        public string Tag { get; }
        public Type FragmentType { get; }
        public MvxViewModelRequest Request { get; }
    }

    /// <summary>
    /// One page per fragment info: a page's fragment is made on first use, gets its view model from the info's
    /// request, and is added to the pager (its container) through the fragment manager; later uses reuse it.
    /// </summary>
    public class MvxCachingFragmentStatePagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        private readonly Context _context;
        private readonly FragmentManager _fragmentManager;
        private readonly Dictionary<string, Fragment> _fragments = new Dictionary<string, Fragment>();

        public MvxCachingFragmentStatePagerAdapter(Context context, FragmentManager fragmentManager, List<MvxViewPagerFragmentInfo> fragmentsInfo)
        {
            _context = context;
            _fragmentManager = fragmentManager;
            FragmentsInfo = fragmentsInfo;
        }

        public List<MvxViewPagerFragmentInfo> FragmentsInfo { get; }

        public override int Count => FragmentsInfo.Count;

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position) => new Java.Lang.String(FragmentsInfo[position].Title);

        public virtual Fragment GetItem(int position)
        {
            var info = FragmentsInfo[position];
            if (_fragments.TryGetValue(info.Tag, out var cached))
                return cached;
            var fragment = (Fragment)Activator.CreateInstance(info.FragmentType);
            if (fragment is IMvxFragmentView view && view.ViewModel == null)
                view.LoadViewModelFrom(info.Request);
            _fragments[info.Tag] = fragment;
            return fragment;
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var fragment = GetItem(position);
            if (!fragment.IsAdded)
                _fragmentManager.BeginTransaction().Add(container.Id, fragment, FragmentsInfo[position].Tag).CommitNowAllowingStateLoss();
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => (@object as Fragment)?.View == view;
    }
}
