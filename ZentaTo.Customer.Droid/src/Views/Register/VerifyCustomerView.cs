/*
 * Android activity for the customer-verification screen. It fills hints and button labels with
 * strings read from the view model, then binds the phone and country fields, both buttons and both
 * terms labels to view-model properties and commands through an MvvmCross binding set. Tapping the
 * country field and pressing Enter in the phone field are wired by hand to view-model commands,
 * and OnDestroy unhooks both handlers.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.ViewModel.Register;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.Register
{
    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class VerifyCustomerView : BaseView<VerifyCustomerViewModel>
    {
        protected override int LayoutId => Resource.Layout.verify_customer_top_bar_screen;

        private EditText _edtCountry;
        private EditText _edtPhone;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _edtCountry = FindViewById<EditText>(Resource.Id.edt_country);
            _edtPhone = FindViewById<EditText>(Resource.Id.edt_phone_number);
            Button btnVerifyCustomer = FindViewById<Button>(Resource.Id.btn_verify_customer);
            Button btnHaveAccount = FindViewById<Button>(Resource.Id.btn_have_account);
            TextView txtWeSendSms = FindViewById<TextView>(Resource.Id.txt_we_send_sms);
            var txtInputLayoutInsertVerificationCode = FindViewById<global::Google.Android.Material.TextField.TextInputLayout>(Resource.Id.txtInputLayoutInsertVerificationCode);
            var txtInputLayoutPhoneNumber = FindViewById<global::Google.Android.Material.TextField.TextInputLayout>(Resource.Id.txtInputLayoutPhoneNumber);
            TextView txtTerms = FindViewById<TextView>(Resource.Id.txt_terms);
            TextView txtTerms2 = FindViewById<TextView>(Resource.Id.txt_terms2);

            // These texts are copied once here and are not bound, so later changes to these
            // view-model strings do not reach the screen.
            txtInputLayoutInsertVerificationCode.Hint = ViewModel.InsertCodeString;
            txtInputLayoutPhoneNumber.Hint = ViewModel.InsertPhoneString;
            txtWeSendSms.Text = ViewModel.WeSendSmsString;
            btnVerifyCustomer.Text = ViewModel.VerifyUserString;
            btnHaveAccount.Text = ViewModel.IHaveAccountString;

            var set = this.CreateBindingSet<VerifyCustomerView, VerifyCustomerViewModel>();
            set.Bind(_edtPhone).To(vm => vm.PhoneNumber);
            set.Bind(_edtCountry).To(vm => vm.Country);
            set.Bind(btnVerifyCustomer).To(vm => vm.VerifyCustomerCommand);
            set.Bind(btnHaveAccount).To(vm => vm.HaveAccountCommand);
            // Both terms labels share TermsVisibility, converted to an Android visibility by the
            // "Visibility" converter; only txtTerms2 is bound to a click command.
            set.Bind(txtTerms).For(v => v.Visibility).To(vm => vm.TermsVisibility).WithConversion("Visibility");
            set.Bind(txtTerms2).For(v => v.Visibility).To(vm => vm.TermsVisibility).WithConversion("Visibility");
            set.Bind(txtTerms2).For("Click").To(vm => vm.NavigateTermsUrlCommand);

            // Apply activates the bindings declared above; until it runs, the views and view model
            // do not update each other.
            set.Apply();

            _edtCountry.Click += _edtCountry_Click;
            _edtPhone.KeyPress += _edtPhone_KeyPress;
        }

        private void _edtCountry_Click(object sender, EventArgs e)
        {
            ViewModel.SelectedCountryCommand.Execute();
        }
        private void _edtPhone_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Leaving Handled false for other keys lets normal typing reach the EditText.
            e.Handled = false;
            // Only the key-down of Enter passes, so one Enter press runs the command once even
            // though key-up raises KeyPress too.
            if (e.Event.Action != KeyEventActions.Down || e.KeyCode != Keycode.Enter)
            {
                return;
            }
            ViewModel.VerifyCustomerCommand.Execute();
            e.Handled = true;
        }

        protected override void OnDestroy()
        {
            // The empty catch swallows any failure while unhooking, such as a null field if
            // OnCreate stopped early, so base.OnDestroy still runs.
            try
            {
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
