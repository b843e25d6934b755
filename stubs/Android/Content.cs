// Stand-in for Mono.Android (not served by any registry; no Android runtime here): Android.Content, .Content.PM,
// .Content.Res, Android.Net, Android.Database — the members the project calls. Context does what the framework does
// for an app: resources read from the app's Resource designer class by reflection, system services, starting
// activities (through Android.App.ActivityStack), broadcasts to the app's [BroadcastReceiver]s, and a content
// resolver keeping rows and files per content URI under Application.DataRoot.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Content
{
    /// <summary>
    /// Gives the app Android-style contexts, intents, receivers, package and resource lookups,
    /// content storage and URIs, all kept in static, process-wide state. Intents carry the action,
    /// component type and extras that ActivityStack and BroadcastReceiver.Deliver read; delivery
    /// collects matching receivers right away but calls OnReceive later on the main looper.
    /// ContentResolver keeps rows per URI string and gives ids from one shared counter, and FileFor
    /// maps a row's _data or the URI to a local file. Resources rescans the loaded assemblies only
    /// when their count changes.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string ClipboardService = "clipboard";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";
        public const string WindowService = "window";
        public const string TelephonyService = "phone";
        public const string ConnectivityService = "connectivity";
        public const string VibratorService = "vibrator";

        static readonly Dictionary<string, object> _services = new Dictionary<string, object>();

        protected Context()
        {
        }

        protected Context(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual Context ApplicationContext => Application.Instance;

        public virtual string PackageName => Application.AppPackageName;

        public virtual Resources Resources => Resources.AppResources;

        public virtual PackageManager PackageManager => PackageManager.Instance;

        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        public virtual ApplicationInfo ApplicationInfo => new ApplicationInfo(PackageName);

        public virtual Java.IO.File CacheDir => AppDir("cache");

        public virtual Java.IO.File FilesDir => AppDir("files");

        /// <summary>
        /// Always null in this stub, unlike Android, where a context's theme is a real Theme
        /// object.
        /// </summary>
        public virtual Resources.Theme Theme => null;

        static Java.IO.File AppDir(string name)
        {
            var dir = Path.Combine(Application.DataRoot, "data", name);
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }

        public string GetString(int resId) => Resources.GetString(resId);

        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);

        /// <summary>
        /// Only the layout inflater, window, input method, clipboard and notification names give an
        /// object here; telephony, connectivity, vibrator and any other name give null, and that
        /// null is cached. On Android these names return their system managers.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LayoutInflaterService:
                    return LayoutInflater.From(this);
                case WindowService:
                    return (Java.Lang.Object)(this as Activity)?.WindowManager ?? Android.Views.WindowManagerImpl.Default;
            }
            lock (_services)
            {
                if (!_services.TryGetValue(name, out var service))
                {
                    service = name switch
                    {
                        InputMethodService => new InputMethodManager(),
                        ClipboardService => new ClipboardManager(),
                        NotificationService => NotificationManager.Instance,
                        _ => null,
                    };
                    _services[name] = service;
                }
                return service as Java.Lang.Object;
            }
        }

        public virtual void StartActivity(Intent intent) => ActivityStack.Start(this, intent, null, -1);

        public virtual void StartActivity(Intent intent, Bundle options) => ActivityStack.Start(this, intent, options, -1);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        // Delivers the intent to the app's [BroadcastReceiver] classes whose [IntentFilter] names its action,
        // and to receivers registered with RegisterReceiver.
        public virtual void SendBroadcast(Intent intent) => BroadcastReceiver.Deliver(this, intent);

        /// <summary>
        /// Always returns null in this stub; Android returns the first sticky broadcast the filter
        /// matches.
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            BroadcastReceiver.Register(receiver, filter);
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => BroadcastReceiver.Unregister(receiver);

        /// <summary>
        /// Starts nothing in this stub and only echoes the intent's component, unlike Android,
        /// which starts the service.
        /// </summary>
        public virtual ComponentName StartService(Intent intent) => intent.Component;
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper(Context @base)
        {
            BaseContext = @base;
        }

        protected ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Context BaseContext { get; protected set; }

        protected void AttachBaseContext(Context @base) => BaseContext = @base;
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        GrantWriteUriPermission = 0x2,
        NoHistory = 0x40000000,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        ClearTop = 0x4000000,
        ExcludeFromRecents = 0x800000,
        ReorderToFront = 0x20000,
        NoAnimation = 0x10000,
        ClearTask = 0x8000,
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryHome = "android.intent.category.HOME";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        readonly List<string> _categories = new List<string>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            SetClass(packageContext, type);
        }

        public Intent(Intent other)
        {
            Action = other.Action;
            Data = other.Data;
            Type = other.Type;
            Flags = other.Flags;
            Component = other.Component;
            ComponentType = other.ComponentType;
            Package = other.Package;
            _categories.AddRange(other._categories);
            if (other.Extras != null)
            {
                PutExtras(other.Extras);
            }
        }

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string DataString => Data?.ToString();
        public string Type { get; private set; }
        public string Package { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public ComponentName Component { get; private set; }
        /// <summary>
        /// An empty collection when no category was added, where Android's getCategories gives
        /// null.
        /// </summary>
        public ICollection<string> Categories => _categories;
        public Bundle Extras { get; private set; }

        // The managed activity (or service/receiver) class this intent names, if any.
        public Type ComponentType { get; private set; }

        public Intent SetClass(Context packageContext, Type type)
        {
            ComponentType = type;
            Component = new ComponentName(Application.AppPackageName, type.FullName);
            return this;
        }

        public Intent SetComponent(ComponentName component)
        {
            Component = component;
            ComponentType = component == null ? null : Application.FindAppType(component.ClassName);
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetPackage(string package)
        {
            Package = package;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent AddCategory(string category)
        {
            if (!_categories.Contains(category))
            {
                _categories.Add(category);
            }
            return this;
        }

        public bool HasCategory(string category) => _categories.Contains(category);

        Intent Put(string name, object value)
        {
            Extras ??= new Bundle();
            Extras.PutValue(name, value);
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, long value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, double value) => Put(name, value);
        public Intent PutExtra(string name, float value) => Put(name, value);
        public Intent PutExtra(string name, Bundle value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);
        public Intent PutExtra(string name, byte[] value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);
        public Intent PutExtra(string name, int[] value) => Put(name, value);

        public Intent PutExtras(Bundle extras)
        {
            Extras ??= new Bundle();
            Extras.PutAll(extras);
            return this;
        }

        public Intent PutExtras(Intent src) => src?.Extras == null ? this : PutExtras(src.Extras);

        public Intent ReplaceExtras(Bundle extras)
        {
            Extras = extras == null ? null : new Bundle(extras);
            return this;
        }

        public void RemoveExtra(string name) => Extras?.Remove(name);

        public bool HasExtra(string name) => Extras?.ContainsKey(name) == true;

        public string GetStringExtra(string name) => Extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => Extras == null || !Extras.ContainsKey(name) ? defaultValue : Extras.GetInt(name);
        public long GetLongExtra(string name, long defaultValue) => Extras == null || !Extras.ContainsKey(name) ? defaultValue : Extras.GetLong(name);
        public bool GetBooleanExtra(string name, bool defaultValue) => Extras == null || !Extras.ContainsKey(name) ? defaultValue : Extras.GetBoolean(name);
        public double GetDoubleExtra(string name, double defaultValue) => Extras == null || !Extras.ContainsKey(name) ? defaultValue : Extras.GetDouble(name);
        public Bundle GetBundleExtra(string name) => Extras?.GetBundle(name);
        public Java.Lang.Object GetParcelableExtra(string name) => Extras?.GetParcelable(name);
        public byte[] GetByteArrayExtra(string name) => Extras?.GetByteArray(name);
        public string[] GetStringArrayExtra(string name) => Extras?.GetStringArray(name);

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        // The app's own component for this intent, or a system component for the common actions another app
        // would take (view, send, dial, chooser, home); null when nothing on the device handles it.
        public ComponentName ResolveActivity(PackageManager pm)
        {
            var type = ActivityStack.ResolveType(this);
            if (type != null)
            {
                return new ComponentName(Application.AppPackageName, type.FullName);
            }
            return ActivityStack.IsSystemAction(this) ? new ComponentName(Package ?? "android", Action) : null;
        }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (_categories.Count > 0) parts.Add("cat=[" + string.Join(",", _categories) + "]");
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (Flags != 0) parts.Add("flg=" + Flags);
            if (Package != null) parts.Add("pkg=" + Package);
            if (Component != null) parts.Add("cmp=" + Component.ClassName);
            if (Extras != null && !Extras.IsEmpty) parts.Add("extras=" + Extras);
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> _actions = new List<string>();

        public IntentFilter()
        {
        }

        public IntentFilter(string action)
        {
            _actions.Add(action);
        }

        public void AddAction(string action) => _actions.Add(action);

        public bool HasAction(string action) => _actions.Contains(action);
    }

    public sealed class ComponentName : Java.Lang.Object, IParcelable
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        public ComponentName(Context context, Type type) : this(context?.PackageName ?? Application.AppPackageName, type.FullName)
        {
        }

        public string PackageName { get; }
        public string ClassName { get; }

        public string FlattenToString() => PackageName + "/" + ClassName;

        public override string ToString() => "ComponentInfo{" + FlattenToString() + "}";
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> _registered = new List<(BroadcastReceiver, IntentFilter)>();

        protected BroadcastReceiver()
        {
        }

        protected BroadcastReceiver(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public abstract void OnReceive(Context context, Intent intent);

        internal static void Register(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (_registered)
            {
                _registered.Add((receiver, filter));
            }
        }

        internal static void Unregister(BroadcastReceiver receiver)
        {
            lock (_registered)
            {
                _registered.RemoveAll(r => r.Receiver == receiver);
            }
        }

        internal static void Deliver(Context context, Intent intent)
        {
            var receivers = new List<BroadcastReceiver>();
            if (intent.ComponentType != null && typeof(BroadcastReceiver).IsAssignableFrom(intent.ComponentType))
            {
                receivers.Add((BroadcastReceiver)Activator.CreateInstance(intent.ComponentType));
            }
            else
            {
                foreach (var type in Application.AppTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    if (type.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions?.Contains(intent.Action) == true))
                    {
                        receivers.Add((BroadcastReceiver)Activator.CreateInstance(type));
                    }
                }
                lock (_registered)
                {
                    receivers.AddRange(_registered.Where(r => r.Filter?.HasAction(intent.Action) == true).Select(r => r.Receiver));
                }
            }
            Looper.MainLooper.Post(() =>
            {
                foreach (var receiver in receivers)
                {
                    receiver.OnReceive(context, intent);
                }
            });
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Name { get; set; }
        public string Permission { get; set; }
        public string Label { get; set; }
    }

    public sealed class ClipData : Java.Lang.Object
    {
        ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        public string Label { get; }
        public string Text { get; }

        public static ClipData NewPlainText(string label, string text) => new ClipData(label, text);

        public override string ToString() => Text;
    }

    public sealed class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }

        public bool HasPrimaryClip => PrimaryClip != null;
    }

    public sealed class ContentValues : Java.Lang.Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void Put(string key, string value) => _values[key] = value;
        public void Put(string key, int value) => _values[key] = value;
        public void Put(string key, long value) => _values[key] = value;
        public void Put(string key, bool value) => _values[key] = value;
        public void Put(string key, double value) => _values[key] = value;

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public object Get(string key) => _values.TryGetValue(key, out var value) ? value : null;

        public string GetAsString(string key) => Get(key)?.ToString();

        public ICollection<string> KeySet() => _values.Keys;

        public override string ToString() => string.Join(" ", _values.Select(p => p.Key + "=" + p.Value));
    }

    // Rows per content URI (the device can seed contacts with AddRow) and a file behind each inserted row.
    public sealed class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();

        static readonly Dictionary<string, List<ContentValues>> _tables = new Dictionary<string, List<ContentValues>>();
        static long _nextId = 1;

        public static void AddRow(Android.Net.Uri table, ContentValues row)
        {
            lock (_tables)
            {
                if (!row.ContainsKey("_id"))
                {
                    row.Put("_id", _nextId++);
                }
                Rows(table.ToString()).Add(row);
            }
        }

        public static IReadOnlyList<ContentValues> GetRows(Android.Net.Uri table)
        {
            lock (_tables)
            {
                return Rows(table.ToString()).ToList();
            }
        }

        static List<ContentValues> Rows(string table)
        {
            if (!_tables.TryGetValue(table, out var rows))
            {
                _tables[table] = rows = new List<ContentValues>();
            }
            return rows;
        }

        // Local file that holds a content URI's data: a media row's file (relative_path/_display_name under the
        // device storage, as MediaStore keeps it), else one under DataRoot/content.
        public static string FileFor(Android.Net.Uri uri)
        {
            if (uri.Scheme == "file")
            {
                return uri.Path;
            }
            var text = uri.ToString();
            var slash = text.LastIndexOf('/');
            if (slash > 0 && long.TryParse(text.Substring(slash + 1), out var id))
            {
                lock (_tables)
                {
                    var row = Rows(text.Substring(0, slash)).FirstOrDefault(r => Convert.ToInt64(r.Get("_id")) == id);
                    if (row?.GetAsString("_data") is string data)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(data));
                        return data;
                    }
                }
            }
            var path = Path.Combine(Application.DataRoot, "content", (uri.Host ?? "none") + (uri.Path ?? string.Empty).Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }

        public Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
        {
            long id;
            lock (_tables)
            {
                id = _nextId++;
                values.Put("_id", id);
                if (values.GetAsString("_display_name") is string name && !values.ContainsKey("_data"))
                {
                    values.Put("_data", Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, values.GetAsString("relative_path") ?? string.Empty, name));
                }
                Rows(uri.ToString()).Add(values);
            }
            return Android.Net.Uri.Parse(uri.ToString().TrimEnd('/') + "/" + id);
        }

        /// <summary>
        /// The where clause and selectionArgs are ignored here; only a trailing numeric id in the
        /// URI removes rows. On Android both are handed to the provider.
        /// </summary>
        public int Delete(Android.Net.Uri uri, string where, string[] selectionArgs)
        {
            var file = FileFor(uri);
            var text = uri.ToString();
            var slash = text.LastIndexOf('/');
            var removed = 0;
            if (slash > 0 && long.TryParse(text.Substring(slash + 1), out var id))
            {
                lock (_tables)
                {
                    removed = Rows(text.Substring(0, slash)).RemoveAll(r => Convert.ToInt64(r.Get("_id")) == id);
                }
            }
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            return removed;
        }

        public Stream OpenOutputStream(Android.Net.Uri uri) => new FileStream(FileFor(uri), FileMode.Create);

        public Stream OpenInputStream(Android.Net.Uri uri) => new FileStream(FileFor(uri), FileMode.Open, FileAccess.Read);

        // Rows of the table with the projected columns; the selection is not evaluated.
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            lock (_tables)
            {
                var rows = Rows(uri.ToString()).ToList();
                var columns = projection ?? rows.SelectMany(r => r.KeySet()).Distinct().ToArray();
                return new ListCursor(columns, rows);
            }
        }

        sealed class ListCursor : Java.Lang.Object, ICursor
        {
            readonly string[] _columns;
            readonly List<ContentValues> _rows;
            int _position = -1;

            public ListCursor(string[] columns, List<ContentValues> rows)
            {
                _columns = columns;
                _rows = rows;
            }

            public int Count => _rows.Count;

            public int GetColumnIndex(string columnName) => Array.IndexOf(_columns, columnName);

            public bool MoveToNext() => ++_position < _rows.Count;

            public bool MoveToFirst()
            {
                _position = 0;
                return _rows.Count > 0;
            }

            object Value(int column) => column < 0 ? null : _rows[_position].Get(_columns[column]);

            public string GetString(int columnIndex) => Value(columnIndex)?.ToString();

            public long GetLong(int columnIndex) => Convert.ToInt64(Value(columnIndex) ?? 0);

            public int GetInt(int columnIndex) => Convert.ToInt32(Value(columnIndex) ?? 0);

            public void Close()
            {
            }
        }
    }
}

