/*
 * Shows the summary of a voucher transaction, filling its labels, buttons and send field from a
 * TransactionSummaryViewModel. OnCreate looks up the widgets of the detail_voucher layout and
 * copies a few fixed captions from the view model once. It then binds texts, visibilities,
 * commands and the send field through one MvvmCross binding set, so they follow the view model. A
 * weak subscription to IsSms keeps the selected state of the SMS and email buttons in step with
 * the chosen channel, and OnDestroy disposes that subscription.
 */
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Work;
using Google.Android.Material.TextField;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using ZentaTo.Customer.Core.ViewModel.Voucher;
using ZentaTo.Customer.Droid.Views.Abstract;
using ZentaTo.Customer.Droid.Views.MainMenu;

namespace ZentaTo.Customer.Droid.Views.Transaction
{
    /// <summary>
    /// Portrait-only screen, with MainMenuView named as its parent activity for up navigation.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ParentActivity = typeof(MainMenuView))]
    public class TransactionSummaryView : BaseView<TransactionSummaryViewModel>
    {
        /// <summary>
        /// Field where the user types the SMS number or email address; its text is bound to Send
        /// and its keyboard type to IsSms.
        /// </summary>
        private TextInputEditText _edtSend;
        /// <summary>
        /// Keeps the IsSms subscription referenced so it stays alive until OnDestroy disposes it.
        /// </summary>
        private MvxNamedNotifyPropertyChangedEventSubscription<bool> _token;

        /// <summary>
        /// Layout whose ids the lookups in OnCreate refer to.
        /// </summary>
        protected override int LayoutId => Resource.Layout.detail_voucher;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Runs before the lookups below, which read views of the layout and the ViewModel.
            base.OnCreate(savedInstanceState);

            var imageViewBack = FindViewById<ImageButton>(Resource.Id.imageViewBack);
            var textViewZentatoVoucher = FindViewById<TextView>(Resource.Id.textViewZentatoVoucher);
            var textViewStoreName = FindViewById<TextView>(Resource.Id.textViewStoreName);
            var textViewVoucherTransactionText = FindViewById<TextView>(Resource.Id.textViewVoucherTransactionText);
            var textViewNumberTransaction = FindViewById<TextView>(Resource.Id.textViewNumberTransaction);

            var textViewNumberTransactionText = FindViewById<TextView>(Resource.Id.textViewNumberTransactionText);
            var textViewAuthorization = FindViewById<TextView>(Resource.Id.textViewAuthorization);
            var textViewAuthorizationText = FindViewById<TextView>(Resource.Id.textViewAuthorizationText);
            var textViewPaymentType = FindViewById<TextView>(Resource.Id.textViewPaymentType);
            var textViewPaymentTypeText = FindViewById<TextView>(Resource.Id.textViewPaymentTypeText);
            var textViewPaymentDeferred = FindViewById<TextView>(Resource.Id.textViewPaymentDeferred);
            var textViewPaymentDeferredText = FindViewById<TextView>(Resource.Id.textViewPaymentDeferredText);
            var buttonSendEmail = FindViewById<Button>(Resource.Id.buttonSendEmail);
            var buttonSendSms = FindViewById<Button>(Resource.Id.buttonSendSms);
            var buttonViewVoucher = FindViewById<Button>(Resource.Id.buttonViewVoucher);
            var buttonShareDetails = FindViewById<Button>(Resource.Id.buttonShareDetails);

            var textInputLayoutSend = FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.textInputLayoutSend);
            _edtSend = FindViewById<TextInputEditText>(Resource.Id.editTextSend);

            // Despite its variable name, this is the imageViewStatus view, whose drawable follows
            // StatusId through the binding further down.
            var imageViewLogo = FindViewById<ImageView>(Resource.Id.imageViewStatus);
            var imageViewClose = FindViewById<ImageView>(Resource.Id.imageViewClose);
            var textviewTitleStatus = FindViewById<TextView>(Resource.Id.textviewTitleStatus);
            var textViewKeyType = FindViewById<TextInputLayout>(Resource.Id.textViewKeyType);
            var editTextKey = FindViewById<EditText>(Resource.Id.editTextKey);
            var textViewTransactionType = FindViewById<TextView>(Resource.Id.textViewTransactionType);
            var textViewTransactionTypeText = FindViewById<TextView>(Resource.Id.textViewTransactionTypeText);

            // These captions are assigned once rather than bound, so later changes to these view
            // model properties do not reach the screen.
            textViewNumberTransaction.Text = ViewModel.TransactionText;
            textViewAuthorization.Text = ViewModel.AutorizationText;
            textViewPaymentType.Text = ViewModel.PaymentTypeString;
            textViewPaymentDeferred.Text = ViewModel.PaymentDeferredString;
            buttonViewVoucher.Text = ViewModel.ViewVoucherText;
            buttonSendSms.Text = ViewModel.SendSmsString;
            buttonSendEmail.Text = ViewModel.SendEmailString;
            // The handler runs only when IsSms raises a change; until then this subscription has
            // not set either button's Selected state.
            _token = ViewModel.WeakSubscribe(() => ViewModel.IsSms, (sender, e) =>
            {
                ToggleMethodNoty(buttonSendSms, buttonSendEmail, ViewModel.IsSms);
            });

