/*
 * Runs an Android activity for changing the account's phone number, with MvvmCross binding it to
 * ChangePhoneNumberViewModel. OnCreate finds the views, copies one-time texts from the view model,
 * attaches click, key and text handlers, and then applies one binding set. HaveCode decides which
 * of two scroll views is shown. Four digit labels display the code, but the typing goes into a
 * separate edit box bound to CodeSms: tapping any label opens the keyboard on that box, and
 * reaching four characters closes it. OnDestroy detaches the handlers and then calls the base
 * teardown.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using Google.Android.Material.TextField;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Visibility;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.ViewModel.Account;
using static Android.Views.View;
using static Android.Widget.TextView;
using Android.Text;

namespace ZentaTo.Customer.Droid.Views.Account
{
    [MvxActivityPresentation]
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, Label = "")]
    public class ChangePhoneNumberView : Abstract.BaseView<ChangePhoneNumberViewModel>
    {
        /// <summary>
        /// Null when the system service is not an InputMethodManager; every use checks for null
        /// first.
        /// </summary>
        private InputMethodManager _inputMethodManager;
        private EditText _editNumber;
        private EditText _edtPhone;
        /// <summary>
        /// Declared as a TextView rather than an EditText; taps on it run SelectedCountryCommand
        /// instead of accepting typing.
        /// </summary>
        private TextView _edtCountry;

        Button _btnCall;
        Button _btnSms;
        protected override int LayoutId => Resource.Layout.changePhoneNumberView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // FindViewById only finds views after the activity's content view is set, so all these
            // lookups must follow the base call.
            _edtCountry = FindViewById<TextView>(Resource.Id.editCountry);
            _edtPhone = FindViewById<EditText>(Resource.Id.editPhone);

            var layout = base.FindViewById<ConstraintLayout>(Resource.Id.mainLay);
            var prog = FindViewById<ProgressBar>(Resource.Id.progress);
            var count = FindViewById<TextView>(Resource.Id.counter);

            var changeButton = base.FindViewById<Button>(Resource.Id.changeButton);
            var cancelButton = base.FindViewById<Button>(Resource.Id.cancelButton);
            var cancelButton2 = base.FindViewById<Button>(Resource.Id.cancelButton2);
            var digitsLayout = FindViewById<RelativeLayout>(Resource.Id.digitsLayout);

            var digitOne = FindViewById<TextView>(Resource.Id.view_PinCode_DigitOneText);
            var digitTwo = FindViewById<TextView>(Resource.Id.view_PinCode_DigitTwoText);
            var digitThree = FindViewById<TextView>(Resource.Id.view_PinCode_DigitThreeText);
            var digitFour = FindViewById<TextView>(Resource.Id.view_PinCode_DigitFourText);
            var headerTitle = FindViewById<TextView>(Resource.Id.changePhoneHeaderTitle);
            var headerTitle2 = FindViewById<TextView>(Resource.Id.headerTitle2);
            var headerTitle3 = FindViewById<TextView>(Resource.Id.headerTitle3);

            ScrollView ScrollView1 = base.FindViewById<ScrollView>(Resource.Id.ScrollView1);
            ScrollView ScrollView2 = base.FindViewById<ScrollView>(Resource.Id.ScrollView2);

            var passwordTextInput = FindViewById<TextInputLayout>(Resource.Id.passwordInputWidget);
            var passwordTextInputEdit = FindViewById<EditText>(Resource.Id.passwordEditText);
            var btnFingerprint = FindViewById<Button>(Resource.Id.changePhoneFingerprintButton);

            _btnSms = FindViewById<Button>(Resource.Id.reSendSmsButton);
            _btnCall = FindViewById<Button>(Resource.Id.callButton);

            _editNumber = FindViewById<EditText>(Resource.Id.editNumber);

            TextView insertCodeString = base.FindViewById<TextView>(Resource.Id.insertCodeSmsText);

            // Assigned once rather than bound, so later changes to these view-model strings will
            // not reach the screen.
            cancelButton.Text = ViewModel.CancelText;
            cancelButton2.Text = ViewModel.CancelText;

            changeButton.Text = ViewModel.ChangeText;
            passwordTextInput.Hint = ViewModel.PasswordText;
            insertCodeString.Text = ViewModel.InsertCodeString;
            _btnCall.Text = ViewModel.RepeatCallString;
            _btnSms.Text = ViewModel.ResendSmsString;
            btnFingerprint.Text = ViewModel.PutFingerPrintText;

            // The `as` cast gives null instead of throwing if the service has another type.
            _inputMethodManager = GetSystemService(InputMethodService) as InputMethodManager;

            // All four labels share one handler, so tapping any digit focuses the same hidden
            // entry box.
            digitOne.Click += Digits_Click;
            digitTwo.Click += Digits_Click;
            digitThree.Click += Digits_Click;
            digitFour.Click += Digits_Click;

            _editNumber.TextChanged += EditNumber_TextChanged;
            _edtCountry.Click += _edtCountry_Click;
            _edtPhone.KeyPress += _edtPhone_KeyPress;

            var set = this.CreateBindingSet<ChangePhoneNumberView, ChangePhoneNumberViewModel>();
            // With no For, the view's default target is used, so the text typed here flows into
            // CodeSms, which the digit labels below display.
            set.Bind(_editNumber).To(vm => vm.CodeSms);
            set.Bind(_edtPhone).To(vm => vm.PhoneNumber);
            set.Bind(_edtCountry).To(vm => vm.Country);

            // The error header gets both its text and its visibility from the view model, so it is
            // hidden unless ErrorVisibility is set.
            set.Bind(headerTitle).For(v => v.Text).To(vm => vm.ErrorText);
            set.Bind(headerTitle).For(v => v.Visibility).To(vm => vm.ErrorVisibility).WithConversion("Visibility");

            set.Bind(changeButton).To(vm => vm.ChangeCommand);
            set.Bind(cancelButton).To(vm => vm.BackCommand);
            set.Bind(cancelButton2).To(vm => vm.BackCommand);
            set.Bind(_btnSms).To(vm => vm.ResendSmsCommand);
            set.Bind(_btnCall).To(vm => vm.CallCommand);

            set.Bind(passwordTextInput).For("Visibility").To(vm => vm.PasswordVisibility).WithConversion("Visibility");
            set.Bind(passwordTextInputEdit).To(vm => vm.Password);

            set.Bind(btnFingerprint).To(vm => vm.FingerPrintCommand);
            set.Bind(btnFingerprint).For("Visibility").To(vm => vm.FingerPrintVisibility).WithConversion("Visibility");

            // Exactly one of the two scroll views is visible: with HaveCode false, ScrollView1
            // shows and ScrollView2 is hidden, and with true it is the reverse.
            set.Bind(ScrollView1).For(v => v.Visibility).To(vm => vm.HaveCode).WithConversion("InvertedVisibility");
            set.Bind(ScrollView2).For(v => v.Visibility).To(vm => vm.HaveCode).WithConversion("Visibility");

            set.Bind(digitOne).For(v => v.Text).To(vm => vm.DigitOne);
            set.Bind(digitTwo).For(v => v.Text).To(vm => vm.DigitTwo);
            set.Bind(digitThree).For(v => v.Text).To(vm => vm.DigitThree);
            set.Bind(digitFour).For(v => v.Text).To(vm => vm.DigitFour);

            set.Bind(count).To(vm => vm.Counter);
            // The whole mainLay layout is shown or hidden by ProgressVisibility.
            set.Bind(layout).For(v => v.Visibility).To(vm => vm.ProgressVisibility).WithConversion("Visibility");
            set.Bind(count).To(vm => vm.Counter);
            // Counter drives both the counter label and the progress bar, the latter through the
            // custom CurrentProgress target.
            set.Bind(prog).For("CurrentProgress").To(vm => vm.Counter);

            set.Bind(headerTitle2).For(v => v.Text).To(vm => vm.HeaderString);
            set.Bind(headerTitle3).For(v => v.Text).To(vm => vm.HeaderString);

            // EnableButtons only changes opacity: true gives 1, false gives 0.4, and any unmatched
            // value falls back to 0.4.
            set.Bind(_btnCall).For(v => v.Alpha).To(vm => vm.EnableButtons).WithDictionaryConversion(new System.Collections.Generic.Dictionary<bool, float>() { { true, 1f }, { false, 0.4f } }, 0.4f);
            set.Bind(_btnSms).For(v => v.Alpha).To(vm => vm.EnableButtons).WithDictionaryConversion(new System.Collections.Generic.Dictionary<bool, float>() { { true, 1f }, { false, 0.4f } }, 0.4f);

            // None of the bindings above take effect until Apply runs.
            set.Apply();
        }

        private void _edtCountry_Click(object sender, EventArgs e)
        {
            ViewModel.SelectedCountryCommand.Execute(null);
        }

        private void _edtPhone_KeyPress(object sender, KeyEventArgs e)
        {
            // Starts as unhandled so ordinary keys still reach the field; only an Enter key-down
            // runs VerifyChangeCommand and consumes the event, so an Enter key-up passes through.
            e.Handled = false;
            if (e.Event.Action != KeyEventActions.Down || e.KeyCode != Keycode.Enter)
                return;

            ViewModel.VerifyChangeCommand.Execute(null);
            e.Handled = true;
        }

        private void EditNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            // e.Text is the whole current text, not just the change, so the check is against the
            // full code length.
            var input = e.Text.ToString();

            // The keyboard hides only when the length is exactly 4; pasting five characters at
            // once would leave it open.
            if (input.Length == 4)
            {
                try
                {
                    // Any exception from hiding the keyboard is swallowed, so a failure leaves the
                    // keyboard open rather than crashing the activity.
                    if (_inputMethodManager != null && CurrentFocus != null)
                        _inputMethodManager.HideSoftInputFromWindow(CurrentFocus?.WindowToken, HideSoftInputFlags.None);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        private void Digits_Click(object sender, EventArgs e)
        {
            // Focus is requested first so that ShowSoftInput targets the entry box. The forced
            // show is followed by a forced toggle.
            _editNumber.RequestFocus();
            if (_inputMethodManager != null)
            {
                _inputMethodManager.ShowSoftInput(_editNumber, ShowFlags.Forced);
                _inputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
            }
        }

        protected override void OnDestroy()
        {
            // The handlers are unsubscribed before each field is cleared. The empty catch means
            // that if any step throws, the remaining steps are skipped.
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
            catch { }
            // Kept outside the try so that the base teardown runs even if the cleanup above
            // throws.
            base.OnDestroy();
        }
    }
}