namespace Android.Database
{
    public interface ICursor : Android.Runtime.IJavaObject
    {
        int Count { get; }
        int GetColumnIndex(string columnName);
        bool MoveToNext();
        bool MoveToFirst();
        string GetString(int columnIndex);
        long GetLong(int columnIndex);
        int GetInt(int columnIndex);
        void Close();
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        SensorPortrait = 7,
        FullSensor = 10,
        Locked = 14,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        KeyboardHidden = 0x20,
        ScreenSize = 0x400,
        UiMode = 0x200,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 0x1,
        Signatures = 0x40,
        MetaData = 0x80,
        SigningCertificates = 0x8000000,
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public ApplicationInfo(string packageName)
        {
            PackageName = packageName;
        }

        public string PackageName { get; }
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public ActivityInfo(string packageName, string name)
        {
            PackageName = packageName;
            Name = name;
            ApplicationInfo = new ApplicationInfo(packageName);
        }

        public string PackageName { get; }
        public string Name { get; }
        public ApplicationInfo ApplicationInfo { get; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ResolveInfo(ActivityInfo activityInfo)
        {
            ActivityInfo = activityInfo;
        }

        public ActivityInfo ActivityInfo { get; }
    }

    public sealed class Signature : Java.Lang.Object
    {
        readonly byte[] _bytes;

