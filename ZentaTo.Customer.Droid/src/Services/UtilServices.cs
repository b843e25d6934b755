/*
 * Implements Android helpers: version name and code from the package manager, string lookup by
 * resource name, analytics events sent to Firebase and App Center, opening the Play Store listing,
 * the app hash used with the SMS Retriever, and starting the SMS wait. Context comes either from
 * the MvvmCross Android globals or from the current activity, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Core.Content.PM;
using AndroidX.Core.Graphics;
using AndroidX.Core.Graphics.Drawable;
using Firebase.Analytics;
using Firebase.Iid;
using Microsoft.AppCenter.Analytics;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Newtonsoft.Json;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Droid.Helper;
using ZentaTo.Customer.Droid.Services.Sms;
using Plugin.CurrentActivity;
using ZentaTo.Customer.Core;

using Console = System.Console;
using String = System.String;
using System.Threading.Tasks;
using Exception = System.Exception;
using ZentaTo.Customer.Core.Model.Messenger;
using Android.Widget;
using ZentaTo.Customer.Core.Model.Navigation;
using Uri = Android.Net.Uri;

namespace ZentaTo.Customer.Droid.Services
{
    public class UtilServices : IUtilServices
    {
        public string GetVersion()
        {
            var context = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext;
            var versionInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);

            if (versionInfo != null)
            {
                return versionInfo.VersionName;
            }
            return String.Empty;
        }

        public string GetVersionCode()
        {
            var context = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext;
            var versionInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);

            if (versionInfo == null)
                return String.Empty;

            // Below API 28 the int VersionCode is used. From Android P on, LongVersionCode is
            // used, which also carries the major version in its upper 32 bits.
            return Build.VERSION.SdkInt < BuildVersionCodes.P ? 
                versionInfo.VersionCode.ToString() : versionInfo.LongVersionCode.ToString();
        }

        public string GetStringResource(string resource)
        {
            Context context = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext;
            var strResult = resource;
            try
            {
                var packageName = context.PackageName;
                // GetIdentifier returns 0 for an unknown name, and GetString(0) then throws. The
                // catch returns the name itself, so a missing "ScanTopText" comes back as
                // "ScanTopText".
                int resId = context.Resources.GetIdentifier(resource, "string", packageName);
                strResult = context.Resources.GetString(resId);
            }
            catch (Exception)
            {
                return strResult;
            }
            return strResult;
        }

        public void SendFirebaseEvent(string eventName, IDictionary<string, object> data = null)
        {
            try
            {
                // The work runs on the thread pool. The surrounding catch only sees errors raised
                // while the task is being started; errors inside the task stay on the returned
                // task, which is not awaited here.
                Task.Run(() =>
                {
                    var activity = CrossCurrentActivity.Current?.Activity;
                    if(activity == null) return;
                    
                    var fireBase = FirebaseAnalytics.GetInstance(activity);
                    if (fireBase == null) return;

                    var bundle = new Bundle();

                    // Every Firebase event carries the stored phone number, whether or not data is
                    // given.
                    bundle.PutString("phone_number", Settings.PhoneNumber);

                    if (data != null && data.Count > 0)
                    {
                        foreach (var item in data)
                        {

                            // Values are mapped by runtime type: int and bool keep their type, and
                            // double, long or decimal become doubles, so a long 5 is logged as
                            // 5.0. Any other value is cast to string, so it must be a string or
                            // null.
                            if (item.Value is int)
                            {
                                bundle.PutInt(item.Key, Convert.ToInt32(item.Value.ToString()));
                            }
                            else if (item.Value is bool)
                            {
                                bundle.PutBoolean(item.Key, Convert.ToBoolean(item.Value.ToString()));
                            }
                            else if (item.Value is double || item.Value is long || item.Value is decimal)
                            {
                                bundle.PutDouble(item.Key, Convert.ToDouble(item.Value.ToString()));
                            }
                            else
                            {
                                bundle.PutString(item.Key, (String)item.Value);
                            }
                        }
                    }

                    fireBase.LogEvent(eventName, bundle);
                    // App Center receives the same event name and the same dictionary after
                    // Firebase.
                    AppCenterTrackEvent(eventName, data);
                });

            }
            catch (Exception e)
            {
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(e, $"Al enviar evento {eventName} a Firebase");
            }
        }

        private void AppCenterTrackEvent(string eventName, IDictionary<string, object> data)
        {
            if(data != null && data.Count > 0)
            {
                // The phone number is added to the caller's own dictionary. Add throws if the key
                // is already present or the dictionary is read-only, and ToString below requires
                // every value to be non-null.
                data.Add("phone_number", Settings.PhoneNumber);
                Analytics.TrackEvent(eventName, data.Select(a => new { a.Key, Value = a.Value.ToString() }).ToDictionary(v => v.Key, v => v.Value));
            }
            else
            {
                // With null or empty data, the App Center event has no properties, not even the
                // phone number.
                Analytics.TrackEvent(eventName);
            }
        }

        public void NavigateMarket()
        {
            var activity = CrossCurrentActivity.Current?.Activity;
            if (activity == null)
                return;
            Intent intent;
            try
            {
                intent = new Intent(Intent.ActionView, Uri.Parse("market://details?id=" + activity.PackageName));
            }
            catch (ActivityNotFoundException)
            {
                intent = new Intent(Intent.ActionView, Uri.Parse("https://play.google.com/store/apps/details?id=" + activity.PackageName));
            }
            try
            {
                // If no app can handle the chosen link, StartActivity throws and a bottom toast
                // with OpenGPFailMessage is shown instead.
                activity.StartActivity(intent);
            }
            catch (Exception)
            {
                Mvx.IoCProvider.Resolve<IUserDialogs>().Toast(new ToastConfig(activity.GetString(Resource.String.OpenGPFailMessage)) { Position = ToastPosition.Bottom });
            }
        }

        public void VerifyNotifications() { }

        public string AppHash()
        {
            Context context = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext;
            // The hash is computed by AppHashKeyHelper from the application context. SMS Retriever
            // messages must include this hash to be delivered to the app.
            return AppHashKeyHelper.GetAppHashKey(context);
        }

        public void WaitForSMS()
        {
            // Each call creates a new listener and starts the retriever again.
            var smsListener = new SmsListener();
            smsListener.StartListener();
        }
    }
}
