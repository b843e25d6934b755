// Stand-in for Microsoft.AppCenter (App Center SDK, not served for net10.0): the analytics events and handled errors the
// app reports. Each report is kept in order (Analytics.Events, Crashes.Errors) and written as one line to the console's
// error stream, where the real SDK would queue it for upload.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static List<(string Name, IDictionary<string, string> Properties)> Events { get; } = new List<(string, IDictionary<string, string>)>();

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (Events)
            {
                Events.Add((name, properties));
            }
            var text = properties == null ? string.Empty : " " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
            Console.Error.WriteLine($"[AppCenter.Analytics] {name}{text}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorAttachmentLog
    {
    }

    public static class Crashes
    {
        public static List<(Exception Exception, IDictionary<string, string> Properties)> Errors { get; } = new List<(Exception, IDictionary<string, string>)>();

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            lock (Errors)
            {
                Errors.Add((exception, properties));
            }
            var text = properties == null ? string.Empty : " " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
            Console.Error.WriteLine($"[AppCenter.Crashes] {exception?.GetType().Name}: {exception?.Message}{text}");
        }
    }
}
