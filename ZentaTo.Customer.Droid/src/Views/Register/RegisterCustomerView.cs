/*
 * Android activity for customer registration that connects the screen_register layout to a
 * RegisterCustomerViewModel. OnCreate sets field hints and button labels once from view-model
 * strings, then binds field values, visibility and commands through one MvvmCross binding set. The
 * photo tap, the province and city taps and the Enter key in the promo-code field call view-model
 * commands through hand-written handlers. A weak property-changed subscription loads the user's
 * photo whenever ImageUser changes. OnDestroy detaches the handlers and releases the subscription
 * and the photo view.
 */
using System;
using FFImageLoading;
using FFImageLoading.Cache;
using FFImageLoading.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.WeakSubscription;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZentaTo.Customer.Droid.Views.Abstract;
using Android.Content.Res;
using Android.Net;
using System.ComponentModel;
using Java.Interop;
using ZXing.Mobile;
using Android;
using Android.Content;
using Android.Runtime;
using ZXing.Net.Mobile.Android;

using Button = Android.Widget.Button;
using Environment = Android.OS.Environment;
using Uri = Android.Net.Uri;

using ZentaTo.Customer.Core.ViewModel.Register;
using System.Resources;
using Google.Android.Material.TextField;

namespace ZentaTo.Customer.Droid.Views.Register
{
    [MvxActivityPresentation]
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "")]
    public class RegisterCustomerView : BaseView<RegisterCustomerViewModel>
    {
        private ImageView _imgPhoto;
        /// <summary>
        /// Holds the weak subscription made at the end of OnCreate; disposing it stops
        /// OnPropertyChanged from being called.
        /// </summary>
        private MvvmCross.WeakSubscription.MvxNotifyPropertyChangedEventSubscription _token;
        private TextInputEditText _edtPromoCode;

        protected override int LayoutId => Resource.Layout.screen_register;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Registers the application with the ZXing scanner before any scan can be started from
            // this screen.
            MobileBarcodeScanner.Initialize(Application);
            _imgPhoto = FindViewById<ImageView>(Resource.Id.imgPhoto);;

            var textTitle = FindViewById<TextView>(Resource.Id.textTitle);

            var edtName = FindViewById<TextInputEditText>(Resource.Id.edtName);
            var edtLastName = FindViewById<TextInputEditText>(Resource.Id.edtLastName);
            var edtIdentification = FindViewById<TextInputEditText>(Resource.Id.edtIdentification);
            var edtEmail = FindViewById<TextInputEditText>(Resource.Id.edtEmail);
            var edtPassword = FindViewById<TextInputEditText>(Resource.Id.edtPassword);
            var edtRepeatPassword = FindViewById<TextInputEditText>(Resource.Id.edtRepeatPassword);
            _edtPromoCode = FindViewById<TextInputEditText>(Resource.Id.edtPromoCode);

            var edtProvince = FindViewById<TextInputEditText>(Resource.Id.edtProvince);
            var edtCity = FindViewById<TextInputEditText>(Resource.Id.edtCity);
            var edtBirthday = FindViewById<TextInputEditText>(Resource.Id.edtBirthday);

            var buttonRegister = FindViewById<Button>(Resource.Id.buttonRegister);
            var buttonBack = FindViewById<Button>(Resource.Id.buttonCancel);
            var imageScan = FindViewById<ImageButton>(Resource.Id.imageScan);

            var containerProvince = FindViewById<TextInputLayout>(Resource.Id.containerProvince);
            var containerCity = FindViewById<TextInputLayout>(Resource.Id.containerCity);

            // Hints and labels are copied once rather than bound, so later changes to these
            // view-model strings do not reach the screen.
            edtName.Hint = ViewModel.NameString;
            edtLastName.Hint = ViewModel.LastNameString;
            edtIdentification.Hint = ViewModel.IdentificationString;
            edtPassword.Hint = ViewModel.PasswordString;
            edtRepeatPassword.Hint = ViewModel.RepeatPasswordString;
            edtEmail.Hint = ViewModel.EmailString;
            _edtPromoCode.Hint = ViewModel.PromoCodeString;
            edtProvince.Hint = ViewModel.ProvinceText;
            edtCity.Hint = ViewModel.CityText;
            edtBirthday.Hint = ViewModel.BirthdayText;

            buttonRegister.Text = ViewModel.CreateUserString;
            buttonBack.Text = ViewModel.CancelText;

            // The photo tap opens the view model's action sheet, and Enter in the promo-code field
            // submits the form.
            if (_imgPhoto != null)
                _imgPhoto.Click += _imgPhoto_Click;

            _edtPromoCode.KeyPress += _edtPromoCode_KeyPress;

            var set = this.CreateBindingSet<RegisterCustomerView, RegisterCustomerViewModel>();
            set.Bind(textTitle).To(vm => vm.PhoneNumber);

            set.Bind(edtName).To(vm => vm.UserName);
            set.Bind(edtLastName).To(vm => vm.LastName);
            set.Bind(edtIdentification).To(vm => vm.Identification);
            set.Bind(edtEmail).To(vm => vm.Email);
            set.Bind(edtPassword).To(vm => vm.Password);
            set.Bind(edtRepeatPassword).To(vm => vm.VerifyPassword);
            set.Bind(_edtPromoCode).To(vm => vm.PromoCode);
            set.Bind(edtProvince).To(vm => vm.State);
            set.Bind(edtCity).To(vm => vm.City);
            set.Bind(edtBirthday).To(vm => vm.Birthday);

            set.Bind(buttonRegister).To(vm => vm.RegisterUserCommand);
            // The email field and the province and city containers share UserWebVisibility, mapped
            // through the "Visibility" converter. For the province and city, the whole input
            // layouts are shown or hidden, not just their edit texts.
            set.Bind(edtEmail).For(v => v.Visibility).To(vm => vm.UserWebVisibility).WithConversion("Visibility");

            set.Bind(containerProvince).For(v => v.Visibility).To(vm => vm.UserWebVisibility).WithConversion("Visibility");
            set.Bind(containerCity).For(v => v.Visibility).To(vm => vm.UserWebVisibility).WithConversion("Visibility");

            set.Bind(imageScan).For("Click").To(vm => vm.ScanPromoCodeCommand);
            set.Bind(buttonBack).To(vm => vm.BackCommand);
            // A tap on the birthday field runs the date selection command rather than only
            // focusing the field.
            set.Bind(edtBirthday).For("Click").To(vm => vm.SelectBirthdayCommand); ;

            // None of the bindings above take effect until Apply is called.
            set.Apply();

            // Province and city taps run their selection commands directly instead of through the
            // binding set.
            if (edtProvince != null)
                edtProvince.Click += (object sender, EventArgs ev) => ViewModel.SelectStateCommand.Execute();
            if (edtCity != null)
                edtCity.Click += (object sender, EventArgs ev) => ViewModel.SelectCityCommand.Execute();

            // The token returned here must stay referenced, or the subscription can be collected
            // and photo updates stop.
            _token = ViewModel.WeakSubscribe(OnPropertyChanged);
        }

        /// <summary>
        /// Intercepts keys in the promo-code field so that Enter submits the registration form.
        /// </summary>
        private void _edtPromoCode_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Other keys are left unhandled, so the field still receives normal typing.
            e.Handled = false;
            // A single Enter press raises a Down and then an Up event; only the Down runs the
            // command, so registration is requested once per press.
            if ((e.Event.Action == KeyEventActions.Down) && (e.KeyCode == Keycode.Enter))
            {
                ViewModel.RegisterUserCommand.Execute();
                e.Handled = true;
            }
        }

        private void _imgPhoto_Click(object sender, EventArgs e)
        {
            ViewModel.ActionSheetCommand.Execute();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ImageUser changes are acted on; all other property changes are ignored.
            if (e.PropertyName.Equals("ImageUser"))
            {
                // Loads the file at the ImageUser path, downsampled to fit DownsampleWidth by
                // DownsampleWidth, applies the view model's transformations and caches the result
                // on disk. An empty or null path leaves the current image in place.
                if (!string.IsNullOrEmpty(ViewModel.ImageUser))
                    ImageService.Instance.LoadFile(ViewModel.ImageUser).DownSample(ViewModel.DownsampleWidth,ViewModel.DownsampleWidth)
                                .Transform(ViewModel.Transformations)
                                .WithCache(CacheType.Disk)
                                .Into(_imgPhoto);

            }
        }

        /// <summary>
        /// Passes permission results to the base activity and to ZXing's handler so that a camera
        /// permission request from the scanner can complete. Any exception is swallowed.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            try
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
            catch
            {

            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The token is released only on an explicit dispose, not during finalization.
                _token?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Undoes the manual wiring from OnCreate. Exceptions are ignored so that base.OnDestroy is
        /// always reached.
        /// </summary>
        protected override void OnDestroy()
        {
            try
            {
                if (_token != null)
                    _token?.TryDispose();

                if (_edtPromoCode != null)
                {
                    _edtPromoCode.KeyPress -= _edtPromoCode_KeyPress;
                    _edtPromoCode = null;
                }

                if (_imgPhoto != null)
                {
                    _imgPhoto.Click -= _imgPhoto_Click;
                    // The photo view's native peer is released and the field is cleared, so a late
                    // ImageUser change loads into null rather than into a destroyed view.
                    _imgPhoto?.TryDispose();
                    _imgPhoto = null;
                }

            }
            catch
            {
            }

            base.OnDestroy();
        }
    }
}
