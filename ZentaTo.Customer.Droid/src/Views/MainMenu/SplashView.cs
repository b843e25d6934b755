/*
 * Shows the splash screen, binding a status message, a reinstall button and a boolean interaction
 * from SplashViewModel. A fade animation on the message is stopped when ContinueEnabled is true
 * and started otherwise. OnResume makes that choice once, and each value raised through the bound
 * interaction makes it again, with true stopping and false starting. The animation's IsInitialized
 * flag guards both paths: a running animation is not restarted and a fresh one is not reset. Every
 * animation step sits in a try block whose exceptions are discarded.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using MvvmCross.Base;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.ViewModel;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.MainMenu
{
    [MvxActivityPresentation]
    [Activity(Theme = "@style/Theme.Splash", Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SplashView : BaseView<SplashViewModel>
	{
		protected override int LayoutId => Resource.Layout.view_splash;

        TextView _txtMessage = null;
        Animation _animation = null;
        private IMvxInteraction<bool> _interaction=null;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var btnReinstall = FindViewById<Button>(Resource.Id.button_reinstall);
            _txtMessage = FindViewById<TextView>(Resource.Id.textView_message);

            try
            {
                // If loading fails, _animation stays null and every later animation branch is
                // skipped.
                _animation = AnimationUtils.LoadAnimation(ApplicationContext, Resource.Animation.fade_in_out);
            }
            catch { }

            var set = this.CreateBindingSet<SplashView, SplashViewModel>();
            set.Bind(_txtMessage).To(vm => vm.Message);
            set.Bind(btnReinstall).For(v => v.Visibility).To(vm => vm.RelativeVisibility).WithConversion("Visibility");
            set.Bind(btnReinstall).For(v => v.Enabled).To(vm => vm.ContinueEnabled);
            set.Bind(btnReinstall).To(vm => vm.SyncCommand);
            // OneWay pushes the view model's interaction into the Interaction setter, which
            // attaches the handler; nothing flows back.
            set.Bind(this).For(v => v.Interaction).To(vm => vm.Interaction).OneWay();
            set.Apply();
        }

        protected override void OnStop()
        {
            base.OnStop();
            try
            {
                // Only an animation that has begun is cancelled. The text is then set fully opaque
                // so it is not left faded.
                if (_animation != null && _animation.HasStarted)
                {
                    _animation?.Cancel();
                    _txtMessage.Alpha = 1;
                }
            }
            catch { }
        }

        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                // A null ViewModel falls through to the start branch. Reset clears IsInitialized,
                // which lets the else branch or a false interaction start the animation again
                // later.
                if (ViewModel != null && ViewModel.ContinueEnabled)
                {
                    
                    if (_animation != null && _animation.IsInitialized)
                    {
                        _txtMessage.ClearAnimation();
                        _animation.Reset();
                    }
                }
                else
                {
                    if (_animation != null && !_animation.IsInitialized)
                    {
                        _txtMessage.StartAnimation(_animation);
                    }
                }

            }
            catch { }
        }

        protected override void OnDestroy()
        {
            try
            {
                // RunOnUiThread actions queued by OnInteractionRequested read these fields with
                // null-conditional access when they run, so clearing them makes those actions do
                // nothing.
                _txtMessage = null;
                _animation = null;
            }
            catch { }
            base.OnDestroy();
        }

        public IMvxInteraction<bool> Interaction
        {
            get { return _interaction; }
            // Detaches the handler from the previous interaction before attaching to the new one,
            // so repeated binding updates never subscribe twice; a null value only detaches.
            set
            {
                if (_interaction != null)
                {
                    _interaction.Requested -= OnInteractionRequested;
                }

                if (value != null)
                {
                    _interaction = value;
                    _interaction.Requested += OnInteractionRequested;
                }
            }
        }

        /// <summary>
        /// The work is posted with RunOnUiThread because the view model may raise the event off the
        /// UI thread, and views must be changed on it.
        /// </summary>
        private void OnInteractionRequested(object sender, MvxValueEventArgs<bool> e)
        {
            try
            {
                if (e != null)
                {
                    if (e.Value)
                    {
                        if (_animation != null && _animation.IsInitialized)
                        {
                            RunOnUiThread(() => {
                                _txtMessage?.ClearAnimation();
                                _animation?.Reset();
                            });
                        }
                    }
                    else
                    {
                        if (_animation != null && !_animation.IsInitialized)
                        {
                            RunOnUiThread(() => {
                                _txtMessage?.StartAnimation(_animation);
                            });
                        }
                    }
                }

            }
            catch { }
        }
    }
}
