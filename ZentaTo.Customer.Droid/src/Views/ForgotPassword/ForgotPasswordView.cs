/*
 * Runs the Android forgot-password screen, letting the user request an SMS code for a phone number
 * and then type that code. OnCreate looks up the widgets, copies fixed labels from the view model,
 * wires touch and key handlers, and binds fields, commands and state flags through one MvvmCross
 * binding set. Once HaveCode turns true, the code section appears and the country and phone fields
 * are disabled. Tapping any of the four digit views focuses the single code field and raises the
 * keyboard, and the keyboard hides once four characters are typed. OnDestroy detaches the handlers
 * it can reach.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using AndroidX.ConstraintLayout.Widget;

using Google.Android.Material.TextField;

using MvvmCross.Binding.BindingContext;

using ZentaTo.Customer.Core.ViewModel.ForgotPassword;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.ForgotPassword
{
    [MvvmCross.Platforms.Android.Presenters.Attributes.MvxActivityPresentationAttribute]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ForgotPasswordView : BaseView<ForgotPasswordViewModel>
    {
        /// <summary>
        /// The as-cast in OnCreate can leave this null, so every use checks it first.
        /// </summary>
        InputMethodManager _inputMethodManager;
        /// <summary>
        /// The only editable code field, bound to CodeSms, while the four digit views display
        /// DigitOne to DigitFour.
        /// </summary>
        EditText _editNumber;
        EditText _edtPhone;
        TextView _edtCountry;

        protected override int LayoutId => Resource.Layout.activity_forgot_password;

        /// <summary>
        /// The widget lookups below assume the layout is already inflated, so base.OnCreate runs
        /// first.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _edtCountry = FindViewById<TextView>(Resource.Id.edtCountry);
            _edtPhone = FindViewById<EditText>(Resource.Id.edt_phone);
            var buttonForgotPassword = FindViewById<Button>(Resource.Id.btn_forgot_password);
            var buttonCancel = FindViewById<Button>(Resource.Id.btn_cancel);
            var relative = FindViewById<RelativeLayout>(Resource.Id.rlClose);
            var textViewOne = FindViewById<TextView>(Resource.Id.tv_one);
            var textViewTwo = FindViewById<TextView>(Resource.Id.tv_two);
            var textViewThree = FindViewById<TextView>(Resource.Id.tv_three);
            var textViewFour = FindViewById<TextView>(Resource.Id.tv_four);
            var textViewHeader = FindViewById<TextView>(Resource.Id.tv_header_label);
            var emailLabelHeader = FindViewById<TextView>(Resource.Id.tv_email_label);
            var textInputLayout = FindViewById<TextInputLayout>(Resource.Id.inputlayout_phone_email);
            var textInputLayoutCountry = FindViewById<TextInputLayout>(Resource.Id.inputlayout_email);
            var textErro = FindViewById<TextView>(Resource.Id.tv_error_label);
            var linSms = FindViewById<LinearLayout>(Resource.Id.linCode);
            _editNumber = FindViewById<EditText>(Resource.Id.etLabel);
            var constraintTextFields = FindViewById<ConstraintLayout>(Resource.Id.constraintTextFields);
            var progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            var txtCounter = FindViewById<TextView>(Resource.Id.txtCounter);

            // These labels are set once from the view model and not bound, so later changes to
            // these properties do not reach the screen.
            emailLabelHeader.Text = ViewModel.HeaderString;
            textErro.Text = ViewModel.InsertCodeString;
            textInputLayout.Hint = ViewModel.InsertCountryCodeString;
            textInputLayoutCountry.Hint = ViewModel.InsertPhoneString;
            buttonCancel.Text = ViewModel.CancelText;

            // GetSystemService returns a Java object, and the as-cast gives null instead of
            // throwing if it is not an InputMethodManager.
            _inputMethodManager = GetSystemService(InputMethodService) as InputMethodManager;

            // All four digit views share one handler, because each tap leads to the same code
            // field.
            textViewOne.Click += Digits_Click;
            textViewTwo.Click += Digits_Click;
            textViewThree.Click += Digits_Click;
            textViewFour.Click += Digits_Click;
            _editNumber.TextChanged += EditNumber_TextChanged;
            _edtCountry.Click += _edtCountry_Click;
            _edtPhone.KeyPress += _edtPhone_KeyPress;

            var bindingSet = this.CreateBindingSet<ForgotPasswordView, ForgotPasswordViewModel>();
            bindingSet.Bind(_editNumber).To(vm => vm.CodeSms);
            bindingSet.Bind(_edtPhone).To(vm => vm.PhoneNumber);
            bindingSet.Bind(_edtCountry).To(vm => vm.Country);
            bindingSet.Bind(textViewHeader).For(v => v.Text).To(vm => vm.ErrorText);
            bindingSet.Bind(textViewHeader).For(v => v.Visibility).To(vm => vm.ErrorVisibility).WithConversion("Visibility");
            bindingSet.Bind(buttonForgotPassword).To(vm => vm.ForgotPasswordCommand);
            bindingSet.Bind(buttonCancel).To(vm => vm.BackCommand);
            bindingSet.Bind(linSms).For(v => v.Visibility).To(vm => vm.HaveCode).WithConversion("Visibility");
            // The inverted map disables the country field when HaveCode is true, and the fallback
            // of true keeps it enabled for any value missing from the map.
            bindingSet.Bind(_edtCountry).For(v => v.Enabled).To(vm => vm.HaveCode).WithDictionaryConversion(new System.Collections.Generic.Dictionary<bool, bool>
            {
                {true, false },
                {false, true }
            }, true);
            bindingSet.Bind(_edtPhone).For(v => v.Enabled).To(vm => vm.HaveCode).WithDictionaryConversion(new System.Collections.Generic.Dictionary<bool, bool>
            {
                {true, false },
                {false, true }
            }, true);
            bindingSet.Bind(textViewOne).To(vm => vm.DigitOne);
            bindingSet.Bind(textViewTwo).To(vm => vm.DigitTwo);
            bindingSet.Bind(textViewThree).To(vm => vm.DigitThree);
            bindingSet.Bind(textViewFour).To(vm => vm.DigitFour);
            bindingSet.Bind(txtCounter).To(vm => vm.Counter);
            // Counter drives both the counter text and the progress bar's custom CurrentProgress
            // property, so both show the same value.
            bindingSet.Bind(constraintTextFields).For(v => v.Visibility).To(vm => vm.ProgressVisibility).WithConversion("Visibility");
            bindingSet.Bind(progressBar).For("CurrentProgress").To(vm => vm.Counter);
            bindingSet.Bind(buttonForgotPassword)
                      .For(v => v.Text)
                      .To(vm => vm.ButtonText);
            // While ProgressVisibility is true, the button is disabled and faded to 0.4 alpha, and
            // it falls back to full opacity for unmapped values.
            bindingSet.Bind(buttonForgotPassword).For(v => v.Enabled).To(vm => vm.ProgressVisibility).WithDictionaryConversion(new System.Collections.Generic.Dictionary<bool, bool>
            {
                {true, false },
                {false, true }
            }, true);
            bindingSet.Bind(buttonForgotPassword).For(v => v.Alpha).To(vm => vm.ProgressVisibility).WithDictionaryConversion(new System.Collections.Generic.Dictionary<bool, float>
            {
                {true, 0.4f },
                {false, 1f }
            }, 1f);
            bindingSet.Apply();
        }

        void _edtCountry_Click(object sender, EventArgs e)
        {
            ViewModel.SelectedCountryCommand.Execute(null);
        }

        /// <summary>
        /// Handled starts false so ordinary keys still reach the phone field. Only an Enter
        /// key-down runs the command and consumes the event, so the matching key-up is not
        /// consumed.
        /// </summary>
        void _edtPhone_KeyPress(object sender, EditText.KeyEventArgs e)
        {
            e.Handled = false;

            if (e.Event.Action != KeyEventActions.Down || e.KeyCode != Keycode.Enter)
                return;

            ViewModel.ForgotPasswordCommand.Execute(null);

            e.Handled = true;
        }


        /// <summary>
        /// Only a length of exactly four hides the keyboard, so typing 1234 closes it while three
        /// or five characters do not. CurrentFocus can be null, and any exception is swallowed so
        /// the text change still completes.
        /// </summary>
        void EditNumber_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            var text = e.Text.ToString();

            if (text.Length == 4)
            {
                try
                {

                    if (_inputMethodManager != null)
                    {
                        _inputMethodManager.HideSoftInputFromWindow(this.CurrentFocus.WindowToken, 0);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Focus moves to the code field before the keyboard is requested, so typed digits go into
        /// it. The forced show is followed by a toggle.
        /// </summary>
        void Digits_Click(object sender, EventArgs e)
        {
            _editNumber.RequestFocus();
            if (_inputMethodManager != null)
            {
                _inputMethodManager.ShowSoftInput(_editNumber, ShowFlags.Forced);
                _inputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
            }
        }

        /// <summary>
        /// Left empty so this screen keeps its header at the layout's size.
        /// </summary>
        public override void ChangeHeaderSize()
        {
        }

        /// <summary>
        /// Handlers are removed before the fields are cleared, and the empty catch ensures
        /// base.OnDestroy still runs even if a field is already null.
        /// </summary>
        protected override void OnDestroy()
        {
            try
            {
                _editNumber.TextChanged -= EditNumber_TextChanged;
                _editNumber = null;

                _inputMethodManager = null;

                _edtCountry.Click -= _edtCountry_Click;
                _edtCountry = null;

                _edtPhone.KeyPress -= _edtPhone_KeyPress;
                _edtPhone = null;
            }
            catch
            {
            }
            base.OnDestroy();
        }
    }
}
