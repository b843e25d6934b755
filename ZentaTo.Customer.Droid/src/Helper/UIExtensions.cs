/*
 * Static Android helpers. They dismiss dialogs only while the hosting activity can still take the
 * call, and swallow the Java exceptions a dismiss can raise. They also parse HTML across API
 * levels, decide whether the main menu may close while a payment or transfer fragment is open,
 * hide the soft keyboard, copy Firebase dynamic-link parameters into Settings or navigation, and
 * apply a colour filter on old and new APIs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using AndroidX.AppCompat.App;
using Firebase.DynamicLinks;
using Java.Lang;
using MvvmCross;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.ViewModel.MainMenu;
using ZentaTo.Customer.Droid.Views.Fragment;
using ZentaTo.Customer.Droid.Views.MainMenu;

namespace ZentaTo.Customer.Droid.Helper
{
    public static class UIExtensions
    {
        /// <summary>
        /// Does nothing for a null or hidden dialog. The dialog's Context must be a ContextWrapper,
        /// and its BaseContext is what gets checked for an activity. On API 17 and later both
        /// IsFinishing and IsDestroyed must be false, since IsDestroyed exists only from that
        /// level; earlier versions check IsFinishing alone. A non-activity base context dismisses
        /// without any check.
        /// </summary>
        public static void DismissCheckingContext(this Dialog dialog)
        {
            if (dialog is not {IsShowing: true})
                return;
            Context context = ((ContextWrapper) dialog.Context).BaseContext;
            if (context is Activity activity)
            {
                if ((int) Build.VERSION.SdkInt >= 17)
                {
                    if (!activity.IsFinishing && !activity.IsDestroyed)
                        dialog.DismissWithExceptionHandling();
                }
                else if (!activity.IsFinishing)
                    dialog.DismissWithExceptionHandling();
            }
            else
            {
                dialog.DismissWithExceptionHandling();
            }
        }

        /// <summary>
        /// Dismiss can throw, for example when the dialog's window is no longer attached.
        /// IllegalArgumentException and every other Java exception are ignored, so callers need no
        /// guard of their own.
        /// </summary>
        static void DismissWithExceptionHandling(this Dialog dialog)
        {
            try
            {
                dialog.Dismiss();
            }
            catch (IllegalArgumentException e)
            {
                // ignored
            }
            catch (Java.Lang.Exception e)
            {
                // ignored
            }
        }

        /// <summary>
        /// Unlike the Dialog overload, this one uses the fragment's Context directly and checks
        /// only IsFinishing. A fragment with no context is dismissed without any check.
        /// </summary>
        public static void DismissCheckingContext(this AppCompatDialogFragment dialog)
        {
            if (dialog == null)
                return;
            Context context = dialog.Context;
            if (context != null)
            {
                if (context is Activity activity)
                {
                    if (!activity.IsFinishing)
                        dialog.DismissWithExceptionHandling();
                }
                else
                {
                    dialog.DismissWithExceptionHandling();
                }
            }
            else
            {
                dialog.DismissWithExceptionHandling();
            }
        }

        /// <summary>
        /// Applies the same exception swallowing as the Dialog overload, here to fragment
        /// dismissal.
        /// </summary>
        static void DismissWithExceptionHandling(this AppCompatDialogFragment dialog)
        {
            try
            {
                dialog.Dismiss();
            }
            catch (IllegalArgumentException e)
            {
                // ignored
            }
            catch (Java.Lang.Exception e)
            {
                // ignored
            }
        }

        /// <summary>
        /// Below API 24 the single-argument FromHtml is used. From API 24 on, the legacy mode flag
        /// keeps the same parsing behaviour.
        /// </summary>
        public static ISpanned ToHtml(this string source)
        {
            return (int) Build.VERSION.SdkInt < 24 ? Html.FromHtml(source) : Html.FromHtml(source, FromHtmlOptions.ModeLegacy);
        }

        /// <summary>
        /// Returns true when the main menu may close. That holds when no recharge, P2P, pay or
        /// transfer fragment is attached, or when the last of them is a pay screen with autopay
        /// hidden or a P2P screen whose Sender is false. Otherwise it publishes a CloseMessenger
        /// naming the view-model type of that last fragment and returns false. For example, a
        /// TransferFragment on top gives false and a message for its view model.
        /// </summary>
        public static bool ClosePendingTransaction(this MainMenuView view)
        {
            AndroidX.Fragment.App.FragmentManager supportFragmentManager = view.SupportFragmentManager;
            var types = new List<Type>
            {
                typeof(RechargeWalletFragment),
                typeof(SendP2pFragment),
                typeof(SendPayFragment),
                typeof(TransferFragment)
            };
            // Matching uses the exact runtime type, so subclasses of these fragments are not
            // counted. "Last" means last in the manager's Fragments list.
            AndroidX.Fragment.App.Fragment lastFragmentByTag = supportFragmentManager.Fragments.Where(x => types.Contains(x.GetType()))
                .LastOrDefault();
            if (lastFragmentByTag == null)
                return true;
            IMvxViewModel viewModel = (lastFragmentByTag as MvxFragment)?.ViewModel;
            if (viewModel is SendPayViewModel {VisibilityAutopay: false} ||
                viewModel is SendP2pViewModel {Sender: false})
                return true;
            var mvxMessenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            var closeMessenger = new CloseMessenger(view);
            closeMessenger.ViewModelToClose = viewModel.GetType();
            mvxMessenger.Publish(closeMessenger);

            return false;
        }

        /// <summary>
        /// Hides the soft keyboard for the window token it finds through InputMethodManager.
        /// Nothing happens when no token is found, for example when the view is not attached to a
        /// window.
        /// </summary>
        public static void HideKeyboard(this View view)
        {
            IBinder token = view == null
                ? view.Context is Activity activity ? activity.CurrentFocus?.WindowToken : (IBinder) null
                : view.WindowToken;
            if (token != null)
            {
                InputMethodManager systemService =
                    (InputMethodManager) view.Context.GetSystemService(Context.InputMethodService);
                systemService.HideSoftInputFromWindow(token, HideSoftInputFlags.None);
            }
        }

        /// <summary>
        /// Returns true only when screen=1 sends the user to the referrer screen, in which case the
        /// remaining parameters are left unread. Otherwise it stores a referral code when no phone
        /// number is saved and no code is stored yet. It also saves data or token as a query string
        /// in TransferData, and token wins because it is written last. Example:
        /// "?code=AB&amp;token=T" with no phone number stores ReferredCode "AB" and TransferData
        /// "?token=T", then returns false.
        /// </summary>
        public static bool HandleTaskResult(this Android.Gms.Tasks.Task task)
        {
            var deepLink = ((PendingDynamicLinkData) task.Result).Link;
            if (deepLink != null)
            {
                // GetBooleanQueryParameter treats any present value other than "false" or "0" as
                // true, so screen=0 never reaches the parse. An unparsable value leaves number at
                // 0.
                if (deepLink.GetBooleanQueryParameter("screen", false))
                {
                    var queryParameter = deepLink.GetQueryParameter("screen");
                    if (queryParameter != null)
                    {
                        int.TryParse(queryParameter, out var number);
                        if (number == 1)
                        {
                            NavigationHelper.NavigateToReferrerAsync();
                            return true;
                        }
                    }
                }

                // A referral code is stored only before a phone number is saved, and the first
                // code stored is never replaced.
                if (string.IsNullOrEmpty(Settings.PhoneNumber) && deepLink.GetBooleanQueryParameter("code", false))
                {
                    var queryParameter1 = deepLink.GetQueryParameter("code");
                    if (queryParameter1 != null && string.IsNullOrEmpty(Settings.ReferredCode))
                        Settings.ReferredCode = queryParameter1;
                }

                if (deepLink.GetQueryParameter("data").IsNotNullOrEmpty())
                {
                    var queryParameter1 = deepLink.GetQueryParameter("data");
                    Settings.TransferData = $"?data={queryParameter1}";
                }


                if (deepLink.GetQueryParameter("token").IsNotNullOrEmpty())
                {
                    var queryParameter1 = deepLink.GetQueryParameter("token");
                    Settings.TransferData = $"?token={queryParameter1}";
                }
            }

            return false;
        }

        /// <summary>
        /// BlendModeColorFilter and BlendMode exist only from API 29, so older versions use the
        /// PorterDuff overload. Both apply the colour with source-atop blending.
        /// </summary>
        public static void SetColorFilterExt(this Drawable drawable, Color color)
        {
            if ((int) Build.VERSION.SdkInt >= 29)
                drawable.SetColorFilter(new BlendModeColorFilter(color, BlendMode.SrcAtop));
            else
                drawable.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
        }
    }
}
