using Android.App;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using ZentaTo.Customer.Core.ViewModel.Transactions;
using ZentaTo.Customer.Droid.Views.Abstract;
using ZentaTo.Customer.Droid.Views.MainMenu;

namespace ZentaTo.Customer.Droid.Views.Transaction
{
    /// <summary>
    /// Summary of a payment split over several cards: one row per card in SummaryData.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ParentActivity = typeof(MainMenuView))]
    public class TransactionSummaryMultipleView : BaseView<TransactionSummaryMultipleViewModel>
    {
        protected override int LayoutId => Resource.Layout.detail_voucher_multiple;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The screen's views are bound in detail_voucher_multiple.xml; only the activity's own property is bound here.
            var set = this.CreateBindingSet<TransactionSummaryMultipleView, TransactionSummaryMultipleViewModel>();
            set.Bind(this).For(view => view.InteractionExternal).To(viewModel => viewModel.InteractionExternal).OneWay();
            set.Apply();
        }
    }
}
