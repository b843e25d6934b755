/*
 * Base for Android screens with a bottom navigation bar. On creation it inflates one of two menus,
 * chosen by settings flags, and registers itself as the tap listener. On start it marks the
 * screen's own tab. On each tap of an unchecked tab it runs the matching view model navigation
 * command. Screens other than MainMenuView then also run BackCommand, while MainMenuView may
 * refuse a repeat tap on its checked tab. Subclasses supply the layout, which must hold a view
 * with id navigation, and their tab id.
 */
namespace ZentaTo.Customer.Droid.Views.Abstract
{
    using Google.Android.Material.BottomNavigation;
    using MvvmCross.Commands;
    using ZentaTo.Customer.Core.Helpers;
    using ZentaTo.Customer.Core.ViewModel.Abstract;
    using ZentaTo.Customer.Droid.Views.MainMenu;
    using System.Threading.Tasks;
    using Android.Views;
    using ZentaTo.Customer.Droid.Helper;

    public abstract class BaseNavigationView<T> : BaseView<T>,
        BottomNavigationView.IOnNavigationItemSelectedListener where T : BaseViewModel
    {
        protected BottomNavigationView navigationView;

        protected abstract int ContentViewId { get; }

        protected abstract int NavigationMenuItemId { get; }

        protected override int LayoutId => ContentViewId;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            navigationView = FindViewById<BottomNavigationView>(Resource.Id.navigation);
            // The people-search menu is used only when both SearchPeople and Wallet are true; any
            // other combination gets the menu without it.
            navigationView.InflateMenu(Settings.SearchPeople && Settings.Wallet ? Resource.Menu.bottom_navigation_menu_with_people_search : Resource.Menu.bottom_navigation_menu_without_people_search);
            navigationView.SetOnNavigationItemSelectedListener(this);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // MainMenuView gets no tab marked here; every other screen checks its own
            // NavigationMenuItemId.
            if (!(this is MainMenuView))
                UpdateNavigationBarState();
        }

        protected override void OnPause()
        {
            base.OnPause();
            OverridePendingTransition(Resource.Animation.stay_there, Resource.Animation.finish_withtransition);
        }

        public bool OnNavigationItemSelected(IMenuItem item)
        {
            if (item.IsChecked)
            {
                if (this is MainMenuView)
                {
                    var canClosePendingTransaction = (this as MainMenuView).ClosePendingTransaction();

                    // Returning false tells BottomNavigationView not to select the tapped item, so
                    // the tap is refused.
                    if (!canClosePendingTransaction)
                    {
                        return canClosePendingTransaction;
                    }
                }
            }

            if (!item.IsChecked)
            {
                // Items that were already checked skip this block and just return true, so tapping
                // the current tab never navigates.
                item.SetChecked(true);
                // Blocks the calling thread, the UI thread for listener callbacks, for 100 ms
                // before the command runs.
                Task.Delay(100).Wait();
                switch (item.ItemId)
                {
                    case Resource.Id.navigation_transactions:

                        ViewModel.NavigateTransactionsCommand.Execute();
                        break;
                    case Resource.Id.navigation_myaccount:
                        ViewModel.NavigateMyAccountCommand.Execute();
                        break;

                    case Resource.Id.navigation_sentTransfer:
                        ViewModel.NavigateSenTransferCommand.Execute();
                        break;
                }

                // For an item id not listed in the switch, a non-main screen still runs
                // BackCommand.
                if (!(this is MainMenuView))
                {
                    ViewModel.BackCommand.Execute();
                }
            }

            return true;
        }

        private void UpdateNavigationBarState()
        {
            SelectBottomNavigationBarItem(NavigationMenuItemId);
        }

        void SelectBottomNavigationBarItem(int itemId)
        {
            // NavigationMenuItemId must exist in whichever menu was inflated; otherwise FindItem
            // returns null and SetChecked throws.
            var item = navigationView.Menu.FindItem(itemId);
            item.SetChecked(true);
        }
    }
}
