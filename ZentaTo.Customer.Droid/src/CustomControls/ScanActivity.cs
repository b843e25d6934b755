/*
 * Portrait activity with no title whose only role is to launch the card.io scanner and pass on its
 * result. OnCreate starts the scanner with expiry and cardholder name required, and with the logo,
 * manual entry and confirmation screen suppressed. When the scanner returns, the number, formatted
 * expiry and holder name go into a ScanCardModel that is raised through the static CardScanned
 * event. A failed or cancelled scan raises the event with null, and the activity finishes itself
 * either way.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Card.IO;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Navigation;

namespace ZentaTo.Customer.Droid.CustomControls
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ScanActivity : AppCompatActivity
    {
        /// <summary>
        /// Static, and raised with a null sender, so a subscriber must attach before this activity
        /// starts.
        /// </summary>
        internal static event EventHandler<ScannedCardEventArgs> CardScanned;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var scanIntent = new Intent(this, typeof(CardIOActivity));
            scanIntent.PutExtra(CardIOActivity.ExtraRequireExpiry, true);
            scanIntent.PutExtra(CardIOActivity.ExtraHideLogo, true);
            scanIntent.PutExtra(CardIOActivity.ExtraSuppressManual, true);
            scanIntent.PutExtra(CardIOActivity.ExtraSuppressConfirmation, true);
            scanIntent.PutExtra(CardIOActivity.ExtraRequireCardholderName, true);
            scanIntent.PutExtra(CardIOActivity.ExtraScanExpiry, true);

            // OnActivityResult does not check this request code, so whatever result comes back is
            // treated as the scan result.
            StartActivityForResult(scanIntent, 101);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                // A missing result or an empty card number throws here, which routes the flow to
                // the catch block and a null report.
                var scanResult = data?.GetParcelableExtra(CardIOActivity.ExtraScanResult).JavaCast<CreditCard>();

                if (scanResult == null || string.IsNullOrEmpty(scanResult.CardNumber))
                    throw new Exception("Not scanned");
                var card = new ScanCardModel
                {
                    CardNumber = scanResult.CardNumber,
                };

                // CardExpire is filled only when both month and year are non-zero; otherwise it is
                // left unset.
                if (scanResult.ExpiryMonth != 0 && scanResult.ExpiryYear != 0)
                {
                    // Single-digit months get a leading zero and the year stays as the scanner
                    // gave it, so a month of 7 becomes "07/" followed by the year.
                    var expiryMonth = scanResult.ExpiryMonth.ToString().Length == 1 ? $"0{scanResult.ExpiryMonth}" : $"{scanResult.ExpiryMonth}";
                    card.CardExpire = $"{expiryMonth}/{scanResult.ExpiryYear}";
                }

                card.CardHolder = scanResult.CardholderName;

                CardScanned?.Invoke(null, new ScannedCardEventArgs(card));
            }
            catch
            {
                // Reached for any exception in the try block, including one thrown by a
                // CardScanned handler, so subscribers are then sent a null card.
                CardScanned?.Invoke(null, new ScannedCardEventArgs(null));
            }
            finally
            {
                // Runs in every case, returning control to whatever started this activity.
                Finish();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

    }
}