        public Signature(byte[] bytes)
        {
            _bytes = bytes;
        }

        public byte[] ToByteArray() => (byte[])_bytes.Clone();

        public string ToCharsString() => string.Concat(_bytes.Select(b => b.ToString("x2")));
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
        public long LongVersionCode => VersionCode;
        public Signature[] Signatures { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        // Other apps installed on the device (package names); the app itself is always there.
        public static readonly List<string> InstalledPackages = new List<string>();

        /// <summary>
        /// The flags are ignored in this stub, so Signatures is always filled; Android fills
        /// signatures only when asked through the flags.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var own = packageName == Application.AppPackageName;
            if (!own && !InstalledPackages.Contains(packageName))
            {
                throw new NameNotFoundException(packageName);
            }
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = own ? Application.VersionName : "1.0",
                VersionCode = own ? Application.VersionCode : 1,
                // The stand-in signs every package with a certificate made from its name.
                Signatures = new[] { new Signature(System.Text.Encoding.UTF8.GetBytes("stand-in-certificate:" + packageName)) },
            };
        }

        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);

        // Sending text can go to every installed app; nothing else resolves outside the app.
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            var result = new List<ResolveInfo>();
            var own = ActivityStack.ResolveType(intent);
            if (own != null)
            {
                result.Add(new ResolveInfo(new ActivityInfo(Application.AppPackageName, own.FullName)));
            }
            if (intent.Action == Intent.ActionSend)
            {
                result.AddRange(InstalledPackages.Select(p => new ResolveInfo(new ActivityInfo(p, p + ".ShareActivity"))));
            }
            return result;
        }

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, int flags) => QueryIntentActivities(intent, (PackageInfoFlags)flags);

        /// <summary>
        /// The app's own package gives null here, since it is not in InstalledPackages. The intent
        /// has no launcher category or component. Android returns the package's launcher activity
        /// intent, also for the app itself.
        /// </summary>
        public Intent GetLaunchIntentForPackage(string packageName) =>
            InstalledPackages.Contains(packageName) ? new Intent(Intent.ActionMain).SetPackage(packageName) : null;

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}

