/*
 * Shows a portrait login screen and wires its fields and buttons to a LoginViewModel. OnCreate
 * finds the views, sets their texts once, binds inputs, visibility and commands, then adds key,
 * click and long-click handlers that run view-model commands. The Enter key moves input from phone
 * number to password and then starts login. A messenger subscription moves focus to the password
 * field, and OnDestroy ends that subscription.
 */
using System;
using System.Windows.Input;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.ViewModel.Auth;
using ZentaTo.Customer.Droid.Views.Abstract;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ZentaTo.Customer.Droid.Views.Auth
{
	[MvxActivityPresentation]
	[Activity(
		Label = "",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class LoginView : BaseView<LoginViewModel>
	{
        /// <summary>
        /// Holds the FocusFieldMessenger subscription. The subscription is weak, so this field
        /// keeps it alive until OnDestroy disposes it.
        /// </summary>
        MvxSubscriptionToken _token;
        protected override int LayoutId => Resource.Layout.view_login;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The base call comes first so the view-model and content view exist before the
            // FindViewById lookups below.
            base.OnCreate(savedInstanceState);

            var labelCode = FindViewById<TextView>(Resource.Id.labelCode);
            var labelCountries = FindViewById<TextView>(Resource.Id.labelCountries);
            var txtPhoneNumber = FindViewById<EditText>(Resource.Id.txtPhoneNumber);
            var inputPass = FindViewById<TextInputLayout>(Resource.Id.inputPassword);
            var txtPassword = FindViewById<EditText>(Resource.Id.txtPassword);
            var btnFingerPrint = FindViewById<Button>(Resource.Id.btnFingerPrint);
            var txtLabelPutFingerPrint = FindViewById<TextView>(Resource.Id.labelPutFingerPrint);
            var txtFingerPrintInfo = FindViewById<TextView>(Resource.Id.txtFingerPrintInfo);
            var txtImageFingerPrint = FindViewById<ImageView>(Resource.Id.imageFingerPrint);
            var btnLogin = FindViewById<Button>(Resource.Id.btnLogin);
            var btnRegister = FindViewById<Button>(Resource.Id.btnRegister);
            var btnForgot = FindViewById<Button>(Resource.Id.btnForgot);
            var imgLongClickEnv = FindViewById<ImageView>(Resource.Id.imgLogo);

            // Set labels
            labelCode.Text = ViewModel.InsertCodeString;
            // These texts are copied once and not bound, so later changes to these view-model
            // strings do not reach the screen.
            inputPass.Hint = ViewModel.InsertPasswordString;
            labelCountries.Hint = ViewModel.CountryText;
            txtPhoneNumber.Hint = ViewModel.PhoneText;
            btnLogin.Text = ViewModel.LoginText;
            btnRegister.Text = ViewModel.CreateUserText;
            btnForgot.Text = ViewModel.ForgotPassText;
            txtLabelPutFingerPrint.Text = ViewModel.PutFingerPrintText;


            var bindingSet = this.CreateBindingSet<LoginView, LoginViewModel>();
            bindingSet.Bind(txtPhoneNumber).For(v => v.Text).To(vm => vm.PhoneNumber);
            bindingSet.Bind(txtPassword).For(v => v.Text).To(vm => vm.Password);
            bindingSet.Bind(labelCountries).For(v => v.Text).To(vm => vm.Country);
            bindingSet.Bind(btnFingerPrint).To(vm => vm.FingerPrintCommand);
            // One FingerPrintVisibility value controls the button, label, image and info text, so
            // the four fingerprint views always appear or hide together.
            bindingSet.Bind(btnFingerPrint).For(v => v.Visibility).To(vm => vm.FingerPrintVisibility).WithConversion("Visibility");
            bindingSet.Bind(txtLabelPutFingerPrint).For(v => v.Visibility).To(vm => vm.FingerPrintVisibility).WithConversion("Visibility");
            bindingSet.Bind(txtImageFingerPrint).For(v => v.Visibility).To(vm => vm.FingerPrintVisibility).WithConversion("Visibility");
            bindingSet.Bind(txtFingerPrintInfo).For(v => v.Visibility).To(vm => vm.FingerPrintVisibility).WithConversion("Visibility");
            bindingSet.Bind(btnLogin).To(vm => vm.LoginCommand);
            bindingSet.Bind(btnRegister).To(vm => vm.RegisterCommand);
            bindingSet.Bind(btnForgot).To(vm => vm.ForgotPasswordCommand);
            bindingSet.Apply();

            try
            {
                // Puts the cursor after a phone number already filled in by the binding; for
                // "5551234" the length is 7, so the cursor lands after the last digit.
                if (!string.IsNullOrEmpty(txtPhoneNumber.Text))
                {
                    txtPhoneNumber.SetSelection(txtPhoneNumber.Text.Length);
                }
            }
            catch (Exception)
            {
            }

            txtPhoneNumber.KeyPress += (object sender, View.KeyEventArgs ev) =>
            {
                // Handled is reset first so every other key, and the Enter key-up, still reaches
                // the EditText as normal typing.
                ev.Handled = false;
                if ((ev.Event.Action != KeyEventActions.Down) || ((Keycode)ev.KeyCode != Keycode.Enter))
                    return;

                // Enter on the phone number moves focus to the password field instead of
                // submitting the form.
                txtPassword.RequestFocus();

                ev.Handled = true;

            };

            txtPassword.KeyPress += (object sender, View.KeyEventArgs ev) =>
            {
                ev.Handled = false;
                if ((ev.Event.Action != KeyEventActions.Down) || ((Keycode)ev.KeyCode != Keycode.Enter))
                    return;


                ((ICommand)ViewModel.LoginCommand).Execute(null);
                ev.Handled = true;

            };


            txtPhoneNumber.Focusable = true;
            // The phone number field takes focus first when the screen opens.
            txtPhoneNumber.RequestFocus();
            txtPassword.Focusable = true;

            labelCountries.Click += (sender, args) =>
            {
                ((ICommand)ViewModel.SelectedCountryCommand).Execute(null);
            };

            // Only a long press on the logo runs EnvironmentCommand; a normal tap does nothing.
            imgLongClickEnv.LongClick += (e, s) =>
            {
                ((ICommand)ViewModel.EnvironmentCommand).Execute(null);
            };

            // Any FocusFieldMessenger message moves focus to the password field, whatever the
            // message holds.
            _token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<FocusFieldMessenger>(msg =>
            {
                txtPassword.RequestFocus();
            }, MvxReference.Weak);

        }

        protected override void OnDestroy()
        {
            // The null check covers a destroy that happens before the subscription was made.
            _token?.Dispose();
            base.OnDestroy();
        }
    }
}
