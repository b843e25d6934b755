/*
 * Android card screens whose status bar colour follows the view model's StringHeaderColor. The
 * colour is applied on creation and again on each change to that property. The back button is
 * handed to the view model's close command.
 */
namespace ZentaTo.Customer.Droid.Views.Abstract
{
    using Android.App;
    using Android.OS;
    using Android.Views;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.WeakSubscription;
    using ZentaTo.Customer.Core.ViewModel.Abstract;
    using System.Windows.Input;

    public abstract class BaseCardView<T> : BaseView<T> where T : BaseCardViewModel
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetStatusBarColor();

            this.ViewModel.WeakSubscribe(() => this.ViewModel.StringHeaderColor   , (sender, args) =>
            {
                this.SetStatusBarColor();
            });
        }

        private void SetStatusBarColor()
        {
            // Window.SetStatusBarColor exists only from API 21, so older devices keep their
            // default colour. StringHeaderColor must be a string Color.ParseColor accepts.
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                Window.SetStatusBarColor(Android.Graphics.Color.ParseColor(ViewModel.StringHeaderColor));
            }
        }       

        /// <summary>
        /// Base is not called here, so the activity closes only if CloseViewCommand closes it.
        /// </summary>
        public override void OnBackPressed()
        {
            ((ICommand)this.ViewModel.CloseViewCommand).Execute(null);
        }
    }
}
