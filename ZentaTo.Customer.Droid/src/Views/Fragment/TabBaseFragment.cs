/*
 * Base for tab fragments: it inflates the subclass's Layout with MvvmCross bindings, and each time
 * the tab's user-visible hint is set to true it reports a navigation event for three specific tab
 * types.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.ViewModel.Abstract;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
    public abstract class TabBaseFragment<TViewModel> : MvxFragment<TViewModel>
        where TViewModel : BaseViewModel
    {
        protected abstract int Layout { get; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The view inflated here, not the one from base.OnCreateView, is what the fragment
            // returns.
            var view = this.BindingInflate(Layout, null);
            return view;
        }

        public override bool UserVisibleHint
        {
            get
            {
                return base.UserVisibleHint;
            }
            set
            {
                base.UserVisibleHint = value;

                // A false value sends nothing, and every later switch back to true sends the event
                // again.
                if (value)
                {
                    SendFirebaseEvent();
                }
            }
        }

        private void SendFirebaseEvent()
        {
            // Other subclasses report nothing; a CardsListFragment yields "navigate_cards", and
            // the last branch is reached only by CustomerQrFragment.
            if ((object)this is CardsListFragment || (object)this is BalanceListFragment || (object)this is CustomerQrFragment)
            {
                var eventName = (object)this is CardsListFragment ? "navigate_cards" : (object)this is BalanceListFragment ? "navigate_wallets" : "navigate_customer_qr";

                Mvx.IoCProvider.Resolve<IUtilServices>().SendFirebaseEvent(eventName, null);
            }
        }
    }
}
