// Stand-in for MvvmCross (not served by any registry): MvvmCross.Base (JSON converter over Newtonsoft.Json,
// value event args, main-thread dispatcher hook) and MvvmCross.Logging (log interfaces, console provider).
using System;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Newtonsoft.Json;

namespace MvvmCross.Base
{
    public interface IMvxJsonConverter
    {
        string SerializeObject(object toSerialise);
        T DeserializeObject<T>(string inputText);
        object DeserializeObject(Type type, string inputText);
    }

    public class MvxJsonConverter : IMvxJsonConverter
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public string SerializeObject(object toSerialise) => JsonConvert.SerializeObject(toSerialise, Settings);
        public T DeserializeObject<T>(string inputText) => JsonConvert.DeserializeObject<T>(inputText, Settings);
        public object DeserializeObject(Type type, string inputText) => JsonConvert.DeserializeObject(inputText, type, Settings);
    }

    public class MvxValueEventArgs<T> : EventArgs
    {
        public MvxValueEventArgs(T value) => Value = value;

        public T Value { get; }
    }

    /// <summary>
    /// Where property/collection change notifications and presenter calls run. The default runs inline; a platform
    /// registers its own to post onto its UI thread.
    /// </summary>
    public interface IMvxMainThreadAsyncDispatcher
    {
        bool IsOnMainThread { get; }
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
        Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true);
    }

    public class MvxInlineMainThreadDispatcher : IMvxMainThreadAsyncDispatcher
    {
        public bool IsOnMainThread => true;

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true) =>
            ExecuteOnMainThreadAsync(() => { action(); return Task.CompletedTask; }, maskExceptions);

        public async Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            try
            {
                await action();
            }
            catch (Exception e) when (maskExceptions)
            {
                MvxInternalLog.Error(e, "Exception on main thread dispatch");
            }
        }
    }

    internal static class MvxMainThread
    {
        public static IMvxMainThreadAsyncDispatcher Dispatcher =>
            Mvx.IoCProvider != null && Mvx.IoCProvider.TryResolve(out IMvxMainThreadAsyncDispatcher d) ? d : Inline;

        private static readonly MvxInlineMainThreadDispatcher Inline = new MvxInlineMainThreadDispatcher();

        public static Task Run(Action action)
        {
            var d = Dispatcher;
            if (d.IsOnMainThread)
            {
                action();
                return Task.CompletedTask;
            }
            return d.ExecuteOnMainThreadAsync(action);
        }

        public static async Task<T> RunAsync<T>(Func<Task<T>> action)
        {
            var result = default(T);
            await Dispatcher.ExecuteOnMainThreadAsync(async () => result = await action(), false);
            return result;
        }
    }
}

namespace MvvmCross.Logging
{
    public enum MvxLogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
    }

    /// <summary>
    /// This stub has only three values. MvvmCross's enum also names other logging backends, such as
    /// NLog and Log4Net.
    /// </summary>
    public enum MvxLogProviderType
    {
        Console,
        Serilog,
        None,
    }

    public interface IMvxLog
    {
        bool IsLogLevelEnabled(MvxLogLevel logLevel);
        bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
    }

    public interface IMvxLogProvider
    {
        IMvxLog GetLogFor(Type type);
        IMvxLog GetLogFor<T>();
        IMvxLog GetLogFor(string name);
    }

    public static class MvxLogExtensions
    {
        private static void Write(IMvxLog log, MvxLogLevel level, Exception e, string message, object[] args) =>
            log.Log(level, () => message, e, args);

        public static void Trace(this IMvxLog log, string message, params object[] args) => Write(log, MvxLogLevel.Trace, null, message, args);
        public static void Debug(this IMvxLog log, string message, params object[] args) => Write(log, MvxLogLevel.Debug, null, message, args);
        public static void Info(this IMvxLog log, string message, params object[] args) => Write(log, MvxLogLevel.Info, null, message, args);
        public static void Warn(this IMvxLog log, string message, params object[] args) => Write(log, MvxLogLevel.Warn, null, message, args);
        public static void Error(this IMvxLog log, string message, params object[] args) => Write(log, MvxLogLevel.Error, null, message, args);
        public static void Error(this IMvxLog log, Exception exception, string message, params object[] args) => Write(log, MvxLogLevel.Error, exception, message, args);
        public static void Fatal(this IMvxLog log, Exception exception, string message, params object[] args) => Write(log, MvxLogLevel.Fatal, exception, message, args);
    }

    /// <summary>Writes to standard error (stdout is left to the app), from MinLevel up.</summary>
    public class MvxConsoleLogProvider : IMvxLogProvider
    {
        public MvxLogLevel MinLevel { get; set; } = MvxLogLevel.Info;

        public IMvxLog GetLogFor(Type type) => GetLogFor(type.Name);
        public IMvxLog GetLogFor<T>() => GetLogFor(typeof(T));
        public IMvxLog GetLogFor(string name) => new ConsoleLog(this, name);

        private class ConsoleLog : IMvxLog
        {
            private readonly MvxConsoleLogProvider _provider;
            private readonly string _name;

            public ConsoleLog(MvxConsoleLogProvider provider, string name)
            {
                _provider = provider;
                _name = name;
            }

            public bool IsLogLevelEnabled(MvxLogLevel logLevel) => logLevel >= _provider.MinLevel;

            public bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
            {
                if (!IsLogLevelEnabled(logLevel) || messageFunc == null)
                    return false;
                var message = messageFunc();
                if (formatParameters != null && formatParameters.Length > 0)
                    message = string.Format(message, formatParameters);
                Console.Error.WriteLine($"[{logLevel}] {_name}: {message}{(exception != null ? Environment.NewLine + exception : "")}");
                return true;
            }
        }
    }

    public class MvxNoLogProvider : IMvxLogProvider
    {
        private static readonly IMvxLog Nothing = new NoLog();

        public IMvxLog GetLogFor(Type type) => Nothing;
        public IMvxLog GetLogFor<T>() => Nothing;
        public IMvxLog GetLogFor(string name) => Nothing;

        private class NoLog : IMvxLog
        {
            public bool IsLogLevelEnabled(MvxLogLevel logLevel) => false;
            public bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters) => false;
        }
    }

    /// <summary>The framework's own warnings: through the registered IMvxLog, or standard error before setup.</summary>
    internal static class MvxInternalLog
    {
        private static IMvxLog Log => Mvx.IoCProvider != null && Mvx.IoCProvider.TryResolve(out IMvxLog log) ? log : null;

        public static void Warn(string message)
        {
            var log = Log;
            if (log != null)
                log.Warn(message);
            else
                Console.Error.WriteLine("[Warn] Mvx: " + message);
        }

        public static void Error(Exception e, string message)
        {
            var log = Log;
            if (log != null)
                log.Error(e, message);
            else
                Console.Error.WriteLine("[Error] Mvx: " + message + Environment.NewLine + e);
        }
    }
}
