/*
 * Android screen that shows one transaction voucher by binding a fixed set of labels to a
 * VoucherSaViewModel through MvvmCross. OnCreate looks up every TextView by id, hides two of them
 * outright, then queues text, visibility and click bindings in a single binding set. Nothing is
 * pushed from the view model into the views until the set is applied at the end. Paired title and
 * value labels share one visibility property, so each pair appears or disappears together.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using ZentaTo.Customer.Core.ViewModel;
using ZentaTo.Customer.Core.ViewModel.Voucher;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.Transaction
{
    /// <summary>
    /// Portrait only, with an empty label. ParentActivity names TransactionSummaryView as the
    /// target of Android's up navigation from this screen.
    /// </summary>
    [Android.App.Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, ParentActivity = typeof(TransactionSummaryView))]
    public class VoucherSaView : BaseView<VoucherSaViewModel>
    {
        /// <summary>
        /// The layout id is given to the base view rather than set here, so the ids looked up in
        /// OnCreate must exist in voucher_sa_view.
        /// </summary>
        protected override int LayoutId => Resource.Layout.voucher_sa_view;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The base call comes first. The lookups below expect the content view to already hold
            // these ids, and FindViewById returns null otherwise, so the first property set on a
            // missing view would throw.
            base.OnCreate(savedInstanceState);
            var txtTitle = FindViewById<TextView>(Resource.Id.txtTitle);
            var txtDetailedInformation = FindViewById<TextView>(Resource.Id.txtDetailedInformation);
            var txtTransactionSummary = FindViewById<TextView>(Resource.Id.txtTransactionSummary);
            var txtCompanyCodeText = FindViewById<TextView>(Resource.Id.txtCompanyCodeText);
            var txtAddressText = FindViewById<TextView>(Resource.Id.txtAddressText);
            var txtDateText = FindViewById<TextView>(Resource.Id.txtDateText);
            var txtAuthorizationText = FindViewById<TextView>(Resource.Id.txtAuthorizationText);
            var txtBrandText = FindViewById<TextView>(Resource.Id.txtBrandText);
            var txtPanText = FindViewById<TextView>(Resource.Id.txtPanText);
            var txtCommerceText = FindViewById<TextView>(Resource.Id.txtCommerceText);
            var txtCustomerText = FindViewById<TextView>(Resource.Id.txtCustomerText);
            var txtCommerceTilte = FindViewById<TextView>(Resource.Id.txtCommerceTilte);
            var txtTerminalText = FindViewById<TextView>(Resource.Id.txtTerminalText);
            var txtTerminalTilte = FindViewById<TextView>(Resource.Id.txtTerminalTilte);
            var txtReferenceText = FindViewById<TextView>(Resource.Id.txtReferenceText);
            var txtReferenceTitle = FindViewById<TextView>(Resource.Id.txtReferenceTitle);
            // The reference title is hidden for good, since no binding controls its visibility.
            // The reference value itself stays visible and bound.
            txtReferenceTitle.Visibility = ViewStates.Gone;
            var txtBaseText = FindViewById<TextView>(Resource.Id.txtBaseText);
            var txtBaseTitle = FindViewById<TextView>(Resource.Id.txtBaseTitle);
            var txtTipTitle = FindViewById<TextView>(Resource.Id.txtTipTitle);
            var txtTipText = FindViewById<TextView>(Resource.Id.txtTipText);
            var txtPurchaseTitle = FindViewById<TextView>(Resource.Id.txtPurchaseTitle);
            var txtPurchaseText = FindViewById<TextView>(Resource.Id.txtPurchaseText);
            var txtInfo = FindViewById<TextView>(Resource.Id.txtInfo);
            var txtTaxForm = FindViewById<TextView>(Resource.Id.txtTaxForm);
            var txtReference1 = FindViewById<TextView>(Resource.Id.txtReference1);
            var txtReference2 = FindViewById<TextView>(Resource.Id.txtReference2);
            var txtSubtotalText = FindViewById<TextView>(Resource.Id.txtSubtotalText);
            var txtClose = FindViewById<TextView>(Resource.Id.txtClose);
            // GetDimension returns a size already converted to pixels, so the unit must be Px.
            // Passing the default scaled-pixel unit would scale the size a second time.
            txtTitle.SetTextSize(Android.Util.ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.default_button_text_size));
            // Only this view's text is bound, not its visibility, so the slogan still updates but
            // stays hidden.
            txtDetailedInformation.Visibility = ViewStates.Gone;
            var btnBack = FindViewById<ImageView>(Resource.Id.btnBack);
            // Bindings are only collected in this set. None takes effect until Apply is called.
            var set = this.CreateBindingSet<VoucherSaView, VoucherSaViewModel>();
            #region Binding Control
            set.Bind(txtTitle).To(vm => vm.BankText);
            set.Bind(txtDetailedInformation).To(vm => vm.SloganText);
            set.Bind(txtTransactionSummary).To(vm => vm.CompanyName);
            set.Bind(txtCompanyCodeText).To(vm => vm.CompanyCode);
            set.Bind(txtAddressText).To(vm => vm.Address);
            set.Bind(txtDateText).To(vm => vm.Date);
            set.Bind(txtAuthorizationText).To(vm => vm.Autorization);
            set.Bind(txtBrandText).To(vm => vm.Brand);
            set.Bind(txtPanText).To(vm => vm.Pan);
            set.Bind(txtCustomerText).To(vm => vm.Customer);
            set.Bind(txtCommerceText).To(vm => vm.CommerceText);
            set.Bind(txtCommerceTilte).To(vm => vm.Commerce);
            set.Bind(txtTerminalText).To(vm => vm.TerminalText);
            set.Bind(txtTerminalTilte).To(vm => vm.Terminal);
            set.Bind(txtReferenceText).To(vm => vm.Reference);
            set.Bind(txtBaseText).To(vm => vm.BaseText);
            set.Bind(txtBaseTitle).To(vm => vm.Base);
            set.Bind(txtTipTitle).To(vm => vm.TipText);
            set.Bind(txtTipText).To(vm => vm.Tip);
            // The converter registered as "Visibility" turns TipVisibility into a ViewStates
            // value. The tip title and amount both read it, so they show and hide as a pair.
            set.Bind(txtTipTitle).For(v => v.Visibility).To(vm => vm.TipVisibility).WithConversion("Visibility");
            set.Bind(txtTipText).For(v => v.Visibility).To(vm => vm.TipVisibility).WithConversion("Visibility");
            set.Bind(txtPurchaseText).To(vm => vm.PurchaseText);
            set.Bind(txtPurchaseTitle).To(vm => vm.Purchase);
            set.Bind(txtInfo).To(vm => vm.Info);
            set.Bind(txtTaxForm).To(vm => vm.CopyText);
            // txtReference2 shows ReferenceText. txtReference1 is handled separately further down
            // with its own text and visibility.
            set.Bind(txtReference2).To(vm => vm.ReferenceText);
            set.Bind(txtClose).To(vm => vm.TaxText);
            set.Bind(txtSubtotalText).To(vm => vm.SubtotalText);
            // Tapping the back image runs BackCommand instead of a local click handler.
            set.Bind(btnBack).For("Click").To(vm => vm.BackCommand);
            // Commerce and terminal label pairs each follow their own visibility property, the
            // same way the tip pair does.
            set.Bind(txtCommerceText).For(v => v.Visibility).To(vm => vm.CommerceVisibility).WithConversion("Visibility");
            set.Bind(txtCommerceTilte).For(v => v.Visibility).To(vm => vm.CommerceVisibility).WithConversion("Visibility");
            set.Bind(txtTerminalText).For(v => v.Visibility).To(vm => vm.TerminalVisibility).WithConversion("Visibility");
            set.Bind(txtTerminalTilte).For(v => v.Visibility).To(vm => vm.TerminalVisibility).WithConversion("Visibility");
            // ReferenceCustomerVisibility and ReferenceCustomer are bound independently, so the
            // label can hold text while hidden.
            set.Bind(txtReference1).For(v => v.Visibility).To(vm => vm.ReferenceCustomerVisibility).WithConversion("Visibility");
            set.Bind(txtReference1).To(vm => vm.ReferenceCustomer);
            // Apply starts every binding queued above in one step. A binding added after this line
            // would need another Apply to take effect.
            set.Apply();
            #endregion
        }
    }
}
