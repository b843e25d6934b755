using Android.App;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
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

            var imageViewBack = FindViewById<ImageButton>(Resource.Id.imageViewBack);
            var textviewTitleStatus = FindViewById<TextView>(Resource.Id.textviewTitleStatus);
            var textViewStoreName = FindViewById<TextView>(Resource.Id.textViewStoreName);
            var textViewVoucherTransactionText = FindViewById<TextView>(Resource.Id.textViewVoucherTransactionText);
            var textViewPaymentTypeText = FindViewById<TextView>(Resource.Id.textViewPaymentTypeText);
            var textViewTransactionTypeText = FindViewById<TextView>(Resource.Id.textViewTransactionTypeText);
            var buttonSendEmail = FindViewById<Button>(Resource.Id.buttonSendEmail);
            var buttonSendSms = FindViewById<Button>(Resource.Id.buttonSendSms);
            var recyclerView = FindViewById<MvxRecyclerView>(Resource.Id.recycler_view);

            buttonSendSms.Text = ViewModel.SendSmsString;
            buttonSendEmail.Text = ViewModel.SendEmailString;

            var set = this.CreateBindingSet<TransactionSummaryMultipleView, TransactionSummaryMultipleViewModel>();
            set.Bind(this).For(view => view.InteractionExternal).To(viewModel => viewModel.InteractionExternal).OneWay();
            set.Bind(imageViewBack).For("Click").To(vm => vm.BackCommand);
            set.Bind(textviewTitleStatus).To(vm => vm.HeaderText);
            set.Bind(textViewStoreName).To(vm => vm.StoreName);
            set.Bind(textViewStoreName).For("TextColor").To(vm => vm.TextColor).WithConversion("NativeColor");
            set.Bind(textViewVoucherTransactionText).To(vm => vm.Date);
            set.Bind(textViewPaymentTypeText).To(vm => vm.PaymentType);
            set.Bind(textViewTransactionTypeText).To(vm => vm.Reference);
            set.Bind(textViewTransactionTypeText).For(v => v.Visibility).To(vm => vm.HasReference).WithConversion("Visibility");
            set.Bind(buttonSendSms).To(vm => vm.SendSmsCommand);
            set.Bind(buttonSendEmail).To(vm => vm.SendEmailCommand);
            set.Bind(buttonSendSms).For(v => v.Visibility).To(vm => vm.SendVisibility).WithConversion("Visibility");
            set.Bind(buttonSendEmail).For(v => v.Visibility).To(vm => vm.SendVisibility).WithConversion("Visibility");
            set.Bind(recyclerView).For(v => v.ItemsSource).To(vm => vm.SummaryData);
            set.Apply();
        }
    }
}
