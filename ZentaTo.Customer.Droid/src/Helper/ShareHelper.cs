/*
 * Shares links and images from the activity currently on top, as reported by CrossCurrentActivity.
 * Every link method does nothing when there is no current activity. Facebook uses its share
 * dialog. The other link methods send a text/plain intent, optionally restricted to one app
 * package. Images go out through a send intent with a file or FileProvider Uri, depending on the
 * API level.
 */
using System;
using Xamarin.Facebook;
using Xamarin.Facebook.Share.Widget;
using Plugin.CurrentActivity;
using Xamarin.Facebook.Share.Model;
using Android.App;
using Android.Net;
using Android.Content;
using Java.IO;
using Java.Interop;
using Android.OS;
using MvvmCross;
using Acr.UserDialogs;
using ZentaTo.Customer.Core.Helpers;
using AndroidX.Core.Content;
using ZentaTo.Customer.Droid.CustomControls;
using Android.Content.PM;
using Java.Lang;
using ZXing.Common;

namespace ZentaTo.Customer.Droid.Helper
{
    public static class ShareHelper
    {
        public static void ShareFacebook(string link)
        {

            var current = CrossCurrentActivity.Current?.Activity;

            if (current != null)
            {
                var linkValue = link.Substring(link.IndexOf("http"));

                // JavaCast turns each builder call's result back into ShareLinkContent.Builder so
                // the chain can continue. The quote carries the full, untrimmed link text.
                var content = new ShareLinkContent.Builder().SetContentUrl(Android.Net.Uri.Parse(linkValue))
                                                            .JavaCast<ShareLinkContent.Builder>()
                                                            .SetQuote(link)
                                                            .JavaCast<ShareLinkContent.Builder>()
                                                            .Build();

                var shareDialog = new ShareDialog(current);

                // The dialog opens only if Facebook can show this content in automatic mode.
                // Otherwise nothing happens.
                if (shareDialog.CanShow(content, ShareDialog.Mode.Automatic))
                {
                    shareDialog.Show(content);
                }
            }
        }

        public static void ShareWhatsapp(string link)
        {
            Share(link, "com.whatsapp");
        }

        public static void ShareMessenger(string link)
        {
            Share(link, "com.facebook.orca");
        }

        public static void ShareTwitter(string link)
        {
            Share(link, "com.twitter.android");
        }

        public static void ShareInstagram(string link)
        {
            Share(link, "com.instagram.android");
        }

        /// <summary>
        /// With a package name, the intent is restricted to that app. Without one, any text-sharing
        /// app can handle it.
        /// </summary>
        public static void Share(string link, string packageName = null)
        {
            var current = CrossCurrentActivity.Current?.Activity;
            if (current != null)
            {
                var intent = new Intent(Intent.ActionSend);
                intent.PutExtra(Intent.ExtraText, link);
                intent.SetType("text/plain");
                if (!string.IsNullOrEmpty(packageName))
                {
                    var pm = current.PackageManager;
                    try
                    {
                        // GetPackageInfo serves only as an installed check. It throws
                        // NameNotFoundException when the app is missing, which leads to the alert
                        // below.
                        PackageInfo info = pm.GetPackageInfo(packageName, PackageInfoFlags.MetaData);
                        intent.SetPackage(packageName);
                        // A chooser is still shown even though the intent targets a single
                        // package.
                        current.RunOnUiThread(() => { current.StartActivity(Intent.CreateChooser(intent, current.GetString(Resource.String.textSend))); });
                    }
                    catch (PackageManager.NameNotFoundException)
                    {
                        Mvx.IoCProvider.Resolve<IUserDialogs>().Alert(current.GetString(Resource.String.textAppNotFound), null, current.GetString(Resource.String.btPendingPushpayOk));
                    }
                }
                else
                {
                    current.RunOnUiThread(() => {
                        // ResolveActivity guards against starting an intent that no installed app
                        // can handle.
                        if (intent.ResolveActivity(current.PackageManager) != null)
                        {
                            current.StartActivity(Intent.CreateChooser(intent, current.GetString(Resource.String.textSend)));
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Sends the link straight to the first resolved activity whose package name contains
        /// packageName. If none matches, it opens url in a browser instead. url must contain a {0}
        /// slot, and for Facebook packages that slot gets only the part of the link from "http" on.
        /// </summary>
        private static void ShareAppOrWeb(string link, string packageName, string url)
        {
            var isAppInstalled = false;
            var current = CrossCurrentActivity.Current?.Activity;
            if (current != null)
            {
                var intent = new Intent(Intent.ActionSend);
                intent.PutExtra(Intent.ExtraText, link);
                intent.SetType("text/plain");
                PackageManager manager = current.PackageManager;
                System.Collections.Generic.IList<ResolveInfo> packages = manager.QueryIntentActivities(intent, 0);
                foreach (ResolveInfo resolveInfo in packages)
                {
                    if (resolveInfo.ActivityInfo.PackageName.Contains(packageName))
                    {
                        ActivityInfo activity = resolveInfo.ActivityInfo;
                        ComponentName name = new ComponentName(activity.ApplicationInfo.PackageName,
                                activity.Name);

                        intent.AddCategory(Intent.CategoryLauncher);
                        intent.SetComponent(name);
                        isAppInstalled = true;
                        break;
                    }
                }

                if (!isAppInstalled)
                {
                    var webUri = packageName.Contains("facebook") ? string.Format(url, link.Substring(link.IndexOf("http"))) : string.Format(url, link);
                    intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(webUri));
                }

                current.StartActivity(intent);
            }
        }

        public static void ShareImageFromFile(Activity activity, File file)
        {
            var shareIntent = new Intent();
            shareIntent.SetAction(Intent.ActionSend);
            shareIntent.SetType("image/*");
            // This flag lets the receiving app read the content Uri produced by FileProvider.
            shareIntent.AddFlags(ActivityFlags.GrantReadUriPermission);

            Android.Net.Uri data;
            if ((int)Build.VERSION.SdkInt < 24)
                data = Android.Net.Uri.FromFile(file);
            else
                data = FileProvider.GetUriForFile(activity, $"{activity.PackageName}.fileprovider", file);

            shareIntent.PutExtra(Intent.ExtraStream, data);
            activity.StartActivity(Intent.CreateChooser(shareIntent, activity.GetString(Resource.String.textSend)));
        }
    }
}
