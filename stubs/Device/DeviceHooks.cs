// Stand-in for the Android device: the host events and dialogs of the libraries' stand-ins (Acr.UserDialogs,
// Play services, Firebase messaging, ZXing, Card.IO, AndroidX lists) as the device console drives and prints them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Acr.UserDialogs;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Views;

namespace ZentaTo.Device
{
    public static class DeviceHooks
    {
        public static void Install(Host host)
        {
            UserDialogs.DialogOpened += dialog => { };
            // A page's call into the app that shows a dialog (e.g. AutoPayWebView's onError alert) waits for its answer.
            Android.Webkit.WebView.OpenDialogs = () => UserDialogs.Open.Count + Dialog.Showing.Count;
        }

        public static string Describe(Activity activity)
        {
            var text = new StringBuilder();
            if (activity is IMvxView view && view.ViewModel != null)
                text.Append($" ({view.ViewModel.GetType().Name})");
            if (activity is FragmentActivity host)
            {
                var fragments = host.SupportFragmentManager.Fragments.Where(f => f.IsVisible || f.IsAdded).Select(f => f.GetType().Name).ToList();
                if (fragments.Count > 0)
                    text.Append(" fragments: " + string.Join(", ", fragments));
            }
            if (UserDialogs.IsLoading)
                text.Append(" [loading]");
            return text.ToString();
        }

        public static void RenderDialogs(StringBuilder text)
        {
            foreach (var dialog in UserDialogs.Open)
            {
                text.AppendLine($"  --- {dialog.Kind}" + (string.IsNullOrEmpty(dialog.Title) ? "" : ": " + dialog.Title));
                if (!string.IsNullOrEmpty(dialog.Message))
                    text.AppendLine("    " + dialog.Message);
                for (var i = 0; i < dialog.Choices.Count; i++)
                    text.AppendLine($"    [{i}] {dialog.Choices[i]}");
                if (dialog.Placeholder != null || dialog.Text != null)
                    text.AppendLine($"    input \"{dialog.Text}\" hint \"{dialog.Placeholder}\"");
                if (dialog.SelectedDate != null)
                    text.AppendLine($"    date {dialog.SelectedDate:yyyy-MM-dd}");
                // What else it shows (the terms link, a QR code's text as an image view's, flags...).
                foreach (var extra in dialog.Extras)
                    text.AppendLine(extra.Key == "qrLink" ? $"    qr \"{extra.Value}\"" : $"    {extra.Key} \"{extra.Value}\"");
                text.AppendLine($"    (ok) {dialog.OkText}" + (dialog.CancelText == null ? "" : $"   (cancel) {dialog.CancelText}"));
            }
        }

