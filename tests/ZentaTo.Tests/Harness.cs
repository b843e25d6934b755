using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// Each test class runs in parallel with the others: the backend and the device of a test are processes of their own.
// Tests that set up the app in this process share one collection.

namespace ZentaTo.Tests
{
    /// <summary>Runs a built program of this repository (the backend server or the device) as its own process.</summary>
    public abstract class Program : IDisposable
    {
        protected readonly Process Process;
        protected readonly List<string> Output = new List<string>();

        protected Program(string project, string assembly, string arguments)
        {
            // tests/ZentaTo.Tests/bin/<configuration>/<framework>/ → the project's own output folder.
            var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var dll = Path.Combine(Root, "stubs", project, "bin", bin.Parent.Name, bin.Name, assembly + ".dll");
            Process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" {arguments}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                StandardOutputEncoding = Encoding.UTF8
            });
            Process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (Output) { Output.Add(e.Data); Monitor.PulseAll(Output); } };
            Process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (Output) Output.Add("stderr: " + e.Data); };
            Process.BeginOutputReadLine();
            Process.BeginErrorReadLine();
        }

        /// <summary>The repository (tests/ZentaTo.Tests/bin/&lt;configuration&gt;/&lt;framework&gt;/ is below it).</summary>
        public static readonly string Root = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Parent.Parent.Parent.Parent.FullName;

        /// <summary>Waits for an output line matching the pattern after line <paramref name="from"/>; returns its match.</summary>
        public Match WaitFor(string pattern, int from = 0, int seconds = 60)
        {
            var regex = new Regex(pattern);
            var until = DateTime.UtcNow.AddSeconds(seconds);
            lock (Output)
            {
                while (true)
                {
                    for (var i = from; i < Output.Count; i++)
                    {
                        var match = regex.Match(Output[i]);
                        if (match.Success)
                            return match;
                    }
                    var left = until - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || Process.HasExited)
                        throw new TimeoutException($"no line matching {pattern}:\n" + string.Join("\n", Output.Skip(Math.Max(0, Output.Count - 80))));
                    Monitor.Wait(Output, TimeSpan.FromMilliseconds(Math.Min(500, left.TotalMilliseconds)));
                }
            }
        }

        public int Lines
        {
            get { lock (Output) return Output.Count; }
        }

        /// <summary>How many output lines after line <paramref name="from"/> match the pattern.</summary>
        public int Count(string pattern, int from = 0)
        {
            lock (Output)
                return Output.Skip(from).Count(l => Regex.IsMatch(l, pattern));
        }

        public void Dispose()
        {
            try
            {
                if (!Process.HasExited)
                    Process.Kill(true);
            }
            catch (InvalidOperationException)
            {
            }
        }
    }

    /// <summary>The backend stand-in on a free port of 127.0.0.1; what it "sends" by SMS, call or e-mail is read from its output.</summary>
    public class Backend : Program
    {
        public readonly string Url;
        public readonly HttpClient Http = new HttpClient();

        public Backend() : base("Backend", "ZentaTo.Backend", "--port 0")
        {
            Url = WaitFor(@"listening on (http://127\.0\.0\.1:\d+/)").Groups[1].Value;
            Http.BaseAddress = new Uri(Url);
        }

        /// <summary>The last code printed on a line matching the pattern, waiting for it to appear.</summary>
        public string Code(string pattern, int from = 0) => WaitFor(pattern + @".*?\b(\d{4,6})\b", from).Groups[1].Value;
    }

    /// <summary>The device console running the app, pointed at a backend, with a fresh data folder (a first launch).</summary>
    public class Device : Program
    {
        public string Screen { get; private set; }

        public Device(Backend backend, string data = null, string link = null)
            : base("Device", "ZentaTo.Device", $"--data \"{data ?? NewFolder()}\" --server {backend.Url}" + (link == null ? "" : $" --link \"{link}\""))
        {
            Screen = ReadScreen(0);
        }

        public static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zentato-test-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>Sends one command and returns the screen the device prints after it.</summary>
        public string Do(string command)
        {
            var from = Lines;
            Process.StandardInput.WriteLine(command);
            Process.StandardInput.Flush();
            return Screen = ReadScreen(from);
        }

        private string ReadScreen(int from)
        {
            WaitFor(@"^\(ready\)$", from, 120);
            lock (Output)
            {
                var end = Output.FindIndex(from, l => l == "(ready)");
                return string.Join("\n", Output.Skip(from).Take(end - from));
            }
        }
    }

    /// <summary>The app's string texts (ZentaTo.Customer.Droid Resources/values/strings.xml), formatted with the values given.</summary>
    public static class Texts
    {
        private static readonly Dictionary<string, string> All = System.Xml.Linq.XDocument.Load(Path.Combine(Program.Root, "ZentaTo.Customer.Droid", "Resources", "values", "strings.xml"))
            .Root.Elements("string").ToDictionary(e => e.Attribute("name").Value, e => e.Value.Replace("\\n", "\n"));

        public static string Of(string name, params object[] values) => values.Length == 0 ? All[name] : string.Format(All[name], values);
    }

    /// <summary>Steps a person takes on the device that many jobs start from.</summary>
    public static class Steps
    {
        /// <summary>Registration on a first launch: Ecuador phone 593 + <paramref name="phone"/>, code by SMS, the form, no fingerprint;
        /// the app opens "add card" over the main menu, and back leaves it on the main menu.</summary>
        public static void Register(Backend backend, Device device, string phone, string password = "Clave1234")
        {
            Assert.Contains("RegisterCardView", FillRegistration(backend, device, phone, password));
            Assert.Contains("MainMenuView", device.Do("back"));
        }

        /// <summary>Registration up to the fingerprint offer, declined; returns the screen that follows the registration.</summary>
        public static string FillRegistration(Backend backend, Device device, string phone, string password = "Clave1234")
        {
            Answer(device, "? permission", "allow");
            Answer(device, "? permission", "allow");
            Answer(device, "? permission", "allow");
            WaitForScreen(device, "=== VerifyCustomerView");
            device.Do("type edt_phone_number " + phone);
            device.Do("tap edt_country");
            device.Do("item recyclerView 1");
            var from = backend.Lines;
            AcceptTerms(device);
            Answer(device, "=== ActivateCustomerView", "sms " + backend.WaitFor(@"\[SMS\] to \+593" + phone + ": (.*)", from).Groups[1].Value);
            device.Do("type edtName Ana");
            device.Do("type edtLastName Pérez");
            device.Do("type edtIdentification 1712345678");
            device.Do("type edtEmail ana" + phone + "@example.com");
            device.Do("type edtPassword " + password);
            device.Do("type edtRepeatPassword " + password);
            device.Do("tap edtProvince");
            device.Do("item recyclerView 2");
            device.Do("tap edtCity");
            device.Do("item recyclerView 1");
            device.Do("tap edtBirthday");
            Answer(device, "--- DatePrompt", "date 1990-05-20");
            device.Do("tap buttonRegister");
            Answer(device, "? finger", "finger cancel");
            return Answer(device, "--- Confirm", "cancel");
        }

        /// <summary>Phone verification: "verify" and the terms accepted; returns the confirmation. The app reads the chosen country's terms
        /// in the background and takes no answer until it has them (busy, its spinner gone with the country picker): a
        /// confirmation without the terms link is declined and asked for again.</summary>
        public static string AcceptTerms(Device device)
        {
            var until = DateTime.UtcNow.AddSeconds(30);
            var terms = device.Do("tap btn_verify_customer");
            while (!terms.Contains("    terms \"") && DateTime.UtcNow < until)
            {
                Answer(device, "--- Confirm", "cancel");
                terms = device.Do("tap btn_verify_customer");
            }
            Answer(device, "    terms \"", "ok");
            return terms;
        }

        /// <summary>Answers what the screen shows (a dialog, a permission, the fingerprint sensor, the code screen's SMS)
        /// once it shows it: on a loaded machine the app may still be working when the step before has settled.</summary>
        public static string Answer(Device device, string shown, string answer)
        {
            if (!device.Screen.Contains(shown))
                WaitForScreen(device, shown);
            return device.Do(answer);
        }

        /// <summary>From the main menu: "add card", the Visa 4111 1111 1111 1111 or another active card, the password; back on the main menu.</summary>
        public static void AddActiveCard(Device device, string password = "Clave1234", string number = "4111111111111111")
        {
            var screen = device.Do("tap btnAddCards");
            if (!screen.Contains("RegisterCardView"))
                screen = Answer(device, "--- Confirm", "ok"); // with no card the home screen is on the wallet and asks to add a card first
            Assert.Contains("RegisterCardView", screen);
            device.Do("type edtAlias Visa");
            device.Do("type edtHolder Ana Perez");
            device.Do("type edtCardNumber " + number);
            device.Do("type edtCVV 123");
            device.Do("tap edtExpiration");
            Answer(device, "--- ExpirationDatePrompt", "date 2029-05-01");
            device.Do("tap btnSave");
            Answer(device, "--- Password", "answer " + password);
            WaitForScreen(device, $"TxtCardPan <TextView> \"{number.Substring(0, 6)}XXXXXX{number.Substring(12)}\"");
        }

        /// <summary>From the main menu: the store's QR scanned and the amount paid with the card shown, with the password.</summary>
        public static void PayScannedStore(Device device, int storeId, string name, string amount)
        {
            if (device.Do("tap btn_p2p").Contains("? permission"))
                device.Do("allow");
            device.Do("scan https://links.example/?data=" + Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"StoreId\":" + storeId + "}")));
            WaitForScreen(device, "fpsp_textview_store_name <TextView> \"" + name + "\"");
            device.Do("type fpsp_total_amount " + amount);
            device.Do("tap fpsp_send_button");
            device.Do("answer Clave1234");
        }

        /// <summary>Lets time pass on the device until the screen shows the text (the app polls every 5–10 s).</summary>
        public static string WaitForScreen(Device device, string text, int seconds = 30)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            var screen = device.Do("screen");
            while (!screen.Contains(text) && DateTime.UtcNow < until)
                screen = device.Do("wait 1000");
            Assert.Contains(text, screen);
            return screen;
        }

        /// <summary>Swipes the card stack until the pay button's text (which follows the card on top) starts as given:
        /// the UseIt text for a prepaid or gift card, the Pay text for a bank card (upper-cased, as the app shows them).</summary>
        public static void SwipeUntilTopCard(Device device, string acceptText)
        {
            for (var i = 0; i < 8; i++)
            {
                if (device.Screen.Contains("fpsp_textview_store <TextView> " + acceptText))
                    return;
                device.Do("swipe container");
            }
            Assert.Fail("the pay button never read " + acceptText);
        }
    }
}
