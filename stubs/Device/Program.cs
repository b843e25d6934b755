// Stand-in for the Android device (no Android device or emulator here): a console program that does the host's
// part. It launches the app's MainLauncher activity on the Android stand-in, prints the screen on top after each
// step and reads commands from standard input (`help` lists them).
// Start: dotnet run --project stubs/Device -- --data FOLDER [--server http://127.0.0.1:5080/] [--link URL]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Plugin.Fingerprint.Abstractions;
using Plugin.Permissions.Abstractions;

namespace ZentaTo.Device
{
    /// <summary>
    /// Runs the app inside a console program that plays the part of the phone and its user. Host
    /// loads the app's assembly and points its settings, secure storage and Realm files at the data
    /// folder. When a server URL is given, it becomes all four service URLs. It turns permission,
    /// photo and fingerprint requests into pending Ask entries, which later commands answer. Each
    /// UI command runs on the main looper through PostAndWait. Settle then redraws the screen every
    /// 100 ms until it stops changing, and adds the events and questions gathered since the last
    /// print.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string Arg(string name) => Array.IndexOf(args, name) is var i && i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
            var host = new Host(Arg("--data") ?? Path.Combine(Path.GetTempPath(), "zentato-device"), Arg("--server"));
            Console.WriteLine(host.Launch(Arg("--link")));
            Console.WriteLine(Host.Ready);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line == "quit")
                    break;
                Console.WriteLine("> " + line);
                Console.WriteLine(host.Run(line));
                Console.WriteLine(Host.Ready);
            }
            Console.Out.Flush();
            System.Environment.Exit(0);
            return 0;
        }
    }

    /// <summary>A question the host puts to the person: a permission, a photo, a fingerprint, a scan.</summary>
    public class Ask
    {
        public string Kind;
        public string Text;
        public TaskCompletionSource<string> Answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    public class Host
    {
        /// <summary>Printed after each screen, so a program driving the device knows the step is done.</summary>
        public const string Ready = "(ready)";

        private const string Help = @"commands:
  type ID TEXT        clear the field ID and type TEXT        clear ID        empty the field
  tap ID / longtap ID tap or long-tap the view ID              item ID N       tap item N (from 0) of list ID
  back                the back key                             screen          print the screen again
  ok / cancel         answer the dialog shown                  choose N|TEXT   pick a choice of the dialog
  answer TEXT         type TEXT into the dialog and accept     date YYYY-MM-DD pick a date in the dialog
  allow / deny        answer a permission request              finger ok|fail|cancel|fallback   the fingerprint sensor
  photo PATH          give a photo file to the camera/gallery  scan TEXT       the camera scans a QR code with TEXT
  card NUMBER MM/YYYY CVV [HOLDER]   the camera scans a card   sms TEXT        an SMS arrives
  push KEY=VALUE ...  a push message arrives                   notification N  tap notification N
  contact NUMBER NAME the phone's address book gets a contact
  js NAME METHOD [ARG ...]   the page shown calls METHOD of the app's javascript interface NAME
  webpost URL         the page shown posts the data the app gave it (its last script's argument) to URL
  enter ID            the enter key on the field ID           scroll ID N     drag list ID to show item N
  swipe ID [DIR]      swipe the top card of the card stack ID away (the next card comes on top)
  wait [MS]           let time pass (default 2000)             quit            end";

        private readonly List<Ask> _asks = new List<Ask>();
        private readonly List<string> _events = new List<string>();

        public Host(string dataFolder, string serverUrl)
        {
            // The app installed on the device: its assembly carries the manifest, resources and activities.
            System.Reflection.Assembly.Load("ZentaTo.Customer.Droid");
            // A phone always has a language: where this machine gives none, the one of the app's texts.
            if (System.Globalization.CultureInfo.CurrentCulture.Name.Length == 0)
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture =
                    System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("es-EC");
            Directory.CreateDirectory(dataFolder);
            Application.DataRoot = dataFolder;
            Plugin.Settings.CrossSettings.FilePath = Path.Combine(dataFolder, "settings.json");
            Xamarin.Essentials.SecureStorage.FilePath = Path.Combine(dataFolder, "securestorage.json");
            Realms.RealmConfiguration.DefaultDirectory = dataFolder;
            if (serverUrl != null)
            {
                var url = serverUrl.EndsWith("/") ? serverUrl : serverUrl + "/";
                ZentaTo.Customer.Core.Helpers.Settings.ApiUrl = url;
                ZentaTo.Customer.Core.Helpers.Settings.AuthUrl = url;
                ZentaTo.Customer.Core.Helpers.Settings.FirebaseUrl = url;
                ZentaTo.Customer.Core.Helpers.Settings.WalletUrl = url;
            }

            // Unlike a phone's permission prompt, the answer here is the word typed later: only
            // "allow" grants, and any other answer denies.
            Plugin.Permissions.CrossPermissions.RequestHandler = async permission =>
                await AskAsync("permission", permission.ToString()) == "allow" ? PermissionStatus.Granted : PermissionStatus.Denied;
            ActivityStack.PermissionsRequested += request =>
                _ = AskAsync("permission", string.Join(", ", request.Permissions)).ContinueWith(t => Looper.MainLooper.Post(() => ActivityStack.AnswerPermissions(request, t.Result == "allow")));
            Plugin.Media.CrossMedia.PhotoProvider = async () => (await AskAsync("photo", "a photo from the camera or gallery")) is var path && path.Length > 0 ? path : null;
            // Only the answers ok, fail and fallback map to their own results; any other word, an
            // empty one included, counts as the user cancelling.
            Plugin.Fingerprint.CrossFingerprint.AuthenticationHandler = async (config, cancel) =>
                await AskAsync("finger", config.Title ?? config.Reason) switch
                {
                    "ok" => FingerprintAuthenticationResultStatus.Succeeded,
                    "fail" => FingerprintAuthenticationResultStatus.Failed,
                    "fallback" => FingerprintAuthenticationResultStatus.FallbackRequested,
                    _ => FingerprintAuthenticationResultStatus.Canceled
                };
            DeviceHooks.Install(this);

            ActivityStack.ExternalActivityStarted += intent => Event("opened outside the app: " + (intent.DataString ?? intent.ToString()));
            Toast.ToastShown += toast => Event("toast: " + toast.Text);
            Acr.UserDialogs.UserDialogs.ToastShown += toast => Event("toast: " + toast.Message);
            Looper.UnhandledException += (s, e) => Event("app error: " + e.ExceptionObject);
        }

        public void Event(string text)
        {
            lock (_events)
                _events.Add(text);
        }

        public Task<string> AskAsync(string kind, string text)
        {
            var ask = new Ask { Kind = kind, Text = text };
            lock (_asks)
                _asks.Add(ask);
            return ask.Answer.Task;
        }

        /// <summary>
        /// Takes the oldest pending question of that kind and leaves the others waiting. For
        /// example, two permission requests in a row need two allow or deny commands, answered in
        /// the order they were asked. It returns false when nothing of that kind is waiting, and
        /// the command then prints a "!" message.
        /// </summary>
        private bool Answer(string kind, string value)
        {
            Ask ask;
            lock (_asks)
            {
                ask = _asks.FirstOrDefault(a => a.Kind == kind);
                if (ask == null)
                    return false;
                _asks.Remove(ask);
            }
            ask.Answer.TrySetResult(value);
            return true;
        }

        /// <summary>Launches the MainLauncher activity the way Android does; a dynamic link comes as the intent's data.</summary>
        public string Launch(string link = null)
        {
            var intent = new Intent(Intent.ActionMain);
            if (link != null)
                intent.SetData(Android.Net.Uri.Parse(link));
            ActivityStack.StartActivity(ActivityStack.FindLauncher(), intent);
            return Settle();
        }

        public string Run(string line)
        {
            var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var rest = parts.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : "";
            string Rest(int from) => string.Join(" ", parts.Skip(from));
            try
            {
                switch (parts[0])
                {
                    case "help":
                        return Help;
                    case "screen":
                        return Settle();
                    case "wait":
                        Thread.Sleep(parts.Length > 1 ? int.Parse(parts[1]) : 2000);
                        return Settle();
                    case "type":
                        UI(() => { var field = (TextView)Find(parts[1]); field.RequestFocus(); field.Text = ""; (field as EditText)?.Type(Rest(2)); if (!(field is EditText)) field.Text = Rest(2); });
                        break;
                    case "clear":
                        UI(() => ((TextView)Find(parts[1])).Text = "");
                        break;
                    case "tap":
                        UI(() => Tap(parts[1]));
                        break;
                    case "scroll":
                        UI(() => ((AndroidX.RecyclerView.Widget.RecyclerView)Find(parts[1])).ScrollToItem(int.Parse(parts[2])));
                        break;
                    case "swipe":
                        UI(() => ((Com.Zentato.Cardstacklib.Cardstack.CardStack)Find(parts[1])).Swipe(parts.Length > 2 ? int.Parse(parts[2]) : 0));
                        break;
                    case "enter":
                        UI(() => { var field = Find(parts[1]); field.RequestFocus(); field.PressKey(Keycode.Enter); });
                        break;
                    case "longtap":
                        UI(() => Find(parts[1]).PerformLongClick());
                        break;
                    case "item":
                        UI(() => TapItem(Find(parts[1]), int.Parse(parts[2])));
                        break;
                    case "back":
                        UI(ActivityStack.Back);
                        break;
                    case "ok":
                    case "cancel":
                    case "choose":
                    case "answer":
                    case "date":
                        if (!DeviceHooks.AnswerDialog(parts[0], rest))
                            return "! no dialog is shown";
                        break;
                    case "allow":
                    case "deny":
                        if (!Answer("permission", parts[0]))
                            return "! no permission is asked";
                        break;
                    case "finger":
                        if (!Answer("finger", rest))
                            return "! the fingerprint sensor is not waiting";
                        break;
                    case "photo":
                        if (!Answer("photo", Path.GetFullPath(rest)))
                            return "! no photo is asked";
                        break;
                    case "scan":
                        if (!DeviceHooks.Scan(rest))
                            return "! the camera is not scanning";
                        break;
                    case "card":
                        if (!DeviceHooks.Card(rest))
                            return "! the camera is not scanning a card";
                        break;
                    case "sms":
                        DeviceHooks.Sms(rest);
                        break;
                    case "contact":
                        DeviceHooks.Contact(parts[1], Rest(2));
                        break;
                    case "push":
                        // Each word splits at its first '=' only, so a value may itself contain
                        // '='. An underscore in a value stands for a space, since words are split
                        // at spaces. For example, "push title=Hi_there flag" gives title = "Hi
                        // there" and flag = "". A key given twice makes ToDictionary throw, and
                        // the catch below prints that as a "!" line.
                        DeviceHooks.Push(parts.Skip(1).Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1].Replace('_', ' ') : ""));
                        break;
                    case "js":
                        WebPage().CallJavascriptInterface(parts[1], parts[2], parts.Skip(3).ToArray<object>());
                        break;
                    case "webpost":
                        var posted = WebPost(parts[1]);
                        return posted + "\n" + Settle();
                    case "notification":
                        UI(() => NotificationManager.Tap(NotificationManager.Posted[int.Parse(parts[1])].Id));
                        break;
                    default:
                        return "! unknown command; help lists them";
                }
            }
            catch (Exception e)
            {
                return "! " + e.Message + (System.Environment.GetEnvironmentVariable("DEVICE_TRACE") == null ? "" : "\n" + e) + "\n" + Settle();
            }
            return Settle();
        }

        private static void UI(Action action) => Looper.MainLooper.PostAndWait(action);

        /// <summary>The view with that id name: in the dialog on top, else in the activity on top.</summary>
        private static View Find(string name)
        {
            var id = Application.Context.Resources.GetIdentifier(name, "id", Application.Context.PackageName);
            if (id == 0)
                throw new ArgumentException("no view id named " + name);
            foreach (var root in Roots().Reverse())
            {
                var view = ViewLookup.Traverse(root, id);
                if (view != null)
                    return view;
            }
            throw new ArgumentException(name + " is not on the screen");
        }

        private static IEnumerable<View> Roots()
        {
            if (ActivityStack.Top != null)
                yield return ActivityStack.Top.Window.DecorView;
            foreach (var dialog in Dialog.Showing)
                yield return dialog.Window.DecorView;
        }

        /// <summary>Taps a view, or an item of the bottom navigation menu (a menu has no views of its own).</summary>
        private static void Tap(string name)
        {
            var id = Application.Context.Resources.GetIdentifier(name, "id", Application.Context.PackageName);
            var menu = Roots().SelectMany(ViewLookup.All).OfType<Google.Android.Material.BottomNavigation.BottomNavigationView>().FirstOrDefault(m => m.IsShown && ViewLookup.Traverse(m, id) == null);
            if (ActivityStack.Top != null && ViewLookup.Traverse(ActivityStack.Top.Window.DecorView, id) == null && Dialog.Showing.All(d => ViewLookup.Traverse(d.Window.DecorView, id) == null) && menu != null)
                menu.SelectItem(id);
            else
                Find(name).PerformClick();
        }

        private static Android.Webkit.WebView WebPage() =>
            Roots().SelectMany(ViewLookup.All).OfType<Android.Webkit.WebView>().LastOrDefault(w => w.IsShown) ?? throw new ArgumentException("no web page is shown");

        /// <summary>What a page's script does with the data the app handed it (the JSON argument of the last script
        /// the app evaluated): posts it to the URL, relative to the page, and gets the server's answer.</summary>
        private static string WebPost(string url)
        {
            var page = WebPage();
            var script = page.EvaluatedScripts.LastOrDefault() ?? "";
            // Takes the text between the first '(' and the last ')' of the last evaluated script.
            // For example, the script show({"a":1}) posts {"a":1}. A script without a matching
            // pair, or no script at all, posts {}.
            var json = script.IndexOf('(') is var open && open >= 0 && script.LastIndexOf(')') is var close && close > open ? script.Substring(open + 1, close - open - 1) : "{}";
            using var http = new System.Net.Http.HttpClient();
            var answer = http.PostAsync(new Uri(new Uri(page.Url), url), new System.Net.Http.StringContent(json, Encoding.UTF8, "application/json")).GetAwaiter().GetResult();
            return "  page got: " + answer.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        }

        private static void TapItem(View list, int index)
        {
            if (list is AdapterView adapterView)
            {
                adapterView.PerformItemClick(index);
                return;
            }
            var items = ((ViewGroup)list).Children.ToList();
            if (index < 0 || index >= items.Count)
                throw new ArgumentException($"the list has {items.Count} items");
            items[index].PerformClick();
        }

        /// <summary>Waits until the app has nothing left to do and its screen stops changing, then prints it.</summary>
        public string Settle(int quietMs = 600, int maxMs = 20000)
        {
            var started = DateTime.UtcNow;
            string last = null;
            var stableSince = DateTime.UtcNow;
            while (true)
            {
                Looper.MainLooper.WaitIdle(TimeSpan.FromSeconds(2));
                var now = Render();
                if (now != last)
                {
                    last = now;
                    stableSince = DateTime.UtcNow;
                }
                else if ((DateTime.UtcNow - stableSince).TotalMilliseconds >= quietMs || (DateTime.UtcNow - started).TotalMilliseconds >= maxMs)
                {
                    break;
                }
                Thread.Sleep(100);
            }
            var text = new StringBuilder(last);
            lock (_events)
            {
                foreach (var e in _events)
                    text.AppendLine("  * " + e);
                _events.Clear();
            }
            lock (_asks)
            {
                foreach (var a in _asks)
                    text.AppendLine($"  ? {a.Kind}: {a.Text}");
            }
            return text.ToString();
        }

        private string Render()
        {
            var text = new StringBuilder();
            Looper.MainLooper.PostAndWait(() =>
            {
                var top = ActivityStack.Top;
                text.AppendLine("=== " + (top == null ? "(no activity)" : top.GetType().Name + DeviceHooks.Describe(top)));
                if (top != null)
                    RenderTree(text, top.Window.DecorView, "  ");
                foreach (var dialog in Dialog.Showing)
                {
                    text.AppendLine("  --- dialog " + dialog.GetType().Name + (string.IsNullOrEmpty(dialog.TitleText) ? "" : ": " + dialog.TitleText));
                    if (dialog is AlertDialog alert)
                    {
                        if (!string.IsNullOrEmpty(alert.Message))
                            text.AppendLine("    " + alert.Message);
                        if (alert.Items != null)
                            for (var i = 0; i < alert.Items.Length; i++)
                                text.AppendLine($"    [{i}] {alert.Items[i]}");
                        foreach (var button in alert.Buttons)
                            text.AppendLine($"    ({button.Key}) {button.Value}");
                    }
                    RenderTree(text, dialog.Window.DecorView, "    ");
                }
                DeviceHooks.RenderDialogs(text);
                foreach (var posted in NotificationManager.Posted.Select((p, i) => (p, i)))
                    text.AppendLine($"  [notification {posted.i}] {posted.p.Notification.Title}: {posted.p.Notification.Text}");
            });
            return text.ToString();
        }

        private static void RenderTree(StringBuilder text, View root, string indent)
        {
            var resources = Application.Context.Resources;
            var rows = new HashSet<View>();
            foreach (var view in ViewLookup.All(root))
            {
                if (!view.IsShown || view.Id == Android.Resource.Id.Content)
                    continue;
                string name = null;
                try
                {
                    if (view.Id > 0)
                        name = resources.GetResourceEntryName(view.Id);
                }
                catch (Android.Content.Res.Resources.NotFoundException)
                {
                }
                var shows = new StringBuilder();
                if (view is CompoundButton check)
                    shows.Append(check.Checked ? " [x]" : " [ ]");
                if (view is TextView textView)
                {
                    if (!string.IsNullOrEmpty(textView.Text))
                        shows.Append($" \"{textView.Text}\"");
                    else if (!string.IsNullOrEmpty(textView.Hint))
                        shows.Append($" hint \"{textView.Hint}\"");
                }
                if (view is Google.Android.Material.TextField.TextInputLayout field && !string.IsNullOrEmpty(field.Hint))
                    shows.Append($" hint \"{field.Hint}\"");
                // A view without an id is printed when it shows a text, unless its list row prints it.
                if (name == null && (shows.Length == 0 || rows.Contains(view)))
                    continue;
                var line = new StringBuilder($"{indent}{name ?? "-"} <{view.GetType().Name}>").Append(shows);
                if (view is Android.Webkit.WebView page && page.Url != null)
                    line.Append(" " + page.Url);
                if (view is ImageView image)
                    line.Append(DeviceHooks.Picture(image));
                if (!view.Enabled)
                    line.Append(" (disabled)");
                text.AppendLine(line.ToString());
                var items = DeviceHooks.ListItems(view).ToList();
                for (var i = 0; i < items.Count; i++)
                    text.AppendLine($"{indent}  [{i}] {items[i]}");
                if (items.Count > 0)
                    rows.UnionWith(ViewLookup.All(view));
            }
        }
    }
}
