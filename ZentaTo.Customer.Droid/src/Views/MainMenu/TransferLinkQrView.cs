/*
 * Portrait screen that shows an amount, a currency and a link from TransferLinkQrViewModel. Its
 * three buttons are bound to ShareLinkCommand, QrCommand and BackCommand. Tapping the link text
 * copies it to the clipboard and shows a short toast at the top of the screen. All bindings go
 * into one set applied at the end of OnCreate. tvlinkExpires is filled once instead of bound.
 */
namespace ZentaTo.Customer.Droid.Views.MainMenu
{
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Presenters.Attributes;
    using ZentaTo.Customer.Core.ViewModel.Abstract;
    using ZentaTo.Customer.Core.ViewModel.Transactions;
    using ZentaTo.Customer.Droid.Views.Abstract;

    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class TransferLinkQrView : BaseView<TransferLinkQrViewModel>
    {
        protected override int LayoutId => Resource.Layout.layoutTransferLinkQr;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            TextView tvAmount = FindViewById<TextView>(Resource.Id.tvAmount);
            TextView tvCurrency = FindViewById<TextView>(Resource.Id.tvCurrency);
            TextView txtLink = FindViewById<TextView>(Resource.Id.txtLink);
            Button btnQr = FindViewById<Button>(Resource.Id.btnQr);
            Button btnContinue = FindViewById<Button>(Resource.Id.btnContinue);
            Button btnBack = FindViewById<Button>(Resource.Id.btnBack);
            TextView tvlinkExpires = FindViewById<TextView>(Resource.Id.tvlinkExpires);

            // Assigned once here, so later changes to AmountToChargeString do not reach this view.
            tvlinkExpires.Text = ViewModel.AmountToChargeString;

            txtLink.Click += (sender, ev) =>
            {
                ClipboardManager clipboard = (ClipboardManager)GetSystemService(Context.ClipboardService);
                // Copies whatever the view shows at tap time, which is the bound Link value;
                // "link" is only the clip's label.
                ClipData clip = ClipData.NewPlainText("link", txtLink.Text);
                clipboard.PrimaryClip = clip;
                Toast toast = Toast.MakeText(this, Resource.String.copiedClipboard, ToastLength.Short);
                // Gravity Top with zero offsets places the toast at the top of the screen instead
                // of its usual bottom position.
                toast.SetGravity(GravityFlags.Top, 0, 0);
                toast.Show();
            };

            var set = this.CreateBindingSet<TransferLinkQrView, TransferLinkQrViewModel>();

            set.Bind(tvAmount).To(vm => vm.Amount);
            set.Bind(tvCurrency).To(vm => vm.Currency);
            set.Bind(txtLink).To(vm => vm.Link);
            set.Bind(btnQr).To(vm => vm.ShareLinkCommand);
            set.Bind(btnContinue).To(vm => vm.QrCommand);
            set.Bind(btnBack).To(vm => vm.BackCommand);

            // None of the bindings above take effect until Apply runs.
            set.Apply();
        }
    }
}