            var set = this.CreateBindingSet<TransactionSummaryView, TransactionSummaryViewModel>();
            // One way only: values flow from the view model's InteractionExternal into the view's
            // property, never back.
            set.Bind(this).For(view => view.InteractionExternal).To(viewModel => viewModel.InteractionExternal).OneWay();
            set.Bind(imageViewBack).For("Click").To(vm => vm.BackCommand);
            set.Bind(textviewTitleStatus).To(vm => vm.HeaderText);
            set.Bind(textViewZentatoVoucher).To(vm => vm.Status);
            // The view model's color value reaches the text view through the converter registered
            // as "NativeColor".
            set.Bind(textViewZentatoVoucher).For("TextColor").To(vm => vm.TextColor).WithConversion("NativeColor");
            set.Bind(textViewStoreName).To(vm => vm.StoreName);
            set.Bind(textViewVoucherTransactionText).To(vm => vm.Date);
            set.Bind(textViewNumberTransactionText).To(vm => vm.TransactionNumber);
            set.Bind(textViewAuthorizationText).To(vm => vm.AuthorizationNumber);
            set.Bind(textViewPaymentTypeText).To(vm => vm.PaymentType);
            set.Bind(textViewPaymentDeferredText).To(vm => vm.DeferredText);
            set.Bind(buttonSendSms).To(vm => vm.SendSmsCommand);
            set.Bind(buttonSendEmail).To(vm => vm.SendEmailCommand);
            // The "Visibility" converter turns each view model value into an Android view
            // visibility; the same pattern repeats for the bindings below.
            set.Bind(buttonSendSms).For(v => v.Visibility).To(vm => vm.SmsVisibility).WithConversion("Visibility");
            set.Bind(buttonSendEmail).For(v => v.Visibility).To(vm => vm.EmailVisibility).WithConversion("Visibility");
            set.Bind(buttonViewVoucher).To(vm => vm.ViewVoucherCommand);
            set.Bind(textViewPaymentDeferred).For(v => v.Visibility).To(vm => vm.DeferredVisibility).WithConversion("Visibility");
            set.Bind(textViewPaymentDeferredText).For(v => v.Visibility).To(vm => vm.DeferredVisibility).WithConversion("Visibility");
            set.Bind(textViewAuthorization).For(v => v.Visibility).To(vm => vm.HasAuthorization).WithConversion("Visibility");
            set.Bind(textViewAuthorizationText).For(v => v.Visibility).To(vm => vm.HasAuthorization).WithConversion("Visibility");
            set.Bind(buttonViewVoucher).For(v => v.Visibility).To(vm => vm.VoucherVisibility).WithConversion("Visibility");
            // The text set from ViewVoucherText earlier is replaced by ButtonText once the set is
            // applied, because Apply runs after that assignment.
            set.Bind(buttonViewVoucher).For(v => v.Text).To(vm => vm.ButtonText);
            // The input row for the address or number is visible only while Selected converts to
            // visible.
            set.Bind(textInputLayoutSend).For(v => v.Visibility).To(vm => vm.Selected).WithConversion("Visibility");
            set.Bind(textInputLayoutSend).For(v => v.Hint).To(vm => vm.HintText);
            set.Bind(_edtSend).To(vm => vm.Send);
            // The keyboard follows IsSms. When it is true, the field gets a signed numeric
            // keyboard for a phone number. When it is false, it gets an email address keyboard.
            // The last argument is the fallback, so a value missing from the dictionary also gives
            // the email keyboard.
            set.Bind(_edtSend).For(v => v.InputType).To(vm => vm.IsSms).WithDictionaryConversion(
            new Dictionary<bool, InputTypes>
            {
                {true, InputTypes.ClassNumber | InputTypes.NumberFlagSigned },
                {false, InputTypes.ClassText | InputTypes.TextVariationEmailAddress }
            }
            , InputTypes.ClassText | InputTypes.TextVariationEmailAddress);

            set.Bind(textViewKeyType).For(v => v.Visibility).To(vm => vm.CodePrefixVisibility).WithConversion("Visibility");
            set.Bind(editTextKey).To(vm => vm.Prefix);
            // "DrawableId" is a custom binding target on the image view; StatusToDrawable maps the
            // status id to the drawable that is shown.
            set.Bind(imageViewLogo).For("DrawableId").To(vm => vm.StatusId).WithConversion("StatusToDrawable");
            set.Bind(textViewPaymentType).For(v => v.Visibility).To(vm => vm.PaymentTypeVisibility).WithConversion("Visibility");
            set.Bind(textViewPaymentTypeText).For(v => v.Visibility).To(vm => vm.PaymentTypeVisibility).WithConversion("Visibility");
            set.Bind(textViewTransactionType).For(v => v.Visibility).To(vm => vm.HasReference).WithConversion("Visibility");
            set.Bind(textViewTransactionTypeText).For(v => v.Visibility).To(vm => vm.HasReference).WithConversion("Visibility");
            set.Bind(textViewTransactionTypeText).To(vm => vm.Reference);
            set.Bind(buttonShareDetails).To(vm => vm.ShareDetailCommand);
            set.Bind(buttonShareDetails).For(v => v.Visibility).To(vm => vm.SharedDetailsVisibility).WithConversion("Visibility");
            // None of the bindings above take effect until Apply is called.
            set.Apply();
        }

        /// <summary>
        /// Marks the button of the chosen send method as selected and the other one as not, so the
        /// buttons show which channel the input is for.
        /// </summary>
        private void ToggleMethodNoty(Button buttonSms, Button buttonEmail, bool isSms)
        {
            // For example, with isSms true the SMS button is selected and the email button is not;
            // with false it is the reverse.
            buttonSms.Selected = isSms;
            buttonEmail.Selected = !isSms;
        }

        protected override void OnDestroy()
        {
            // Ends the IsSms subscription before base teardown, so the handler no longer reaches
            // the buttons of a destroyed screen.
            _token?.Dispose();
            base.OnDestroy();
        }
    }
}
