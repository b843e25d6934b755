/*
 * Shows a portrait-only transaction voucher screen whose labels, row visibilities and back button
 * are all driven by a VoucherHnViewModel through MvvmCross bindings. OnCreate lets the base view
 * set up the activity, looks up each widget by id, declares every binding on one binding set, and
 * applies them together at the end. Caption and value labels that form one row are bound to the
 * same visibility property, so a row shows or hides as a unit.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using ZentaTo.Customer.Core.ViewModel.Voucher;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.Transaction
{
    /// <summary>
    /// ParentActivity makes TransactionSummaryView the Up-navigation target, and the empty Label
    /// leaves the activity with no title text.
    /// </summary>
    [Activity(Label = "", ParentActivity = typeof(TransactionSummaryView),
      ScreenOrientation = ScreenOrientation.Portrait)]
    public class VoucherHnView : BaseView<VoucherHnViewModel>
    {
        /// <summary>
        /// Supplies the layout resource for the base view; every id looked up in OnCreate must
        /// exist in activity_voucherhn.
        /// </summary>
        protected override int LayoutId => Resource.Layout.activity_voucherhn;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            // The widget lookups below need the content view in place, so the base setup has to
            // run before them.
            base.OnCreate(savedInstanceState);

            // The widgets are held only in locals; the binding set keeps what it needs, so no
            // fields are kept on the activity.
            ImageView buttonBack = FindViewById<ImageView>(Resource.Id.bt_back);
            TextView textViewContact = FindViewById<TextView>(Resource.Id.tv_contact);
            TextView textViewAddress = FindViewById<TextView>(Resource.Id.tv_address);
            TextView textViewCity = FindViewById<TextView>(Resource.Id.tv_city);
            TextView textViewSlogan = FindViewById<TextView>(Resource.Id.tv_sloganFind);
            TextView textViewAuth = FindViewById<TextView>(Resource.Id.tv_auth);
            TextView textViewDate = FindViewById<TextView>(Resource.Id.tv_date);
            TextView textViewBrand = FindViewById<TextView>(Resource.Id.tv_brand);
            TextView textViewPan = FindViewById<TextView>(Resource.Id.tv_pan);
            TextView textViewCommerceName = FindViewById<TextView>(Resource.Id.tv_commerseName);
            TextView textViewCommerceText = FindViewById<TextView>(Resource.Id.tv_commerceText);
            TextView textViewTerminalText = FindViewById<TextView>(Resource.Id.tv_terminalText);
            TextView textViewTerminal = FindViewById<TextView>(Resource.Id.tv_terminal);
            TextView textViewReferenceText = FindViewById<TextView>(Resource.Id.tv_referenceText);
            TextView textViewReference = FindViewById<TextView>(Resource.Id.tv_reference);
            TextView textViewBaseText = FindViewById<TextView>(Resource.Id.tv_baseText);
            TextView textViewBase = FindViewById<TextView>(Resource.Id.tv_base);
            TextView textViewTaxText = FindViewById<TextView>(Resource.Id.tv_taxText);
            TextView textViewTax = FindViewById<TextView>(Resource.Id.tv_tax);
            TextView textViewDiscTaxText = FindViewById<TextView>(Resource.Id.tv_discTaxText);
            TextView textViewDiscTax = FindViewById<TextView>(Resource.Id.tv_discTax);
            TextView textViewSubtotalText = FindViewById<TextView>(Resource.Id.tv_subtotalText);
            TextView textViewSubtotal = FindViewById<TextView>(Resource.Id.tv_subtotal);
            TextView textViewTipText = FindViewById<TextView>(Resource.Id.tv_tipText);
            TextView textViewTip = FindViewById<TextView>(Resource.Id.tv_tip);
            TextView textViewPurchaseText = FindViewById<TextView>(Resource.Id.tv_purchaseText);
            TextView textViewPurchase = FindViewById<TextView>(Resource.Id.tv_purchase);
            TextView textViewAnnulmentText = FindViewById<TextView>(Resource.Id.tv_annulmentText);
            TextView textViewCustomer = FindViewById<TextView>(Resource.Id.tv_customer);
            TextView textViewInfo = FindViewById<TextView>(Resource.Id.tv_info);
            TextView textViewCopyText = FindViewById<TextView>(Resource.Id.tv_copyText);
            TextView textViewReferenceCustomer = FindViewById<TextView>(Resource.Id.tv_referenceCustomer);

            // The set is typed to this view and VoucherHnViewModel, so the lambdas below are
            // checked at compile time; nothing declared on it takes effect until Apply.
            var bindingSet = this.CreateBindingSet<VoucherHnView, VoucherHnViewModel>();

            // For("Click") targets the image's click event instead of a text property, so tapping
            // it runs BackCommand.
            bindingSet.Bind(buttonBack).For("Click").To(vm => vm.BackCommand);
            // With no For, a TextView binding targets its Text, so each of these lines shows one
            // view model string.
            bindingSet.Bind(textViewContact).To(vm => vm.CompanyName);
            bindingSet.Bind(textViewAddress).To(vm => vm.Address);
            bindingSet.Bind(textViewCity).To(vm => vm.City);
            bindingSet.Bind(textViewSlogan).To(vm => vm.SloganText);
            bindingSet.Bind(textViewAuth).To(vm => vm.Autorization);
            bindingSet.Bind(textViewDate).To(vm => vm.Date);
            bindingSet.Bind(textViewBrand).To(vm => vm.Brand);
            bindingSet.Bind(textViewPan).To(vm => vm.Pan);
            bindingSet.Bind(textViewCommerceName).To(vm => vm.CommerceText);
   

            bindingSet.Bind(textViewCommerceText).To(vm => vm.Commerce);
            bindingSet.Bind(textViewTerminalText).To(vm => vm.TerminalText);
            bindingSet.Bind(textViewTerminal).To(vm => vm.Terminal);
            bindingSet.Bind(textViewReferenceText).To(vm => vm.ReferenceText);
            bindingSet.Bind(textViewReference).To(vm => vm.Reference);
            bindingSet.Bind(textViewBaseText).To(vm => vm.BaseText);
            bindingSet.Bind(textViewBase).To(vm => vm.Base);
            bindingSet.Bind(textViewTaxText).To(vm => vm.TaxText);
            bindingSet.Bind(textViewTax).To(vm => vm.Tax);
            bindingSet.Bind(textViewDiscTaxText).To(vm => vm.DiscTaxText);
            // "Visibility" is the MvvmCross visibility converter: for a boolean, true gives
            // Visible and false gives Gone. The discount tax caption and value both use
            // DiscTaxVisibility, so the whole row disappears together.
            bindingSet.Bind(textViewDiscTaxText).For(v => v.Visibility).To(vm => vm.DiscTaxVisibility).WithConversion("Visibility");
            bindingSet.Bind(textViewDiscTax).To(vm => vm.DiscTax);
            bindingSet.Bind(textViewDiscTax).For(v => v.Visibility).To(vm => vm.DiscTaxVisibility).WithConversion("Visibility");
            bindingSet.Bind(textViewSubtotalText).To(vm => vm.SubtotalText);
            bindingSet.Bind(textViewSubtotal).To(vm => vm.Subtotal);
            bindingSet.Bind(textViewTipText).To(vm => vm.TipText);
            bindingSet.Bind(textViewTip).To(vm => vm.Tip);
            bindingSet.Bind(textViewPurchaseText).To(vm => vm.PurchaseText);
            bindingSet.Bind(textViewPurchase).To(vm => vm.Purchase);
            bindingSet.Bind(textViewAnnulmentText).To(vm => vm.AnnulmentText);
            // The annulment row has only a caption label, so a single visibility binding covers
            // it.
            bindingSet.Bind(textViewAnnulmentText).For(v => v.Visibility).To(vm => vm.AnnulmentVisibility).WithConversion("Visibility");
            bindingSet.Bind(textViewCustomer).To(vm => vm.Customer);
            bindingSet.Bind(textViewInfo).To(vm => vm.Info);
            bindingSet.Bind(textViewCopyText).To(vm => vm.CopyText);
            // Both commerce labels share CommerceVisibility, keeping caption and value in step.
            bindingSet.Bind(textViewCommerceName).For(v => v.Visibility).To(vm => vm.CommerceVisibility).WithConversion("Visibility");
            bindingSet.Bind(textViewCommerceText).For(v => v.Visibility).To(vm => vm.CommerceVisibility).WithConversion("Visibility");
            // Both terminal labels share TerminalVisibility, so the terminal row shows or hides as
            // one.
            bindingSet.Bind(textViewTerminalText).For(v => v.Visibility).To(vm => vm.TerminalVisibility).WithConversion("Visibility");
            bindingSet.Bind(textViewTerminal).For(v => v.Visibility).To(vm => vm.TerminalVisibility).WithConversion("Visibility");
            // This label carries both its own visibility binding and its text binding, the two
            // being independent targets on the same widget.
            bindingSet.Bind(textViewReferenceCustomer).For(v => v.Visibility).To(vm => vm.ReferenceCustomerVisibility).WithConversion("Visibility");
            bindingSet.Bind(textViewReferenceCustomer).To(vm => vm.ReferenceCustomer);

            // Apply activates every binding declared above at once and pushes the view model's
            // current values into the widgets; a binding added to the set after this call would
            // not be applied.
            bindingSet.Apply();
        }
    }
}
