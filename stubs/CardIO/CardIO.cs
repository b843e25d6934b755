// Stand-in for card.io (Xamarin.CardIO, not served for net10.0): CardIOActivity is the camera screen that reads a
// payment card. It stays open until the device shows it a card: CardIOActivity.ScanCard(card) finishes the waiting
// scanner with RESULT_OK and the card under ExtraScanResult (the caller gets it in OnActivityResult);
// ScanCard(null) or back cancels. Scanner (optional) answers every scan at once instead.
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Card.IO
{
    public class CreditCard : Java.Lang.Object, IParcelable
    {
        public CreditCard(string cardNumber, int expiryMonth, int expiryYear, string cardholderName = null, string cvv = null)
        {
            CardNumber = cardNumber;
            ExpiryMonth = expiryMonth;
            ExpiryYear = expiryYear;
            CardholderName = cardholderName;
            Cvv = cvv;
        }

        public string CardNumber { get; }
        public int ExpiryMonth { get; }
        public int ExpiryYear { get; }
        public string CardholderName { get; }
        public string Cvv { get; }

        public override string ToString() => $"{CardNumber} {ExpiryMonth:00}/{ExpiryYear} {CardholderName}";
    }

    public class CardIOActivity : Activity
    {
        public const string ExtraRequireExpiry = "io.card.payment.requireExpiry";
        public const string ExtraScanExpiry = "io.card.payment.scanExpiry";
        public const string ExtraRequireCardholderName = "io.card.payment.requireCardholderName";
        public const string ExtraHideLogo = "io.card.payment.hideLogo";
        public const string ExtraSuppressManual = "io.card.payment.suppressManual";
        public const string ExtraSuppressConfirmation = "io.card.payment.suppressConfirmation";
        public const string ExtraScanResult = "io.card.payment.scanResult";

        // Optional: answers each scan (the intent holds the options asked for); null means cancelled.
        public static Func<Intent, Task<CreditCard>> Scanner { get; set; }

        // The scanner waiting for a card, if one is open.
        public static CardIOActivity Waiting => ActivityStack.Activities.OfType<CardIOActivity>().LastOrDefault(a => !a.IsFinishing);

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Scanner != null)
            {
                Deliver(await Scanner(Intent));
            }
        }

        // For the device: the card the camera reads (null cancels); false when no scanner is open.
        public static bool ScanCard(CreditCard card)
        {
            return Looper.MainLooper.PostAndWait(() =>
            {
                var waiting = Waiting;
                waiting?.Deliver(card);
                return waiting != null;
            });
        }

        void Deliver(CreditCard card)
        {
            if (IsFinishing)
            {
                return;
            }
            if (card == null)
            {
                SetResult(Result.Canceled);
            }
            else
            {
                SetResult(Result.Ok, new Intent().PutExtra(ExtraScanResult, card));
            }
            Finish();
        }
    }
}