        /// <summary>Answers the dialog on top: a library dialog (Acr) first, else an Android AlertDialog.</summary>
        public static bool AnswerDialog(string how, string value)
        {
            var dialog = UserDialogs.Open.LastOrDefault();
            if (dialog != null)
            {
                switch (how)
                {
                    case "ok":
                        return dialog.Ok();
                    case "cancel":
                        return dialog.Cancel();
                    case "answer":
                        return dialog.Ok(value);
                    case "date":
                        return dialog.Ok(DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    case "choose":
                        var index = int.TryParse(value, out var n) ? n : dialog.Choices.ToList().IndexOf(value);
                        return dialog.Choose(index);
                }
                return false;
            }
            var alert = Dialog.Showing.OfType<AlertDialog>().LastOrDefault();
            if (alert == null)
                return false;
            Looper.MainLooper.PostAndWait(() =>
            {
                if (how == "choose")
                    alert.ClickItem(int.TryParse(value, out var n) ? n : Array.IndexOf(alert.Items, value));
                else
                    alert.Click(how == "cancel" ? DialogButtonType.Negative : DialogButtonType.Positive);
            });
            return true;
        }

        /// <summary>Each item of a list (a radio group's too): the texts its views show, a check as [x] or [ ].</summary>
        public static IEnumerable<string> ListItems(View view)
        {
            if (!(view is RecyclerView || view is AdapterView || view is RadioGroup))
                return Enumerable.Empty<string>();
            return ((ViewGroup)view).Children.Select(item =>
                string.Join(" | ", ViewLookup.All(item).OfType<TextView>().Where(t => t.IsShown && (t is CompoundButton || !string.IsNullOrEmpty(t.Text)))
                    .Select(t => t is CompoundButton check ? (check.Checked ? "[x] " : "[ ] ") + t.Text : t.Text)));
        }

        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Android.Graphics.Bitmap, string> QrTexts = new System.Runtime.CompilerServices.ConditionalWeakTable<Android.Graphics.Bitmap, string>();

        /// <summary>What an image view shows: the picture's size, where it was loaded from, and the text of a QR code drawn in it.</summary>
        public static string Picture(ImageView view)
        {
            var bitmap = view.ImageBitmap;
            if (bitmap == null)
                return "";
            var text = $" image {bitmap.Width}x{bitmap.Height}";
            if (view is FFImageLoading.Views.ImageViewAsync loaded && loaded.LastRequest?.Path != null)
                text += " from " + loaded.LastRequest.Path;
            var qr = QrTexts.GetValue(bitmap, ReadQr);
            return qr == null ? text : text + $" qr \"{qr}\"";
        }

        /// <summary>Reads a QR code from a bitmap drawn in code (a decoded file keeps only its encoded bytes).</summary>
        private static string ReadQr(Android.Graphics.Bitmap bitmap)
        {
            if (bitmap.EncodedData != null || bitmap.Width < 21 || bitmap.Height < 21)
                return null;
            var pixels = new int[bitmap.Width * bitmap.Height];
            bitmap.GetPixels(pixels, 0, bitmap.Width, 0, 0, bitmap.Width, bitmap.Height);
            var bytes = new byte[pixels.Length * 4];
            Buffer.BlockCopy(pixels, 0, bytes, 0, bytes.Length);
            var reader = new ZXing.BarcodeReaderGeneric { Options = { PossibleFormats = new[] { ZXing.BarcodeFormat.QR_CODE } } };
            return reader.Decode(new ZXing.RGBLuminanceSource(bytes, bitmap.Width, bitmap.Height, ZXing.RGBLuminanceSource.BitmapFormat.BGRA32))?.Text;
        }

        public static bool Scan(string text) => ZXing.Mobile.MobileBarcodeScanner.ScanText(text);

        /// <summary>"NUMBER MM/YYYY CVV [HOLDER]" as the card scanner reads it.</summary>
        public static bool Card(string text)
        {
            var parts = text.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
            var expiry = parts[1].Split('/');
            return global::Card.IO.CardIOActivity.ScanCard(new global::Card.IO.CreditCard(parts[0], int.Parse(expiry[0]), int.Parse(expiry[1]), parts.Length > 3 ? parts[3] : null, parts[2]));
        }

        public static void Sms(string text)
        {
            if (!Android.Gms.Auth.Api.Phone.SmsRetriever.DeliverSms(text))
                throw new InvalidOperationException("the app is not waiting for an SMS");
        }

        public static void Contact(string number, string name)
        {
            var row = new Android.Content.ContentValues();
            row.Put(Android.Provider.ContactsContract.CommonDataKinds.Phone.InterfaceConsts.DisplayName, name);
            row.Put(Android.Provider.ContactsContract.CommonDataKinds.Phone.NormalizedNumber, number);
            Android.Content.ContentResolver.AddRow(Android.Provider.ContactsContract.CommonDataKinds.Phone.ContentUri, row);
        }

        public static void Push(Dictionary<string, string> data)
        {
            data.TryGetValue("title", out var title);
            data.TryGetValue("body", out var body);
            Firebase.Messaging.FirebaseMessagingService.DeliverMessage(new Firebase.Messaging.RemoteMessage(data, title, body)).Wait();
        }
    }
}
