/*
 * Builds the balance tab by finding the refresh control, card list and wallet buttons in the view,
 * then tying each one to the balance view model through MvvmCross bindings. The list is configured
 * before any binding is declared. All bindings are gathered in one set and take effect together
 * when Apply runs. After that, the refresh state, the list contents, the button actions and the
 * enabled and visibility states follow the view model's properties.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ZentaTo.Customer.Core.ViewModel.Balance;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
    [Register("BalanceListFragment")]
    public class BalanceListFragment : TabBaseFragment<BalanceViewModel>
    {
        /// <summary>
        /// The base fragment is given this list layout. The ids looked up below are expected in it,
        /// and FindViewById returns null for any that are absent.
        /// </summary>
        protected override int Layout => Resource.Layout.tab_list;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call supplies the root view, and every lookup below searches only inside
            // it.
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            var refreshControl = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
            var recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.card_list);

            if (recyclerView != null)
            {
                // A fixed size lets the list skip re-measuring itself when its items change.
                recyclerView.HasFixedSize = true;
                var layoutManager = new MvxGuardedLinearLayoutManager(Activity);
                recyclerView.SetLayoutManager(layoutManager);
                // Each element of the bound collection is rendered with this card template.
                recyclerView.ItemTemplateId = Resource.Layout.list_item_card;
            }

            var payoutTextView = view.FindViewById<Button>(Resource.Id.payoutTextView);
            var amountTextView = view.FindViewById<TextView>(Resource.Id.amountTextView);
            var rechargeWalletTextView = view.FindViewById<Button>(Resource.Id.rechargeWalletTextView);
            var renewWalletTextView = view.FindViewById<Button>(Resource.Id.renewWalletTextView);
            var movementTextView = view.FindViewById<Button>(Resource.Id.movementTextView);
            var layoutBalanceView = view.FindViewById<View>(Resource.Id.layoutBalance);

            var set = this.CreateBindingSet<BalanceListFragment, BalanceViewModel>();

            //Refresh Control
            set.Bind(refreshControl).For(v => v.Refreshing).To(vm => vm.IsRefreshing);
            // The converter wraps the command so that a pull-to-refresh runs it with true as its
            // parameter.
            set.Bind(refreshControl).For(v => v.RefreshCommand).To(vm => vm.RefreshCommand)
               .WithConversion("CommandParameter", true);

            //Recycler View Card
            set.Bind(recyclerView).For(v => v.ItemsSource).To(vm => vm.Elements);

            //My Wallet
            set.Bind(amountTextView).To(vm => vm.MyWalletText);
            set.Bind(rechargeWalletTextView).To(vm => vm.RechargeWalletCommand);
            // The renew button triggers PayoutCommand rather than a separately named command.
            set.Bind(renewWalletTextView).To(vm => vm.PayoutCommand);
            set.Bind(movementTextView).To(vm => vm.MovementsCommand);

            // The same HaveDataVisibility value drives the enabled state of two buttons and,
            // further down, the list's visibility. The Visibility converter maps true to visible
            // and false to gone.
            set.Bind(renewWalletTextView).For(v => v.Enabled).To(vm => vm.HaveDataVisibility);
            set.Bind(renewWalletTextView).For(v => v.Visibility).To(vm => vm.PayoutVisibility).WithConversion("Visibility");

            set.Bind(rechargeWalletTextView).For(v => v.Visibility).To(vm => vm.RechargeVisibility).WithConversion("Visibility");

            set.Bind(movementTextView).For(v => v.Enabled).To(vm => vm.HaveDataVisibility);

            //Recycler View Card
            set.Bind(recyclerView).For(v => v.Visibility).To(vm => vm.HaveDataVisibility)
                                                         .WithConversion("Visibility");
            
            //Store Empty
            set.Bind(layoutBalanceView).For(v => v.Visibility).To(vm => vm.EmptyVisibility).WithConversion("Visibility");

            // Nothing declared above reaches the views until this call, so any binding added
            // afterwards is not applied by it.
            set.Apply();

            return view;
        }
    }
}
