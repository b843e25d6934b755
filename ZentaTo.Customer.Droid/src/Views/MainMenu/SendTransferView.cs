/*
 * Builds the send-transfer screen by inflating the payment-method layout into the base view's
 * content frame and binding its amount, reference, currency and continue controls to
 * SendTransferViewModel. The amount field is tinted green or orange as focus moves. Any
 * FocusFieldMessenger published through the MvvmCross messenger pulls focus back to it and forces
 * the soft keyboard up. The token and the amount field are kept as fields so OnDestroy can hide
 * the keyboard and end the subscription.
 */
using System;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using Google.Android.Material.Snackbar;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.ViewModel;
using ZentaTo.Customer.Core.ViewModel.Transactions;
using ZentaTo.Customer.Droid.Helper;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.MainMenu
{
	[MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class SendTransferView : BaseNavigationView<SendTransferViewModel>
	{
        /// <summary>
        /// Kept for the activity's lifetime; disposing it in OnDestroy ends the FocusFieldMessenger
        /// subscription.
        /// </summary>
        MvxSubscriptionToken _token;
        InputMethodManager _inputMethodManager = null;
        EditText _edtAmount = null;
        protected override int ContentViewId => Resource.Layout.layout_send_transfer;
        protected override int NavigationMenuItemId => Resource.Id.sendFragment;

        protected override void OnCreate(Bundle savedInstanceState)
		{
            base.OnCreate(savedInstanceState);

            var layoutContent = FindViewById<FrameLayout>(Resource.Id.layoutContent);
            // Inflated with attachToRoot false so the frame supplies layout parameters, then added
            // to the frame explicitly further down.
            var vPaymentMethod = LayoutInflater.From(this).Inflate(Resource.Layout.layout_send_transfer_step3_payment_method, layoutContent, false);
            _edtAmount = vPaymentMethod.FindViewById<EditText>(Resource.Id.edt_amount);
            var edtReference = vPaymentMethod.FindViewById<EditText>(Resource.Id.edt_reference);
            var imgSelectCurrency = vPaymentMethod.FindViewById<ImageView>(Resource.Id.imv_select_currency);
            var clyPaymentMethod = vPaymentMethod.FindViewById<ConstraintLayout>(Resource.Id.cly_payment_method);
            var btnContinue = vPaymentMethod.FindViewById<Button>(Resource.Id.button_continue);
            var txtCurrency = vPaymentMethod.FindViewById<TextView>(Resource.Id.txt_currency);
            var layoutContentemp = vPaymentMethod.FindViewById<LinearLayout>(Resource.Id.layout_content);

            layoutContent.AddView(vPaymentMethod);

            _edtAmount.Enabled = true;
            // SetFilters replaces any filters from the layout, so this is the field's only input
            // filter and typed text passes through it before reaching the bound Amount property.
            _edtAmount.SetFilters(new IInputFilter[] { new DecimalInputTextWatcher(8, 2) });

            Android.Graphics.Color green = new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.green_500));
            Android.Graphics.Color orange = new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.orange_500));

            _inputMethodManager = GetSystemService(InputMethodService) as InputMethodManager;

            // Orange appears only when focus leaves an empty field, e.g. tapping away from a blank
            // amount; gaining focus, or leaving with any text such as "0", tints it green. The
            // tint goes on the parent's background, so the parent must be a View with a
            // background.
            _edtAmount.FocusChange += delegate (object sender, View.FocusChangeEventArgs ev)
            {
                EditText editText = (EditText)sender;

                if (!ev.HasFocus && string.IsNullOrEmpty(editText.Text))
                {
                    editText.HideKeyboard();
                    (editText.Parent as View).Background.SetColorFilterExt(orange);
                }
                else
                {
                    (editText.Parent as View).Background.SetColorFilterExt(green);
                }
            };

            // Runs for every published FocusFieldMessenger and ignores its content. The null
            // checks cover a message arriving when the field or the input service was not
            // obtained.
            _token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<FocusFieldMessenger>(obj =>
            {
                if (_edtAmount != null)
                {
                    _edtAmount.RequestFocus();
                    if (_inputMethodManager != null)
                    {
                        _inputMethodManager.ShowSoftInput(_edtAmount, ShowFlags.Forced);
                        _inputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                    }
                }
            });

            // The currency row and its label both run the same SelectedCurrencyCommand, giving two
            // touch targets.
            clyPaymentMethod.Click += (s, e) => ViewModel.SelectedCurrencyCommand.Execute();
            txtCurrency.Click += (s, e) => ViewModel.SelectedCurrencyCommand.Execute();

            // Moves initial focus to the inner container so the amount field does not start out
            // focused.
            layoutContentemp.RequestFocus();

            var set = this.CreateBindingSet<SendTransferView, SendTransferViewModel>();
            // The amount field has two bindings, its text to Amount here and its hint to
            // AmountString below; none take effect until Apply.
            set.Bind(_edtAmount).To(vm => vm.Amount);
            set.Bind(edtReference).To(vm => vm.Reference);
            set.Bind(imgSelectCurrency).For(v => v.Visibility).To(vm => vm.VisibilityCurrency).WithConversion("Visibility");
            set.Bind(txtCurrency).To(vm => vm.Currency);
            set.Bind(btnContinue).To(vm => vm.ChargeCommand);
            set.Bind(_edtAmount).For(v => v.Hint).To(vm => vm.AmountString);
            set.Bind(edtReference).For(v => v.Hint).To(vm => vm.AddNoteString);
            set.Bind(btnContinue).For(v => v.Text).To(vm => vm.GenerateString);
            set.Apply();
		}

        protected override void OnDestroy()
        {
            // The keyboard is hidden and the token disposed before base teardown, so later
            // messages do not reach a destroyed activity.
            UIExtensions.HideKeyboard(_edtAmount);
            _token?.Dispose();
            base.OnDestroy();
        }
    }
}
