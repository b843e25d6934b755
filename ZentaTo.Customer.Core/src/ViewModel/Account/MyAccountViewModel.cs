/*
 * Hosts the account tabs. It builds the Pages collection with the QR screen, the balance screen
 * when Settings.Wallet is on, the cards screen and the info screen. PageCount is kept in step with
 * Pages and raises its change on every adjustment. When an UpdateSearchMessenger message arrives,
 * the pages are rebuilt and Interaction is raised with true. SelectedTab comes from the navigation
 * parameter's Id, and on iOS ShowInitialViewModels navigates to all four tab view models at once.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ZentaTo.Customer.Core.ViewModel.Account
{
    public class MyAccountViewModel : BaseViewModel<ItemModel>
    {
        private MvxSubscriptionToken _token;
        /// <summary>
        /// Raised with true each time the pages are rebuilt from a message.
        /// </summary>
        MvxInteraction<bool> _interaction = new MvxInteraction<bool>();

        public string MyQrCodeString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.MyQrCode);
        public string MyWalletString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.MyWallet);
        public string MyCardsString => Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.MyCards);
        public string MyDataString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.MyAccount);
        /// <summary>
        /// Set only in RealPrepare, and no change notification is raised for it.
        /// </summary>
        public int SelectedTab { get; private set; }

        /// <summary>
        /// Rebuilds change this one collection in place; it is never replaced.
        /// </summary>
        public ObservableCollection<MvxViewModel> Pages = new ObservableCollection<MvxViewModel>();

        public IMvxInteraction<bool> Interaction => _interaction;

        private bool _visibilityWallet;
        public bool VisibilityWallet {
            get => _visibilityWallet;
            set => SetProperty(ref _visibilityWallet, value);
        }

        public MyAccountViewModel()
        {
        }

        public override void Prepare()
        {
            base.Prepare();
        }

        protected override void RealPrepare(ItemModel parameter)
        {
            SelectedTab = parameter.Id;
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            VisibilityWallet = Settings.Wallet;
            // The token is kept so the subscription lasts until ViewDestroy. The rebuild happens
            // no matter what the message contains.
            _token = Messenger.Subscribe<UpdateSearchMessenger>(ChangeVisibility);
            AddPageCommand.Execute(null);
            Utilities.SendFirebaseEvent("navigate_account");
        }

        public int PageCount { get; private set; }

        /// <summary>
        /// Existing pages are removed from the last index down. PageCount is lowered and announced
        /// before each removal. Removal runs only when there are exactly 3 or 4 pages, so on the
        /// first call, with 0 pages, it is skipped. Fresh view models are then inserted. For
        /// example, 3 pages with the wallet on: PageCount goes 3, 2, 1, 0, then is set to 4 and
        /// four pages are added.
        /// </summary>
        private void DoAddPageCommand()
        {
            if (Pages.Count == 4)
            {
                PageCount--;
                RaisePropertyChanged(() => PageCount);
                Pages.RemoveAt(3);
                PageCount--;
                RaisePropertyChanged(() => PageCount);
                Pages.RemoveAt(2);
                PageCount--;
                RaisePropertyChanged(() => PageCount);
                Pages.RemoveAt(1);
                PageCount--;
                RaisePropertyChanged(() => PageCount);
                Pages.RemoveAt(0);
            }
            else if (Pages.Count == 3)
            {
                PageCount--;
                RaisePropertyChanged(() => PageCount);
                Pages.RemoveAt(2);
                PageCount--;
                RaisePropertyChanged(() => PageCount);
                Pages.RemoveAt(1);
                PageCount--;
                RaisePropertyChanged(() => PageCount);
                Pages.RemoveAt(0);
            }
            // New instances are created on each rebuild, so the old pages' state is not carried
            // over.
            if (Settings.Wallet)
            {
                PageCount = 4;
                RaisePropertyChanged(() => PageCount);
                Pages.Insert(0, new CustomerQrViewModel());
                Pages.Insert(1, new Balance.BalanceViewModel());
                Pages.Insert(2, new Cards.CardsViewModel());
                Pages.Insert(3, new InfoAccountViewModel());
            }
            else
            {
                PageCount = 3;
                RaisePropertyChanged(() => PageCount);
                Pages.Insert(0, new CustomerQrViewModel());
                Pages.Insert(1, new Cards.CardsViewModel());
                Pages.Insert(2, new InfoAccountViewModel());
            }
        }

        public ICommand AddPageCommand
        {
            get
            {
                // Created on first use and reused after that.
                _addPageCommand = _addPageCommand ?? new MvxCommand(DoAddPageCommand);
                return _addPageCommand;
            }
        }
        private MvxCommand _addPageCommand;

        public ICommand RemovePageCommand
        {
            get
            {
                _removePageCommand = _removePageCommand ?? new MvxCommand(DoRemovePageCommand);
                return _removePageCommand;
            }
        }
        private MvxCommand _removePageCommand;

        private void DoRemovePageCommand()
        {
            // Empties Pages without changing PageCount.
            Pages.Clear();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            _token?.Dispose();
            _token = null;
            base.ViewDestroy(viewFinishing);
        }

        public IMvxAsyncCommand ShowInitialViewModelsCommand => new MvxAsyncCommand(ShowInitialViewModels);

        private async Task ShowInitialViewModels()
        {
            var taskList = new List<Task>();
            // On other platforms the list stays empty and WhenAll completes at once.
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
            {
                // All four navigations start together and are awaited as a group.
                taskList.Add(NavigationService.Navigate<CustomerQrViewModel>());
                taskList.Add(NavigationService.Navigate<Balance.BalanceViewModel>());
                taskList.Add(NavigationService.Navigate<Cards.CardsViewModel>());
                taskList.Add(NavigationService.Navigate<InfoAccountViewModel>());
            }
            await Task.WhenAll(taskList);
        }

        /// <summary>
        /// The message's content is ignored. It only triggers a rebuild and the interaction.
        /// </summary>
        void ChangeVisibility(UpdateSearchMessenger obj)
        {
            AddPageCommand.Execute(null);
            _interaction.Raise(true);
        }
    }
}
