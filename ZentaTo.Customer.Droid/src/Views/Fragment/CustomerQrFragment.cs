/*
 * Shows the customer's identity as a QR code and lets the user save that code as an image.
 * OnCreateView wires the button clicks and the MvvmCross bindings to the view model, then draws
 * the QR bitmap into the image view. The download handler later saves the bitmap from that same
 * view. The image view reference is held only between OnCreateView and OnDestroyView.
 */
using Android.OS;
using Android.Widget;
using Android.Views;
using ZXing.Mobile;
using ZXing;
using Android.Graphics.Drawables;
using Android.Graphics;
using ZXing.Common;
using Android.Views.InputMethods;
using System;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.ViewModel.Account;
using Acr.UserDialogs;
using MvvmCross.Binding.BindingContext;
using ZentaTo.Customer.Droid.Helper;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
    [Android.Runtime.Register("CustomerQrFragment")]
    public class CustomerQrFragment : TabBaseFragment<CustomerQrViewModel>
    {
        private ImageView _imageBarcode;
        /// <summary>
        /// Computed once, when the fragment is constructed, so later changes to Settings do not
        /// reach the code. For example, phone 5551234 with country text C encodes the Base64 of
        /// "5551234;C".
        /// </summary>
        private readonly string qrText = GeneralHelper.Base64Encode($"{Settings.PhoneNumber};{Settings.Country.ToString()}");
        private readonly string qrImageName = "zentato_qr.png";
        protected override int Layout => Resource.Layout.QrBarcodesFragment;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            _imageBarcode = view.FindViewById<ImageView>(Resource.Id.imgViewQR);
            var btnCheckReferral = view.FindViewById<Button>(Resource.Id.buttonCheckReferral);
            var txtVersion = view.FindViewById<TextView>(Resource.Id.txtVersion);
            var btnViewPaymentLink = view.FindViewById<Button>(Resource.Id.buttonSharedPaymentLink);

            //Descargar QR
            var btnDownloadQr = view.FindViewById<Button>(Resource.Id.downloadButton);
            // Passes the field rather than a local, so the saved image is whatever bitmap is set
            // on the view when the button is clicked.
            btnDownloadQr.Click += (sender, ev) =>
            {
                SaveQrImage(_imageBarcode);
            };

            //Ambiente
            txtVersion.LongClick += (e, s) =>
            {
                ViewModel.EnvironmentCommand.Execute(null);
            };

            var set = this.CreateBindingSet<CustomerQrFragment, CustomerQrViewModel>();

            set.Bind(btnCheckReferral).To(vm => vm.CheckReferralCampaignCommand);
            set.Bind(btnViewPaymentLink).To(vm => vm.SharedPaymentLinkCommand);
            // The "Visibility" converter turns the view model values into Android view visibility.
            // The button clicks reach their commands through the default Click binding.
            set.Bind(btnViewPaymentLink).For(v => v.Visibility).To(vm => vm.SharedPaymentLinkVisibility).WithConversion("Visibility");
            set.Bind(btnCheckReferral).For(v => v.Visibility).To(vm => vm.ReferrerVisibility).WithConversion("Visibility");
            set.Bind(txtVersion).To(vm => vm.Version);
            set.Apply();

            var writer = new BarcodeWriter();
            writer.Format = BarcodeFormat.QR_CODE;
            // Every time, the QR bitmap is rendered at a fixed 800 by 800 pixels.
            writer.Options = new EncodingOptions
            {
                Width = 800,
                Height = 800
            };

            var result = writer.Write(qrText);
            _imageBarcode.SetImageBitmap(result);

            return view;
        }

        private void SaveQrImage(ImageView image)
        {
            var path = FileHelper.SaveImageToFile(Activity, qrImageName, image);

            // A null path means no file was produced, and no message is shown.
            if (path != null)
            {
                UserDialogs.Instance.Alert(string.Format(GetString(Resource.String.saved_image_phonegallery), qrImageName), null, GetString(Resource.String.Accept));
            }

        }

        public override void OnDestroyView()
        {
            try
            {
                // Drops the reference to the destroyed view. OnCreateView assigns a new one when
                // the view is created again.
                _imageBarcode = null;
            }
            catch
            {
            }
            base.OnDestroyView();
        }
    }
}