namespace Android.Content.Res
{
    // Resource ids come from the app's Resource designer class (found by reflection in the loaded assemblies);
    // string texts from the app's packaged values (Apk).
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources AppResources = new Resources();

        static readonly object _gate = new object();
        static int _scannedAssemblies = -1;
        static readonly Dictionary<string, Dictionary<string, int>> _byType = new Dictionary<string, Dictionary<string, int>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<int, (string Type, string Name)> _byId = new Dictionary<int, (string, string)>();

        static readonly Dictionary<string, string> _typeNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["anim"] = "Animation",
            ["animator"] = "Animator",
            ["attr"] = "Attribute",
            ["bool"] = "Boolean",
            ["dimen"] = "Dimension",
            ["plurals"] = "Plurals",
        };

        /// <summary>
        /// Fixed values for any device in this stub: 1080 by 2160 pixels at density 3.
        /// </summary>
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics
        {
            WidthPixels = 1080,
            HeightPixels = 2160,
            Density = 3f,
            DensityDpi = Android.Util.DisplayMetricsDensity.Xxhigh,
            ScaledDensity = 3f,
            Xdpi = 480f,
            Ydpi = 480f,
        };

        static void Scan()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (assemblies.Length == _scannedAssemblies)
            {
                return;
            }
            _scannedAssemblies = assemblies.Length;
            _byType.Clear();
            _byId.Clear();
            foreach (var assembly in assemblies.Where(a => !a.IsDynamic && a != typeof(Resources).Assembly))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var resource in types.Where(t => t.Name == "Resource" && !t.IsNested))
                {
                    foreach (var nested in resource.GetNestedTypes())
                    {
                        if (!_byType.TryGetValue(nested.Name, out var names))
                        {
                            _byType[nested.Name] = names = new Dictionary<string, int>();
                        }
                        foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        {
                            var value = (int)field.GetValue(null);
                            names[field.Name] = value;
                            if (!_byId.ContainsKey(value))
                            {
                                _byId[value] = (nested.Name, field.Name);
                            }
                        }
                    }
                }
            }
            // Framework ids (android.R) name views too, after the app's.
            foreach (var nested in typeof(Android.Resource).GetNestedTypes())
            {
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    _byId.TryAdd((int)field.GetValue(null), (nested.Name, "android:" + field.Name));
                }
            }
        }

        static string TypeName(string defType) =>
            _typeNames.TryGetValue(defType, out var name) ? name : char.ToUpperInvariant(defType[0]) + defType.Substring(1);

        // The const of that name in Resource.<DefType> (exact name first, then ignoring case); 0 if none.
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(defType))
            {
                return 0;
            }
            lock (_gate)
            {
                Scan();
                if (!_byType.TryGetValue(TypeName(defType), out var names))
                {
                    return 0;
                }
                if (names.TryGetValue(name, out var id))
                {
                    return id;
                }
                return names.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
            }
        }

        static (string Type, string Name)? Entry(int id)
        {
            lock (_gate)
            {
                Scan();
                return _byId.TryGetValue(id, out var entry) ? entry : ((string, string)?)null;
            }
        }

        public string GetResourceEntryName(int resid) => Entry(resid)?.Name ?? throw new NotFoundException("Unable to find resource ID #0x" + resid.ToString("x"));

        public string GetResourceTypeName(int resid) => Entry(resid)?.Type ?? throw new NotFoundException("Unable to find resource ID #0x" + resid.ToString("x"));

        /// <summary>
        /// The type part is the designer class's nested name in lower case, so an anim id gives
        /// "animation" rather than Android's "anim". Framework ids get the app's package and an
        /// "android:" entry name.
        /// </summary>
        public string GetResourceName(int resid) => Application.AppPackageName + ":" + GetResourceTypeName(resid).ToLowerInvariant() + "/" + GetResourceEntryName(resid);

        // The text of the string resource in the app's values (Apk); an id without one is not found, as on Android.
        public string GetString(int id) =>
            GetResourceTypeName(id) == "String" && Apk.Strings.TryGetValue(GetResourceEntryName(id), out var text)
                ? text
                : throw new NotFoundException("String resource ID #0x" + id.ToString("x"));

        // The text formatted with the arguments, as Java's String.format does.
        public string GetString(int id, params Java.Lang.Object[] formatArgs) => Apk.JavaFormat(GetString(id), formatArgs);

        public string GetText(int id) => GetString(id);

        /// <summary>
        /// This and the getters below ignore the id in this stub and return empty or zero values,
        /// or black. Android reads the resource and throws NotFoundException for an unknown id.
        /// </summary>
        public string[] GetStringArray(int id) => new string[0];

        public float GetDimension(int id) => 0f;

        public int GetDimensionPixelSize(int id) => 0;

        public int GetInteger(int id) => 0;

        public bool GetBoolean(int id) => false;

        public Android.Graphics.Color GetColor(int id) => Android.Graphics.Color.Black;

        public Android.Graphics.Color GetColor(int id, Theme theme) => GetColor(id);

        public ColorStateList GetColorStateList(int id) => new ColorStateList(GetColor(id));

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.ResourceDrawable(id);

        public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);

        public sealed class Theme : Java.Lang.Object
        {
        }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(Android.Graphics.Color color)
        {
            DefaultColor = color;
        }

        public Android.Graphics.Color DefaultColor { get; }

        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(color);

        public override string ToString() => DefaultColor.ToString();
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object, IParcelable
    {
        readonly string _text;
        readonly global::System.Uri _parsed;

        Uri(string text)
        {
            _text = text;
            global::System.Uri.TryCreate(text, UriKind.Absolute, out _parsed);
        }

        public static Uri Parse(string uriString) => uriString == null ? null : new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public static Uri WithAppendedPath(Uri baseUri, string pathSegment) => new Uri(baseUri._text.TrimEnd('/') + "/" + pathSegment);

        public string Scheme
        {
            get
            {
                var colon = _text.IndexOf(':');
                return colon > 0 ? _text.Substring(0, colon) : null;
            }
        }

        public string Host => _parsed != null && !string.IsNullOrEmpty(_parsed.Host) ? _parsed.Host : null;

        /// <summary>
        /// An explicitly written default port, such as 80 in an http URI, gives -1 here because
        /// System.Uri reports it as the default; Android returns the port as written.
        /// </summary>
        public int Port => _parsed == null || _parsed.IsDefaultPort || string.IsNullOrEmpty(_parsed.Host) ? -1 : _parsed.Port;

        public string Path => _parsed != null ? global::System.Uri.UnescapeDataString(_parsed.AbsolutePath) : null;

        public string EncodedPath => _parsed?.AbsolutePath;

        public string Query
        {
            get
            {
                var q = _text.IndexOf('?');
                if (q < 0)
                {
                    return null;
                }
                var query = _text.Substring(q + 1);
                var hash = query.IndexOf('#');
                return global::System.Uri.UnescapeDataString(hash >= 0 ? query.Substring(0, hash) : query);
            }
        }

        public string Fragment
        {
            get
            {
                var hash = _text.IndexOf('#');
                return hash < 0 ? null : _text.Substring(hash + 1);
            }
        }

        public string LastPathSegment => PathSegments.LastOrDefault();

        public IList<string> PathSegments => (Path ?? string.Empty).Split('/', StringSplitOptions.RemoveEmptyEntries);

        IEnumerable<(string Key, string Value)> Parameters()
        {
            var q = _text.IndexOf('?');
            if (q < 0)
            {
                yield break;
            }
            var query = _text.Substring(q + 1);
            var hash = query.IndexOf('#');
            if (hash >= 0)
            {
                query = query.Substring(0, hash);
            }
            foreach (var part in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var eq = part.IndexOf('=');
                var key = global::System.Uri.UnescapeDataString(eq < 0 ? part : part.Substring(0, eq));
                var value = eq < 0 ? string.Empty : global::System.Uri.UnescapeDataString(part.Substring(eq + 1).Replace('+', ' '));
                yield return (key, value);
            }
        }

        public string GetQueryParameter(string key) => Parameters().Where(p => p.Key == key).Select(p => p.Value).FirstOrDefault();

        public IList<string> GetQueryParameters(string key) => Parameters().Where(p => p.Key == key).Select(p => p.Value).ToList();

        public ICollection<string> QueryParameterNames => Parameters().Select(p => p.Key).Distinct().ToList();

        public bool GetBooleanQueryParameter(string key, bool defaultValue)
        {
            var value = GetQueryParameter(key);
            if (value == null)
            {
                return defaultValue;
            }
            value = value.ToLowerInvariant();
            return value != "false" && value != "0";
        }

        public override string ToString() => _text;

        public override bool Equals(object obj) => obj is Uri other && other._text == _text;

        public override int GetHashCode() => _text.GetHashCode();
    }
}
