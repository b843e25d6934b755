/*
 * Shows a payment voucher on an Android screen whose text comes entirely from a VoucherPaViewModel
 * through MvvmCross data binding. When the activity is created, each label is looked up in the
 * voucher layout. Some label pairs are forced visible. The remaining labels get their text, and in
 * some cases their visibility, bound to view-model properties. The bindings are then applied in
 * one batch, and the close button is wired to the view model's back command.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using ZentaTo.Customer.Core.ViewModel.Voucher;
using ZentaTo.Customer.Droid.Views.Abstract;
using ImageViewBinding = ZentaTo.Customer.Droid.Bindings.ImageViewBinding;

namespace ZentaTo.Customer.Droid.Views.Transaction
{
    /// <summary>
    /// Locked to portrait, with TransactionSummaryView declared as the parent activity for
    /// Android's up navigation.
    /// </summary>
    [Activity(
        Label = "",
        ScreenOrientation = ScreenOrientation.Portrait,
        ParentActivity = typeof(TransactionSummaryView))]
    public class VoucherPaView : BaseView<VoucherPaViewModel>
    {
        /// <summary>
        /// Layout resource that BaseView uses for this screen, which holds every voucher_pa_* id
        /// looked up in OnCreate.
        /// </summary>
        protected override int LayoutId => Resource.Layout.voucher_pa_view;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Runs before any FindViewById call, because the lookups below search the activity's
            // current content.
            base.OnCreate(savedInstanceState);

            var bankName = FindViewById<TextView>(Resource.Id.voucher_pa_bank_name);
            var slogan = FindViewById<TextView>(Resource.Id.voucher_pa_slogan);
            var store = FindViewById<TextView>(Resource.Id.voucher_pa_commerce);
            var companyName = FindViewById<TextView>(Resource.Id.voucher_pa_company_name);
            var companyCode = FindViewById<TextView>(Resource.Id.voucher_pa_company_code);
            var address = FindViewById<TextView>(Resource.Id.voucher_pa_address);
            var date = FindViewById<TextView>(Resource.Id.voucher_pa_date);
            var authCode = FindViewById<TextView>(Resource.Id.voucher_pa_auth_code);
            var brand = FindViewById<TextView>(Resource.Id.voucher_pa_brand);
            var pan = FindViewById<TextView>(Resource.Id.voucher_pa_pan);
            var customer = FindViewById<TextView>(Resource.Id.voucher_pa_customer);
            var commerce = FindViewById<TextView>(Resource.Id.voucher_pa_commerce_pa);
            var terminalText = FindViewById<TextView>(Resource.Id.voucher_pa_terminal_text);
            var terminal = FindViewById<TextView>(Resource.Id.voucher_pa_terminal_pa);
            var terminalCode = FindViewById<TextView>(Resource.Id.voucher_pa_terminal);
            var purchaseText = FindViewById<TextView>(Resource.Id.voucher_pa_purchase_text);
            var purchaseAux = FindViewById<TextView>(Resource.Id.voucher_pa_purchase_pa);
            var base0 = FindViewById<TextView>(Resource.Id.voucher_pa_base);
            var base0Text = FindViewById<TextView>(Resource.Id.voucher_pa_base_text);
            var tip = FindViewById<TextView>(Resource.Id.voucher_pa_tip);
            var tipText = FindViewById<TextView>(Resource.Id.voucher_pa_tip_text);
            var copyText = FindViewById<TextView>(Resource.Id.voucher_pa_copy_text);
            // Resolves the same copy_text_0 id as copyText2, so both variables refer to one view.
            var copeText1 = FindViewById<TextView>(Resource.Id.voucher_pa_copy_text_0);
            var tax = FindViewById<TextView>(Resource.Id.voucher_pa_tax);
            var taxText = FindViewById<TextView>(Resource.Id.voucher_pa_tax_text);
            var subtotal = FindViewById<TextView>(Resource.Id.voucher_pa_subtotal);
            var subtotalText = FindViewById<TextView>(Resource.Id.voucher_pa_subtotal_text);
            var copyText2 = FindViewById<TextView>(Resource.Id.voucher_pa_copy_text_0);
            var reference0 = FindViewById<TextView>(Resource.Id.voucher_pa_reference_text);
            var referenceCustomer = FindViewById<TextView>(Resource.Id.voucher_pa_reference_customer);
            var annulmentText = FindViewById<TextView>(Resource.Id.voucher_pa_annulment_text);
            var voucherCloseBtn = FindViewById<ImageView>(Resource.Id.voucher_pa_close_btn);
            var base00 = FindViewById<View>(Resource.Id.voucher_pa_base_pa);
            var base01 = FindViewById<View>(Resource.Id.voucher_pa_base_dol);

            // These two views get no visibility binding, so setting them here keeps them shown for
            // the life of the screen.
            base01.Visibility = base00.Visibility = ViewStates.Visible;
            // Tax and subtotal rows are also never visibility-bound below, so they always appear,
            // unlike tip, commerce, terminal and annulment rows.
            tax.Visibility = taxText.Visibility = subtotal.Visibility = subtotalText.Visibility = ViewStates.Visible;

            // Collects every binding so they can be attached together by Apply at the end.
            var set = this.CreateBindingSet<VoucherPaView, VoucherPaViewModel>();

            // A binding with no For target uses the view's default binding property, which for a
            // TextView is its Text.
            set.Bind(bankName).To(vm => vm.BankText);
            set.Bind(slogan).To(vm => vm.SloganText);
            set.Bind(companyName).To(vm => vm.CompanyName);
            set.Bind(companyCode).To(vm => vm.CompanyCode);
            set.Bind(address).To(vm => vm.Address);
            set.Bind(date).To(vm => vm.Date);
            set.Bind(authCode).To(vm => vm.Autorization);
            set.Bind(brand).To(vm => vm.Brand);
            set.Bind(pan).To(vm => vm.Pan);
            set.Bind(customer).To(vm => vm.Customer);
            // The store label shows the commerce caption, while the commerce label holds its
            // value; CommerceVisibility later shows or hides both together.
            set.Bind(store).To(vm => vm.CommerceText);
            set.Bind(commerce).To(vm => vm.Commerce);
            set.Bind(terminalText).To(vm => vm.TerminalText);
            set.Bind(terminal).To(vm => vm.Terminal);
            // The terminal code label displays the view model's Reference, not its Terminal value.
            set.Bind(terminalCode).To(vm => vm.Reference);
            set.Bind(base0Text).To(vm => vm.BaseText);
            set.Bind(base0).To(vm => vm.Base);
            set.Bind(tipText).To(vm => vm.TipText);
            set.Bind(tip).To(vm => vm.Tip);
            // The "Visibility" value converter maps the view-model flag to a ViewStates value, so
            // the tip caption and amount hide and show as a pair.
            set.Bind(tipText).For(v => v.Visibility).To(vm => vm.TipVisibility).WithConversion("Visibility");
            set.Bind(tip).For(v => v.Visibility).To(vm => vm.TipVisibility).WithConversion("Visibility");
            set.Bind(purchaseText).To(vm => vm.PurchaseText);
            set.Bind(purchaseAux).To(vm => vm.Purchase);
            // copyText shows Info, while the copy_text_0 view receives CopyText.
            set.Bind(copyText).To(vm => vm.Info);
            set.Bind(copeText1).To(vm => vm.CopyText);
            set.Bind(tax).To(vm => vm.Tax);
            set.Bind(taxText).To(vm => vm.TaxText);
            set.Bind(subtotal).To(vm => vm.Subtotal);
            set.Bind(subtotalText).To(vm => vm.SubtotalText);
            set.Bind(copyText2).To(vm => vm.CopyText);
            set.Bind(reference0).To(x => x.ReferenceText);
            set.Bind(annulmentText).To(vm => vm.AnnulmentText);
            // Annulment text is only shown when the view model's AnnulmentVisibility flag says so.
            set.Bind(annulmentText).For(v => v.Visibility).To(vm => vm.AnnulmentVisibility).WithConversion("Visibility");
            // Binds by the custom ImageViewBinding Click target name, so tapping the close image
            // runs BackCommand.
            set.Bind(voucherCloseBtn).For(nameof(ImageViewBinding.Click)).To(vm => vm.BackCommand);
            set.Bind(store).For(v => v.Visibility).To(vm => vm.CommerceVisibility).WithConversion("Visibility");
            set.Bind(commerce).For(v => v.Visibility).To(vm => vm.CommerceVisibility).WithConversion("Visibility");
            set.Bind(terminalText).For(v => v.Visibility).To(vm => vm.TerminalVisibility).WithConversion("Visibility");
            set.Bind(terminal).For(v => v.Visibility).To(vm => vm.TerminalVisibility).WithConversion("Visibility");
            // The customer reference label gets both its visibility and its text from the view
            // model.
            set.Bind(referenceCustomer).For(v => v.Visibility).To(vm => vm.ReferenceCustomerVisibility).WithConversion("Visibility");
            set.Bind(referenceCustomer).To(x => x.ReferenceCustomer);

            // No binding set above takes effect until Apply runs, so it must stay last in
            // OnCreate.
            set.Apply();
        }
    }
}
