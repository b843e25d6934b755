/*
 * Base activity for the app's MvvmCross screens, adding shared layout sizing, footer handling,
 * back navigation and hand-off to and from other apps. OnCreate inflates the layout from LayoutId
 * and stores external-app and push data from the launching intent in Settings. It then computes
 * header and payment heights from the screen height and hides the footer whenever the content area
 * shrinks. When the bound InteractionExternal is raised, the view opens the app described by an
 * ExternalDataModel and clears the stored hand-off. Several behaviours branch on whether the
 * instance is MainMenuView, LoginView or VerifyCustomerView.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Runtime;
using System;
using AndroidX.AppCompat.App;
using AndroidX.ConstraintLayout.Widget;
using ZentaTo.Customer.Core.Model.Navigation;
using MvvmCross;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using MvvmCross.Base;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Helpers;
using Android.OS;
using Android.Content;
using Xamarin.Essentials;
using Plugin.Permissions;
using Android.Content.PM;
using ZentaTo.Customer.Droid.Helper;
using MvvmCross.Platforms.Android.Views;
using ZentaTo.Customer.Droid.Views.Auth;
using ZentaTo.Customer.Droid.Views.MainMenu;
using ZentaTo.Customer.Droid.Views.Register;
using Android.Graphics;

namespace ZentaTo.Customer.Droid.Views.Abstract
{
    public abstract class BaseView<T> : MvxActivity<T> where T : BaseViewModel
    {
        /// <summary>
        /// GetSizes sets this to 40 percent of the screen height in pixels; it stays 0 until
        /// OnCreate calls GetSizes.
        /// </summary>
        public int PaymentSize { get; private set; }
        protected int HeaderSize { get; private set; }
        protected View contentView;
        protected View footer;
        protected TextView txtVersion;
        /// <summary>
        /// Backing field for InteractionExternal; it holds the one interaction this view listens
        /// to.
        /// </summary>
        private IMvxInteraction<ExternalDataModel> _interactionExternal;
        public IMvxInteraction<ExternalDataModel> InteractionExternal
        {
            get => _interactionExternal;
            // Detaches from the previous interaction before attaching to the new one, so rebinding
            // never leaves two subscriptions calling the handler.
            set
            {
                if (_interactionExternal != null)
                {
                    _interactionExternal.Requested -= OnInteractionExternalRequested;
                }
                _interactionExternal = value;
                _interactionExternal.Requested += OnInteractionExternalRequested;
            }
        }

        /// <summary>
        /// Subclasses return the layout resource that OnCreate inflates.
        /// </summary>
        protected abstract int LayoutId { get; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Must run before the FindViewById calls below, which would otherwise find nothing.
            SetContentView(LayoutId);

            GetExternalAppData(Intent);

            AppCompatDelegate.CompatVectorFromResourcesEnabled = true;

            // GetSizes has to run before ChangeHeaderSize, which reads HeaderSize.
            GetSizes();

            ChangeHeaderSize();

            footer = FindViewById<View>(ZentaTo.Customer.Droid.Resource.Id.footerImg);
            txtVersion = FindViewById<TextView>(ZentaTo.Customer.Droid.Resource.Id.txtVersionFooter);
            contentView = Window.DecorView.FindViewById(Android.Resource.Id.Content);
            // The handler runs on every layout pass of the window content, so footer visibility
            // follows every size change.
            contentView.ViewTreeObserver.GlobalLayout += ViewTreeObserverOnGlobalLayout;

            if (txtVersion != null)
            {
                txtVersion.Text = ViewModel.Version;
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // An activity reused with a new intent stores that intent's external-app and push data
            // the same way as a fresh launch.
            GetExternalAppData(intent);
        }

        private void ViewTreeObserverOnGlobalLayout(object sender, EventArgs e)
        {
            if (footer == null)
            {
                return;
            }

            // Example: with a root view of 2000 px and content of 1500 px the difference is 500,
            // which is above 400, so the footer is hidden; at a difference of 400 or less it is
            // shown.
            var heightDiff = contentView.RootView.Height - contentView.Height;

            var heightLogicValue = 400;
            footer.Visibility = heightDiff <= heightLogicValue ? ViewStates.Visible : ViewStates.Gone;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override void OnBackPressed()
        {
            // These three screens send the app to the home screen instead of closing, so pressing
            // back never returns to an earlier screen from them.
            if (this is MainMenuView || this is LoginView || this is VerifyCustomerView)
            {
                if (this is MainMenuView)
                {
                    // On the main menu, the app leaves only when ClosePendingTransaction returns
                    // true; otherwise the back press ends here with no further action.
                    var closePending = (this as MainMenuView).ClosePendingTransaction();
                    if (closePending)
                    {
                        BackApp(this);
                    }

                    return;
                }

                BackApp(this);
                return;
            }
            base.OnBackPressed();
        }

        private static void BackApp(Activity act)
        {
            // A MAIN intent with the HOME category opens the launcher and leaves this task and its
            // activities in the background.
            var HomeIntent = new Intent(Intent.ActionMain);
            HomeIntent.AddCategory(Intent.CategoryHome);
            HomeIntent.SetFlags(ActivityFlags.NewTask);
            act.StartActivity(HomeIntent);
        }

        /// <summary>
        /// Get dynamic header and payment sizes from screen height
        /// </summary>
        public void GetSizes()
        {
            var displayMertrics = new DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(displayMertrics);

            var height = displayMertrics.HeightPixels;
            // The multiplication happens before the division, so a height of 1999 gives 39980 /
            // 100 = 399 for HeaderSize and 799 for PaymentSize.
            HeaderSize = 20 * height / 100;
            PaymentSize = 40 * height / 100;
        }

        /// <summary>
        /// Change header size
        /// </summary>
        public virtual void ChangeHeaderSize()
        {
            // Any failure while resizing, such as a root with other layout parameter types, is
            // ignored and leaves the header unchanged.
            try
            {
                var layoutHeader = FindViewById<ConstraintLayout>(Resource.Id.rootMainMenu);
                if (layoutHeader != null)
                {
                    var layoutParamsHeader =
                        (ConstraintLayout.LayoutParams)layoutHeader.LayoutParameters;
                    layoutParamsHeader.Height = HeaderSize;
                    layoutHeader.LayoutParameters = layoutParamsHeader;
                }
            }
            catch (Exception)
            {
            }
        }

        public void OnInteractionExternalRequested(object sender, MvxValueEventArgs<ExternalDataModel> e)
        {
            var data = e.Value;
            if (!string.IsNullOrEmpty(data.Package))
            {
                RunOnUiThread(() =>
                {
                    try
                    {
                        // data.Package is used as the intent action, not as a component or package
                        // name.
                        var intent = new Intent(data.Package);
                        if (!string.IsNullOrEmpty(data.ParameterName))
                        {
                            intent.PutExtra(data.ParameterName, data.Parameters);
                        }

                        intent.SetFlags(ActivityFlags.NewTask);

                        // If the action resolves to an activity of this same app, the launch is
                        // skipped, so this path never reopens the app itself.
                        var target = intent.ResolveActivity(PackageManager);
                        if (target != null && target.PackageName == PackageName)
                        {
                            return;
                        }

                        StartActivity(intent);
                    }
                    catch (Exception)
                    {
                    }
                });
            }

            // This runs at once on the calling thread, before the queued launch and also when
            // Package is empty, so the stored hand-off is always cleared.
            Settings.ExternalAppData = string.Empty;
        }

        protected virtual void GetExternalAppData(Intent intent)
        {
            if (this is MainMenuView)
            {
                // Only the main menu reads the hand-off extras; other screens ignore them.
                var extraOtherApp = intent.GetBooleanExtra("otherApp", false);
                var extraParameters = intent.GetStringExtra("parameters");
                var extraParameterName = intent.GetStringExtra("parameterName");
                var extraPackage = intent.GetStringExtra("package");

                if (extraOtherApp)
                {
                    Settings.ExternalAppData = string.Empty;

                    var externalAppData = new ExternalDataModel()
                    {
                        Package = extraPackage,
                        ParameterName = extraParameterName,
                        Parameters = extraParameters,
                    };

                    // The hand-off is stored in Settings as JSON, which the view model side can
                    // read later.
                    Settings.ExternalAppData = Mvx.IoCProvider.Resolve<IMvxJsonConverter>().SerializeObject(externalAppData);
                }
            }

            var title = intent.GetStringExtra("title");
            var message = intent.GetStringExtra("message");
            // Both parts must be non-empty, and they are joined with a caret; for example, "Offer"
            // and "New deals" become "Offer^New deals".
            if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(message))
            {
                Settings.MessagePush = $"{title}^{message}";
            }
        }

        public void SetStatusBarTransparent()
        {
            // The status bar colour is set only on API level 21 or higher; on older versions this
            // method changes nothing.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                Window.DecorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.Visible;
                // The main menu gets a different status bar colour from all other screens.
                if (this is MainMenuView)
                {
                    Window.SetStatusBarColor(new Color(255, 145, 3, 255));
                }
                else
                {
                    Window.SetStatusBarColor(new Color(250, 95, 1, 255));
                }
            }
        }
    }
}
