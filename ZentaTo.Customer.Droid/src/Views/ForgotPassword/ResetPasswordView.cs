/*
 * Shows a password-reset form with two password fields and change and cancel buttons, whose
 * header, hints and button labels come from the view model. The fields are bound to the view
 * model's Password and VerifyPassword, the change button to ChangePasswordCommand and cancel to
 * BackCommand. The Enter key lets the user finish without the button: Enter in the first field
 * moves focus to the repeat field, and Enter there runs the change-password command.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.ViewModel.ForgotPassword;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.ForgotPassword 
{
	[MvxActivityPresentation]
	[Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class ResetPasswordView : BaseView<ResetPasswordViewModel>
	{
		private EditText _edtPassword;
		private EditText _edtRepeatPassword;

		protected override int LayoutId { get{ return Resource.Layout.ResetPasswordView; } }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			TextInputLayout txtPassword = FindViewById<TextInputLayout>(Resource.Id.txtPassword);
			TextInputLayout txtRepeatPassword = FindViewById<TextInputLayout>(Resource.Id.txtRepeatPassword);
			_edtPassword = FindViewById<EditText>(Resource.Id.edtPassword);
			_edtRepeatPassword = FindViewById<EditText>(Resource.Id.edtRepeatPassword);
			var txtHeader = FindViewById<TextView>(Resource.Id.txt_header);
			var btnChangePassword = FindViewById<Button>(Resource.Id.btn_change);
			var btnCancel = FindViewById<Button>(Resource.Id.btn_cancel);

			// The labels are copied once rather than bound, so later changes to these view-model
			// strings do not reach the screen.
			txtHeader.Text = this.ViewModel.HeaderText;
			txtPassword.Hint = this.ViewModel.PasswordText;
			txtRepeatPassword.Hint = this.ViewModel.RepeatPasswordText;
			btnChangePassword.Text = this.ViewModel.ChangeText;
			btnCancel.Text = this.ViewModel.CancelText;
			_edtPassword.KeyPress += TxtPassword_KeyPress;
			_edtRepeatPassword.KeyPress += TxtRepeatPassword_KeyPress;

			_edtPassword.Focusable = true;
			// Focus starts in the first password field so the user can type at once.
			_edtPassword.RequestFocus();

			_edtRepeatPassword.Focusable = true;

			MvxFluentBindingDescriptionSet<ResetPasswordView, ResetPasswordViewModel> set = this.CreateBindingSet<ResetPasswordView, ResetPasswordViewModel>();
			set.Bind(_edtPassword).To(vm => vm.Password);
			set.Bind(_edtRepeatPassword).To(vm => vm.VerifyPassword);
			set.Bind(btnChangePassword).To(vm => vm.ChangePasswordCommand);
			set.Bind(btnCancel).To(vm => vm.BackCommand);
			// No binding takes effect until Apply runs.
			set.Apply();
		}

		private void TxtPassword_KeyPress(object sender, View.KeyEventArgs e)
		{
			// Every key defaults to unhandled so typing and deleting still reach the EditText;
			// only Enter is consumed below.
			e.Handled = false;

			// One Enter press raises a Down and an Up event, and only the Down passes this check,
			// so focus moves once per press.
			if (e.Event.Action != KeyEventActions.Down || e.KeyCode != Keycode.Enter)
				return;

			_edtRepeatPassword.RequestFocus();
			e.Handled = true;
		}

		private void TxtRepeatPassword_KeyPress(object sender, View.KeyEventArgs e)
		{
			// As in the first field's handler, only Enter key-down is consumed, so the command
			// runs once per press and other keys edit the text normally.
			e.Handled = false;

			if (e.Event.Action != KeyEventActions.Down || e.KeyCode != Keycode.Enter)
				return;
			ViewModel.ChangePasswordCommand.Execute(null);
			e.Handled = true;
		}
	}
}
