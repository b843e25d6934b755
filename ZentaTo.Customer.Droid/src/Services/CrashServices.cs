/*
 * Reports non-fatal errors and diagnostic context to App Center Crashes and Firebase Crashlytics.
 * LogNoFatalException sends each exception to App Center first and then records it in Crashlytics,
 * using a class name taken from the caller's file path, which the compiler fills in. SetUserData,
 * SetKey and CustomLogging write to Crashlytics only, so the user id, custom keys and log lines
 * they set are attached to later Crashlytics reports and not to App Center ones.
 */
using System;
using Android.OS;
using Firebase.Crashlytics;
using ZentaTo.Customer.Core.Services;
using Java.Lang;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace ZentaTo.Customer.Droid.Services
{
    public class CrashServices : ICrashServices
    {
        public CrashServices()
        {
        }

        /// <summary>
        /// The compiler fills the caller attributes only when those arguments are omitted; values
        /// passed explicitly replace the captured ones.
        /// </summary>
        public void LogNoFatalException(System.Exception e, string error = null, [CallerMemberName] string callerName = null, [CallerFilePath] string callerFilePath = null)
        {
            SendAppCenterCrash(e, error, callerName, callerFilePath);

            var className = string.Empty;
            if (!string.IsNullOrEmpty(callerName) && !string.IsNullOrEmpty(callerFilePath))
            {
                // For example, a caller path ending in "Login/LoginViewModel.cs" gives
                // "LoginViewModel"; if either caller value is empty, the class name stays empty.
                className = Path.GetFileNameWithoutExtension(callerFilePath);
            }

            if (!string.IsNullOrEmpty(error))
            {
                // Example text: "Class:LoginViewModel, Method: SignIn - timeout". When error is
                // empty this block is skipped, so an "error" key set by an earlier call stays on
                // this report.
                var errorText = $"Class:{className}, Method: {callerName} - {error}";
                FirebaseCrashlytics.Instance.SetCustomKey("error", null);
                if (!string.IsNullOrEmpty(error))
                {
                    FirebaseCrashlytics.Instance.SetCustomKey("error", errorText);
                }
            }

            FirebaseCrashlytics.Instance.RecordException(Throwable.FromException(e));
        }

        /// <summary>
        /// Sends the error to App Center Crashes
        /// </summary>
        private void SendAppCenterCrash(System.Exception e, string error = null, [CallerMemberName] string callerName = null, [CallerFilePath] string callerFilePath = null)
        {
            // Receives the caller values from LogNoFatalException explicitly, so they name the
            // original caller rather than LogNoFatalException.
            var className = string.Empty;
            if (!string.IsNullOrEmpty(callerName) && !string.IsNullOrEmpty(callerFilePath))
            {
                className = Path.GetFileNameWithoutExtension(callerFilePath);
            }

            // The property dictionary is attached only when an error text is given; otherwise the
            // exception is tracked on its own.
            if (!string.IsNullOrEmpty(error))
            {
                var properties = new Dictionary<string, string>
                {
                    { "Class", className },
                    { "Method", callerName },
                    { "Error", error },
                };

                Crashes.TrackError(e, properties);
            }
            else
            {
                Crashes.TrackError(e);
            }
        }

        public void SetUserData(string userIdentifier = null)
        {
            // A null or empty identifier leaves any previously set user id in place.
            if (!string.IsNullOrEmpty(userIdentifier))
            {
                FirebaseCrashlytics.Instance.SetUserId(userIdentifier);
            }
        }

        public void SetKey(string key, object value = null)
        {
            if (value == null)
            {
                FirebaseCrashlytics.Instance.SetCustomKey(key, null);
            }
            else
            {
                // Only values whose exact runtime type is int, bool, string or double are stored;
                // any other type, such as long or float, sets nothing for the key.
                var valueType = value.GetType();

                if (valueType == typeof(int))
                {
                    // The value is converted through its string form and parsed back, so a boxed
                    // 42 becomes "42" and then 42 again.
                    int.TryParse(value.ToString(), out int intValue);
                    FirebaseCrashlytics.Instance.SetCustomKey(key, intValue);
                }

                if (valueType == typeof(bool))
                {
                    bool.TryParse(value.ToString(), out bool boolValue);
                    FirebaseCrashlytics.Instance.SetCustomKey(key, boolValue);
                }

                if (valueType == typeof(string))
                {
                    FirebaseCrashlytics.Instance.SetCustomKey(key, value.ToString());
                }

                if (valueType == typeof(double))
                {
                    double.TryParse(value.ToString(), out double doubleValue);
                    FirebaseCrashlytics.Instance.SetCustomKey(key, doubleValue);
                }
            }
        }

        public void CustomLogging(string text)
        {
            FirebaseCrashlytics.Instance.Log(text);
        }
    }
}
