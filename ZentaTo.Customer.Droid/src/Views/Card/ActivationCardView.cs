/*
 * Runs an Android screen where the user enters a four-digit activation code for a card. The typed
 * code lives in one EditText bound to CodeSms, while four TextViews show the view model's DigitOne
 * to DigitFour. Tapping the digit row or any single digit focuses that EditText and forces the
 * keyboard open. Reaching four characters hides the keyboard again. OnCreate sets all texts and
 * bindings once, and OnDestroy detaches the text handler and releases the bank image.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.ViewModel.Cards;
using ZentaTo.Customer.Droid.Helper;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.Card
{
    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme")]
    public class ActivationCardView : BaseCardView<ActivationCardViewModel>
    {
        protected override int LayoutId => Resource.Layout.activation_view;

        /// <summary>
        /// These three views are fields, unlike the other views, because the event handlers and
        /// OnDestroy use them after OnCreate returns.
        /// </summary>
        EditText _editNumber;
        /// <summary>
        /// Filled by an `as` cast in OnCreate, so it can be null; every use checks for that first.
        /// </summary>
        InputMethodManager _inputMethodManager;
        MvxCachedImageView _imgBank;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var layoutTop = FindViewById<RelativeLayout>(Resource.Id.layout_top);
            var imgCard = FindViewById<ImageView>(Resource.Id.img_card);
            var imgDigita = FindViewById<ImageView>(Resource.Id.img_indicator);
            var txtHeader = FindViewById<TextView>(Resource.Id.tv_header);
            var txtInfoDigit = FindViewById<TextView>(Resource.Id.tv_info_digit);
            var txtContactSupport = FindViewById<TextView>(Resource.Id.txt_contact_support);
            var btnQuestion = FindViewById<ImageButton>(Resource.Id.btn_question);
            var btnDelete = FindViewById<Button>(Resource.Id.btn_delete);
            var btnCancel = FindViewById<Button>(Resource.Id.btn_cancel);
            var btnContactSupport = FindViewById<TextView>(Resource.Id.txt_support);
            _imgBank = FindViewById<MvxCachedImageView>(Resource.Id.img_bank);
            var digits = FindViewById<AndroidX.ConstraintLayout.Widget.ConstraintLayout>(Resource.Id.digits);
            var digitOne = FindViewById<TextView>(Resource.Id.txt_digit1);
            var digitTwo = FindViewById<TextView>(Resource.Id.txt_digit2);
            var digitThree = FindViewById<TextView>(Resource.Id.txt_digit3);
            var digitFour = FindViewById<TextView>(Resource.Id.txt_digit4);
            var textError = FindViewById<TextView>(Resource.Id.text_error);
            _editNumber = FindViewById<EditText>(Resource.Id.edit_number);
            var btnClose = FindViewById<Button>(Resource.Id.btn_close);

            imgDigita.SetImageResource(Resource.Drawable.ic_card_chip);

            txtHeader.Text = ViewModel.PendingActivationString;
            txtInfoDigit.Text = ViewModel.InfoSendedCodeString;
            // ToHtml turns the resource string into formatted text, so any markup in it shows as
            // styling rather than raw tags.
            txtContactSupport.TextFormatted = GetString(Resource.String.contact_support_go_info).ToHtml();

            btnCancel.Text = ViewModel.CancelText;
            // Must be read before any digit tap or text change, since both handlers rely on it.
            _inputMethodManager = GetSystemService(Context.InputMethodService) as InputMethodManager;

            // The container and all four digit views share one handler, so a tap anywhere on the
            // row opens the keyboard for the same EditText.
            digits.Click += Digits_Click;
            digitOne.Click += Digits_Click;
            digitTwo.Click += Digits_Click;
            digitThree.Click += Digits_Click;
            digitFour.Click += Digits_Click;
            _editNumber.TextChanged += EditNumber_TextChanged;
            // This only sets the starting state; once the binding set is applied, the Visibility
            // binding to VisibleBank decides the real value.
            _imgBank.Visibility = ViewStates.Visible;

            var set = this.CreateBindingSet<ActivationCardView, ActivationCardViewModel>();

            set.Bind(imgCard).For("VectorColor").To(vm => vm.HeaderColor);
            set.Bind(layoutTop).For("BackgroundColor").To(vm => vm.HeaderColor).WithConversion("NativeColor");
            set.Bind(txtHeader).For("TextColor").To(vm => vm.TextColor).WithConversion("NativeColor");
            set.Bind(_imgBank).For("ImagePath").To(vm => vm.BankImage);
            set.Bind(_imgBank).For("Visibility").To(vm => vm.VisibleBank).WithConversion("Visibility");
            // The code the user types reaches the view model only through this binding; the digit
            // views below just show what the view model exposes.
            set.Bind(_editNumber).To(vm => vm.CodeSms);
            set.Bind(textError).For(v => v.Text).To(vm => vm.ErrorText);
            set.Bind(digitOne).To(vm => vm.DigitOne);
            set.Bind(digitTwo).To(vm => vm.DigitTwo);
            set.Bind(digitThree).To(vm => vm.DigitThree);
            set.Bind(digitFour).To(vm => vm.DigitFour);
            set.Bind(btnCancel).To(vm => vm.CloseViewCommand);
            // The delete command always gets false as its parameter from this button.
            set.Bind(btnDelete).To(vm => vm.DeleteCardCommand).CommandParameter(false);
            set.Bind(btnQuestion).For("Click").To(vm => vm.QuestionCommand);

            // The close button and the support text share the ShowContactWhatsApp flag, so they
            // appear and disappear together.
            set.Bind(btnClose).For("Click").To(vm => vm.ChatWhatsappCommand);
            set.Bind(btnClose).For("Visibility").To(vm => vm.ShowContactWhatsApp).WithConversion("Visibility");
            set.Bind(btnContactSupport).For("Visibility").To(vm => vm.ShowContactWhatsApp).WithConversion("Visibility");
            set.Bind(txtContactSupport).For("Click").To(vm => vm.QuestionCommand);
            set.Apply();
        }

        /// <summary>
        /// Reacts only when the text length is exactly 4. For example, typing "1234" hides the
        /// keyboard on the fourth key, while a fifth character would not trigger it again.
        /// </summary>
        void EditNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            var number = e.Text.ToString();
            if (number.Length == 4)
            {
                // Any failure while hiding the keyboard is swallowed, so text entry carries on
                // even if hiding fails.
                try
                {
                    if (_inputMethodManager != null && CurrentFocus != null)
                    {
                        _inputMethodManager.HideSoftInputFromWindow(CurrentFocus?.WindowToken, HideSoftInputFlags.None);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        void Digits_Click(object sender, EventArgs e)
        {
            // Focus comes first so that the forced show targets this EditText; the extra toggle is
            // a second attempt to bring up the keyboard.
            _editNumber.RequestFocus();
            if (_inputMethodManager != null)
            {
                _inputMethodManager.ShowSoftInput(_editNumber, ShowFlags.Forced);
                _inputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
            }
        }

        protected override void OnDestroy()
        {
            // The handler is unsubscribed before the field is nulled, so a late text change cannot
            // reach a cleared field. Errors are swallowed so base.OnDestroy still runs.
            try
            {
                _editNumber.TextChanged -= EditNumber_TextChanged;
                _editNumber = null;
                _inputMethodManager = null;
                if (_imgBank != null)
                {
                    // Releases the image view's resources before the reference is dropped.
                    _imgBank.TryDispose();
                    _imgBank = null;
                }
            }
            catch { }
            base.OnDestroy();
        }
    }
}
