/*
 * Serves as the launcher activity that starts the MvvmCross app with Setup and App while the
 * splash layout is shown, and it also does one-time device setup. On creation it initialises
 * Xamarin.Essentials and user dialogs, then registers itself as the completion listener for the
 * Firebase dynamic link lookup on the launching intent. The Play Services check and the
 * notification channel setup then run together on a background task. Those background steps send
 * any toasts and Finish calls back to the UI thread. The channel setup removes the older "zentato"
 * channel before making sure "zentato2" exists.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content.PM;
using Android.Gms.Auth.Api.Phone;
using Android.Gms.Common;
using Android.Gms.Tasks;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using Firebase.DynamicLinks;
using Microsoft.AppCenter.Crashes;
using ZentaTo.Customer.Core;
using ZentaTo.Customer.Droid.Helper;
using static Android.Gms.Auth.Api.Phone.SmsRetriever;
using App = ZentaTo.Customer.Core.App;
using Activity = Android.App.Activity;

namespace ZentaTo.Customer.Droid.Views
{
    /// <summary>
    /// NoHistory removes this activity from the back stack once the user leaves it, so Back never
    /// returns to the splash.
    /// </summary>
    [Activity(
            NoHistory = true,
            Label = "ZentaTo",
            MainLauncher = true,
            ScreenOrientation = ScreenOrientation.Portrait,
            Theme = "@style/Theme.Splash"
        )
    ]
    public class SplashScreen: MvvmCross.Platforms.Android.Views.MvxSplashScreenActivity<Setup, App>, IOnCompleteListener
    {
        #region Fields

        private readonly string CHANNEL_ID = "zentato";
        private readonly string CHANNEL_ID_NEW = "zentato2";

        #endregion

        #region Constructors

        /// <summary>
        /// The base class shows this layout while the MvvmCross setup runs.
        /// </summary>
        public SplashScreen() : base(Resource.Layout.activity_splash)
        {
        }

        #endregion

        #region Events

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Xamarin.Essentials.Platform.Init(this, bundle);

            // This is necessary for linked/new reopenings of stack with no initial view (not loaded properly)
            if (!IsTaskRoot && string.IsNullOrEmpty(Intent.DataString))
            {
                // When another activity already sits under this one and the intent carries no
                // data, the app is already running, so the activity closes instead of starting a
                // second launch.
                Finish();

                return;
            }

            // The lookup result arrives later in OnComplete; passing this works because the class
            // implements IOnCompleteListener.
            FirebaseDynamicLinks.Instance.GetDynamicLink(Intent).AddOnCompleteListener(this);

            UserDialogs.Init(this);

            // This work runs off the UI thread, so any UI call inside it must go through
            // RunOnUiThread.
            System.Threading.Tasks.Task.Run(() =>
            {
                CheckAndRegisterForFcm();

                CheckNotificationChannel();
            });
        }

        #endregion

        #region Methods

        private void CheckAndRegisterForFcm()
        {
            try
            {
                GoogleApiAvailability availability = GoogleApiAvailability.Instance;

                var resultCode = availability.IsGooglePlayServicesAvailable(this);

                if (resultCode != ConnectionResult.Success)
                {
                    // If the user can fix the error, a toast shows the result code and the app
                    // carries on; otherwise a toast reports no support and the activity closes.
                    if (availability.IsUserResolvableError(resultCode))
                    {
                        RunOnUiThread(() => Toast.MakeText(this, string.Format("Error: {0}. {1}", resultCode, GetString(Resource.String.not_available)), ToastLength.Long).Show());
                    }
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            Toast.MakeText(this, GetString(Resource.String.not_supported), ToastLength.Long).Show();

                            Finish();
                        });
                    }
                }
            }
                catch(Exception)
            {

            }
        }

        private void CheckNotificationChannel()
        {
            // Notification channels exist only from Android 8 (API 26), so nothing happens on
            // earlier versions.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                if (GetSystemService(NotificationService) is NotificationManager notificationMng)
                {
                    // Delete old channel
                    DeleteOldChannel(notificationMng);

                    // Create or get new channel
                    var channel = notificationMng.GetNotificationChannel(CHANNEL_ID_NEW);

                    // The settings below apply only when the channel is first created; an existing
                    // channel keeps the settings it already has.
                    if (channel == null)
                    {
                        var description = GetString(Resource.String.channel_description);

                        channel = new NotificationChannel(CHANNEL_ID_NEW, description, NotificationImportance.Default)
                        {
                            Description = description
                        };

                        // Info: The notification channel is important because starting with Android 8, it's no longer possible to change the importance from the PendingIntent flag, the importance has to be set in the NotificationChannel:
                        // Source: https://developer.xamarin.com/guides/android/platform_features/notifications/remote-notifications-with-fcm/

                        var packageName = Application.Context.PackageName;

                        channel.EnableLights(true);
                        channel.LightColor = new Color(255, 102, 0);

                        channel.EnableVibration(true);
                        // The first value is the delay before starting, and the values after it
                        // alternate vibrate and pause in milliseconds: 0 delay, then 500 on, 200
                        // off, 500 on, 200 off, 400 on, 200 off, 400 on.
                        channel.SetVibrationPattern(new long[] { 0, 500, 200, 500, 200, 400, 200, 400 });

                        var audioAttributes = new AudioAttributes.Builder()
                            .SetContentType(AudioContentType.Sonification)
                            .SetUsage(AudioUsageKind.Notification)
                            .Build();

                        channel.SetSound(global::Android.Net.Uri.Parse($"android.resource://{packageName}/{Resource.Raw.notification}"), audioAttributes);

                        notificationMng.CreateNotificationChannel(channel);
                    }
                }
            }
        }

        private void DeleteOldChannel(NotificationManager notificationMng)
        {
            // Delete previous Channel if exists
            var oldChannel = notificationMng.GetNotificationChannel(CHANNEL_ID);

            // The lookup guards the delete, so installs that never had the old channel skip it.
            if (oldChannel != null)
            {
                notificationMng.DeleteNotificationChannel(CHANNEL_ID);
            }
        }

        #region OnComplete

        /// <summary>
        /// A successful lookup with a non-null result goes to the HandleTaskResult extension. A
        /// failed lookup that carries an exception is reported to App Center Crashes. A success
        /// with a null result, meaning no link, is ignored.
        /// </summary>
        public void OnComplete(Android.Gms.Tasks.Task task)
        {
            if (task.IsSuccessful && task.Result != null)
            {
                task.HandleTaskResult();
            }
            else
            {
                if (task.Exception != null)
                {
                    Crashes.TrackError(task.Exception);
                }
            }
        }

        #endregion

        #endregion
    }
}
