/*
 * Implements the Android side of device-level operations: reporting the platform, model and OS
 * version, building a database path, opening this app's system settings page, sharing links,
 * opening WhatsApp, saving a QR image, sharing a rendered transfer summary, and starting the Play
 * in-app review. The methods that need an activity read it from CrossCurrentActivity and return
 * without doing anything when none is available. ShareSummaryTransfer depends on PopulateLayout,
 * which inflates a layout, fills it, sizes it to a bitmap and draws it; the bitmap is then saved
 * to the cache directory and handed to ShareHelper. ReviewApp chains two Play Core tasks through
 * OnCompleteListener callbacks.
 */
using System;
using System.IO;
using System.Net.Http;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Gms.Tasks;
using Android.Net;
using Android.OS;
using Android.Util;
using AndroidX.Core.Content;
using Com.Google.Android.Play.Core.Review;
using Java.IO;
using Java.Net;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.ViewModel.Referral;
using ZentaTo.Customer.Droid.Helper;
using Plugin.CurrentActivity;
using static System.Environment;

using Activity = Android.App.Activity;
using Context = Android.Content.Context;
using Console = System.Console;
using File = Java.IO.File;
using Task = System.Threading.Tasks.Task;
using Uri = Android.Net.Uri;

namespace ZentaTo.Customer.Droid.Services
{
    public class DeviceServices : IDeviceServices
    {
        public DeviceTypeEnum CurrentPlatform()
        {
            return DeviceTypeEnum.Droid;
        }

        public string DeviceModel()
        {
            var manufacturer = Build.Manufacturer;
            var model = Build.Model;
            // StartsWith is case-sensitive. With manufacturer "Google" and model "Google Pixel",
            // the model alone is used. With "samsung" and "SM-G991B", the result is the
            // capitalized manufacturer, a space, then the model.
            var deviceName = model.StartsWith(manufacturer)
                ? model.Capitalize() : manufacturer.Capitalize() + " " + model;

            return deviceName;
        }

        public string DeviceOs()
            => Build.VERSION.Release;

        public string GetDatabasePath(string filename)
        {
            // Path.Combine joins the Personal special folder with the file name. If filename is an
            // absolute path, Path.Combine returns it unchanged and the folder is dropped.
            var databasePath = GetFolderPath(SpecialFolder.Personal);
            return Path.Combine(databasePath, filename);
        }

        public void OpenSettingsApp()
        {
            var activity = CrossCurrentActivity.Current?.Activity;
            if (activity == null)
                return;

            var intent = new Intent();
            // This action opens the system's application details screen, and the "package:" data
            // URI selects this app's page.
            intent.SetAction("android.settings.APPLICATION_DETAILS_SETTINGS");
            intent.AddCategory(Intent.CategoryDefault);
            intent.SetData(Uri.Parse("package:" + activity.PackageName));
            // NoHistory and ExcludeFromRecents keep the settings screen out of the back stack and
            // the recent-apps list once the user leaves it.
            intent.AddFlags(ActivityFlags.NewTask);
            intent.AddFlags(ActivityFlags.NoHistory);
            intent.AddFlags(ActivityFlags.ExcludeFromRecents);
            activity.StartActivity(intent);
        }

        public void ShareLink(string shortLink, SocialNetwork app)
        {
            // All opens the general share sheet; any other value without a case below does
            // nothing.
            if(app == SocialNetwork.All)
            {
                ShareHelper.Share(shortLink);
            }
            else
            {
                switch (app)
                {
                    case SocialNetwork.Facebook:
                        ShareHelper.ShareFacebook(shortLink);
                        break;
                    case SocialNetwork.Twitter:
                        ShareHelper.ShareTwitter(shortLink);
                        break;
                    case SocialNetwork.Whatsapp:
                        ShareHelper.ShareWhatsapp(shortLink);
                        break;
                    case SocialNetwork.Instagram:
                        ShareHelper.ShareInstagram(shortLink);
                        break;
                    default:
                        break;
                }
            }            
        }

        public HttpClient HttpClientInstance()
        {
            return null;
        }

        public void SendToWhatsApp(string number, string message)
        {
            var activity = CrossCurrentActivity.Current?.Activity;

            if (activity != null)
            {
                // URLEncoder encodes the text as UTF-8 form data, so spaces become '+' and '&'
                // becomes %26 and cannot split the query. The phone number is inserted as given,
                // without encoding.
                var urlMessage = URLEncoder.Encode(message, "UTF-8");
                var url = $"https://api.whatsapp.com/send?phone={number}&text={urlMessage}";

                // ActionView on the URL lets the system choose a handler, which may be the
                // WhatsApp app or a browser.
                var intent = new Intent(Intent.ActionView);
                intent.SetData(Uri.Parse(url));
                activity.StartActivity(intent);
            }
        }

        public void GenerateDownloadQr(string qrLink, string amount = null)
        {
            var activity = CrossCurrentActivity.Current?.Activity;

            if (activity == null) return;

            // With no amount the file is named zentato_qr_1.png, so each amount gets its own file
            // and a repeated amount reuses the same name.
            var ammount = amount ?? "1";

            // The QR bitmap comes from ImageHelper.GetQR and is written under the computed file
            // name. A null result means nothing was saved.
            var fileQr = FileHelper.SaveImageToFile(activity, $"zentato_qr_{ammount}.png", null, ImageHelper.GetQR(qrLink));

            // The confirmation fills the QRGenerated format string with the same file name that
            // was just used for the save.
            if (fileQr != null)
                UserDialogs.Instance.Alert(string.Format(activity.GetString(Resource.String.QRGenerated), $"zentato_qr_{ammount}.png"), null, activity.GetString(Resource.String.Accept));
        }

