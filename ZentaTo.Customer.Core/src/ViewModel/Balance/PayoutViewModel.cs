/*
 * Runs the screen for paying money out of one of the user's wallets to a bank account. RealPrepare
 * receives the wallets, selects the first one and sets the withdraw limits. ViewCreated then loads
 * the bank accounts, or offers to create one, and subscribes to a close message. PayoutCommand
 * parses and validates the amount, sends the user to complete missing bank details if needed,
 * fetches the fee and shows a fee and net-total confirmation. It then asks for authentication and
 * submits the amount in hundredths. The wallet and bank-account lists, the two selections and the
 * public AmountDec, MinWithdraw and MaxWithdraw fields are shared by all of these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FluentValidation.Attributes;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.BankAccount;
using ZentaTo.Customer.Vm;
using ZentaTo.Resources.CatCustomerV3;
using Common = ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.ViewModel.Balance
{
    /// <summary>
    /// The FluentValidation attribute ties this view model to its validator, and PayoutAction calls
    /// IsValid only after AmountDec has been parsed from Amount.
    /// </summary>
    [Validator(typeof(PayoutViewModelValidator))]
    public class PayoutViewModel : BaseViewModel<List<WalletDb>>
    {

        #region Variables

        /// <summary>
        /// The wallets received in RealPrepare. Symbol and the fee dialog look up the currency name
        /// here by the selected wallet's Id.
        /// </summary>
        private List<WalletDb> _wallets;

        /// <summary>
        /// Stays null until BankAccountAction gets accounts or a new account is created, which is
        /// why BankAccount reads it with a null-conditional.
        /// </summary>
        private List<BankAccountModel> _bankAccounts;
        public string SelectWalletText => Utilities.GetStringResource(Strings.SelectWallet);
        public string SelectBankAccountText => Utilities.GetStringResource(Strings.SelectBankAccount);
        public string AmountToPayoutText => Utilities.GetStringResource(Strings.AmountToPayout);
        public string ReferenceText => Utilities.GetStringResource(Common.Strings.Reference);
        public string PayoutText => Utilities.GetStringResource(Strings.Payout);

        private BankAccountModel _selectedBankAccount;

        /// <summary>
        /// Holds an ItemModel built by GetWalletData rather than the WalletDb itself; only its Id
        /// links it back to an entry in _wallets.
        /// </summary>
        private ItemModel _selectedWallet;

        private string _amount;

        private string _reference;

        #endregion


        #region Properties

        public string Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value, nameof(Amount));
        }

        public string Reference
        {
            get => _reference;
            set => SetProperty(ref _reference, value, nameof(Reference));
        }

        public ItemModel SelectedWallet
        {
            get => _selectedWallet;
            set
            {
                // Wallet and Symbol are computed from the selection and have no setters, so their
                // change notifications are raised by hand here.
                SetProperty(ref _selectedWallet, value, nameof(SelectedWallet));
                RaisePropertyChanged(() => Wallet);
                RaisePropertyChanged(() => Symbol);
            }
        }

        public string Wallet => SelectedWallet?.Name;

        /// <summary>
        /// Yields null when no wallet in _wallets has the selected Id.
        /// </summary>
        public string Symbol => _wallets.FirstOrDefault(x => x.Id == SelectedWallet.Id)?.CurrencyName;

        public BankAccountModel SelectedBankAccount
        {
            get => _selectedBankAccount;
            set
            {
                SetProperty(ref _selectedBankAccount, value, nameof(SelectedBankAccount));
                RaisePropertyChanged(() => BankAccount);
            }
        }

        /// <summary>
        /// The Name was built in BankAccountAction as account number, " - ", then bank name.
        /// </summary>
        public string BankAccount => _bankAccounts?.FirstOrDefault(item => item.Id == SelectedBankAccount.Id)?.Name;

        /// <summary>
        /// Set from Amount at the start of PayoutAction. ProcessPayout sends it times 100 cast to
        /// long, so 12.345 becomes 1234.
        /// </summary>
        public decimal AmountDec;

        public decimal MinWithdraw;

        /// <summary>
        /// GetWalletData sets this to the selected wallet's balance.
        /// </summary>
        public decimal MaxWithdraw;

        #endregion


        #region Methods
        /// <summary>
        /// An empty list leaves SelectedWallet null and the limits unset.
        /// </summary>
        protected override void RealPrepare(List<WalletDb> parameter)
        {
            _wallets = parameter;
            var first = _wallets.FirstOrDefault();
            if (first != null)
            {
                SelectedWallet = GetWalletData(first);
            }
        }

        /// <summary>
        /// Kept so the subscription is made once per view lifetime and can be disposed in
        /// ViewDestroy.
        /// </summary>
        private MvxSubscriptionToken _tokenCloseSubView;

        public override void ViewCreated()
        {
            base.ViewCreated();
            Utilities.SendFirebaseEvent($"navigate_payout");
            ((ICommand)LoadBankAccountsCommand).Execute(null);
            // The null check stops a second subscription if ViewCreated runs again before
            // ViewDestroy.
            if (_tokenCloseSubView == null)
                _tokenCloseSubView = Messenger.Subscribe<CloseSubViewMessenger>(OnCloseView);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            _tokenCloseSubView?.Dispose();
            _tokenCloseSubView = null;
        }
        private void OnCloseView(CloseSubViewMessenger w)
        {
            NavigationService.Close(this);
        }
        #endregion


        #region IMvxAsyncCommands


        /// <summary>
        /// Each read of these properties creates a new command instance.
        /// </summary>
        public IMvxAsyncCommand PayoutCommand =>
            new MvxAsyncCommand(PayoutAction);

        public IMvxAsyncCommand LoadBankAccountsCommand =>
            new MvxAsyncCommand(BankAccountAction);

        public IMvxAsyncCommand SelectBankAccountsCommand =>
            new MvxAsyncCommand(SelectBankAccountAction);

        public IMvxAsyncCommand SelectWalletComand =>
            new MvxAsyncCommand(SelectWalletAction);

        public IMvxAsyncCommand AddBankAccountCommand =>
            new MvxAsyncCommand(AddBankAccountAction);

        #endregion


        #region CommandsMethods
        private async Task PayoutAction()
        {
            AmountDec = Amount.FormatAmountDecimal();
            if (IsValid())
            {
                // The bank details must be completed before a fee is requested. The edit screen
                // gets the account Id, and the payout stops if the user backs out or the details
                // are still missing. Otherwise the flag is cleared both on the selection and on
                // the matching entry in _bankAccounts.
                if (SelectedBankAccount.MissingData)
                {
                    await UserDialogs.AlertAsync(Utilities.GetStringResource(Strings.MissingBillingData), Utilities.GetStringResource(Common.Strings.Warning), Utilities.GetStringResource(Common.Strings.Accept));
                    var e = await NavigationService.Navigate<CreateBankAccountViewModel, ItemModel, BankAccountModel>(new ItemModel { Id = SelectedBankAccount.Id });
                    var account = e;
                    if (account == null || account.MissingData)
                        return;

                    SelectedBankAccount.MissingData = false;
                    var fbankaccount = _bankAccounts.FirstOrDefault(x => x.Id == account.Id);
                    if (fbankaccount != null)
                        fbankaccount.MissingData = false;
                }

                // The fee is fetched for this wallet and bank account pair, and the callback runs
                // with the response.
                await ExecuteCommandAsyncShort(() => WalletData.PayoutFee(SelectedWallet.Id, SelectedBankAccount.Id), async data =>
                {
                    var symbol = _wallets.FirstOrDefault(x => x.Id == SelectedWallet.Id)?.CurrencyName ?? string.Empty;
                    var integerPart = "100".ToDecimal();
                    // WithdrawalsFee is used as a percentage: an amount of 10 with a fee of 1.5
                    // gives 10 × 1.5 / 100 = 0.15 and a net of 9.85.
                    var fee = AmountDec * data.WithdrawalsFee / integerPart;
                    var feeDecimal = fee.ToString().ToDecimal();
                    var netTotal = AmountDec - feeDecimal.ToString().ToDecimal();
                    var feeDecimalString = feeDecimal.ToString().FormatForDecimal();
                    var netTotalString = netTotal.ToString().FormatForDecimal();
                    // The fee and net are formatted and parsed back, so the dialog uses the same
                    // rounded values the user will see.
                    feeDecimal = feeDecimalString.ToDecimal();
                    netTotal = netTotalString.ToDecimal();
                    // If rounding makes the two parts no longer add up to the entered amount, the
                    // net is recomputed from the rounded fee so that fee plus net equals
                    // AmountDec.
                    if (feeDecimal + netTotal != AmountDec)
                        netTotal = AmountDec - feeDecimal;
                    // The format arguments are, in order: the fee, the currency symbol and the net
                    // total.
                    var confirm = await UserDialogs.ConfirmAsync(string.Format(Utilities.GetStringResource(Strings.PayoutFeeCostConfirm), feeDecimal.ToString().FormatForDecimal(), symbol, netTotal.ToString().FormatForDecimal()), Utilities.GetStringResource(Common.Strings.Confirm), Utilities.GetStringResource(Common.Strings.Yes), "No");
                    if (confirm)
                    {
                        Utilities.SendFirebaseEvent("confirm_payout_fee", new Dictionary<string, object> { { "success", true } });
                        await ProcessPayout();
                    }
                    else
                    {
                        Utilities.SendFirebaseEvent("confirm_payout_fee", new Dictionary<string, object> { { "success", false } });
                    }
                });
            }
        }

        private async Task ProcessPayout()
        {
            // The result is a pair: Item2 holds the credential, and Item1 says whether it is sent
            // as is (true) or as a digest from ICryptoServices (false).
            var auth = await AuthenticationHelper.RequestAuthenticationAsync(GetType());
            // A null result or an empty credential ends the payout silently. Otherwise the request
            // is sent with the amount in hundredths.
            if (auth == null || string.IsNullOrEmpty(auth.Item2))
                return; await ExecuteCommandAsyncShort(() => WalletData.Payout(new PayoutRequestModel
                {
                    Amount = (long)(AmountDec * 100), BankAccountId = SelectedBankAccount.Id, Reference = Reference, WalletId = SelectedWallet.Id, Password = auth.Item1 ? auth.Item2 : Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(auth.Item2)
                }), async data =>
                {
                    await UserDialogs.AlertAsync(Utilities.GetStringResource(Strings.PayoutSuccessful), null, Utilities.GetStringResource(Common.Strings.Accept));
                    // Publishes a wallet-flagged AmountMessenger so subscribers can react to the
                    // changed balance.
                    Messenger.Publish(new AmountMessenger(this) { IsWallet = true });
                    // The analytics data uses the raw Amount text and the wallet's display name,
                    // and adds the note only when a reference was entered.
                    var firebaseData = new Dictionary<string, object> { { "amount", Amount }, { "currency", SelectedWallet.Name } };
                    if (Reference.IsNotNullOrEmpty())
                        firebaseData.Add("note", Reference);
                    Utilities.SendFirebaseEvent("confirm_payout", firebaseData);
                    await NavigationService.Close(this);
                });

        }

        /// <summary>
        /// When the server reports accounts, they replace the list and the first one is selected.
        /// With none, the user is asked to create one, and the created account becomes the only
        /// entry. Declining, or backing out of creation, leaves the list and selection as they
        /// were.
        /// </summary>
        private async Task BankAccountAction()
        {
            await ExecuteCommandAsyncShort(() => WalletData.BankAccounts(), async data =>
            {
                if (data.Total > 0)
                {
                    _bankAccounts = new List<BankAccountModel>();
                    _bankAccounts.AddRange(data.Accounts.Select(x => new BankAccountModel { Id = x.Id, Name = x.AccountNumber + " - " + x.BankName, MissingData = x.MissingData }).ToList());
                    SelectedBankAccount = _bankAccounts.FirstOrDefault();
                    return;
                }

                if (await UserDialogs.ConfirmAsync(Utilities.GetStringResource(Strings.CreateBankAccountToContinue), Utilities.GetStringResource(Common.Strings.Warning), Utilities.GetStringResource(Common.Strings.Accept), Utilities.GetStringResource(Common.Strings.Cancel)))
                {
                    var bankAccountResult = await NavigationService.Navigate<BankAccountModel>(typeof(CreateBankAccountViewModel));
                    if (bankAccountResult == null)
                        return;
                    _bankAccounts = new List<BankAccountModel> { bankAccountResult };
                    SelectedBankAccount = _bankAccounts.FirstOrDefault();
                }
            });
        }

        private async Task SelectBankAccountAction()
        {
            // The picker only opens with two or more accounts; with one account the command does
            // nothing.
            if (_bankAccounts?.Count > 1)
            {
                var result = await NavigationService.Navigate<SelectBankAccountViewModel, List<BankAccountModel>, BankAccountModel>(_bankAccounts);
                if (result == null)
                    return;
                // The result is matched by Id so the selection is the instance held in
                // _bankAccounts, falling back to the first account.
                SelectedBankAccount = _bankAccounts.FirstOrDefault(x => x.Id == result.Id) ?? _bankAccounts.FirstOrDefault();
            }
        }
        private async Task SelectWalletAction()
        {
            // The picker opens only for two or more wallets, each labelled with currency name,
            // symbol and balance, matching GetWalletData.
            if (_wallets?.Count() > 1)
            {
                var list = new List<ItemModel>();
                list.AddRange(_wallets.Select(x => new ItemModel { Id = x.Id, Name = $"{x.CurrencyName} {x.Symbol}{x.Balance}" }).ToList());
                var result = await NavigationService.Navigate<SelectWalletViewModel, List<ItemModel>, ItemModel>(list);
                if (result != null)
                {
                    var wallet = _wallets.FirstOrDefault(x => x.Id == result.Id);
                    if (wallet != null)
                        SelectedWallet = GetWalletData(wallet);
                }
            }
        }

        private async Task AddBankAccountAction()
        {
            var bankResult = await NavigationService.Navigate<BankAccountModel>(typeof(CreateBankAccountViewModel));
            if (bankResult != null)
            {
                // After an account is created the list is reloaded. Unless the reload faulted, the
                // last entry of the reloaded list is selected.
                await LoadBankAccountsCommand.ExecuteAsync(null).ContinueWith(x =>
                {
                    if (!x.IsFaulted)
                        SelectedBankAccount = _bankAccounts.LastOrDefault();
                });
            }
        }

        /// <summary>
        /// Besides building the display item, this sets MinWithdraw and MaxWithdraw, so every
        /// change of wallet goes through it to keep the limits in step with the selection.
        /// </summary>
        private ItemModel GetWalletData(WalletDb wallet)
        {
            MinWithdraw = wallet.MinWithdraw;
            MaxWithdraw = wallet.Balance.ToDecimal();
            return new ItemModel { Id = wallet.Id, Name = $"{wallet.CurrencyName} {wallet.Symbol}{wallet.Balance}" };
        }
        #endregion
    }

}
