// Stand-in for Mono.Android (not served by any registry; no Android runtime here): Android.Text (+ .Method),
// Android.Util, Android.Webkit, Android.Provider, Android.Media — the members the project calls. A WebView keeps its
// URL and history and raises its clients' page events when it loads (the device drives pages with Navigate,
// FailLoad and CallJavascriptInterface); Log keeps its entries; LruCache evicts by the sizes SizeOf gives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Java.Lang;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        ClassDatetime = 4,
        TextVariationEmailAddress = 32,
        TextVariationPassword = 128,
        TextVariationVisiblePassword = 144,
        NumberFlagSigned = 4096,
        NumberFlagDecimal = 8192,
        NumberVariationPassword = 16,
        TextFlagCapWords = 8192,
        TextFlagMultiLine = 131072,
        TextFlagNoSuggestions = 524288,
    }

    public enum FromHtmlOptions
    {
        ModeLegacy = 0,
        ModeCompact = 63,
    }

    public interface ISpanned : ICharSequence
    {
    }

    public interface ISpannable : ISpanned
    {
    }

    public interface IEditable : ICharSequence
    {
        IEditable Append(string text);
        IEditable Replace(int st, int en, string text);
        IEditable Insert(int where, string text);
        IEditable Delete(int st, int en);
        void Clear();
    }

    public interface IInputFilter : IJavaObject
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public interface ITextWatcher : IJavaObject
    {
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
        void AfterTextChanged(IEditable s);
    }

    public class SpannedString : Java.Lang.Object, ISpanned
    {
        readonly string _text;

        public SpannedString(string source)
        {
            _text = source ?? string.Empty;
        }

        public SpannedString(ICharSequence source) : this(source?.ToString())
        {
        }

        public char CharAt(int index) => _text[index];

        public int Length() => _text.Length;

        public ICharSequence SubSequence(int start, int end) => new SpannedString(_text.Substring(start, end - start));

        public override string ToString() => _text;

        public IEnumerator<char> GetEnumerator() => _text.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SpannableString : SpannedString, ISpannable
    {
        public SpannableString(string source) : base(source)
        {
        }

        public SpannableString(ICharSequence source) : base(source)
        {
        }
    }

    // FromHtml gives the text of the markup: tags dropped, <br> and paragraph ends as new lines, entities decoded.
    public static class Html
    {
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);

        /// <summary>
        /// The flags are ignored, so block ends always become two new lines, while Android's
        /// compact mode separates blocks with one. Only plain text is kept, with none of the style
        /// spans in Android's Spanned result.
        /// </summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var text = source ?? string.Empty;
            text = Regex.Replace(text, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</(p|div|h[1-6]|li)>", "\n\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]+>", string.Empty);
            text = System.Net.WebUtility.HtmlDecode(text);
            return new SpannedString(text.Trim());
        }
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);

        public static bool IsEmpty(ICharSequence str) => str == null || str.Length() == 0;

        public enum TruncateAt
        {
            None = -1,
            Start = 0,
            Middle = 1,
            End = 2,
            Marquee = 3,
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable)
        {
            Editable = editable;
        }

        public IEditable Editable { get; }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : IJavaObject
    {
    }

    public interface ITransformationMethod : IJavaObject
    {
    }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }

    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
}

namespace Android.Util
{
    // The attributes of a layout file's element.
    public interface IAttributeSet : IJavaObject
    {
        int AttributeCount { get; }

        string GetAttributeName(int index);

        string GetAttributeValue(int index);

        string GetAttributeValue(string namespaceUri, string name);

