/*
 * Opens the account area by navigating to the main menu and a set of sibling views, and exposes
 * commands that reopen each of those views. RealPrepare stores the incoming item name, and
 * ShowInitialViewModels forwards it to MainMenuViewModel. SendTransferViewModel joins the set only
 * when two settings flags are on. ShowInitialViewModels starts all of these navigations together
 * and waits for them. The four Open* commands each navigate to one of the same views, with an
 * optional short pause first.
 */
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Abstract.MainMenu;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.ViewModel.Transactions;
using ZentaTo.Resources.CatCustomerV3;

namespace ZentaTo.Customer.Core.ViewModel.Account
{
    public class AccountViewModel : BaseViewModel<ItemModel>
    {
        /// <summary>
        /// Set in RealPrepare from the incoming ItemModel and passed on, wrapped in a new
        /// ItemModel, to MainMenuViewModel.
        /// </summary>
        string _navigateFrom;
        public bool _searchVisible;

        public string HomeString
        {
            get
            {
                return Utilities.GetStringResource(Strings.Home);
            }
        }
        public string SendPaymentString
        {
            get
            {
                return Utilities.GetStringResource(Strings.SendCharge);
            }
        }
        public string MyPaymentsString
        {
            get
            {
                return Utilities.GetStringResource(Strings.MyPayments);
            }
        }
        public string MyProfileString
        {
            get
            {
                return Utilities.GetStringResource(Strings.MyProfile);
            }
        }

        protected override void RealPrepare(ItemModel parameter)
        {
            _navigateFrom = parameter.Name;
        }

        /// <summary>
        /// Each read of these command properties builds a new command object bound to its handler.
        /// </summary>
        public IMvxAsyncCommand ShowInitialViewModelsCommand
        {
            get
            {
                return new MvxAsyncCommand(ShowInitialViewModels);
            }
        }
        public IMvxAsyncCommand<bool> OpenMain
        {
            get { return new MvxAsyncCommand<bool>(NavigateMainAsync); }
        }
        public IMvxAsyncCommand<bool> OpenSendTransfer
        {
            get { return new MvxAsyncCommand<bool>(NavigateSendTransferAsync); }
        }

        public IMvxAsyncCommand<bool> OpenPurchases
        {
            get
            {
                return new MvxAsyncCommand<bool>(NavigatePurchasesAsync);
            }
        }
        public IMvxAsyncCommand<bool> OpenAccount
        {
            get { return new MvxAsyncCommand<bool>(NavigateAccountAsync); }
        }

        async Task ShowInitialViewModels()
        {
            // Every navigation is started before any is awaited, so they run concurrently;
            // Task.WhenAll finishes once every one has completed and rethrows if any of them
            // failed.
            var task = new List<Task>();

            task.Add(NavigationService.Navigate<ItemModel>(typeof(MainMenuViewModel), new ItemModel { Name = _navigateFrom}));
      
            // SendTransferViewModel is opened only when both SearchPeople and Wallet are true;
            // otherwise three views are opened.
            if (Settings.SearchPeople && Settings.Wallet)
            {
                task.Add(NavigationService.Navigate<SendTransferViewModel>());
            }
            task.Add(NavigationService.Navigate<TransactionsViewModel>());
            task.Add(NavigationService.Navigate<MyAccountViewModel>());
            await Task.WhenAll(task);
        }

        async Task NavigateMainAsync(bool delay)
        {
            // With delay true, the thread is held for 500 ms before navigating; the other three
            // handlers below follow the same pattern and differ only in their target view model.
            if (delay) Task.Delay(500).Wait();

            await NavigationService.Navigate<MainMenuViewModel>();
        }
        async Task NavigateSendTransferAsync(bool delay)
        {
            if (delay) Task.Delay(500).Wait();

            await NavigationService.Navigate<SendTransferViewModel>();
        }

        async Task NavigatePurchasesAsync(bool delay)
        {
            if (delay) Task.Delay(500).Wait();

            await NavigationService.Navigate<TransactionsViewModel>();
        }
        async Task NavigateAccountAsync(bool delay)
        {
            if (delay) Task.Delay(500).Wait();

            await NavigationService.Navigate<MyAccountViewModel>();
        }
    }
}
