// Stand-in for Mono.Android (not served by any registry; no Android runtime here): Android.OS — the members the
// project calls. Looper.MainLooper owns one dedicated UI thread with a message queue (a SynchronizationContext on
// that thread sends awaits back to it); Handler posts to it; Bundle is a typed key/value map.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper : Java.Lang.Object
    {
        /// <summary>
        /// Unlike Android, where the main looper runs on the app's own main thread, this one owns a
        /// background thread that starts on first use of MainLooper.
        /// </summary>
        static readonly Lazy<Looper> _main = new Lazy<Looper>(() => new Looper("main"));

        readonly object _gate = new object();
        readonly List<(DateTime Due, long Seq, Action Action)> _queue = new List<(DateTime, long, Action)>();
        long _seq;
        bool _busy;
        readonly Thread _thread;

        Looper(string name)
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = name };
            _thread.Start();
        }

        public static Looper MainLooper => _main.Value;

        /// <summary>
        /// Android returns the looper of any looper thread; here only the main looper's own thread
        /// gets a non-null result.
        /// </summary>
        public static Looper MyLooper() => _main.IsValueCreated && _main.Value.IsCurrentThread ? _main.Value : null;

        public Thread Thread => _thread;

        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        // Raised (on the UI thread) when a posted action throws; the loop goes on with the next message.
        public static event EventHandler<UnhandledExceptionEventArgs> UnhandledException;

        public void Post(Action action) => PostAtTime(action, DateTime.UtcNow);

        public void PostDelayed(Action action, long delayMillis) => PostAtTime(action, DateTime.UtcNow.AddMilliseconds(Math.Max(0, delayMillis)));

        void PostAtTime(Action action, DateTime due)
        {
            lock (_gate)
            {
                _queue.Add((due, _seq++, action));
                Monitor.PulseAll(_gate);
            }
        }

        public void RemoveCallbacks(Action action)
        {
            lock (_gate)
            {
                _queue.RemoveAll(m => m.Action == action);
                Monitor.PulseAll(_gate);
            }
        }

        // Runs the action on the UI thread (inline when already there) and waits for it; rethrows what it threw.
        public void PostAndWait(Action action)
        {
            if (IsCurrentThread)
            {
                action();
                return;
            }
            System.Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(() =>
            {
                try
                {
                    action();
                }
                catch (System.Exception e)
                {
                    error = e;
                }
                finally
                {
                    done.Set();
                }
            });
            done.Wait();
            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        public T PostAndWait<T>(Func<T> func)
        {
            var result = default(T);
            PostAndWait(() => { result = func(); });
            return result;
        }

        // True when nothing runs on the UI thread and no message is due (delayed messages not yet due don't count).
        public bool IsIdle
        {
            get
            {
                lock (_gate)
                {
                    return !_busy && !_queue.Any(m => m.Due <= DateTime.UtcNow);
                }
            }
        }

        // The time the next delayed message is due, if any.
        public DateTime? NextDue
        {
            get
            {
                lock (_gate)
                {
                    return _queue.Count == 0 ? (DateTime?)null : _queue.Min(m => m.Due);
                }
            }
        }

        // Waits until the queue is idle (see IsIdle); false on timeout.
        public bool WaitIdle(TimeSpan timeout)
        {
            if (IsCurrentThread)
            {
                return false;
            }
            var end = DateTime.UtcNow + timeout;
            lock (_gate)
            {
                while (_busy || _queue.Any(m => m.Due <= DateTime.UtcNow))
                {
                    var left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                    {
                        return false;
                    }
                    Monitor.Wait(_gate, left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50));
                }
                return true;
            }
        }

        public bool WaitIdle() => WaitIdle(TimeSpan.FromSeconds(30));

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            while (true)
            {
                Action action;
                lock (_gate)
                {
                    _busy = false;
                    Monitor.PulseAll(_gate);
                    while (true)
                    {
                        var now = DateTime.UtcNow;
                        var next = _queue.Count == 0 ? -1 : Enumerable.Range(0, _queue.Count).OrderBy(i => _queue[i].Due).ThenBy(i => _queue[i].Seq).First();
                        if (next >= 0 && _queue[next].Due <= now)
                        {
                            action = _queue[next].Action;
                            _queue.RemoveAt(next);
                            break;
                        }
                        var wait = next < 0 ? TimeSpan.FromMilliseconds(500) : _queue[next].Due - now;
                        Monitor.Wait(_gate, wait > TimeSpan.FromMilliseconds(500) ? TimeSpan.FromMilliseconds(500) : wait);
                    }
                    _busy = true;
                }
                try
                {
                    // An exception thrown here is logged or raised to UnhandledException and the
                    // loop goes on, whereas on Android an uncaught exception on the main thread
                    // ends the process.
                    action();
                }
                catch (System.Exception e)
                {
                    if (UnhandledException == null)
                    {
                        Console.Error.WriteLine("[Looper] unhandled exception on the UI thread: " + e);
                    }
                    UnhandledException?.Invoke(this, new UnhandledExceptionEventArgs(e, false));
                }
            }
        }

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper _looper;

            public LooperSynchronizationContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => _looper.PostAndWait(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        /// <summary>
        /// On a thread without a looper, Android's parameterless Handler constructor throws; this
        /// stub quietly falls back to the main looper.
        /// </summary>
        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper)
        {
        }

        public Handler(Looper looper)
        {
            Looper = looper;
        }

        public Looper Looper { get; }

        public bool Post(Action action)
        {
            Looper.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Looper.PostDelayed(action, delayMillis);
            return true;
        }

        public bool Post(Java.Lang.IRunnable runnable) => Post(runnable.Run);

        public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis) => PostDelayed(runnable.Run, delayMillis);

        public void RemoveCallbacks(Action action) => Looper.RemoveCallbacks(action);
    }

    public interface IParcelable : Android.Runtime.IJavaObject
    {
    }

    public interface IBinder : Android.Runtime.IJavaObject
    {
    }

    internal sealed class Binder : Java.Lang.Object, IBinder
    {
    }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle other)
        {
            PutAll(other);
        }

        /// <summary>
        /// Android's Bundle.EMPTY is one shared immutable instance; here each read gives a new
        /// mutable Bundle.
        /// </summary>
        public static Bundle Empty => new Bundle();

        public int Size() => _values.Count;

        public bool IsEmpty => _values.Count == 0;

        public ICollection<string> KeySet() => _values.Keys.ToList();

        public bool ContainsKey(string key) => key != null && _values.ContainsKey(key);

        public void Remove(string key) => _values.Remove(key);

        public void Clear() => _values.Clear();

        public void PutAll(Bundle other)
        {
            if (other == null)
            {
                return;
            }
            foreach (var pair in other._values)
            {
                _values[pair.Key] = pair.Value;
            }
        }

        internal void PutValue(string key, object value) => _values[key] = value;

        internal object GetValue(string key) => key != null && _values.TryGetValue(key, out var value) ? value : null;

        public Java.Lang.Object Get(string key) => Java.Lang.Object.Box(GetValue(key));

        public void PutString(string key, string value) => _values[key] = value;

        public void PutInt(string key, int value) => _values[key] = value;

        public void PutLong(string key, long value) => _values[key] = value;

        public void PutBoolean(string key, bool value) => _values[key] = value;

        public void PutDouble(string key, double value) => _values[key] = value;

        public void PutFloat(string key, float value) => _values[key] = value;

        public void PutBundle(string key, Bundle value) => _values[key] = value;

        public void PutParcelable(string key, IParcelable value) => _values[key] = value;

        public void PutStringArray(string key, string[] value) => _values[key] = value;

        public void PutByteArray(string key, byte[] value) => _values[key] = value;

        public void PutIntArray(string key, int[] value) => _values[key] = value;

        public void PutStringArrayList(string key, IList<string> value) => _values[key] = value;

        /// <summary>
        /// A stored value that is not a string gives null on Android; here it is turned into text
        /// with ToString.
        /// </summary>
        public string GetString(string key) => GetValue(key)?.ToString();

        public string GetString(string key, string defaultValue) => ContainsKey(key) ? GetString(key) : defaultValue;

        /// <summary>
        /// On Android a value of another type gives the default; here Convert changes it, so a long
        /// or a numeric string is accepted and text that is not a number throws.
        /// </summary>
        public int GetInt(string key, int defaultValue = 0) => GetValue(key) is object v ? Convert.ToInt32(v) : defaultValue;

        public long GetLong(string key, long defaultValue = 0) => GetValue(key) is object v ? Convert.ToInt64(v) : defaultValue;

        public bool GetBoolean(string key, bool defaultValue = false) => GetValue(key) is object v ? Convert.ToBoolean(v) : defaultValue;

        public double GetDouble(string key, double defaultValue = 0) => GetValue(key) is object v ? Convert.ToDouble(v) : defaultValue;

        public float GetFloat(string key, float defaultValue = 0) => GetValue(key) is object v ? Convert.ToSingle(v) : defaultValue;

        public Bundle GetBundle(string key) => GetValue(key) as Bundle;

        public Java.Lang.Object GetParcelable(string key) => GetValue(key) as Java.Lang.Object;

        public string[] GetStringArray(string key) => GetValue(key) as string[];

        public byte[] GetByteArray(string key) => GetValue(key) as byte[];

        public int[] GetIntArray(string key) => GetValue(key) as int[];

        public IList<string> GetStringArrayList(string key) => GetValue(key) as IList<string>;

        public override string ToString() => "Bundle[{" + string.Join(", ", _values.Select(p => p.Key + "=" + p.Value)) + "}]";
    }

    public enum BuildVersionCodes
    {
        Base = 1,
        JellyBean = 16,
        JellyBeanMr1 = 17,
        Kitkat = 19,
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
    }

    public static class Build
    {
        /// <summary>
        /// These device fields are read-only on Android; here they are settable and start with
        /// fixed values.
        /// </summary>
        public static string Manufacturer { get; set; } = "Stand-in";

        public static string Model { get; set; } = "Console device";

        public static string Brand => Manufacturer;

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.R;

            public static string Release { get; set; } = "11";
        }
    }

    public static class Environment
    {
        public static string DirectoryPictures => "Pictures";

        public static string DirectoryDownloads => "Download";

        public static string DirectoryDocuments => "Documents";

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(System.IO.Path.Combine(Android.App.Application.DataRoot, "sdcard"));

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var dir = System.IO.Path.Combine(ExternalStorageDirectory.Path, type ?? string.Empty);
            // Android does not create this directory, and the caller must make it; here it is
            // always created before returning.
            System.IO.Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }
    }
}
