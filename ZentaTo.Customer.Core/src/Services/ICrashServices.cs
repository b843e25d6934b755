/*
 * Crash reporting hooks: non-fatal exception logs, free-text logs, a user identifier and keyed
 * values.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZentaTo.Customer.Core.Services
{
    public interface ICrashServices
    {
        /// <summary>
        /// The compiler fills callerName and callerFilePath with the calling member and source path
        /// unless the caller passes them.
        /// </summary>
        void LogNoFatalException(Exception e, string error = null, [CallerMemberName] string callerName = null, [CallerFilePath] string callerFilePath = null);
        void CustomLogging(string text);
        void SetUserData(string userIdentifier = null);
        void SetKey(string key, Object value = null);
    }
}
