/*
 * Android activity that collects a card's CVV, plus a password when the view model shows that
 * field, and hands them to the view model's save command. OnCreate looks up the layout's views,
 * sets fixed labels once from view model strings, then wires colors, the bank image, the inputs
 * and the buttons through one MvvmCross binding set. Pressing Enter in the input fields reaches
 * the same save command as the verify button. The bank image view is kept in a field so that
 * OnDestroy can dispose of it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using Google.Android.Material.Button;
using Google.Android.Material.TextField;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.ViewModel.Cards;
using ZentaTo.Customer.Droid.Helper;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.Card
{
    [MvxActivityPresentation]
    [Activity(Label = "", Theme = "@style/MyOtherTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MissingCvvView : BaseCardView<MissingCvvCardViewModel>
    {
        /// <summary>
        /// Held as a field, unlike the other views, so that OnDestroy can reach and dispose of it.
        /// </summary>
        private FFImageLoading.Cross.MvxCachedImageView _imgBank;

        protected override int LayoutId => Resource.Layout.view_missingcvv;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var containerCardView = FindViewById<RelativeLayout>(Resource.Id.containerCardView);
            var imgType = FindViewById<ImageView>(Resource.Id.imgCardType);
            var imgWrongToken = FindViewById<ImageView>(Resource.Id.imgWrongToken);
            var tvCvv = FindViewById<TextView>(Resource.Id.tvCvvVerification);
            var tvInfo = FindViewById<TextView>(Resource.Id.tvInfo);
            _imgBank = FindViewById<FFImageLoading.Cross.MvxCachedImageView>(Resource.Id.imgBank);
            var edtCvv = FindViewById<EditText>(Resource.Id.edtCvv);
            var tilPassword = FindViewById<TextInputLayout>(Resource.Id.tilPassword);
            var edtPassword = FindViewById<EditText>(Resource.Id.edtPassword);
            var btnFingerprint = FindViewById<Button>(Resource.Id.btnFingerprint);
            var btnVerificate = FindViewById<Button>(Resource.Id.btnVerificate);
            var btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            var btnDelete = FindViewById<Button>(Resource.Id.btnDelete);
            var btnWhereCvvData = FindViewById<ImageButton>(Resource.Id.btnWhereCvvData);
            var tvWhereCvvData = FindViewById<TextView>(Resource.Id.tvWhereCvvData);

            imgWrongToken.SetImageResource(Resource.Drawable.ic_wrongtoken);
            // Shown at first; once the set is applied, the VisibleBank binding decides its
            // visibility.
            _imgBank.Visibility = ViewStates.Visible;

            // These labels are assigned once rather than bound, so later changes to these view
            // model strings do not update the screen.
            tvCvv.Text = ViewModel.CvvVerificationString;
            tvInfo.Text = ViewModel.InfoString;
            btnVerificate.Text = ViewModel.VerificateString;
            btnCancel.Text = ViewModel.CancelText;
            btnFingerprint.Text = ViewModel.PutFingerPrintString;

            // The help text is parsed as HTML, so markup in WhereCvvString renders as formatting.
            tvWhereCvvData.TextFormatted = ViewModel.WhereCvvString.ToHtml();

            // Nothing below takes effect until Apply; the "NativeColor" and "Visibility"
            // converters turn view model values into Android colors and view states.
            var set = this.CreateBindingSet<MissingCvvView, MissingCvvCardViewModel>();
            set.Bind(imgType).For("VectorColor").To(vm => vm.HeaderColor);
            set.Bind(containerCardView).For("BackgroundColor").To(vm => vm.HeaderColor).WithConversion("NativeColor");
            set.Bind(tvCvv).For("TextColor").To(vm => vm.TextColor).WithConversion("NativeColor");
            set.Bind(_imgBank).For("ImagePath").To(vm => vm.BankImage);
            set.Bind(_imgBank).For("Visibility").To(vm => vm.VisibleBank).WithConversion("Visibility");
            set.Bind(edtCvv).To(vm => vm.Cvv);
            set.Bind(tilPassword).For("Visibility").To(vm => vm.PasswordVisibility).WithConversion("Visibility");
            set.Bind(edtPassword).To(vm => vm.Password);
            set.Bind(btnFingerprint).To(vm => vm.FingerPrintCommand);
            set.Bind(btnFingerprint).For("Visibility").To(vm => vm.FingerPrintVisibility).WithConversion("Visibility");
            set.Bind(btnVerificate).To(vm => vm.SaveCvvCommand);
            set.Bind(btnCancel).To(vm => vm.CloseViewCommand);
            // Every delete tap passes false as the command parameter.
            set.Bind(btnDelete).To(vm => vm.DeleteCardCommand).CommandParameter(false);
            // The help icon and the help text both trigger the same command.
            set.Bind(btnWhereCvvData).For("Click").To(vm => vm.ShowCvvHelpCommand);
            set.Bind(tvWhereCvvData).For("Click").To(vm => vm.ShowCvvHelpCommand);
            set.Apply();

            edtCvv.KeyPress += EdtCvv_KeyPress;
            edtPassword.KeyPress += EdtPassword_KeyPress;
        }

        private void EdtPassword_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Other keys stay unhandled so that normal typing still reaches the field.
            e.Handled = false;
            // Only the key-down event of Enter acts, so one press saves once instead of once on
            // down and again on up.
            if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
            {
                ViewModel.SaveCvvCommand.Execute();
                e.Handled = true;
            }
        }

        private void EdtCvv_KeyPress(object sender, View.KeyEventArgs e)
        {
            e.Handled = false;
            if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
            {
                // While the password field is visible, Enter here is consumed without saving, so
                // the user has to press Enter in the password field, or tap verify, to submit.
                if (!ViewModel.PasswordVisibility)
                    ViewModel.SaveCvvCommand.Execute();
                e.Handled = true;
            }

        }
        protected override void OnDestroy()
        {
            // The null check skips disposal if the field was never set or was already cleared;
            // nulling it afterwards drops the reference before the base teardown runs.
            if (_imgBank != null)
            {
                _imgBank.TryDispose();
                _imgBank = null;
            }

            base.OnDestroy();
        }

    }
}
