// Stand-in for Mono.Android (no Android runtime here): the app's packaged resources, read as Android reads an APK's.
// The app's build embeds its Properties/AndroidManifest.xml as "AndroidManifest.xml" and its Resources/ files as
// "Resources/<folder>/<file>" (values/*.xml, layout/*.xml); this reads the manifest (package, label, permissions),
// the string values (with Android's quoting and escapes) and the layout trees, and formats strings as Java does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Android.Content.Res
{
    internal static class Apk
    {
        public const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

        static readonly object _gate = new object();
        static Assembly _app;
        static XElement _manifest;
        static Dictionary<string, string> _strings;
        static readonly Dictionary<string, XElement> _layouts = new Dictionary<string, XElement>();

        // The loaded assembly that carries AndroidManifest.xml (null until the app's assembly is loaded).
        static Assembly App
        {
            get
            {
                lock (_gate)
                {
                    return _app ??= AppDomain.CurrentDomain.GetAssemblies()
                        .Where(a => !a.IsDynamic)
                        .FirstOrDefault(a => a.GetManifestResourceNames().Contains("AndroidManifest.xml"));
                }
            }
        }

        static XElement Load(string name)
        {
            using var stream = App?.GetManifestResourceStream(name);
            return stream == null ? null : XElement.Load(stream);
        }

        static XElement Manifest
        {
            get
            {
                lock (_gate)
                {
                    return _manifest ??= Load("AndroidManifest.xml");
                }
            }
        }

        public static string Package => Manifest?.Attribute("package")?.Value;

        public static string Label => Manifest?.Element("application")?.Attribute(XName.Get("label", AndroidNamespace))?.Value;

        // The permissions the manifest declares (uses-permission).
        public static ISet<string> Permissions =>
            new HashSet<string>(Manifest?.Elements("uses-permission").Select(e => e.Attribute(XName.Get("name", AndroidNamespace))?.Value).Where(n => n != null) ?? Enumerable.Empty<string>());

        // The text of each <string> in Resources/values/*.xml, by name.
        public static IReadOnlyDictionary<string, string> Strings
        {
            get
            {
                lock (_gate)
                {
                    if (_strings == null && App is Assembly app)
                    {
                        _strings = new Dictionary<string, string>();
                        foreach (var name in app.GetManifestResourceNames().Where(n => n.Replace('\\', '/').StartsWith("Resources/values/") && n.EndsWith(".xml")))
                        {
                            foreach (var element in Load(name).Elements("string"))
                            {
                                _strings[element.Attribute("name").Value] = Unescape(element.Value);
                            }
                        }
                    }
                    return _strings ?? new Dictionary<string, string>();
                }
            }
        }

        // The root element of Resources/layout/NAME.xml; null when the app has no such layout.
        public static XElement Layout(string name)
        {
            lock (_gate)
            {
                if (!_layouts.TryGetValue(name, out var root))
                {
                    var file = App?.GetManifestResourceNames().FirstOrDefault(n => n.Replace('\\', '/') == "Resources/layout/" + name + ".xml");
                    root = file == null ? null : Load(file);
                    if (App != null)
                    {
                        _layouts[name] = root;
                    }
                }
                return root;
            }
        }

        // A string value as aapt compiles it: outside double quotes runs of white space become one space and the ends
        // are trimmed; \n \t \uXXXX and \<char> are escapes; unescaped double quotes are dropped.
        internal static string Unescape(string raw)
        {
            var text = new StringBuilder();
            var quoted = false;
            for (var i = 0; i < raw.Length; i++)
            {
                var c = raw[i];
                if (c == '\\' && i + 1 < raw.Length)
                {
                    var next = raw[++i];
                    if (next == 'u' && i + 4 < raw.Length && int.TryParse(raw.Substring(i + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var code))
                    {
                        text.Append((char)code);
                        i += 4;
                    }
                    else
                    {
                        text.Append(next == 'n' ? '\n' : next == 't' ? '\t' : next);
                    }
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (!quoted && char.IsWhiteSpace(c))
                {
                    if (text.Length > 0 && text[text.Length - 1] != ' ')
                    {
                        text.Append(' ');
                    }
                }
                else
                {
                    text.Append(c);
                }
            }
            return text.ToString().Trim(' ');
        }

        static readonly Regex Specifier = new Regex(@"%(?:(\d+)\$)?(?:\.(\d+))?([sdfn%])");

        // Java's String.format for the conversions a string resource takes: %s, %d, %f (with a precision), %n and %%,
        // each value by its argument index (%1$s) or in turn.
        public static string JavaFormat(string format, object[] args)
        {
            var next = 0;
            return Specifier.Replace(format, m =>
            {
                var conversion = m.Groups[3].Value[0];
                if (conversion == '%' || conversion == 'n')
                {
                    return conversion == '%' ? "%" : "\n";
                }
                var index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                if (args == null || index < 0 || index >= args.Length)
                {
                    throw new FormatException("Missing format argument for " + m.Value);
                }
                var value = args[index]?.ToString() ?? "null";
                return conversion == 'd' ? long.Parse(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)
                    : conversion == 'f' ? double.Parse(value, CultureInfo.InvariantCulture).ToString("F" + (m.Groups[2].Success ? m.Groups[2].Value : "6"), CultureInfo.InvariantCulture)
                    : value;
            });
        }
    }
}
