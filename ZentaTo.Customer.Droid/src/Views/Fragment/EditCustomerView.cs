/*
 * Shows a portrait-only screen for editing the customer's profile, binding its text fields,
 * birthday label and buttons to an EditCustomerViewModel through MvvmCross. OnCreate looks up the
 * views, wires them in one binding set and then adds direct click handlers for the location
 * fields. The Enter key in the identification field and the system back button both hand control
 * to the view model's commands.
 */
namespace ZentaTo.Customer.Droid.Views.Fragment
{
	using System;
	using Core.ViewModel.Account;
	using FFImageLoading;
	using Google.Android.Material.TextField;
	using global::Android.App;
	using global::Android.Content.PM;
	using global::Android.OS;
	using global::Android.Views;
	using global::Android.Widget;
	using MvvmCross.Binding.BindingContext;
	using MvvmCross.Platforms.Android.Presenters.Attributes;
	using ZentaTo.Customer.Droid.Views.Abstract;

	[MvxActivityPresentation]
	[Activity(Label = "", ScreenOrientation=ScreenOrientation.Portrait)]
	public class EditCustomerView : BaseView<EditCustomerViewModel>
	{

		protected override int LayoutId => Resource.Layout.fragment_edit_customer_view;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			var btnChangePhoneNumber = FindViewById<Button>(Resource.Id.btn_change_phone_number);
			var edtPhone = FindViewById<TextInputEditText>(Resource.Id.edt_phone);
			
			var edtUserName = FindViewById<TextInputEditText>(Resource.Id.edt_user_name);
			var edtLastname = FindViewById<TextInputEditText>(Resource.Id.edt_lastname);
			var city = FindViewById<TextView>(Resource.Id.edt_city);
			var state = FindViewById<TextView>(Resource.Id.edt_state);
			
			
			var tvFirstId = FindViewById<TextView>(Resource.Id.tv_first_id);
			var edtEmail = FindViewById<TextInputEditText>(Resource.Id.edt_email);
			var edtIdentification  = FindViewById<TextInputEditText>(Resource.Id.edt_identification);
        


			var btnEditUser = FindViewById<Button>(Resource.Id.btn_edit_user);

			var ibtnClose = FindViewById<ImageView>(Resource.Id.ibtn_close);

			edtIdentification.KeyPress+=_edtId_KeyPress;

			
			// Bindings declared on the set take no effect until Apply is called below.
			var set = this.CreateBindingSet<EditCustomerView, EditCustomerViewModel>();

			set.Bind(edtPhone).To(vm => vm.PhoneNumberWithCode);
			set.Bind(edtUserName).To(vm => vm.UserName);
			set.Bind(edtLastname).To(vm => vm.LastName);
			set.Bind(state).To(vm => vm.City);
			set.Bind(city).To(vm => vm.State);
			set.Bind(state).To(vm => vm.City);
			set.Bind(city).To(vm => vm.State);
			set.Bind(tvFirstId).To(vm => vm.Birthday);
			
			
			// The birthday label is read-only text; tapping it runs a command instead of accepting
			// typed input.
			set.Bind(tvFirstId).For("Click").To(vm => vm.SelectBirthdayCommand);
			set.Bind(edtEmail).To(vm => vm.Email);
			set.Bind(edtIdentification).To(vm => vm.Identification);

			set.Bind(btnEditUser).To(vm => vm.EditUserCommand);
			set.Bind(ibtnClose).For("Click").To(vm => vm.CloseViewCommand);
			set.Bind(btnChangePhoneNumber).To(vm => vm.ChangePhoneCommand);

			set.Apply();
			
			
			// These handlers run the view-model commands directly rather than through the binding
			// set.
			city.Click += (sender, args) => { ViewModel.SelectedStateCommand.Execute(null); };

			state.Click += (sender, args) => { ViewModel.SelectedCityCommand.Execute(null); };
			
		}

        private void _edtId_KeyPress(object sender, View.KeyEventArgs e)
		{
			// Starts unhandled so ordinary keys still reach the field as typed text.
			e.Handled = false;
			// Checking only the Down action keeps one Enter press, which sends both down and up
			// events, from submitting twice.
			if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
			{
				ViewModel.EditUserCommand.Execute(null);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Base is not called, so the close command decides how the screen is left.
		/// </summary>
		public override void OnBackPressed()
		{
			ViewModel.CloseViewCommand.Execute(null);
		}
		
	}
}
