/*
 * Base for the main-area fragments: on view creation it resolves green and orange colors and
 * subscribes to FocusFieldMessenger messages, which OnFocusField handles by hiding the soft
 * keyboard when asked. Subclasses attach Edt_FocusChange to edit fields to tint each field's
 * parent with those colors, and OnDestroyView hides the keyboard and ends the subscription.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using FFImageLoading;
using MvvmCross;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Plugin.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Droid.Helper;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
    public abstract class TopBaseFragment<TViewModel> : MvxFragment<TViewModel>
        where TViewModel : BaseViewModel
    {
        protected Android.Graphics.Color _green;
        protected Android.Graphics.Color _orange;

        private MvxSubscriptionToken _token;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // Both colors need Activity, so they are read here; Edt_FocusChange depends on them
            // being set first.
            _green = new Android.Graphics.Color(ContextCompat.GetColor(this.Activity, Resource.Color.green));
            _orange = new Android.Graphics.Color(ContextCompat.GetColor(this.Activity, Resource.Color.zentato_orange));
            // The token is kept because disposing it removes the subscription, which OnDestroyView
            // does so only fragments with a live view get messages.
            _token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<FocusFieldMessenger>(OnFocusField);

            return view;
        }

        public virtual void OnFocusField(FocusFieldMessenger obj)
        {
            if (obj.HideKeyboard)
            {
                // With no focused view there is no window token and the keyboard is left alone;
                // the 0 passes no hide flags.
                IBinder view = Activity.CurrentFocus?.WindowToken;
                if (view != null)
                {
                    InputMethodManager inputMethodManager = (InputMethodManager)this.Activity.GetSystemService(Context.InputMethodService);
                    inputMethodManager.HideSoftInputFromWindow(view, 0);
                }
            }
        }

        protected void LoadCategoryImage(string url, ImageView image)
        {
            if (!string.IsNullOrEmpty(url))
            {
                // Any value containing "http" is fetched from the network, any other non-empty
                // value is loaded as a compiled resource, and null or empty leaves the ImageView
                // unchanged.
                if (!url.Contains("http"))
                {
                    ImageService.Instance.LoadCompiledResource(url).Into(image);
                }
                else
                {
                    ImageService.Instance.LoadUrl(url).Into(image);
                }
            }
        }

        protected virtual void Edt_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            var edt = (EditText)sender;

            // Losing focus while empty hides the keyboard and tints the parent orange; gaining
            // focus, or leaving with text, tints it green. The parent must be a View with a
            // background.
            if (!e.HasFocus && string.IsNullOrEmpty(edt.Text))
            {
                edt.HideKeyboard();
                ((View)edt.Parent).Background.SetColorFilterExt(_orange);
            }
            else
            {
                ((View)edt.Parent).Background.SetColorFilterExt(_green);
            }
        }

        public override void OnDestroyView()
        {
            IBinder view = Activity.CurrentFocus?.WindowToken;
            if (view != null)
            {
                InputMethodManager inputMethodManager = (InputMethodManager)this.Activity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(view, 0);
            }

            _token?.Dispose();
            base.OnDestroyView();
        }
    }
}
