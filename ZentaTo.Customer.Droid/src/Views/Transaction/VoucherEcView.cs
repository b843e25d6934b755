/*
 * Shows a transaction voucher screen for a VoucherEcViewModel. After the base OnCreate runs, it
 * finds the merchant, card, reference, date and amount TextViews in the layout and writes the
 * fixed caption texts once, straight from the view model. It then binds the value views to view
 * model properties through an MvvmCross binding set. Every currency label shares the Currency
 * property, and one DeferredVisibility flag shows or hides the customer reference title and error
 * together with the interest and grand total rows. A check icon sends its click to BackCommand,
 * and no binding takes effect until Apply runs at the end.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using ZentaTo.Customer.Droid.Views.Abstract;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Voucher;

namespace ZentaTo.Customer.Droid.Views.Transaction
{
    /// <summary>
    /// Locked to portrait, with TransactionSummaryView declared as the parent activity for up
    /// navigation.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, ParentActivity = typeof(TransactionSummaryView))]
    public class VoucherEcView : BaseView<VoucherEcViewModel>
    {
        /// <summary>
        /// Every id looked up in OnCreate must exist in this layout. FindViewById returns null for
        /// a missing id, and the caption assignments below use the result directly.
        /// </summary>
        protected override int LayoutId => Resource.Layout.view_transaction_voucher_ec;
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Runs before anything else, because the view lookups and ViewModel reads below depend
            // on it.
            base.OnCreate(savedInstanceState);

            var companyName = FindViewById<TextView>(Resource.Id.tv_company_name);
            var companyCode = FindViewById<TextView>(Resource.Id.tv_company_code);
            var address = FindViewById<TextView>(Resource.Id.tv_address);
            var phone = FindViewById<TextView>(Resource.Id.tv_phone);
            var brand = FindViewById<TextView>(Resource.Id.tv_brand);
            var pan = FindViewById<TextView>(Resource.Id.tv_pan);
            var referenceNumber = FindViewById<TextView>(Resource.Id.tv_reference_number);
            var date = FindViewById<TextView>(Resource.Id.tv_date);
            var hour = FindViewById<TextView>(Resource.Id.tv_hour);
            var titleReferenceCustomer = FindViewById<TextView>(Resource.Id.tv_title_reference_customer);
            var tvErrorReferenceCustomer = FindViewById<TextView>(Resource.Id.tv_error_reference_customer);
            var autorization = FindViewById<TextView>(Resource.Id.tv_autorization);
            var ratWithoutTax = FindViewById<TextView>(Resource.Id.tv_rat_without_tax);
            // The variable is named base12, but it is taken from the tv_amount view and bound to
            // Base12.
            var base12 = FindViewById<TextView>(Resource.Id.tv_amount);
            var base0Currency = FindViewById<TextView>(Resource.Id.tv_currency_base_0);
            var base0 = FindViewById<TextView>(Resource.Id.tv_base_0);
            var subtotalCurrency = FindViewById<TextView>(Resource.Id.tv_currency_subtotal);
            var subtotal = FindViewById<TextView>(Resource.Id.tv_subtotal);
            var ivaCurrency = FindViewById<TextView>(Resource.Id.tv_currency_iva);
            var iva = FindViewById<TextView>(Resource.Id.tv_iva);
            var rateCurrency = FindViewById<TextView>(Resource.Id.tv_currency_rate);
            var rate = FindViewById<TextView>(Resource.Id.tv_rate);
            var servicesCurrency = FindViewById<TextView>(Resource.Id.tv_currency_services);
            var services = FindViewById<TextView>(Resource.Id.tv_services);
            var tipCurrency = FindViewById<TextView>(Resource.Id.tv_currency_tip);
            var tip = FindViewById<TextView>(Resource.Id.tv_tip);
            var totalCurrency = FindViewById<TextView>(Resource.Id.tv_currency_total);
            var total = FindViewById<TextView>(Resource.Id.tv_total);
            var tvRateWithTaxText = FindViewById<TextView>(Resource.Id.tv_ratWithTaxText);
            // Uses the same id as interestText below, so one view gets a caption and also follows
            // the deferred visibility binding.
            var trInterestText = FindViewById<TextView>(Resource.Id.interestText);
            var interestCurrency = FindViewById<TextView>(Resource.Id.tv_currency_interest);
            var interest = FindViewById<TextView>(Resource.Id.tv_interest);
            // Shares its id with grandTotalText below, the same way trInterestText shares its id
            // with interestText.
            var trBigTotalText = FindViewById<TextView>(Resource.Id.grandTotalText);
            var bigTotalCurrency = FindViewById<TextView>(Resource.Id.tv_currency_bto);
            var bigTotal = FindViewById<TextView>(Resource.Id.tv_bto);
            var customer = FindViewById<TextView>(Resource.Id.tv_customer);

            // These captions are copied once as plain assignments, not bound. If the view model
            // changes them later, the screen does not update.
            var ratWithoutTaxText = FindViewById<TextView>(Resource.Id.ratWithoutTaxText);
            ratWithoutTaxText.Text = ViewModel.RatWithoutTaxText;
            var subtotalText = FindViewById<TextView>(Resource.Id.subtotalText);
            subtotalText.Text = ViewModel.SubtotalText;
            var IVAText = FindViewById<TextView>(Resource.Id.IVAText);
            IVAText.Text = ViewModel.IVAText;
            var taxText = FindViewById<TextView>(Resource.Id.taxText);
            taxText.Text = ViewModel.TaxText;
            var serviceText = FindViewById<TextView>(Resource.Id.serviceText);
            serviceText.Text = ViewModel.ServiceText;
            var tipText = FindViewById<TextView>(Resource.Id.tipText);
            tipText.Text = ViewModel.TipText;
            var totalText = FindViewById<TextView>(Resource.Id.totalText);
            totalText.Text = ViewModel.TotalText;
            var interestText = FindViewById<TextView>(Resource.Id.interestText);
            interestText.Text = ViewModel.InterestText;
            var grandTotalText = FindViewById<TextView>(Resource.Id.grandTotalText);
            grandTotalText.Text = ViewModel.GrandTotalText;
            var customerText = FindViewById<TextView>(Resource.Id.customerText);
            customerText.Text = ViewModel.InfoText;
            var companyNameText = FindViewById<TextView>(Resource.Id.companyNameText);
            companyNameText.Text = ViewModel.NameText;
            var copyText = FindViewById<TextView>(Resource.Id.copyText);
            copyText.Text = ViewModel.CopyText;
            var referenceCustomer = FindViewById<TextView>(Resource.Id.tv_customer_reference);

            // Bindings collected here stay inactive until Apply at the end of the method.
            var set = this.CreateBindingSet<VoucherEcView, VoucherEcViewModel>();
            set.Bind(companyName).To(vm => vm.CompanyName);
            set.Bind(companyCode).To(vm => vm.CompanyCode);
            set.Bind(address).To(vm => vm.Address);
            set.Bind(phone).To(vm => vm.Phone);
            set.Bind(brand).To(vm => vm.Brand);
            set.Bind(pan).To(vm => vm.Pan);
            set.Bind(referenceNumber).To(vm => vm.Reference);
            set.Bind(date).To(vm => vm.Date);
            set.Bind(hour).To(vm => vm.Hour);
            // The title and the error text below both follow DeferredVisibility through the
            // converter registered as "Visibility", so they appear and disappear together.
            set.Bind(titleReferenceCustomer).For(v => v.Visibility).To(vm => vm.DeferredVisibility).WithConversion("Visibility");
            set.Bind(tvErrorReferenceCustomer).For(v => v.Visibility).To(vm => vm.DeferredVisibility).WithConversion("Visibility");
            // The same error view also gets a text binding, so its content comes from
            // DeferredDescription while its visibility follows the flag.
            set.Bind(tvErrorReferenceCustomer).To(vm => vm.DeferredDescription);
            set.Bind(autorization).To(vm => vm.Autorization);
            set.Bind(tvRateWithTaxText).To(vm => vm.RateWithTaxText);
            // The view named ratWithoutTax shows the currency, like every other view bound to
            // Currency here. A change to Currency updates all of them at once.
            set.Bind(ratWithoutTax).To(vm => vm.Currency);
            set.Bind(base12).To(vm => vm.Base12);
            set.Bind(base0Currency).To(vm => vm.Currency);
            set.Bind(base0).To(vm => vm.Base0);
            set.Bind(subtotalCurrency).To(vm => vm.Currency);
            set.Bind(subtotal).To(vm => vm.Subtotal);
            set.Bind(ivaCurrency).To(vm => vm.Currency);
            set.Bind(iva).To(vm => vm.Iva);
            set.Bind(rateCurrency).To(vm => vm.Currency);
            set.Bind(rate).To(vm => vm.Rate);
            set.Bind(servicesCurrency).To(vm => vm.Currency);
            set.Bind(services).To(vm => vm.Services);
            set.Bind(tipCurrency).To(vm => vm.Currency);
            set.Bind(tip).To(vm => vm.Tip);
            set.Bind(totalCurrency).To(vm => vm.Currency);
            set.Bind(total).To(vm => vm.Total);
            // The interest caption, currency and amount, and the grand total caption, currency and
            // amount, all follow DeferredVisibility. Together with the reference title and error,
            // they form a single group that one flag switches.
            set.Bind(trInterestText).For(v => v.Visibility).To(vm => vm.DeferredVisibility).WithConversion("Visibility");
            set.Bind(interestCurrency).To(vm => vm.Currency);
            set.Bind(interest).To(vm => vm.Interest);
            set.Bind(trBigTotalText).For(v => v.Visibility).To(vm => vm.DeferredVisibility).WithConversion("Visibility");
            set.Bind(bigTotalCurrency).To(vm => vm.Currency);
            set.Bind(bigTotal).To(vm => vm.BigTotal);
            set.Bind(customer).To(vm => vm.Customer);
            // Visibility bindings for the interest and grand total values come after their text
            // bindings. This is allowed because one view can carry several bindings on different
            // targets.
            set.Bind(interestCurrency).For(v => v.Visibility).To(vm => vm.DeferredVisibility).WithConversion("Visibility");
            set.Bind(interest).For(v => v.Visibility).To(vm => vm.DeferredVisibility).WithConversion("Visibility");
            set.Bind(bigTotalCurrency).For(v => v.Visibility).To(vm => vm.DeferredVisibility).WithConversion("Visibility");
            set.Bind(bigTotal).For(v => v.Visibility).To(vm => vm.DeferredVisibility).WithConversion("Visibility");
            // The check icon is bound by the "Click" target name, so tapping it runs BackCommand.
            // The icon is looked up inline because it is used only here.
            set.Bind(FindViewById<ImageView>(Resource.Id.icCheck)).For("Click").To(vm => vm.BackCommand);
            // The customer reference follows its own ReferenceCustomerVisibility flag, apart from
            // the deferred group. Its text comes from ReferenceCustomer.
            set.Bind(referenceCustomer).For(v => v.Visibility).To(vm => vm.ReferenceCustomerVisibility).WithConversion("Visibility");
            set.Bind(referenceCustomer).To(vm => vm.ReferenceCustomer);
            // This call activates every binding queued on the set. Without it, the value views
            // would stay as the layout defines them and the icon would not react to clicks.
            set.Apply();
        }
    }
}
