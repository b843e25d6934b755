/*
 * Android screen for changing a password. After the base view is created, it looks up the three
 * password inputs and the buttons, fills the title, hints and button captions from view-model
 * strings, and binds the inputs and buttons to view-model properties and commands through an
 * MvvmCross binding set. Enter-key handlers chain the inputs: Enter in the old password field
 * moves to the new password field, then to the repeat field, and Enter there submits the change.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.ViewModel.Account;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.Account
{
    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ChangePasswordView : BaseView<ChangePasswordViewModel>
    {
        #region Overrides

        protected override int LayoutId => Resource.Layout.view_change_password;
        /// <summary>
        /// The three inputs are kept as fields because the key handlers move focus between them
        /// after OnCreate has returned.
        /// </summary>
        private EditText _edtPassword;
        private EditText _edtRepeatPassword;
        private EditText _edtOldPassword;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var old = FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.edtOldPasswordLayout);
            var password = FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.edtPasswordLayout);
            var repeat = FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.edtRepeatPasswordLayout);
            _edtPassword = FindViewById<EditText>(Resource.Id.edtPassword);
            _edtRepeatPassword = FindViewById<EditText>(Resource.Id.edtRepeatPassword);
            _edtOldPassword = FindViewById<EditText>(Resource.Id.edtOldPassword);
            var txtTitle = FindViewById<TextView>(Resource.Id.txtTitle);
            var btnChange = FindViewById<Button>(Resource.Id.btnChange);
            var btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            var btnFingerPrint = FindViewById<Button>(Resource.Id.btnFingerPrint);
            txtTitle.Text = ViewModel.HeaderText;
            old.Hint = ViewModel.OldPasswordText;
            password.Hint = ViewModel.PasswordText;
            repeat.Hint = ViewModel.RepeatPasswordText;
            btnChange.Text = ViewModel.ChangeText;
            btnCancel.Text = ViewModel.CancelText;
            btnFingerPrint.Text = ViewModel.PutFingerPrintString;
            _edtPassword.KeyPress += TxtPassword_KeyPress; ;
            _edtRepeatPassword.KeyPress += TxtRepeatPassword_KeyPress;
            _edtOldPassword.KeyPress += TxtOldPassword_KeyPress;
            // Initial focus goes to the new-password field, not the old one, because the
            // old-password layout can be hidden by the PasswordVisibility binding below.
            _edtPassword.Focusable = true;
            _edtPassword.RequestFocus();
            _edtRepeatPassword.Focusable = true;
            var bindingSet = this.CreateBindingSet<ChangePasswordView, ChangePasswordViewModel>();

            // These two-way text bindings keep the view-model password values current, so the
            // change command sees what was typed.
            bindingSet.Bind(_edtPassword).To(vm => vm.Password);
            bindingSet.Bind(_edtRepeatPassword).To(vm => vm.VerifyPassword);
            bindingSet.Bind(_edtOldPassword).To(vm => vm.OldPassword);
            // The named "Visibility" converter turns the view-model value into an Android view
            // visibility for the old-password layout and the fingerprint button.
            bindingSet.Bind(old).For(v => v.Visibility).To(vm => vm.PasswordVisibility).WithConversion("Visibility");
            bindingSet.Bind(btnFingerPrint).To(vm => vm.FingerPrintCommand);
            bindingSet.Bind(btnFingerPrint).For(v => v.Visibility).To(vm => vm.FingerPrintVisibility).WithConversion("Visibility");
            bindingSet.Bind(btnChange).To(vm => vm.ChangePasswordCommand);
            bindingSet.Bind(btnCancel).To(vm => vm.BackCommand);

            // None of the bindings declared above take effect until Apply is called.
            bindingSet.Apply();
        }

        #endregion

        #region Private

        private void TxtOldPassword_KeyPress(Object sender, View.KeyEventArgs e)
        {
            // Handled is reset first, so every key other than Enter, and Enter's key-up, falls
            // through to the field's normal handling and typing still works.
            e.Handled = false;

            // Only the key-down event acts, so one Enter press (down then up) moves focus once
            // rather than twice.
            if (e.Event.Action != KeyEventActions.Down)
                return;

            if (e.KeyCode != Keycode.Enter)
                return;
            _edtPassword.RequestFocus();
            e.Handled = true;
        }

        private void TxtPassword_KeyPress(Object sender, View.KeyEventArgs e)
        {
            e.Handled = false;

            if (e.Event.Action != KeyEventActions.Down)
                return;

            if (e.KeyCode != Keycode.Enter)
                return;
            _edtRepeatPassword.RequestFocus();
            e.Handled = true;
        }

        private void TxtRepeatPassword_KeyPress(Object sender, View.KeyEventArgs e)
        {
            e.Handled = false;

            if (e.Event.Action != KeyEventActions.Down)
                return;

            if (e.KeyCode != Keycode.Enter)
                return;
            // Enter on the last field runs the same command the Change button is bound to.
            ViewModel.ChangePasswordCommand.Execute();
            e.Handled = true;
        }



        #endregion
    }
}
