/*
 * Backs the wallet balance screen: it lists card wallets, sets the payout and recharge buttons
 * from settings, and opens the payout, recharge and movements flows. ViewCreated subscribes to two
 * messenger events, runs the first refresh and sets button visibility, and ViewDestroy disposes
 * both subscriptions. A refresh builds a placeholder zero-balance wallet, may sync and load
 * wallets through CardHelper, then fills Elements from the local wallet store. The _loading flag
 * is shared across refreshes, including those started by AmountMessenger events.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Plugin.WebBrowser;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Resources.CatCustomerV3;
using Realms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZentaTo.Customer.Core.ViewModel.Balance
{
    public class BalanceViewModel : RefreshBaseViewModel<CardWalletModel>
    {
        // Fields
        private MvxInteraction<bool> _interaction = new MvxInteraction<bool>();
        private MvxInteraction<bool> _interactionChange = new MvxInteraction<bool>();
        /// <summary>
        /// Set before the load work and cleared at the end of it, so a refresh that starts while
        /// another is running returns at once.
        /// </summary>
        private bool _loading;
        private bool _payoutVisibility;
        private bool _rechargeVisibility;
        public int Total;
        /// <summary>
        /// Held so the AmountMessenger subscription is made only once per view and can be disposed
        /// in ViewDestroy.
        /// </summary>
        private MvxSubscriptionToken _token;
        private MvxSubscriptionToken _tokenVisibility;

        // Strings
        public string BackString => Strings.Back.GetStringResource().ToUpper();
        public string WalletString => Strings.Wallet.GetStringResource();
        public string PayoutString => Strings.Payout.GetStringResource();
        public string MovementsString => Strings.Movements.GetStringResource();
        public string RechargeString => Strings.Recharge.GetStringResource();
        public string MyWalletText => Strings.MyWallet.GetStringResource().ToUpper();

        public IMvxInteraction<bool> Interaction => _interaction;
        public IMvxInteraction<bool> InteractionChange => _interactionChange;

        // Properties
        public bool PayoutVisibility
        {
            get => _payoutVisibility;
            set => SetProperty(ref _payoutVisibility, value);
        }

        public bool RechargeVisibility
        {
            get => _rechargeVisibility;
            set => SetProperty(ref _rechargeVisibility, value);
        }

        public override void Prepare()
        {
            base.Prepare();
            ImageEmpty = "res:empty_wallet.png";
            TextEmpty = Strings.NoHaveWallets.GetStringResource();
        }

        // Methods
        public override void ViewCreated()
        {
            base.ViewCreated();
            // Called directly once so the buttons match the current settings before any
            // UpdateSearchMessenger arrives; the subscription then keeps them in step.
            ChangeVisibility(new UpdateSearchMessenger(this));
            _tokenVisibility = Messenger.Subscribe<UpdateSearchMessenger>(ChangeVisibility);
            if (_token == null)
            {
                // The null check stops a second ViewCreated without a ViewDestroy from adding a
                // duplicate handler.
                _token = Messenger.Subscribe<AmountMessenger>(async (x) => { await OnAmountZentatoCard(x); });
            }
            // Passing true forces a wallet load on the first refresh rather than depending on
            // SyncWallets.
            RefreshCommand.Execute(true);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // The navigation event is only sent on iOS.
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
            {
                Utilities.SendFirebaseEvent("navigate_wallets", null);
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Disposing unsubscribes, and nulling the token lets the next ViewCreated subscribe
            // again.
            _token?.Dispose();
            _token = null;
            _tokenVisibility?.Dispose();
            _tokenVisibility = null;
            base.ViewDestroy(viewFinishing);
        }

        // Commands
        public IMvxAsyncCommand PayoutCommand => new MvxAsyncCommand(PayoutAction);
        public IMvxAsyncCommand RechargeWalletCommand => new MvxAsyncCommand(RechargeWalletAction);

        public IMvxCommand MovementsCommand => new MvxCommand(MovementsAction);

        // Actions
        protected override async Task RefreshAction(bool sync)
        {
            if (_loading) return;
            Elements = new MvxObservableCollection<CardWalletModel>();
            // Stays in the list only when the store has no wallets; with a Symbol of "$" its
            // amount reads "$ 0.00".
            var elements = new List<CardWalletModel> { new WalletModel
            {
                Name = Mvx.IoCProvider.Resolve<IUtilServices>().GetStringResource(Resources.Customer.Strings.MyBalance),
                Color = "#ffffff",
                Amount = Settings.Symbol + " " + "0.00",
                Currency = Settings.IsoCode,
                Symbol = Settings.Symbol
            } };
            _loading = true;
            await ExecuteCommand(() =>
            {
                // With sync true wallets are always loaded; with false they are loaded only when
                // SyncWallets returns true.
                if (sync || (!sync && CardHelper.SyncWallets()))
                {
                    if (!CardHelper.LoadWallets())
                    {
                        _loading = false;
                    }
                }
                // Read from the local store in every case, so wallets saved earlier show even when
                // no load ran.
                var walletList = CardHelper.LoadWalletsDb();
                // With two stored wallets the placeholder is dropped and two rows are shown; with
                // none, only the placeholder is shown.
                if (walletList.Any())
                {
                    elements.Clear();
                }
                elements.AddRange(walletList);
                Elements.AddRange(elements);
                _loading = false;
            });
        }

        protected override async Task NavigateAction(CardWalletModel selected)
        {
            // Selecting a wallet only waits 100 ms and opens nothing.
            await Task.Delay(100);
        }

        private async Task RechargeWalletAction()
        {
            // On Android the screen only closes; elsewhere it closes, waits one second, then
            // raises Interaction. Both paths publish the recharge message.
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
            {
                await NavigationService.Close(this);
            }
            else
            {
                await NavigationService.Close(this);
                await Task.Delay(1000);
                _interaction.Raise(true);
            }
            Messenger.Publish(new PurchaseMessenger(this) { RechargeWallet = true });
        }

        private void MovementsAction()
        {
            // The auth token goes in the query string so the movements page can sign in.
            var url = $"{GeneralHelper.CompleteUrl(Settings.WalletUrl)}auth?token={Settings.AuthToken}";

            try
            {
                Mvx.IoCProvider.Resolve<IMvxWebBrowserTask>().ShowWebPage(url);
                Utilities.SendFirebaseEvent("navigate_wallet_movements", null);
            }
            catch
            {
                // If the browser cannot be opened, the URL is shown in an alert.
                UserDialogs.Alert(url, null, Resources.Common.Strings.Accept.GetStringResource());
            }
        }

        public override async Task LoadMoreItemsAction()
        {
            await Task.Delay(100);
        }

        private async Task PayoutAction()
        {
            var walletList = RealmDatabaseServices.Instance.Execute(realm => realm.All<WalletDbRealm>().ToWalletList());
            var count = walletList.Count();
            // The alert shows when every wallet has a zero balance, and also when there are none,
            // since zero equals zero. Balances of 0, 5 and 0 give three wallets with two zeros, so
            // payout opens with the one positive wallet.
            if (walletList.Count(item => item.GetBalance() == 0) == count)
            {
                await UserDialogs.AlertAsync(Strings.NoHaveWallets.GetStringResource(), null, OkText);
            }
            else
            {
                await NavigationService.Navigate<PayoutViewModel, List<WalletDb>>(walletList.Where(x => x.GetBalance() > 0).ToList());
            }
        }

        private async Task OnAmountZentatoCard(AmountMessenger x)
        {
            // Only wallet amount messages trigger a synced refresh, which the _loading guard skips
            // if one is already running.
            if (x.IsWallet)
            {
                await RefreshAction(true);
            }
        }

        private void ChangeVisibility(UpdateSearchMessenger obj)
        {
            // The message content is ignored; both flags come straight from settings.
            PayoutVisibility = Settings.CashOut;
            RechargeVisibility = Settings.Recharge;
        }
    }
}
