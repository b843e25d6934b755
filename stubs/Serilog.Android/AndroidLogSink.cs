// Stand-in for Serilog.Sinks.Xamarin (its Android logcat sink, not served for net10.0): `WriteTo.AndroidLog()` writes
// each event as one logcat-style line ("D/Tag: message") to the console's error stream; the tag is the event's
// SourceContext when it has one.
using System;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Serilog
{
    public static class LoggerConfigurationXamarinExtensions
    {
        public static LoggerConfiguration AndroidLog(this LoggerSinkConfiguration sinkConfiguration, LogEventLevel restrictedToMinimumLevel = LogEventLevel.Verbose)
        {
            return sinkConfiguration.Sink(new Serilog.Sinks.Xamarin.AndroidLogSink(), restrictedToMinimumLevel);
        }
    }
}

namespace Serilog.Sinks.Xamarin
{
    public class AndroidLogSink : ILogEventSink
    {
        public void Emit(LogEvent logEvent)
        {
            var level = logEvent.Level switch
            {
                LogEventLevel.Verbose => "V",
                LogEventLevel.Debug => "D",
                LogEventLevel.Information => "I",
                LogEventLevel.Warning => "W",
                _ => "E",
            };
            var tag = logEvent.Properties.TryGetValue("SourceContext", out var source) ? source.ToString().Trim('"') : "Serilog";
            var text = logEvent.RenderMessage();
            if (logEvent.Exception != null)
            {
                text += Environment.NewLine + logEvent.Exception;
            }
            Console.Error.WriteLine($"{level}/{tag}: {text}");
        }
    }
}
