// Stand-in for Mono.Android (not served by any registry; no Android runtime here): Android.App — the members the
// project calls, plus what the framework does around them: ActivityStack is the activity manager (starts activities
// on the UI thread and runs their lifecycle, honours the launch flags, delivers results, keeps the stack and raises
// events for the device), Dialog.Showing lists the dialogs on screen, NotificationManager keeps the posted
// notifications, Toast.Shown the toasts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    public class Application : ContextWrapper
    {
        static Application _instance;
        static string _packageName;
        static readonly object _gate = new object();

        public Application() : base((Android.Content.Context)null)
        {
            lock (_gate)
            {
                _instance ??= this;
            }
        }

        public Application(IntPtr handle, JniHandleOwnership transfer) : this()
        {
        }

        // The application object (one per process), created on first use; OnCreate has run once it is returned.
        public static Application Instance
        {
            get
            {
                var created = false;
                lock (_gate)
                {
                    if (_instance == null)
                    {
                        _instance = new Application();
                        created = true;
                    }
                }
                if (created)
                {
                    _instance.OnCreate();
                }
                return _instance;
            }
        }

        public static Context Context => Instance;

        public override Context ApplicationContext => this;

        // Directory standing for the device's storage (files, cache, pictures, content provider files).
        public static string DataRoot { get; set; } =
            System.Environment.GetEnvironmentVariable("ANDROID_STANDIN_DATA") ?? Path.Combine(Path.GetTempPath(), "android-standin");

        public static string VersionName { get; set; } = "1.0";

        public static int VersionCode { get; set; } = 1;

        // The app's package name, from its manifest.
        public static string AppPackageName
        {
            get => _packageName ??= Android.Content.Res.Apk.Package;
            set => _packageName = value;
        }

        // Runtime permissions the user has granted (Activity.CheckSelfPermission answers from it).
        public static readonly HashSet<string> GrantedPermissions = new HashSet<string>();

        // Whether the app's manifest declares the permission (one it doesn't is denied without asking).
        public static bool IsDeclared(string permission) => Android.Content.Res.Apk.Permissions.Contains(permission);

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        // Types of the loaded assemblies built against this stand-in (the app and its libraries).
        public static IEnumerable<Type> AppTypes()
        {
            var self = typeof(Application).Assembly;
            var selfName = self.GetName().Name;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly == self || assembly.IsDynamic || !assembly.GetReferencedAssemblies().Any(a => a.Name == selfName))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var type in types)
                {
                    yield return type;
                }
            }
        }

        public static Type FindAppType(string name) => name == null ? null : AppTypes().FirstOrDefault(t => t.FullName == name || t.Name == name);
    }

    public class Service : ContextWrapper
    {
        public Service() : base(Application.Instance)
        {
        }

        public Service(IntPtr handle, JniHandleOwnership transfer) : this()
        {
        }

        public Application Application => Application.Instance;

        public virtual void OnCreate()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual IBinder OnBind(Intent intent) => null;

        /// <summary>
        /// Empty in this stub, so the service is neither stopped nor sent OnDestroy; Android stops
        /// the service and calls onDestroy.
        /// </summary>
        public virtual void StopSelf()
        {
        }
    }

    public enum ActivityState
    {
        Initialized,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed,
    }

    public class Activity : ContextThemeWrapper
    {
        Window _window;

        public Activity()
        {
        }

        public Activity(IntPtr handle, JniHandleOwnership transfer) : this()
        {
        }

        public Application Application => Application.Instance;

        public Intent Intent { get; set; }

        public ActivityState State { get; internal set; }

        public bool IsFinishing { get; internal set; }

        public bool IsDestroyed => State == ActivityState.Destroyed;

        public bool IsTaskRoot => ActivityStack.Activities.FirstOrDefault(a => !a.IsFinishing) == this;

        public Window Window => _window ??= new Window(this);

        public IWindowManager WindowManager => Android.Views.WindowManagerImpl.Default;

        public View CurrentFocus => Window.CurrentFocus;

        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public virtual MenuInflater MenuInflater => new MenuInflater();

        public string Title { get; set; }

        public ActivityAttribute Attribute => GetType().GetCustomAttribute<ActivityAttribute>(true);

        // The activity that started this one with StartActivityForResult, and the request code (-1 if none).
        public Activity CallingActivity { get; internal set; }

        public int RequestCode { get; internal set; } = -1;

        public Result ResultCode { get; private set; } = Result.Canceled;

        public Intent ResultData { get; private set; }

        // Enter/exit animations asked for with OverridePendingTransition (resource ids).
        public (int Enter, int Exit) PendingTransition { get; private set; }

        public bool FinishOnTouchOutside { get; private set; }

        /// <summary>
        /// Follows only the activity's state in this stub, so a dialog showing over a resumed
        /// activity leaves this true; on Android the dialog's window takes focus away from the
        /// activity.
        /// </summary>
        public bool HasWindowFocus => State == ActivityState.Resumed;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnPostCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPostResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual void OnBackPressed() => Finish();

        /// <summary>
        /// In this stub Back calls OnBackPressed on key down, and OnKeyUp returns false; Android's
        /// default only starts tracking Back on key down and calls onBackPressed on key up.
        /// </summary>
        public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                OnBackPressed();
                return true;
            }
            return false;
        }

        public virtual bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;

        /// <summary>
        /// Returns false in this stub, unlike Android's default, which returns true so that the
        /// menu is shown.
        /// </summary>
        public virtual bool OnCreateOptionsMenu(IMenu menu) => false;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnWindowFocusChanged(bool hasFocus)
        {
        }

        public virtual void OnAttachedToWindow()
        {
        }

        // The framework side of the lifecycle, called by ActivityStack.
        internal void PerformCreate(Bundle state)
        {
            OnCreate(state);
            State = ActivityState.Created;
        }

        internal void PerformPostCreate(Bundle state) => OnPostCreate(state);

        internal void PerformStart(bool restart)
        {
            if (restart)
            {
                OnRestart();
            }
            OnStart();
            State = ActivityState.Started;
        }

        internal void PerformResume()
        {
            OnResume();
            State = ActivityState.Resumed;
            OnPostResume();
        }

        internal void PerformPause()
        {
            OnPause();
            State = ActivityState.Paused;
        }

        internal void PerformStop()
        {
            OnStop();
            State = ActivityState.Stopped;
        }

        internal void PerformDestroy()
        {
            OnDestroy();
            State = ActivityState.Destroyed;
        }

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public virtual void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);

        public virtual void SetContentView(View view) => Window.SetContentView(view);

        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            view.LayoutParameters = @params;
            Window.SetContentView(view);
        }

        public virtual void AddContentView(View view, ViewGroup.LayoutParams @params)
        {
            view.LayoutParameters = @params;
            Window.ContentParent.AddView(view);
        }

        // The view with that id in this activity's window (null when there is none).
        public virtual T FindViewById<T>(int id) where T : View => Window.FindViewById<T>(id);

        public virtual View FindViewById(int id) => Window.FindViewById(id);

        /// <summary>
        /// Always true in this stub and the feature is not recorded; Android returns whether the
        /// feature is supported and turned on.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId) => true;

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
            }
            else
            {
                Looper.MainLooper.Post(action);
            }
        }

        public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);

        public virtual void Finish()
        {
            if (IsFinishing || IsDestroyed)
            {
                return;
            }
            IsFinishing = true;
            ActivityStack.OnFinish(this);
        }

        public virtual void FinishAffinity()
        {
            foreach (var activity in ActivityStack.Activities)
            {
                activity.Finish();
            }
        }

        /// <summary>
        /// Only finishes the activities in this stub; Android also removes the task from the
        /// recents list.
        /// </summary>
        public virtual void FinishAndRemoveTask() => FinishAffinity();

        /// <summary>
        /// nonRoot is ignored and the result is always true in this stub; Android returns false and
        /// does nothing when nonRoot is false and this activity is not the task's root.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot)
        {
            ActivityStack.ReportExternal(new Intent(Intent.ActionMain).AddCategory(Intent.CategoryHome));
            return true;
        }

        public void SetResult([GeneratedEnum] Result resultCode)
        {
            ResultCode = resultCode;
        }

        public void SetResult([GeneratedEnum] Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityStack.Start(this, intent, null, requestCode);

        public virtual void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

        public void OverridePendingTransition(int enterAnim, int exitAnim) => PendingTransition = (enterAnim, exitAnim);

        public void SetFinishOnTouchOutside(bool finish) => FinishOnTouchOutside = finish;

        // Asks the user (the device answers through ActivityStack.PermissionsRequested / AnswerPermissions).
        public void RequestPermissions(string[] permissions, int requestCode) => ActivityStack.RequestPermissions(this, permissions, requestCode);

        /// <summary>
        /// Only permissions in Application.GrantedPermissions count as granted in this stub, so a
        /// normal permission declared in the manifest stays Denied until it is added there; Android
        /// grants normal permissions at install.
        /// </summary>
        public Permission CheckSelfPermission(string permission) => Application.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;

        /// <summary>
        /// Always false in this stub; Android returns true after the user has denied the permission
        /// without choosing not to be asked again.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        public override string ToString() => GetType().FullName + "(" + State + ")";
    }

    // A permission request waiting for the user's answer.
    public sealed class PermissionRequest
    {
        internal PermissionRequest(Activity activity, string[] permissions, int requestCode)
        {
            Activity = activity;
            Permissions = permissions;
            RequestCode = requestCode;
        }

        public Activity Activity { get; }
        public string[] Permissions { get; }
        public int RequestCode { get; }
    }

    // The activity manager: the app's activity stack (bottom first) and its lifecycle, run on the UI thread.
    public static class ActivityStack
    {
        static readonly List<Activity> _stack = new List<Activity>();
        static readonly List<Intent> _external = new List<Intent>();
        static readonly List<PermissionRequest> _permissionRequests = new List<PermissionRequest>();

        public static event Action<Activity> ActivityCreated;
        public static event Action<Activity> ActivityResumed;
        public static event Action<Activity> ActivityPaused;
        public static event Action<Activity> ActivityDestroyed;

        // An intent that no activity of the app handles but another app would (browser, share sheet, home, store...).
        public static event Action<Intent> ExternalActivityStarted;

        public static event Action<PermissionRequest> PermissionsRequested;

        public static IReadOnlyList<Activity> Activities
        {
            get
            {
                lock (_stack)
                {
                    return _stack.ToList();
                }
            }
        }

        public static Activity Top
        {
            get
            {
                lock (_stack)
                {
                    return _stack.LastOrDefault(a => !a.IsFinishing) ?? _stack.LastOrDefault();
                }
            }
        }

        public static IReadOnlyList<Intent> ExternalIntents
        {
            get
            {
                lock (_external)
                {
                    return _external.ToList();
                }
            }
        }

        public static IReadOnlyList<PermissionRequest> PendingPermissionRequests
        {
            get
            {
                lock (_permissionRequests)
                {
                    return _permissionRequests.ToList();
                }
            }
        }

        // The class with [Activity(MainLauncher = true)] among the loaded app assemblies.
        public static Type FindLauncher() => Application.AppTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher == true);

        // For the device: starts the activity (as the launcher does when the intent is null) and waits until it
        // has been created and resumed; returns it.
        public static Activity StartActivity(Type activityType, Intent intent = null)
        {
            intent ??= new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).SetFlags(ActivityFlags.NewTask);
            intent.SetClass(Application.Instance, activityType);
            return Looper.MainLooper.PostAndWait(() => Launch(activityType, intent, null, null, -1));
        }

        // For the device: the back key (see PressKey).
        public static void Back() => PressKey(Keycode.Back);

        // For the device: a hardware key. The top dialog takes it if one shows (back cancels it); else the focused
        // view's KeyPress handlers, then the top activity's OnKeyDown/OnKeyUp (whose default turns Back into
        // OnBackPressed).
        public static void PressKey(Keycode key)
        {
            Looper.MainLooper.PostAndWait(() =>
            {
                var dialog = Dialog.Showing.LastOrDefault();
                if (dialog != null)
                {
                    if (key == Keycode.Back)
                    {
                        dialog.OnBackPressed();
                    }
                    else
                    {
                        dialog.DispatchKey(key);
                    }
                    return;
                }
                var top = Top;
                if (top == null || top.CurrentFocus?.PressKey(key) == true)
                {
                    return;
                }
                if (!top.OnKeyDown(key, new KeyEvent(KeyEventActions.Down, key)))
                {
                    top.OnKeyUp(key, new KeyEvent(KeyEventActions.Up, key));
                }
            });
        }

        // For the device: answers the oldest pending permission request (granted or denied for all it asked).
        public static void AnswerPermissions(PermissionRequest request, bool granted)
        {
            lock (_permissionRequests)
            {
                _permissionRequests.Remove(request);
            }
            if (granted)
            {
                foreach (var permission in request.Permissions.Where(Application.IsDeclared))
                {
                    Application.GrantedPermissions.Add(permission);
                }
            }
            var results = Results(request.Permissions);
            Looper.MainLooper.PostAndWait(() => request.Activity.OnRequestPermissionsResult(request.RequestCode, request.Permissions, results));
        }

        static Permission[] Results(string[] permissions) => permissions.Select(p => Application.GrantedPermissions.Contains(p) ? Permission.Granted : Permission.Denied).ToArray();

        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var request = new PermissionRequest(activity, permissions, requestCode);
            if (permissions.All(p => Application.GrantedPermissions.Contains(p) || !Application.IsDeclared(p)))
            {
                Looper.MainLooper.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, Results(permissions)));
                return;
            }
            lock (_permissionRequests)
            {
                _permissionRequests.Add(request);
            }
            PermissionsRequested?.Invoke(request);
        }

        internal static void ReportExternal(Intent intent)
        {
            lock (_external)
            {
                _external.Add(intent);
            }
            ExternalActivityStarted?.Invoke(intent);
        }

        // The app's activity for the intent: its class, or one whose [IntentFilter] takes its action.
        internal static Type ResolveType(Intent intent)
        {
            if (intent.ComponentType != null)
            {
                return intent.ComponentType;
            }
            if (intent.Action == null || (intent.Package != null && intent.Package != Application.AppPackageName))
            {
                return null;
            }
            return Application.AppTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract &&
                t.GetCustomAttributes<IntentFilterAttribute>(false).Any(f => f.Actions?.Contains(intent.Action) == true && Matches(f, intent)));
        }

        static bool Matches(IntentFilterAttribute filter, Intent intent)
        {
            if (filter.DataSchemes?.Length > 0 && intent.Data != null && !filter.DataSchemes.Contains(intent.Data.Scheme))
            {
                return false;
            }
            if (filter.DataHosts?.Length > 0 && intent.Data != null && !filter.DataHosts.Contains(intent.Data.Host))
            {
                return false;
            }
            return true;
        }

        // Actions another app on a phone takes: browser, share sheet, dialer, store, home.
        internal static bool IsSystemAction(Intent intent) =>
            intent.Action == Intent.ActionView || intent.Action == Intent.ActionSend || intent.Action == Intent.ActionChooser ||
            intent.Action == Intent.ActionDial || (intent.Action == Intent.ActionMain && intent.HasCategory(Intent.CategoryHome)) ||
            (intent.Package != null && PackageManager.InstalledPackages.Contains(intent.Package));

        // Context.StartActivity: resolves now (ActivityNotFoundException when nothing handles the intent), then
        // launches from the UI thread's queue, as the framework does.
        internal static void Start(Context from, Intent intent, Bundle options, int requestCode)
        {
            if (intent == null)
            {
                throw new ArgumentNullException(nameof(intent));
            }
            var type = ResolveType(intent);
            if (type == null)
            {
                if (!IsSystemAction(intent))
                {
                    throw new ActivityNotFoundException("No Activity found to handle " + intent);
                }
                ReportExternal(intent);
                return;
            }
            var caller = from as Activity;
            Looper.MainLooper.Post(() => Launch(type, intent, caller, options, requestCode));
        }

        static Activity Launch(Type type, Intent intent, Activity caller, Bundle options, int requestCode)
        {
            var attribute = type.GetCustomAttribute<ActivityAttribute>(true);
            var flags = intent.Flags;
            var singleTop = flags.HasFlag(ActivityFlags.SingleTop) || attribute?.LaunchMode == LaunchMode.SingleTop;

            if (flags.HasFlag(ActivityFlags.NewTask) && flags.HasFlag(ActivityFlags.ClearTask))
            {
                foreach (var old in Activities.Reverse())
                {
                    Destroy(old);
                }
            }
            else if (flags.HasFlag(ActivityFlags.ClearTop) && Activities.LastOrDefault(a => a.GetType() == type && !a.IsFinishing) is Activity existing)
            {
                foreach (var above in Activities.SkipWhile(a => a != existing).Skip(1).Reverse())
                {
                    Destroy(above);
                }
                if (singleTop)
                {
                    Renew(existing, intent);
                    return existing;
                }
                Destroy(existing);
            }
            else if (singleTop && Top is Activity top && top.GetType() == type && !top.IsFinishing)
            {
                Renew(top, intent);
                return top;
            }

            var previous = Top;
            if (previous != null && previous.State == ActivityState.Resumed)
            {
                previous.PerformPause();
                ActivityPaused?.Invoke(previous);
            }

            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            if (requestCode >= 0)
            {
                activity.CallingActivity = caller;
                activity.RequestCode = requestCode;
            }
            lock (_stack)
            {
                _stack.Add(activity);
            }

            activity.PerformCreate(null);
            ActivityCreated?.Invoke(activity);
            if (!activity.IsFinishing)
            {
                activity.PerformStart(false);
                activity.PerformPostCreate(null);
                activity.PerformResume();
                ActivityResumed?.Invoke(activity);
                Looper.MainLooper.Post(() =>
                {
                    activity.Window.PerformTraversal();
                    activity.Window.DecorView.ViewTreeObserver.DispatchOnGlobalLayout();
                });
            }

            if (previous != null && !previous.IsDestroyed)
            {
                var noHistory = previous.Attribute?.NoHistory == true || previous.Intent?.Flags.HasFlag(ActivityFlags.NoHistory) == true;
                if (noHistory || previous.IsFinishing)
                {
                    previous.IsFinishing = true;
                    Destroy(previous);
                }
                else if (previous.State == ActivityState.Paused)
                {
                    previous.PerformStop();
                }
            }

            if (activity.IsFinishing)
            {
                Teardown(activity);
            }
            return activity;
        }

        static void Renew(Activity activity, Intent intent)
        {
            var resumed = activity.State == ActivityState.Resumed;
            if (resumed)
            {
                activity.PerformPause();
            }
            activity.PerformNewIntent(intent);
            if (activity.State == ActivityState.Stopped)
            {
                activity.PerformStart(true);
            }
            activity.PerformResume();
            ActivityResumed?.Invoke(activity);
        }

        // Finish(): the teardown runs from the UI thread's queue, after the current message.
        internal static void OnFinish(Activity activity)
        {
            if (activity.State == ActivityState.Initialized)
            {
                return;
            }
            Looper.MainLooper.Post(() => Teardown(activity));
        }

        static void Teardown(Activity activity)
        {
            if (activity.IsDestroyed)
            {
                return;
            }
            bool wasTop;
            lock (_stack)
            {
                wasTop = _stack.LastOrDefault() == activity;
            }
            if (activity.State == ActivityState.Resumed)
            {
                activity.PerformPause();
                ActivityPaused?.Invoke(activity);
            }
            if (wasTop)
            {
                Activity below;
                lock (_stack)
                {
                    below = _stack.Take(_stack.Count - 1).LastOrDefault(a => !a.IsFinishing && !a.IsDestroyed);
                }
                if (below != null)
                {
                    if (below.State == ActivityState.Stopped)
                    {
                        below.PerformStart(true);
                    }
                    if (activity.RequestCode >= 0 && activity.CallingActivity == below)
                    {
                        below.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
                    }
                    below.PerformResume();
                    ActivityResumed?.Invoke(below);
                }
            }
            else if (activity.RequestCode >= 0 && activity.CallingActivity is Activity caller && !caller.IsDestroyed)
            {
                caller.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
            }
            Destroy(activity);
        }

        static void Destroy(Activity activity)
        {
            if (activity.IsDestroyed)
            {
                return;
            }
            activity.IsFinishing = true;
            if (activity.State == ActivityState.Resumed)
            {
                activity.PerformPause();
                ActivityPaused?.Invoke(activity);
            }
            if (activity.State == ActivityState.Paused || activity.State == ActivityState.Started)
            {
                activity.PerformStop();
            }
            foreach (var dialog in Dialog.Showing.Where(d => d.Context == activity))
            {
                dialog.Dismiss();
            }
            activity.PerformDestroy();
            lock (_stack)
            {
                _stack.Remove(activity);
            }
            ActivityDestroyed?.Invoke(activity);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Label { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public bool ExcludeFromRecents { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public Type ParentActivity { get; set; }
        public string TaskAffinity { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string[] DataSchemes { get; set; }
        public string[] DataHosts { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataPathPrefix { get; set; }
        public string DataMimeType { get; set; }
        public bool AutoVerify { get; set; }
        public int Priority { get; set; }
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; }
        public string Permission { get; set; }
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string Value { get; set; }
        public string Resource { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AllowBackup { get; set; }
        public bool Debuggable { get; set; }
    }

    public sealed class ActivityOptions : Java.Lang.Object
    {
        readonly Bundle _bundle = new Bundle();

        public static ActivityOptions MakeSceneTransitionAnimation(Activity activity, params Android.Util.Pair[] sharedElements)
        {
            var options = new ActivityOptions();
            options._bundle.PutStringArray("android:activity.sharedElementNames", sharedElements.Select(p => p.Second?.ToString()).ToArray());
            return options;
        }

        public static ActivityOptions MakeCustomAnimation(Context context, int enterResId, int exitResId)
        {
            var options = new ActivityOptions();
            options._bundle.PutInt("android:activity.animEnterRes", enterResId);
            options._bundle.PutInt("android:activity.animExitRes", exitResId);
            return options;
        }

        public Bundle ToBundle() => _bundle;
    }

    [Flags]
    public enum PopBackStackFlags
    {
        None = 0,
        Inclusive = 1,
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }

    public interface IDialogInterface : IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class DialogKeyEventArgs : EventArgs
    {
        public DialogKeyEventArgs(bool handled, Keycode keyCode, KeyEvent e)
        {
            Handled = handled;
            KeyCode = keyCode;
            Event = e;
        }

        public bool Handled { get; set; }
        public Keycode KeyCode { get; }
        public KeyEvent Event { get; }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        static readonly List<Dialog> _showing = new List<Dialog>();
        Window _window;
        bool _created;

        public Dialog(Context context)
        {
            Context = context;
        }

        public Dialog(Context context, int themeResId) : this(context)
        {
            ThemeResId = themeResId;
        }

        protected Dialog(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        // Dialogs on screen, oldest first.
        public static IReadOnlyList<Dialog> Showing
        {
            get
            {
                lock (_showing)
                {
                    return _showing.ToList();
                }
            }
        }

        public static event Action<Dialog> DialogShown;
        public static event Action<Dialog> DialogDismissed;

        public Context Context { get; protected set; }

        public int ThemeResId { get; }

        public Window Window => _window ??= new Window(Context);

        public bool IsShowing { get; private set; }

        public bool Cancelable { get; private set; } = true;

        public bool CanceledOnTouchOutside { get; private set; } = true;

        public string TitleText { get; private set; }

        public event EventHandler<DialogKeyEventArgs> KeyPress;
        public event EventHandler ShowEvent;
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }

        public virtual void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);

        public virtual void SetContentView(View view) => Window.SetContentView(view);

        public T FindViewById<T>(int id) where T : View => Window.FindViewById<T>(id);

        public View FindViewById(int id) => Window.FindViewById(id);

        public virtual void SetTitle(string title) => TitleText = title;

        public virtual void SetTitle(int titleId) => TitleText = Context?.GetString(titleId);

        public void SetCancelable(bool flag) => Cancelable = flag;

        public void SetCanceledOnTouchOutside(bool cancel) => CanceledOnTouchOutside = cancel;

        public virtual void Show()
        {
            if (!_created)
            {
                _created = true;
                OnCreate(null);
            }
            if (IsShowing)
            {
                return;
            }
            IsShowing = true;
            lock (_showing)
            {
                _showing.Add(this);
            }
            Window.ScheduleTraversal();
            OnStart();
            ShowEvent?.Invoke(this, EventArgs.Empty);
            DialogShown?.Invoke(this);
        }

        /// <summary>
        /// Dismisses the dialog in this stub; Android's hide only hides the window and keeps the
        /// dialog so that a later show brings it back.
        /// </summary>
        public virtual void Hide() => Dismiss();

        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            lock (_showing)
            {
                _showing.Remove(this);
            }
            OnStop();
            DismissEvent?.Invoke(this, EventArgs.Empty);
            DialogDismissed?.Invoke(this);
        }

        public virtual void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        public virtual void OnBackPressed()
        {
            if (DispatchKey(Keycode.Back))
            {
                return;
            }
            if (Cancelable)
            {
                Cancel();
            }
        }

        // Raises KeyPress for a key down; true when a handler marked it handled.
        public bool DispatchKey(Keycode keyCode)
        {
            var args = new DialogKeyEventArgs(false, keyCode, new KeyEvent(KeyEventActions.Down, keyCode));
            KeyPress?.Invoke(this, args);
            return args.Handled;
        }

        // For the device: a tap outside the dialog.
        public void TouchOutside()
        {
            if (Cancelable && CanceledOnTouchOutside)
            {
                Cancel();
            }
        }
    }

    public class AlertDialog : Dialog
    {
        readonly Dictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons = new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();

        protected AlertDialog(Context context) : base(context)
        {
        }

        protected AlertDialog(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public string Title => TitleText;
        public string Message { get; private set; }
        public string[] Items { get; private set; }
        public View View { get; private set; }
        EventHandler<DialogClickEventArgs> _itemHandler;

        public IReadOnlyDictionary<DialogButtonType, string> Buttons => _buttons.ToDictionary(p => p.Key, p => p.Value.Text);

        public void SetMessage(string message) => Message = message;

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => _buttons[(DialogButtonType)whichButton] = (text, handler);

        // For the device: presses a button; the dialog closes as on a phone.
        public void Click(DialogButtonType which)
        {
            if (_buttons.TryGetValue(which, out var button))
            {
                button.Handler?.Invoke(this, new DialogClickEventArgs((int)which));
            }
            Dismiss();
        }

        // For the device: taps a list item.
        public void ClickItem(int index)
        {
            _itemHandler?.Invoke(this, new DialogClickEventArgs(index));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog _dialog;

            public Builder(Context context)
            {
                _dialog = new AlertDialog(context);
            }

            /// <summary>
            /// The theme is ignored in this stub; Android builds the dialog with the given theme.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context)
            {
            }

            public Context Context => _dialog.Context;

            string Text(int resId) => _dialog.Context?.GetString(resId);

            public Builder SetTitle(string title)
            {
                _dialog.SetTitle(title);
                return this;
            }

            public Builder SetTitle(int titleId) => SetTitle(Text(titleId));

            public Builder SetMessage(string message)
            {
                _dialog.Message = message;
                return this;
            }

            public Builder SetMessage(int messageId) => SetMessage(Text(messageId));

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog._buttons[DialogButtonType.Positive] = (text, handler);
                return this;
            }

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(Text(textId), handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog._buttons[DialogButtonType.Negative] = (text, handler);
                return this;
            }

            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(Text(textId), handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog._buttons[DialogButtonType.Neutral] = (text, handler);
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.Items = items;
                _dialog._itemHandler = handler;
                return this;
            }

            public Builder SetView(View view)
            {
                _dialog.View = view;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                _dialog.SetCancelable(cancelable);
                return this;
            }

            /// <summary>
            /// Gives back the one dialog held by this builder, so every call returns the same
            /// object; Android's create builds a new AlertDialog on each call.
            /// </summary>
            public AlertDialog Create() => _dialog;

            public AlertDialog Show()
            {
                _dialog.Show();
                return _dialog;
            }
        }
    }

    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; set; }
        public NotificationImportance Importance { get; set; }
        public string Description { get; set; }
        public int LightColor { get; set; }
        public bool LightsEnabled { get; private set; }
        public bool VibrationEnabled { get; private set; }
        public long[] VibrationPattern { get; private set; }
        public Android.Net.Uri Sound { get; private set; }
        public Android.Media.AudioAttributes AudioAttributes { get; private set; }

        public void EnableLights(bool lights) => LightsEnabled = lights;

        public void EnableVibration(bool vibration) => VibrationEnabled = vibration;

        public void SetVibrationPattern(long[] pattern) => VibrationPattern = pattern;

        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes)
        {
            Sound = sound;
            AudioAttributes = audioAttributes;
        }
    }

    // What a notification shows; builders (NotificationCompat) fill it.
    public class Notification : Java.Lang.Object, IParcelable
    {
        public string ChannelId { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string BigText { get; set; }
        public int SmallIcon { get; set; }
        public PendingIntent ContentIntent { get; set; }
        public bool AutoCancel { get; set; }
        public int Priority { get; set; }
        public int Color { get; set; }
        public Android.Net.Uri Sound { get; set; }
        public long When { get; set; }
        public Bundle Extras { get; set; } = new Bundle();

        public override string ToString() => $"[{ChannelId}] {Title}: {BigText ?? Text}";
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();

        static readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();
        static readonly List<(string Tag, int Id, Notification Notification)> _posted = new List<(string, int, Notification)>();

        public static event Action<int, Notification> NotificationPosted;

        // The notifications in the status bar, oldest first.
        public static IReadOnlyList<(string Tag, int Id, Notification Notification)> Posted
        {
            get
            {
                lock (_posted)
                {
                    return _posted.ToList();
                }
            }
        }

        public static NotificationManager FromContext(Context context) => Instance;

        public void Notify(int id, Notification notification) => Notify(null, id, notification);

        public void Notify(string tag, int id, Notification notification)
        {
            lock (_posted)
            {
                _posted.RemoveAll(p => p.Tag == tag && p.Id == id);
                _posted.Add((tag, id, notification));
            }
            NotificationPosted?.Invoke(id, notification);
        }

        public void Cancel(int id) => Cancel(null, id);

        public void Cancel(string tag, int id)
        {
            lock (_posted)
            {
                _posted.RemoveAll(p => p.Tag == tag && p.Id == id);
            }
        }

        public void CancelAll()
        {
            lock (_posted)
            {
                _posted.Clear();
            }
        }

        // For the device: the user taps a posted notification (its intent is sent; auto-cancel removes it).
        public static void Tap(int id)
        {
            var entry = Posted.LastOrDefault(p => p.Id == id);
            if (entry.Notification == null)
            {
                return;
            }
            if (entry.Notification.AutoCancel)
            {
                Instance.Cancel(entry.Tag, entry.Id);
            }
            entry.Notification.ContentIntent?.Send();
        }

        /// <summary>
        /// Always true in this stub; Android returns false when the user has blocked the app's
        /// notifications.
        /// </summary>
        public bool AreNotificationsEnabled() => true;

        /// <summary>
        /// Replaces a stored channel with the same id in this stub, including its importance;
        /// Android only updates the name and description of a channel that already exists.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (_channels)
            {
                _channels[channel.Id] = channel;
            }
        }

        public void DeleteNotificationChannel(string channelId)
        {
            lock (_channels)
            {
                _channels.Remove(channelId);
            }
        }

        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (_channels)
            {
                return _channels.TryGetValue(channelId, out var channel) ? channel : null;
            }
        }

        public IList<NotificationChannel> NotificationChannels
        {
            get
            {
                lock (_channels)
                {
                    return _channels.Values.ToList();
                }
            }
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        NoCreate = 0x20000000,
        CancelCurrent = 0x10000000,
        UpdateCurrent = 0x8000000,
        Immutable = 0x4000000,
        Mutable = 0x2000000,
    }

    public sealed class PendingIntent : Java.Lang.Object, IParcelable
    {
        enum Kind
        {
            Activity,
            Broadcast,
            Service,
        }

        readonly Kind _kind;

        PendingIntent(Kind kind, Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            _kind = kind;
            Context = context;
            RequestCode = requestCode;
            Intent = intent;
            Flags = flags;
        }

        public Context Context { get; }
        public int RequestCode { get; }
        public Intent Intent { get; }
        public PendingIntentFlags Flags { get; }

        /// <summary>
        /// A new PendingIntent is made on every call and the flags are stored but not acted on;
        /// Android returns the matching existing PendingIntent, updates or cancels it for
        /// UpdateCurrent or CancelCurrent, and returns null for NoCreate when none exists.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(Kind.Activity, context, requestCode, intent, flags);

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(Kind.Broadcast, context, requestCode, intent, flags);

        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(Kind.Service, context, requestCode, intent, flags);

        // Performs the operation on behalf of the app, as the system does for a tapped notification.
        public void Send()
        {
            switch (_kind)
            {
                case Kind.Activity:
                    Application.Instance.StartActivity(new Intent(Intent).AddFlags(ActivityFlags.NewTask));
                    break;
                case Kind.Broadcast:
                    Application.Instance.SendBroadcast(Intent);
                    break;
                default:
                    Application.Instance.StartService(Intent);
                    break;
            }
        }
    }
}