        int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue);
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }

    public enum DisplayMetricsDensity
    {
        Low = 120,
        Medium = 160,
        Default = 160,
        High = 240,
        Xhigh = 320,
        Xxhigh = 480,
        Xxxhigh = 640,
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; } = 1f;
        public DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.Default;
        public float ScaledDensity { get; set; } = 1f;
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt: return value * metrics.Xdpi / 72f;
                case ComplexUnitType.In: return value * metrics.Xdpi;
                case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
                default: return value;
            }
        }
    }

    public enum LogPriority
    {
        Verbose = 2,
        Debug = 3,
        Info = 4,
        Warn = 5,
        Error = 6,
        Assert = 7,
    }

    // The log: entries are kept (last 1000) and raised with Written; Echo also writes them to stderr.
    public static class Log
    {
        static readonly List<(LogPriority Priority, string Tag, string Message)> _entries = new List<(LogPriority, string, string)>();

        public static bool Echo { get; set; } = System.Environment.GetEnvironmentVariable("ANDROID_STANDIN_LOG") == "1";

        public static event Action<LogPriority, string, string> Written;

        public static IReadOnlyList<(LogPriority Priority, string Tag, string Message)> Entries
        {
            get
            {
                lock (_entries)
                {
                    return _entries.ToList();
                }
            }
        }

        static int Write(LogPriority priority, string tag, string msg)
        {
            lock (_entries)
            {
                _entries.Add((priority, tag, msg));
                if (_entries.Count > 1000)
                {
                    _entries.RemoveAt(0);
                }
            }
            if (Echo)
            {
                Console.Error.WriteLine($"{priority.ToString()[0]}/{tag}: {msg}");
            }
            Written?.Invoke(priority, tag, msg);
            return msg?.Length ?? 0;
        }

        public static int Verbose(string tag, string msg) => Write(LogPriority.Verbose, tag, msg);
        public static int Debug(string tag, string msg) => Write(LogPriority.Debug, tag, msg);
        public static int Info(string tag, string msg) => Write(LogPriority.Info, tag, msg);
        public static int Warn(string tag, string msg) => Write(LogPriority.Warn, tag, msg);
        public static int Error(string tag, string msg) => Write(LogPriority.Error, tag, msg);
        public static int WriteLine(LogPriority priority, string tag, string msg) => Write(priority, tag, msg);
    }

    public sealed class Pair : Java.Lang.Object
    {
        public Pair(Java.Lang.Object first, Java.Lang.Object second)
        {
            First = first;
            Second = second;
        }

        public Java.Lang.Object First { get; }
        public Java.Lang.Object Second { get; }

        public static Pair Create(Java.Lang.Object a, Java.Lang.Object b) => new Pair(a, b);
    }

    // Least-recently-used cache measured by SizeOf (1 per entry unless overridden).
    public class LruCache : Java.Lang.Object
    {
        readonly LinkedList<(Java.Lang.Object Key, Java.Lang.Object Value, int Size)> _entries = new LinkedList<(Java.Lang.Object, Java.Lang.Object, int)>();
        int _size;

        public LruCache(int maxSize)
        {
            MaxSize = maxSize;
        }

        public int MaxSize { get; private set; }

        public int Size() => _size;

        protected virtual int SizeOf(Java.Lang.Object key, Java.Lang.Object value) => 1;

        protected virtual void EntryRemoved(bool evicted, Java.Lang.Object key, Java.Lang.Object oldValue, Java.Lang.Object newValue)
        {
        }

        LinkedListNode<(Java.Lang.Object Key, Java.Lang.Object Value, int Size)> Node(Java.Lang.Object key)
        {
            for (var node = _entries.First; node != null; node = node.Next)
            {
                if (Equals(node.Value.Key, key))
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Null keys are looked up like any other key here, while Android's LruCache.get throws
        /// NullPointerException for a null key.
        /// </summary>
        public Java.Lang.Object Get(Java.Lang.Object key)
        {
            lock (_entries)
            {
                var node = Node(key);
                if (node == null)
                {
                    return null;
                }
                _entries.Remove(node);
                _entries.AddFirst(node);
                return node.Value.Value;
            }
        }

        /// <summary>
        /// Null keys and values are stored here, while Android's LruCache.put throws
        /// NullPointerException for either.
        /// </summary>
        public Java.Lang.Object Put(Java.Lang.Object key, Java.Lang.Object value)
        {
            Java.Lang.Object previous = null;
            lock (_entries)
            {
                var node = Node(key);
                if (node != null)
                {
                    previous = node.Value.Value;
                    _size -= node.Value.Size;
                    _entries.Remove(node);
                }
                var size = SizeOf(key, value);
                _entries.AddFirst((key, value, size));
                _size += size;
            }
            if (previous != null)
            {
                EntryRemoved(false, key, previous, value);
            }
            TrimToSize(MaxSize);
            return previous;
        }

        /// <summary>
        /// The entry is removed without calling EntryRemoved, whereas Android's LruCache.remove
        /// calls entryRemoved(false, key, value, null) after removing it.
        /// </summary>
        public Java.Lang.Object Remove(Java.Lang.Object key)
        {
            lock (_entries)
            {
                var node = Node(key);
                if (node == null)
                {
                    return null;
                }
                _entries.Remove(node);
                _size -= node.Value.Size;
                return node.Value.Value;
            }
        }

        public void TrimToSize(int maxSize)
        {
            while (true)
            {
                (Java.Lang.Object Key, Java.Lang.Object Value, int Size) last;
                lock (_entries)
                {
                    if (_size <= maxSize || _entries.Last == null)
                    {
                        return;
                    }
                    last = _entries.Last.Value;
                    _entries.RemoveLast();
                    _size -= last.Size;
                }
                EntryRemoved(true, last.Key, last.Value, null);
            }
        }

        public void EvictAll() => TrimToSize(-1);

        public void Resize(int maxSize)
        {
            MaxSize = maxSize;
            TrimToSize(maxSize);
        }
    }

    [Flags]
    public enum Base64Flags
    {
        Default = 0,
        NoPadding = 1,
        NoWrap = 2,
        UrlSafe = 8,
    }

    public static class Base64
    {
        public static string EncodeToString(byte[] input, Base64Flags flags)
        {
            var text = Convert.ToBase64String(input);
            if (flags.HasFlag(Base64Flags.UrlSafe))
            {
                text = text.Replace('+', '-').Replace('/', '_');
            }
            if (flags.HasFlag(Base64Flags.NoPadding))
            {
                text = text.TrimEnd('=');
            }
            if (!flags.HasFlag(Base64Flags.NoWrap))
            {
                text = Regex.Replace(text, ".{76}", "$0\n") + "\n";
            }
            return text;
        }

        public static byte[] Encode(byte[] input, Base64Flags flags) => System.Text.Encoding.ASCII.GetBytes(EncodeToString(input, flags));

        /// <summary>
        /// The flags are ignored and both the standard and URL-safe alphabets are accepted, while
        /// Android's decoder accepts only the alphabet its flags select. Bad input throws .NET's
        /// FormatException from Convert.FromBase64String where Android throws
        /// IllegalArgumentException.
        /// </summary>
        public static byte[] Decode(string str, Base64Flags flags)
        {
            var text = Regex.Replace(str ?? string.Empty, @"\s", string.Empty).Replace('-', '+').Replace('_', '/');
            text = text.PadRight(text.Length + (4 - text.Length % 4) % 4, '=');
            return Convert.FromBase64String(text);
        }

        public static byte[] Decode(byte[] input, Base64Flags flags) => Decode(System.Text.Encoding.ASCII.GetString(input), flags);
    }
}

namespace Android.Webkit
{
    public enum ClientError
    {
        Unknown = -1,
        HostLookup = -2,
        UnsupportedAuthScheme = -3,
        Authentication = -4,
        ProxyAuthentication = -5,
        Connect = -6,
        Io = -7,
        Timeout = -8,
        RedirectLoop = -9,
        UnsupportedScheme = -10,
        FailedSslHandshake = -11,
        BadUrl = -12,
        File = -13,
        FileNotFound = -14,
        TooManyRequests = -15,
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public interface IValueCallback : IJavaObject
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IWebResourceRequest : IJavaObject
    {
        Android.Net.Uri Url { get; }
        string Method { get; }
        bool IsForMainFrame { get; }
        bool HasGesture { get; }
        IDictionary<string, string> RequestHeaders { get; }
    }

    public sealed class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
    {
        public WebResourceRequest(string url, bool hasGesture = true)
        {
            Url = Android.Net.Uri.Parse(url);
            HasGesture = hasGesture;
        }

        public Android.Net.Uri Url { get; }
        public string Method => "GET";
        public bool IsForMainFrame => true;
        public bool HasGesture { get; }
        public IDictionary<string, string> RequestHeaders { get; } = new Dictionary<string, string>();
    }

    public class WebResourceError : Java.Lang.Object
    {
        public WebResourceError(ClientError errorCode, string description)
        {
            ErrorCode = errorCode;
            Description = description;
        }

        public ClientError ErrorCode { get; }
        public string Description { get; }
    }

    public class JsResult : Java.Lang.Object
    {
        // null until the page's dialog was answered; true for confirm.
        public bool? Answer { get; private set; }

        public void Confirm() => Answer = true;

        public void Cancel() => Answer = false;
    }

    public class JsPromptResult : JsResult
    {
        public string PromptValue { get; private set; }

        public void Confirm(string result)
        {
            PromptValue = result;
            Confirm();
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual void OnPageCommitVisible(WebView view, string url)
        {
        }

        public virtual void OnLoadResource(WebView view, string url)
        {
        }

        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
        }

        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request.Url?.ToString());

        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual bool OnJsAlert(WebView view, string url, string message, JsResult result) => false;

        public virtual bool OnJsConfirm(WebView view, string url, string message, JsResult result) => false;

        public virtual bool OnJsPrompt(WebView view, string url, string message, string defaultValue, JsPromptResult result) => false;

        public virtual void OnProgressChanged(WebView view, int newProgress)
        {
        }

        public virtual void OnReceivedTitle(WebView view, string title)
        {
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; } = true;
        public bool AllowFileAccess { get; set; } = true;
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 11) StandIn WebView";
        public CacheModes CacheMode { get; set; }
        public PluginState PluginStateValue { get; private set; }

        public void SetPluginState(PluginState state) => PluginStateValue = state;

        /// <summary>
        /// The value is dropped and nothing can read it back, whereas Android keeps it as the
        /// view's zoom-support setting.
        /// </summary>
        public void SetSupportZoom(bool support)
        {
        }

        public enum CacheModes
        {
            Default = -1,
            NoCache = 2,
        }

        public sealed class PluginState : Java.Lang.Object
        {
            PluginState(string name)
            {
                Name = name;
            }

            public string Name { get; }
            public static PluginState On { get; } = new PluginState("ON");
            public static PluginState Off { get; } = new PluginState("OFF");
        }
    }

    public class CookieManager : Java.Lang.Object
    {
        readonly Dictionary<string, List<string>> _cookies = new Dictionary<string, List<string>>();

        public static CookieManager Instance { get; } = new CookieManager();

        public bool AcceptCookie { get; private set; } = true;

        public void SetAcceptCookie(bool accept) => AcceptCookie = accept;

        public void SetAcceptThirdPartyCookies(WebView webview, bool accept) => webview.AcceptThirdPartyCookies = accept;

        /// <summary>
        /// Each call appends to the list kept under the exact URL string. Setting a cookie of the
        /// same name again makes GetCookie return both values, and other URLs of the same host
        /// never see it. Android's CookieManager replaces a cookie by name and matches it by domain
        /// and path.
        /// </summary>
        public void SetCookie(string url, string value)
        {
            lock (_cookies)
            {
                if (!_cookies.TryGetValue(url, out var list))
                {
                    _cookies[url] = list = new List<string>();
                }
                list.Add(value);
            }
        }

        public string GetCookie(string url)
        {
            lock (_cookies)
            {
                return _cookies.TryGetValue(url, out var list) ? string.Join("; ", list) : null;
            }
        }

        public void RemoveAllCookies(IValueCallback callback)
        {
            lock (_cookies)
            {
                _cookies.Clear();
            }
            // The callback always gets true here, while Android passes whether any cookies were
            // removed, which is false when there were none.
            callback?.OnReceiveValue(true);
        }

        public void Flush()
        {
        }
    }

    // There is no browser engine: loading a page raises the client callbacks (started, progress, commit visible,
    // finished) from the UI thread's queue. The device drives the page: Navigate (a link or redirect, asking
    // ShouldOverrideUrlLoading first), FailLoad, CallJavascriptInterface (the page calls an added interface), and
    // AnswerJsDialog for alert/confirm/prompt.
    public class WebView : ViewGroup
    {
        readonly List<string> _history = new List<string>();
        readonly Dictionary<string, Java.Lang.Object> _interfaces = new Dictionary<string, Java.Lang.Object>();
        readonly List<string> _scripts = new List<string>();
        int _index = -1;

        public WebView(Context context) : base(context)
        {
        }

        public WebView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        public WebView(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public WebView(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public static event Action<WebView, string> PageLoading;

        public WebSettings Settings { get; } = new WebSettings();

        public WebViewClient WebViewClient { get; private set; }

        public WebChromeClient WebChromeClient { get; private set; }

        public string Url => _index >= 0 ? _history[_index] : null;

        public string OriginalUrl => Url;

        public string Title { get; private set; }

        public int Progress { get; private set; }

        // Content given to LoadData/LoadDataWithBaseURL (null when an URL was loaded).
        public string Data { get; private set; }

        public bool AcceptThirdPartyCookies { get; internal set; }

        public bool IsDestroyed { get; private set; }

        public IReadOnlyDictionary<string, Java.Lang.Object> JavascriptInterfaces => _interfaces;

        public IReadOnlyList<string> EvaluatedScripts => _scripts;

        public IReadOnlyList<string> History => _history.Take(_index + 1).ToList();

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;

        public void SetWebChromeClient(WebChromeClient client) => WebChromeClient = client;

        public void AddJavascriptInterface(Java.Lang.Object @object, string name) => _interfaces[name] = @object;

        public void RemoveJavascriptInterface(string name) => _interfaces.Remove(name);

        public virtual void LoadUrl(string url)
        {
            if (url != null && url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
            {
                EvaluateJavascript(url, null);
                return;
            }
            Data = null;
            Load(url, true);
        }

        /// <summary>
        /// The extra headers are dropped here, while Android's WebView sends them with the request.
        /// </summary>
        public virtual void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders) => LoadUrl(url);

        public void LoadData(string data, string mimeType, string encoding) => LoadDataWithBaseURL(null, data, mimeType, encoding, null);

        /// <summary>
        /// mimeType, encoding and historyUrl are ignored, and the history entry is baseUrl, or
        /// about:blank when it is null. Android instead records historyUrl as the history entry.
        /// </summary>
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Data = data;
            Load(baseUrl ?? "about:blank", true);
        }

        void Load(string url, bool push)
        {
            if (push)
            {
                if (_index < _history.Count - 1)
                {
                    _history.RemoveRange(_index + 1, _history.Count - _index - 1);
                }
                _history.Add(url);
                _index = _history.Count - 1;
            }
            Progress = 0;
            PageLoading?.Invoke(this, url);
            Looper.MainLooper.Post(() =>
            {
                if (IsDestroyed)
                {
                    return;
                }
                WebViewClient?.OnPageStarted(this, url, null);
                Progress = 100;
                WebChromeClient?.OnProgressChanged(this, 100);
                WebViewClient?.OnPageCommitVisible(this, url);
                WebViewClient?.OnPageFinished(this, url);
            });
        }

        // For the device: the page navigates (a link tap or a redirect); the client may take it over.
        public void Navigate(string url)
        {
            Looper.MainLooper.PostAndWait(() =>
            {
                var request = new WebResourceRequest(url);
                if (WebViewClient?.ShouldOverrideUrlLoading(this, request) == true)
                {
                    return;
                }
                Data = null;
                Load(url, true);
            });
        }

        // For the device: the page fails to load.
        public void FailLoad(string url, ClientError error, string description)
        {
            Looper.MainLooper.PostAndWait(() => WebViewClient?.OnReceivedError(this, new WebResourceRequest(url, false), new WebResourceError(error, description)));
        }

        // For the device: how many dialogs are open. A bridge call that opens one waits for the person to answer it
        // while the page's script stays blocked in the call; CallJavascriptInterface then returns null at once.
        public static Func<int> OpenDialogs { get; set; }

        // For the device: the page's script calls a method of an interface added with AddJavascriptInterface (only
        // methods marked [JavascriptInterface], as on Android); runs on a bridge thread as on Android.
        public object CallJavascriptInterface(string name, string method, params object[] args)
        {
            if (!_interfaces.TryGetValue(name, out var target))
            {
                throw new InvalidOperationException("No javascript interface named " + name);
            }
            var candidates = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == method && m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null && m.GetParameters().Length == args.Length)
                .ToList();
            if (candidates.Count == 0)
            {
                throw new MissingMethodException(target.GetType().FullName, method);
            }
            var info = candidates[0];
            var parameters = info.GetParameters();
            var values = args.Select((a, i) => a == null || parameters[i].ParameterType.IsInstanceOfType(a)
                ? a
                : Convert.ChangeType(a, parameters[i].ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            var dialogs = OpenDialogs?.Invoke() ?? 0;
            var call = System.Threading.Tasks.Task.Run(() => info.Invoke(target, values));
            while (!System.Threading.Tasks.Task.WhenAny(call).Wait(50))
            {
                if ((OpenDialogs?.Invoke() ?? 0) > dialogs)
                {
                    return null;
                }
            }
            try
            {
                return call.GetAwaiter().GetResult();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // For the device: the page shows alert/confirm/prompt; the chrome client may handle it. Returns the result.
        public JsResult ShowJsDialog(string kind, string message, string defaultValue = null)
        {
            return Looper.MainLooper.PostAndWait(() =>
            {
                var url = Url;
                switch (kind)
                {
                    case "confirm":
                        var confirm = new JsResult();
                        WebChromeClient?.OnJsConfirm(this, url, message, confirm);
                        return confirm;
                    case "prompt":
                        var prompt = new JsPromptResult();
                        WebChromeClient?.OnJsPrompt(this, url, message, defaultValue, prompt);
                        return (JsResult)prompt;
                    default:
                        var alert = new JsResult();
                        WebChromeClient?.OnJsAlert(this, url, message, alert);
                        return alert;
                }
            });
        }

        // Scripts are recorded (there is no engine); the callback gets "null" as a page would answer an unknown call.
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            _scripts.Add(script);
            if (resultCallback != null)
            {
                Looper.MainLooper.Post(() => resultCallback.OnReceiveValue(new Java.Lang.String("null")));
            }
        }

        public bool CanGoBack() => _index > 0;

        public bool CanGoForward() => _index < _history.Count - 1;

        public void GoBack()
        {
            if (CanGoBack())
            {
                _index--;
                Load(Url, false);
            }
        }

        public void GoForward()
        {
            if (CanGoForward())
            {
                _index++;
                Load(Url, false);
            }
        }

        public void Reload()
        {
            if (Url != null)
            {
                Load(Url, false);
            }
        }

        /// <summary>
        /// This is empty here, so a page load already posted by Load still raises OnPageStarted and
        /// OnPageFinished, whereas Android's stopLoading stops the current load.
        /// </summary>
        public void StopLoading()
        {
        }

        public void ClearHistory()
        {
            var current = Url;
            _history.Clear();
            _index = -1;
            if (current != null)
            {
                _history.Add(current);
                _index = 0;
            }
        }

        /// <summary>
        /// Nothing is cleared here, whereas Android drops the view's resource cache and, when
        /// includeDiskFiles is true, the disk files too.
        /// </summary>
        public void ClearCache(bool includeDiskFiles)
        {
        }

        public void ClearFormData()
        {
        }

        public void OnPause()
        {
        }

        public void OnResume()
        {
        }

        public void Destroy() => IsDestroyed = true;
    }
}

namespace Android.Provider
{
    public static class ContactsContract
    {
        public static class CommonDataKinds
        {
            public static class Phone
            {
                public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.android.contacts/data/phones");

                public const string Number = "data1";
                public const string NormalizedNumber = "data4";

                public static class InterfaceConsts
                {
                    public const string Id = "_id";
                    public const string DisplayName = "display_name";
                    public const string PhotoThumbnailUri = "photo_thumb_uri";
                    public const string PhotoUri = "photo_uri";
                    public const string HasPhoneNumber = "has_phone_number";
                }
            }
        }
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static class MediaColumns
        {
            public const string DisplayName = "_display_name";
            public const string MimeType = "mime_type";
            public const string RelativePath = "relative_path";
            public const string Data = "_data";
        }

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");

                public static Bitmap GetBitmap(ContentResolver cr, Android.Net.Uri url)
                {
                    using var stream = cr.OpenInputStream(url);
                    return BitmapFactory.DecodeStream(stream);
                }
            }
        }
    }
}

namespace Android.Media
{
    public enum AudioContentType
    {
        Unknown = 0,
        Speech = 1,
        Music = 2,
        Movie = 3,
        Sonification = 4,
    }

    public enum AudioUsageKind
    {
        Unknown = 0,
        Media = 1,
        Alarm = 4,
        Notification = 5,
    }

    public sealed class AudioAttributes : Java.Lang.Object
    {
        AudioAttributes(AudioContentType contentType, AudioUsageKind usage)
        {
            ContentType = contentType;
            Usage = usage;
        }

        public AudioContentType ContentType { get; }
        public AudioUsageKind Usage { get; }

        public class Builder : Java.Lang.Object
        {
            AudioContentType _contentType;
            AudioUsageKind _usage;

            public Builder SetContentType(AudioContentType contentType)
            {
                _contentType = contentType;
                return this;
            }

            public Builder SetUsage(AudioUsageKind usage)
            {
                _usage = usage;
                return this;
            }

            public AudioAttributes Build() => new AudioAttributes(_contentType, _usage);
        }
    }
}
