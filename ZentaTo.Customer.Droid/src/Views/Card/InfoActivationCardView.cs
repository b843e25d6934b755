/*
 * Shows the result of a card activation in a portrait-only MvvmCross activity. OnCreate renders
 * TransactionAmountString as HTML text once, then binds the amount and the done button before
 * applying the binding set.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.ViewModel.Cards;
using ZentaTo.Customer.Droid.Helper;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.Card
{
    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InfoActivationCardView : BaseView<InfoActivationCardViewModel>
    {
        protected override int LayoutId => Resource.Layout.InfoActivationCard;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var tvAmountString = FindViewById<TextView>(Resource.Id.tvAmountString);
            var tvAmount = FindViewById<TextView>(Resource.Id.tvAmount);
            var btnDone = FindViewById<Button>(Resource.Id.btnDone);
            // This is set a single time from the view model rather than bound, so later changes to
            // TransactionAmountString are not shown.
            tvAmountString.TextFormatted = UIExtensions.ToHtml(ViewModel.TransactionAmountString);

            var bindingSet = this.CreateBindingSet<InfoActivationCardView, InfoActivationCardViewModel>();

            bindingSet.Bind(tvAmount).To(vm => vm.AmountString);
            // Tapping done runs BackCommand.
            bindingSet.Bind(btnDone).To(vm => vm.BackCommand);

            bindingSet.Apply();
        }

    }
}
