/*
 * Shows a transaction voucher screen whose values come from VoucherNiViewModel through MvvmCross
 * bindings. OnCreate first runs the base setup, then looks up each TextView by resource id. It
 * writes seven label texts once, straight from the view model. It then binds the remaining texts,
 * the visibility flags and the back button's click, and applies the whole set at the end. Because
 * ViewModel is read right after base.OnCreate, the view model must already be attached by the time
 * the base call returns.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using ZentaTo.Customer.Core.ViewModel.Voucher;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.Transaction
{
    /// <summary>
    /// ParentActivity makes Android's up navigation return to TransactionSummaryView, and the
    /// screen is locked to portrait.
    /// </summary>
    [Activity(
        Label = "",
        ParentActivity = typeof(TransactionSummaryView),
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class VoucherNiView : BaseView<VoucherNiViewModel>
    {
        /// <summary>
        /// Every FindViewById below expects its id in this layout. A missing id yields null, and
        /// the text assignments or bindings for it then fail.
        /// </summary>
        protected override int LayoutId => Resource.Layout.view_voucherni;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // This must run before any FindViewById or ViewModel access below, since those rely on
            // the content view and view model being in place.
            base.OnCreate(savedInstanceState);

            //Defined texts
            var tv_CompanyName = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_COMPANYNAME);
            var tv_CompanyCode = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_COMPANYCODE);
            var tv_Address = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_ADDRESS);
            var tv_Phone = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_PHONE);
            var tv_Brand = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_BRAND);
            var tv_Pan = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_PAN);
            var tv_Reference = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_REFERENCE);
            var tv_Date = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_DATE);
            var tv_Hour = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_HOUR);
            var tv_DeferredVisibility = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_DEFERRED);
            var tv_DeferredVisibilityIn = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_DEFERREDIN);
            var tv_AuthorizationText = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_AUTHORIZATION);
            var tv_Autorization = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_AUTHORIZATION_EMI);
            var tv_MerchantCode = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_MERCHANTREF);
            var tv_TerminalCode = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_TERMINAL);
            var tv_Customer = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_CUSTOMER);       
            var tv_ReferenceCustomer = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_REFERENCE_CUSTOMER);
            var tv_Currency = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_CURRENCY);
            var tv_Subtotal = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_PRICE);
            var tv_SubtotalText = FindViewById<TextView>(Resource.Id.VOUCHERNI_LL_TOTAL);
            var tv_CurrencyText = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_CUR_BIG);
            var tv_Tip = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_TIP);
            var tv_TipText = FindViewById<TextView>(Resource.Id.VOUCHERNI_LL_TIP);
            var tv_TipCurrency = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_CUR_TIP_BIG);

            var tv_BigTotal = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_TOTAL_BIG);

            var tv_VoucherText = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_VOUCHER_NUMBER);

            var tv_CardText = FindViewById<TextView>(Resource.Id.VOUCHERNI_TX_CARD_BRAND);
            var tv_TerminalText = FindViewById<TextView>(Resource.Id.VOUCHERNI_LL_TERMINAL);
            var tv_GrandTotalText = FindViewById<TextView>(Resource.Id.VOUCHERNI_LL_GRAND_TOTAL);
            var tv_NameText = FindViewById<TextView>(Resource.Id.ll_title);
            var tv_CopyText = FindViewById<TextView>(Resource.Id.VOUCHERNI_LL_TITLE);

            // These seven are plain assignments, not bindings, so later changes to CodeText,
            // SubtotalText and the other label properties never reach the screen. tv_SubtotalText
            // and tv_TipText still get visibility bindings further down.
            tv_CardText.Text = ViewModel.CodeText;
            tv_SubtotalText.Text = ViewModel.SubtotalText;
            tv_TerminalText.Text = ViewModel.TerminalText;
            tv_GrandTotalText.Text = ViewModel.GrandTotalText;
            tv_NameText.Text = ViewModel.NameText;
            tv_CopyText.Text = ViewModel.CopyText;
            tv_TipText.Text = ViewModel.TipText;

            var bindings = this.CreateBindingSet<VoucherNiView, VoucherNiViewModel>();

            bindings.Bind(tv_CompanyName).To(vm => vm.CompanyName);
            bindings.Bind(tv_CompanyCode).To(vm => vm.CompanyCode);
            bindings.Bind(tv_Address).To(vm => vm.Address);
            bindings.Bind(tv_Phone).To(vm => vm.Phone);
            bindings.Bind(tv_Brand).To(vm => vm.Brand);
            bindings.Bind(tv_Pan).To(vm => vm.Pan);
            bindings.Bind(tv_Reference).To(vm => vm.Reference);
            bindings.Bind(tv_Date).To(vm => vm.Date);
            bindings.Bind(tv_Hour).To(vm => vm.Hour);
            // DeferredVisibility goes through the converter registered as "Visibility" to set the
            // view's visibility. Both deferred views share this one flag, so they show or hide
            // together.
            bindings.Bind(tv_DeferredVisibility).For(v => v.Visibility).To(vm => vm.DeferredVisibility).WithConversion("Visibility");
            bindings.Bind(tv_DeferredVisibilityIn).For(v => v.Visibility).To(vm => vm.DeferredVisibility).WithConversion("Visibility");
            // tv_DeferredVisibilityIn carries two bindings, its visibility above and its text here
            // from DeferredDescription.
            bindings.Bind(tv_DeferredVisibilityIn).To(vm => vm.DeferredDescription);
            bindings.Bind(tv_AuthorizationText).To(vm => vm.AuthorizationText);
            bindings.Bind(tv_Autorization).To(vm => vm.Autorization);
            bindings.Bind(tv_MerchantCode).To(vm => vm.MerchantCode);
            bindings.Bind(tv_TerminalCode).To(vm => vm.TerminalCode);
            bindings.Bind(tv_Customer).To(vm => vm.Customer);
            bindings.Bind(tv_Currency).To(vm => vm.Currency);
            bindings.Bind(tv_Subtotal).To(vm => vm.Subtotal);
            // Currency feeds three views: tv_Currency, tv_TipCurrency and tv_CurrencyText next to
            // the big total.
            bindings.Bind(tv_TipCurrency).To(vm => vm.Currency);
            bindings.Bind(tv_Tip).To(vm => vm.Tip);
            // TipVisibility controls six views: the subtotal label, currency and amount, and the
            // tip label, currency and amount. The whole breakdown appears or disappears as one.
            // tv_BigTotal has no visibility binding, so the total stays on screen either way.
            bindings.Bind(tv_SubtotalText).For(v => v.Visibility).To(vm => vm.TipVisibility).WithConversion("Visibility");
            bindings.Bind(tv_Currency).For(v => v.Visibility).To(vm => vm.TipVisibility).WithConversion("Visibility");
            bindings.Bind(tv_Subtotal).For(v => v.Visibility).To(vm => vm.TipVisibility).WithConversion("Visibility");
            bindings.Bind(tv_TipText).For(v => v.Visibility).To(vm => vm.TipVisibility).WithConversion("Visibility");
            bindings.Bind(tv_TipCurrency).For(v => v.Visibility).To(vm => vm.TipVisibility).WithConversion("Visibility");
            bindings.Bind(tv_Tip).For(v => v.Visibility).To(vm => vm.TipVisibility).WithConversion("Visibility");
            bindings.Bind(tv_CurrencyText).To(vm => vm.Currency);
            bindings.Bind(tv_BigTotal).To(vm => vm.BigTotal);
            bindings.Bind(tv_VoucherText).To(vm => vm.VoucherText);
            // The back icon is bound by event name, so a tap on it runs BackCommand on the view
            // model.
            bindings.Bind(FindViewById<ImageView>(Resource.Id.VOUCHERNI_IV_BACK)).For("Click").To(_ => _.BackCommand);

            // Merchant Code
            bindings.Bind(tv_CardText).For(v => v.Visibility).To(vm => vm.MerchantCodeVisibility).WithConversion("Visibility");
            // The card-brand label took its text from CodeText above, but its visibility follows
            // MerchantCodeVisibility, the same flag as the merchant code value.
            bindings.Bind(tv_MerchantCode).For(v => v.Visibility).To(vm => vm.MerchantCodeVisibility).WithConversion("Visibility");

            // Terminal Code
            bindings.Bind(tv_TerminalText).For(v => v.Visibility).To(vm => vm.TerminalCodeVisibility).WithConversion("Visibility");
            bindings.Bind(tv_TerminalCode).For(v => v.Visibility).To(vm => vm.TerminalCodeVisibility).WithConversion("Visibility");

            // Reference customer
            bindings.Bind(tv_ReferenceCustomer).For(v => v.Visibility).To(vm => vm.ReferenceCustomerVisibility).WithConversion("Visibility");
            // tv_ReferenceCustomer is bound only here, for both its visibility and its text.
            bindings.Bind(tv_ReferenceCustomer).To(vm => vm.ReferenceCustomer);

            // None of the bindings above take effect until Apply runs, so any new Bind call must
            // be added before this line.
            bindings.Apply();
        }
    }
}