        public void ShareSummaryTransfer(PurchaseSummaryModel purchaseSummary, string status)
        {
            var activity = CrossCurrentActivity.Current?.Activity;

            if (activity == null) return;

            var bitmap = PopulateLayout(purchaseSummary, status, activity);

            // Every call writes to the same detail.png in the cache directory, so a new summary
            // replaces the previous image.
            var fileShare = FileHelper.SaveImageToCacheDir(activity, bitmap, "detail.png");

            if(fileShare != null)
                ShareHelper.ShareImageFromFile(activity, fileShare);
        }

        /// <summary>
        /// Returns a bitmap as wide as the screen and half its height. For a 1080×2340 display that
        /// is 1080×1170 pixels in ARGB_8888, 4 bytes each, about 5 MB.
        /// </summary>
        private static Android.Graphics.Bitmap PopulateLayout(PurchaseSummaryModel purchaseSummary, string status, Activity activity)
        {
            DisplayMetrics displayMetrics = activity.Resources.DisplayMetrics;
            var bitmap = Android.Graphics.Bitmap.CreateBitmap(displayMetrics.WidthPixels, displayMetrics.HeightPixels / 2, Android.Graphics.Bitmap.Config.Argb8888);
            var canvas = new Android.Graphics.Canvas(bitmap);
            var layoutInflater = activity.GetSystemService(Context.LayoutInflaterService) as Android.Views.LayoutInflater;
            // Inflating with a null root means the template has no parent, so its size comes only
            // from the Measure call below.
            var template = layoutInflater.Inflate(Droid.Resource.Layout.LayoutShareTransfer, null);
            var statusText = template.FindViewById<Android.Widget.TextView>(Droid.Resource.Id.txtStatus);
            var merchantText = template.FindViewById<Android.Widget.TextView>(Droid.Resource.Id.txtMerchantValue);
            var panText = template.FindViewById<Android.Widget.TextView>(Droid.Resource.Id.txtPanValue);

            var amountTextView = template.FindViewById<Android.Widget.TextView>(Droid.Resource.Id.txtAmountValue);
            var dateText = template.FindViewById<Android.Widget.TextView>(Droid.Resource.Id.txtDateValue);
            var ticketText = template.FindViewById<Android.Widget.TextView>(Droid.Resource.Id.txtTicketValue);
            var authorizationText = template.FindViewById<Android.Widget.TextView>(Droid.Resource.Id.txtAuthorizationValue);
            var referenceTextView = template.FindViewById<Android.Widget.TextView>(Droid.Resource.Id.txtReferenceValue);
            var labelReference = template.FindViewById<Android.Widget.TextView>(Droid.Resource.Id.txtLabelReference);

            statusText.Text = status;
            merchantText.Text = purchaseSummary.Store;
            panText.Text = purchaseSummary.PanNumber;
            amountTextView.Text = purchaseSummary.Amount;
            dateText.Text = purchaseSummary.Date;
            ticketText.Text = purchaseSummary.Id.ToString();
            authorizationText.Text = purchaseSummary.AuthorizatioNumber;

            // When Reference is null or empty, both the label and the value are set to Gone, so
            // that row takes no space in the layout.
            if (purchaseSummary.Reference.IsNotNullOrEmpty())
            {
                referenceTextView.Text = purchaseSummary.Reference;
            }
            else
            {
                labelReference.Visibility = referenceTextView.Visibility = Android.Views.ViewStates.Gone;
            }

            // Measure and Layout must run before the drawing cache is read. Without them the
            // detached view has zero size and nothing is drawn. Exact specs force the template to
            // fill the whole canvas.
            template.DrawingCacheEnabled = true;
            template.Measure(Android.Views.View.MeasureSpec.MakeMeasureSpec(canvas.Width, Android.Views.MeasureSpecMode.Exactly),
                Android.Views.View.MeasureSpec.MakeMeasureSpec(canvas.Height, Android.Views.MeasureSpecMode.Exactly));
            template.Layout(0, 0, template.MeasuredWidth, template.MeasuredHeight);
            canvas.DrawBitmap(template.DrawingCache, 0, 0, new Android.Graphics.Paint());

            return bitmap;
        }

        /// <summary>
        /// Requests review info asynchronously and, when that succeeds, launches the review flow.
        /// Outcomes of the review itself are not reported to the caller.
        /// </summary>
        public void ReviewApp()
        {
            var activity = CrossCurrentActivity.Current?.Activity;

            if (activity == null) return;

            IReviewManager manager = ReviewManagerFactory.Create(activity);

            var request = manager.RequestReviewFlow();

            OnCompleteListener completeListener = new OnCompleteListener(p0 =>
            {
                // The current activity is read again inside the callback, because the one captured
                // at request time may have changed or gone by the time the task completes.
                var currentActivity = CrossCurrentActivity.Current?.Activity;
                if (currentActivity != null && p0.IsSuccessful)
                {
                    var result = p0.GetResult(Java.Lang.Class.FromType(typeof(ReviewInfo)));

                    var flow = manager.LaunchReviewFlow(currentActivity, (ReviewInfo)result);

                    // This listener has no action, so completing the review flow triggers nothing
                    // further.
                    flow.AddOnCompleteListener(new OnCompleteListener());
                }
            });

            request.AddOnCompleteListener(completeListener);
        }
    }
}
