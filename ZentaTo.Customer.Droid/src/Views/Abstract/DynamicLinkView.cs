/*
 * Entry activity for incoming web links: it hands each link to Firebase Dynamic Links for
 * resolution and then navigates. OnCreate asks Firebase to resolve the link in the launching
 * intent and registers this activity as the completion listener, so the flow continues in
 * OnComplete. A resolved link is passed to HandleTaskResult, and failures are logged as non-fatal.
 * Whenever nothing was parsed, the app falls back to GeneralHelper.FirstNavigation.
 */
using System;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content.PM;
using Android.Gms.Extensions;
using Android.Gms.Tasks;
using Android.OS;
using Android.Runtime;
using Firebase.DynamicLinks;
using Google.Android.Material.BottomSheet;
using Google.Android.Material.Dialog;
using MvvmCross;
using MvvmCross.Platforms.Android.Views;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Models;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Droid.Helper;
using Xamarin.Essentials;


namespace ZentaTo.Customer.Droid.Views.Abstract
{
    /// <summary>
    /// Matches browsable http and https VIEW links on the listed hosts; AutoVerify asks Android to
    /// verify the app for those hosts. NoHistory and ExcludeFromRecents keep this pass-through
    /// screen out of the back stack and the recent-apps list.
    /// </summary>
    [IntentFilter(
        new[] { Android.Content.Intent.ActionView },
        Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
        DataHosts = new[] { "cert-links.example", "links.example" },
        DataSchemes = new[] { "https", "http" },
        AutoVerify = true
        )]
    [Activity(Label = "", ExcludeFromRecents = true, NoHistory = true)]
    public class DynamicLinkView : MvxActivity, IOnCompleteListener
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Xamarin.Essentials is initialized here before any of its APIs are used from this
            // activity.
            Xamarin.Essentials.Platform.Init(this, bundle);

            FirebaseDynamicLinks.Instance
                .GetDynamicLink(Intent)
                .AddOnCompleteListener(this);
        }

        public void OnComplete(Task task)
        {
            var isParsed = false;
            if (task.IsSuccessful)
            {
                if (task.Result != null)
                {
                    // A successful task whose result is null skips this call and takes the
                    // fallback below.
                    isParsed = task.HandleTaskResult();
                }
            }
            else if (task.Exception != null)
            {
                // Only failed tasks that carry an exception are logged; the fallback navigation
                // still runs afterwards.
                Mvx.IoCProvider
                   .Resolve<ICrashServices>()
                   .LogNoFatalException(task.Exception, "Al resolver el vínculo dinámico");
            }

            if (!isParsed)
            {
                GeneralHelper.FirstNavigation();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode,
     string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // The permission results are forwarded to both Xamarin.Essentials and
            // Plugin.Permissions, because each tracks its own pending requests.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
