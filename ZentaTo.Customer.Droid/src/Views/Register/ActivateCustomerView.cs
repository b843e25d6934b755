/*
 * Runs a portrait screen where the user enters a four-digit code: one EditText holds the code,
 * bound to CodeSms, while four digit TextViews show the view model's DigitOne to DigitFour.
 * Tapping any digit cell focuses that EditText and forces the soft keyboard open, and the keyboard
 * is hidden once four characters are present. Error text, counter, progress and layout visibility
 * come from MvvmCross bindings. The view model enables or disables the resend and call buttons
 * through an interaction whose subscription is kept in the Interaction property and released in
 * OnDestroy.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using Android.OS;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Binding.BindingContext;
using ZentaTo.Customer.Droid.Views.Abstract;
using MvvmCross.ViewModels;
using MvvmCross.Base;
using ZentaTo.Customer.Core.ViewModel.Register;
using AndroidX.ConstraintLayout.Widget;
using Android.Text;
using Android.Views.InputMethods;
using Android.Views;

namespace ZentaTo.Customer.Droid.Views.Register
{
    [MvxActivityPresentation]
    [Android.App.Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivateCustomerView : BaseView<ActivateClientViewModel>
    {
        InputMethodManager _inputMethodManager;
        EditText _editNumber;
        Button _btnSms, _btnCall;
        /// <summary>
        /// Set by the one-way binding in OnCreate; the setter detaches the previous interaction
        /// before attaching the new one, so a rebinding does not deliver each request twice.
        /// </summary>
        private IMvxInteraction<bool> _interaction;
        public IMvxInteraction<bool> Interaction
        {
            get => _interaction;
            set
            {
                if (_interaction != null)
                {
                    _interaction.Requested -= OnInteractionRequested;
                }
                _interaction = value;
                _interaction.Requested += OnInteractionRequested;
            }
        }

        protected override int LayoutId
            => Resource.Layout.activateCustomerView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var constraintLayout = FindViewById<ConstraintLayout>(Resource.Id.mainLayout);
            var progressBar = FindViewById<ProgressBar>(Resource.Id.activateClientProgressBar);
            var counter = FindViewById<TextView>(Resource.Id.counterTxt);
            var relativeDigitOne = FindViewById<RelativeLayout>(Resource.Id.digitOneRelativeLayout);
            var textOne = FindViewById<TextView>(Resource.Id.digitOneTxt);
            var textTwo = FindViewById<TextView>(Resource.Id.digitTwoTxt);
            var textThree = FindViewById<TextView>(Resource.Id.digitThreeTxt);
            var textFour = FindViewById<TextView>(Resource.Id.digitFourTxt);
            var errorText = FindViewById<TextView>(Resource.Id.errorTextTv);
            _editNumber = FindViewById<EditText>(Resource.Id.txtCode);
            _btnSms = FindViewById<Button>(Resource.Id.btnSms);
            _btnCall = FindViewById<Button>(Resource.Id.btnLlamada);
            var btnCancel = FindViewById<Button>(Resource.Id.btnCancelar);
            var enterCodetxt = FindViewById<TextView>(Resource.Id.enterCodeTxt);
            // These labels are copied once, not bound, so later changes to these view model
            // strings do not reach the screen.
            enterCodetxt.Text = ViewModel.EnterCodeString;
            _btnSms.Text = ViewModel.ResendSmsString;
            _btnCall.Text = ViewModel.RepeatCallString;
            btnCancel.Text = ViewModel.CancelText;
            // The cast yields null if the service is not an InputMethodManager, which is why every
            // use checks for null.
            _inputMethodManager = GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            // The container and all four digit cells share one handler, so a tap on any of them
            // opens the keyboard for the single EditText.
            relativeDigitOne.Click += Digits_Click;
            textOne.Click += Digits_Click;
            textTwo.Click += Digits_Click;
            textThree.Click += Digits_Click;
            textFour.Click += Digits_Click;

            // Detached again in OnDestroy.
            _editNumber.TextChanged += EditNumber_TextChanged;

            var set = this.CreateBindingSet<ActivateCustomerView, ActivateClientViewModel>();
            set.Bind(_editNumber).To(vm => vm.CodeSms);
            set.Bind(errorText).For(v => v.Text).To(vm => vm.ErrorText);
            // The "Visibility" converter turns the view model value into an Android visibility
            // state.
            set.Bind(errorText).For(v => v.Visibility).To(vm => vm.ErrorVisibility).WithConversion("Visibility");
            set.Bind(_btnSms).To(vm => vm.ResendSmsCommand);
            set.Bind(_btnCall).To(vm => vm.CallCommand);
            set.Bind(btnCancel).To(vm => vm.BackCommand);
            set.Bind(textOne).To(vm => vm.DigitOne);
            set.Bind(textTwo).To(vm => vm.DigitTwo);
            set.Bind(textThree).To(vm => vm.DigitThree);
            set.Bind(textFour).To(vm => vm.DigitFour);
            set.Bind(counter).To(vm => vm.Counter);
            set.Bind(constraintLayout).For(v => v.Visibility).To(vm => vm.ProgressVisibility).WithConversion("Visibility");
            // Counter drives both the counter text and the progress bar through the custom
            // CurrentProgress target.
            set.Bind(progressBar).For("CurrentProgress").To(vm => vm.Counter);
            // OneWay: the view model pushes its interaction into the Interaction property, and
            // that setter subscribes OnInteractionRequested.
            set.Bind(this).For(view => view.Interaction)
                .To(viewModel => viewModel.Interaction).OneWay();
            // None of the bindings above take effect until Apply runs.
            set.Apply();
        }

        private void EditNumber_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {

            // e.Text is the whole current text, so typing the fourth digit gives "1234", length 4,
            // and the keyboard is hidden; any other length leaves it as is.
            var field = e.Text.ToString();
            if (field.Length == 4)
            {
                try
                {
                    if (_inputMethodManager != null)
                    {
                        // Failures here, such as no view having focus, are absorbed by the empty
                        // catch and the keyboard stays open.
                        _inputMethodManager.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        void Digits_Click(object sender, EventArgs e)
        {
            // Focus is moved first so the keyboard opens for the code field.
            _editNumber.RequestFocus();
            if (_inputMethodManager != null)
            {
                _inputMethodManager.ShowSoftInput(_editNumber, ShowFlags.Forced);
                _inputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
            }
        }

        private void OnInteractionRequested(object sender, MvxValueEventArgs<bool> e)
        {
            // True enables both buttons at full opacity; false disables them and dims them to 0.4.
            var enabled = e.Value;
            // UI work is posted to the UI thread; the null check skips a request that arrives
            // after OnDestroy has cleared the buttons.
            RunOnUiThread(() =>
            {
                if (_btnCall != null && _btnSms != null) {
                    _btnCall.Enabled = _btnSms.Enabled = enabled;
                    if (enabled)
                    {
                        _btnCall.Alpha = _btnSms.Alpha = 1f;
                        return;
                    }
                    _btnCall.Alpha = _btnSms.Alpha = 0.4f;
                }
            });
        }

        /// <summary>
        /// Removes the text handler and the interaction subscription so the view model's
        /// interaction no longer holds this activity; any error is ignored and the base call still
        /// runs.
        /// </summary>
        protected override void OnDestroy() {
            try {
                _editNumber.TextChanged -= EditNumber_TextChanged;
                _editNumber = null;
                _inputMethodManager = null;
                _btnCall = _btnSms = null;
                if (_interaction != null) {
                    _interaction.Requested -= OnInteractionRequested;
                    _interaction = null;
                }
            } catch { }
            base.OnDestroy();
        }
    }
}
