/*
 * Keeps the home screen's card and wallet lists, shows them through an interaction, and sends each
 * incoming payment request, shared link, search result or balance update to the matching payment
 * screen. Lifecycle hooks register messenger subscriptions and navigation-service handlers. Those
 * handlers set SelectedAction as payment screens open and call FinishTransaction when they close,
 * which clears the purchase state and reloads the lists. A timed poll looks for a pending
 * transaction and opens a payment screen for it; it runs under a shared CancellationTokenSource
 * that several paths cancel. List loading runs on worker tasks, guarded by the _loadingCards and
 * _loadingWallets flags and a lock around the card list swap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.Services.Location;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.ViewModel.Account;
using ZentaTo.Customer.Core.ViewModel.Auth;
using ZentaTo.Customer.Core.ViewModel.Balance;
using ZentaTo.Customer.Core.ViewModel.Cards;
using ZentaTo.Customer.Core.ViewModel.MainMenu;
using ZentaTo.Customer.Core.ViewModel.Register;
using ZentaTo.Customer.Core.ViewModel.Transactions;
using ZentaTo.Customer.iOS.Models;
using ZentaTo.Customer.Vm;
using ZentaTo.Shared.Vm;
using PhoneNumbers;
using FFImageLoading.Work;

namespace ZentaTo.Customer.Core.ViewModel.Abstract.MainMenu
{
    using CatCustomerV3 = ZentaTo.Resources.CatCustomerV3.Strings;
    using Common = ZentaTo.Resources.Common.Strings;
    using Customer = ZentaTo.Resources.Customer.Strings;

    /// <summary>
    /// The ItemModel parameter only supplies Name, which RealPrepare stores as the screen the user
    /// came from. Most state lives in private fields shared between messenger handlers, navigation
    /// events and background tasks, so several members can run on non-UI threads.
    /// </summary>
    public class MainMenuViewModel : BaseViewModel<ItemModel>
    {
        #region Strings
        /// <summary>
        /// Each caption re-reads its resource on every get, so it follows the current culture; the
        /// ones used as button captions are upper-cased.
        /// </summary>
        public string PleaseAddCardString => Utilities.GetStringResource(CatCustomerV3.PleaseAddCard).ToUpper();
        public string PleaseAddCardToRechargeString => Utilities.GetStringResource(CatCustomerV3.PleaseAddCardToRecharge);
        public string AddCardString => Utilities.GetStringResource(Customer.AddCard).ToUpper();
        public string InstantString => Utilities.GetStringResource(CatCustomerV3.Instant).ToUpper();
        public string DeferredString => Utilities.GetStringResource(Common.Deferred).ToUpper();
        public string PayHereString => Utilities.GetStringResource(CatCustomerV3.PayHere).ToUpper();
        public string NoCommonCardsString => Utilities.GetStringResource(CatCustomerV3.NoCommonCards);
        public string SwipeAndSelectToPayString => Utilities.GetStringResource(Customer.SwipeAndSelectToPay);
        public string CardsString => Utilities.GetStringResource(Customer.MyCards).ToUpper();
        public string WalletString => Utilities.GetStringResource(CatCustomerV3.MyWallet).ToUpper();
        public string MyBalanceString => Utilities.GetStringResource(Customer.MyBalance);
        public string RechargeWalletString => Utilities.GetStringResource(CatCustomerV3.Recharge).ToUpper();
        public string PendingString => Utilities.GetStringResource(Common.Pending).ToUpper();
        #endregion
        #region vars

        /// <summary>
        /// Shared Realm service, used for direct balance writes in OnAmountZentatoCard and for the
        /// currency lookup in OnSearchReceived.
        /// </summary>
        private RealmDatabaseServices _database;
        /// <summary>
        /// UpdateView raises this with a tuple in which one slot is always null: cards only or
        /// wallets only. This tells the view which carousel to redraw.
        /// </summary>
        private MvxInteraction<Tuple<List<CardModel>, List<WalletModel>>> _interaction = new MvxInteraction<Tuple<List<CardModel>, List<WalletModel>>>();
        /// <summary>
        /// Replaced as a whole by LoadCardExecution, LoadCards and UpdatePaymentMethodList. Changed
        /// in place (Selected, DeferredVisibility, order) by SelectCard, the deferred helpers and
        /// ReorderCards.
        /// </summary>
        private List<CardModel> _cards;
        private List<WalletModel> _wallets;
        /// <summary>
        /// The tokens keep the messenger subscriptions alive, because the MvvmCross messenger holds
        /// subscribers weakly by default. A non-null token also stops RegisterMessenger from
        /// subscribing twice.
        /// </summary>
        private MvxSubscriptionToken _token;
        private MvxSubscriptionToken _tokenPurchase;
        private MvxSubscriptionToken _tokenSearch;
        private MvxSubscriptionToken _tokenClose;
        private MvxSubscriptionToken _tokenWallet;
        private MvxSubscriptionToken _tokenPaymentLink;
        private MvxSubscriptionToken _tokenDeferredEnable;
        /// <summary>
        /// When true, the next LoadCards call fetches from the server. Set by WalletFirst and
        /// cleared after a completed LoadCardExecution.
        /// </summary>
        private bool _syncCards;
        private bool _deferredVisibility;
        private bool _anullEnabled;
        private bool _checkWallet;
        /// <summary>
        /// Set while a wallet or card load is running. LoadPayForm skips its reload only when both
        /// are set, and LoadCardExecution returns at once while _loadingCards is set.
        /// </summary>
        private bool _loadingWallets;
        private bool _loadingCards;
        private bool _showWallets;
        private bool _loadingCardVisibility;
        private bool _deferredEnabled;
        private List<DeferredToSelect> _deferredAutopay;
        /// <summary>
        /// Name of the view model that navigated here, from RealPrepare. The after-registration
        /// add-card flow checks it and then clears it, so that flow runs once.
        /// </summary>
        private string _navigateFrom;
        /// <summary>
        /// Formatted "currency amount" text captured in ShowPayment. NavigateToDeferredActionAsync
        /// appends the chosen deferred option's name to it.
        /// </summary>
        private string _amountOld;
        /// <summary>
        /// Guards the replacement of _cards in LoadCardExecution, which runs on a thread-pool
        /// thread.
        /// </summary>
        private readonly object thisLock = new object();
        /// <summary>
        /// When true, ViewAppeared reloads the payment forms even while SelectedAction is not 0.
        /// </summary>
        public bool Restored { get; set; }
        /// <summary>
        /// Set by ViewAppeared and ViewDisappeared. OnPurchaseReceived reads it to decide whether
        /// to react, and FinishTransaction uses it to choose SelectedAction 0 or 6.
        /// </summary>
        public bool Visible { get; set; }
        /// <summary>
        /// The payment in progress. It is set by ShowPayment, OnSearchReceived or a recharge, and
        /// cleared by FinishTransaction. ShowPayment builds a new one only while this is null, so a
        /// polled transaction does not replace an open payment.
        /// </summary>
        public PurchaseStoreModel _purchase;
        /// <summary>
        /// Each poll creates a new source. CancelToken, GetPendingTransaction (when the session is
        /// gone) and the navigation handlers cancel it, and the poll's finally block disposes it.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        private CancellationToken _ct;
        private int _selectedAction;
        /// <summary>
        /// Id of the card or wallet whose balance came in through AmountMessenger. While it is
        /// non-zero, CardChangeMessage keeps the deferred option hidden. FinishTransaction resets
        /// it to 0.
        /// </summary>
        private int _selectedFirstPayId;
        private int _selectedWalletId;
        private int _deferredSelected;
        /// <summary>
        /// Deferred options per card for the current store payment, filled by LoadCardWithDeferred.
        /// While this or _deferredAutopay has items, LoadCards does not overwrite _cards from the
        /// local cache.
        /// </summary>
        private List<DeferredDbRealm> _deferreds;
        /// <summary>
        /// Ids of the cards accepted for the current payment. Null means any card may be used,
        /// which is how CardChangeMessage computes UseCard.
        /// </summary>
        private List<int> _filter;
        private List<ITransformation> _transformations;

        #endregion
        #region Constructors and Overrides 

        /// <summary>
        /// Only sets defaults. Subscriptions and navigation handlers are attached later in
        /// ViewCreated.
        /// </summary>
        public MainMenuViewModel()
        {
            _database = RealmDatabaseServices.Instance;
            _navigateFrom = "";
            // Whether wallets may be shown comes from the persisted settings, not from the loaded
            // data.
            ShowWallets = Settings.Wallet;
        }

        /// <summary>
        /// Runs before ViewCreated, so _navigateFrom is already set when ViewCreated checks it.
        /// </summary>
        protected override void RealPrepare(ItemModel parameter)
        {
            _navigateFrom = parameter.Name;
        }

        /// <summary>
        /// Sets up subscriptions, location, images and navigation handlers once per view creation,
        /// then logs the home navigation with the current pay form.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();

            // The else binds to the platform check. So, coming from customer registration, Android
            // opens add-card at once, while other platforms only run WalletFirst here and open
            // add-card later in ViewAppeared.
            if (!string.IsNullOrEmpty(_navigateFrom))
                if (_navigateFrom.Equals(nameof(RegisterCustomerViewModel)))
                    if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
                        AddCardCommand.Execute();
                    else
                        WalletFirst();
            // Subscriptions are made before the commands below run, so messages they cause are not
            // missed.
            RegisterMessenger();

            // Runs without being awaited; its exceptions are swallowed inside StartLocationAction.
            StartLocationCommand.Execute();

            // Avatar images get a circle border in the same colour string, 15 wide on Android and
            // 40 on other platforms.
            Transformations = Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid ? new List<ITransformation> { new FFImageLoading.Transformations.CircleTransformation(15, "#ff9103") } : new List<ITransformation> { new FFImageLoading.Transformations.CircleTransformation(40, "#ff9103") };

            // Any failure while checking notifications is ignored, so it cannot stop the view from
            // being created.
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
            {
                try
                {
                    Mvx.IoCProvider.Resolve<IUtilServices>().VerifyNotifications();
                }
                catch (Exception)
                {
                }
            }

            // On iOS, handlers from an earlier creation are removed, and the poll is cancelled,
            // before BeginNavigate attaches them again. This keeps them from firing twice.
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
            {
                ClearNavigation();
            }

            BeginNavigate();

            // The pay_form value reports whether wallets or cards were active when the view was
            // created.
            Utilities.SendFirebaseEvent("navigate_home", new Dictionary<string, object>()
            {
                { "pay_form", CheckWallet ? "wallets" : "cards" }
            });
        }

        /// <summary>
        /// Runs each time the view becomes visible. It re-enables the deferred button, closes a
        /// payment that finished while hidden and reloads the lists if idle.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            Visible = true;
            DeferredEnabled = true;

            // When no busy operation is running, the loading flags are reset, so a load left
            // unfinished earlier does not block the reload below.
            if (!IsBusy)
            {
                _loadingWallets = _loadingCards = false;
            }

            // SelectedAction 6 is what FinishTransaction sets when the view was not visible. The
            // payment screen still open is now closed: SendPay on Android, RechargeWallet
            // elsewhere.
            if (SelectedAction == 6)
            {
                if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
                {
                    Messenger.Publish(new CloseMessenger(this)
                    {
                        ViewModelToClose = typeof(SendPayViewModel),
                        MustClose = true
                    });
                }
                else
                {
                    Messenger.Publish(new CloseMessenger(this)
                    {
                        ViewModelToClose = typeof(RechargeWalletViewModel),
                        MustClose = true
                    });
                }
            }

            // CheckPushMessage's result picks the reload kind: true refreshes from the local
            // database, false loads wallets and cards. The reload runs on a continuation, and only
            // when idle (action 0) or Restored.
            CheckPushMessage().ContinueWith(x =>
            {
                if (SelectedAction == 0 || Restored)
                    LoadPayForm(x.Result);
            });

            // A pending "navigated to pay" flag with an autopay payment open closes that payment
            // screen, and the flag is then cleared so this happens once.
            if (SelectedAction == 1 && Settings.NavigatedToPay)
            {
                HidePayment();
                Settings.NavigatedToPay = false;
            }

            // The iOS half of the after-registration flow. _navigateFrom is nulled right after, so
            // returning to this view does not open add-card again.
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS
                && !string.IsNullOrEmpty(_navigateFrom) && _navigateFrom.Equals(nameof(RegisterCustomerViewModel)))
            {
                AddCardCommand.Execute();
                _navigateFrom = null;
            }
        }

        /// <summary>
        /// Stops and disposes the pending-transaction poll whenever the screen leaves view.
        /// </summary>
        public override void ViewDisappeared()
        {
            Visible = false;
            CancelToken(true);
        }

        /// <summary>
        /// Drops subscriptions and navigation handlers before the base teardown, so no handler runs
        /// against a destroyed view.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            UnRegisterMessenger();
            ClearNavigation();
            base.ViewDestroy(viewFinishing);
        }

        #endregion
        #region BindingProperties
        /// <summary>
        /// Width passed to UrlForImage for the store images in ShowPayment.
        /// </summary>
        public int DownsampleWidth => 150;
        public IMvxInteraction<Tuple<List<CardModel>, List<WalletModel>>> Interaction => _interaction;
        /// <summary>
        /// HaveCardVisibility calls the extension on _cards without a null check; the other two
        /// properties use ?. and compare with true.
        /// </summary>
        public bool HaveCardVisibility => _cards.IsNotNullOrEmpty();
        public bool HaveWalletVisibility => _wallets?.IsNotNullOrEmpty() == true;
        /// <summary>
        /// Follows the active mode: the wallet list when CheckWallet is set, the card list
        /// otherwise.
        /// </summary>
        public bool HavePayMethodVisibility => !CheckWallet ? _cards?.IsNotNullOrEmpty() == true : _wallets?.IsNotNullOrEmpty() == true;
        public bool DeferredEnabled
        {
            get => _deferredEnabled;
            set => SetProperty(ref _deferredEnabled, value);
        }
        public int SelectedWalletId
        {
            get => _selectedWalletId;
            set => SetProperty(ref _selectedWalletId, value);
        }
        public List<ITransformation> Transformations
        {
            get => _transformations;
            set => SetProperty(ref _transformations, value);
        }
        public bool DeferredVisibility
        {
            get => _deferredVisibility;
            set => SetProperty(ref _deferredVisibility, value);
        }
        public bool AnullEnabled
        {
            get => _anullEnabled;
            set => SetProperty(ref _anullEnabled, value);
        }
        /// <summary>
        /// Every assignment also raises the derived pay-form properties, because IsPayment,
        /// ShowButton and the ShowAddPayForm pair read _selectedAction.
        /// </summary>
        public int SelectedAction
        {
            get => _selectedAction;
            set
            {
                SetProperty(ref _selectedAction, value);
                RaisePayFormChange();
            }
        }
        /// <summary>
        /// True only while a payment action is set and at least one card is loaded. With no cards,
        /// IsPayment stays false even during a payment.
        /// </summary>
        public bool IsPayment => _selectedAction != 0 && _cards?.Count > 0;
        /// <summary>
        /// Hidden during a payment. Outside one, it shows in card mode, and in wallet mode only
        /// when recharge is allowed.
        /// </summary>
        public bool ShowButton => (!IsPayment && CheckWallet && Settings.Recharge) || (!IsPayment && !CheckWallet);
        public bool ShowAddPayForm => CanShowButton();
        /// <summary>
        /// When idle, shows in card mode, or in wallet mode if recharge is allowed. During a
        /// payment it shows only with no cards and card mode or recharge. Example: action 2, no
        /// cards, CheckWallet true, Recharge false gives false || false, so false.
        /// </summary>
        private bool CanShowButton()
        {
            if (_selectedAction == 0)
                return !CheckWallet || Settings.Recharge;
            else
            {
                if ((!HaveCardVisibility && !CheckWallet) || (!HaveCardVisibility && Settings.Recharge))
                    return true;
                else return false;
            }
        }
        /// <summary>
        /// The three OR terms reduce to "idle, or Recharge with no cards during a payment". That is
        /// then ANDed with "Recharge or card mode". Example: idle, Recharge false, CheckWallet true
        /// gives true &amp;&amp; false, so false.
        /// </summary>
        public bool ShowAddPayFormiOS => ((Settings.Recharge && _selectedAction == 0) || (Settings.Recharge && !HaveCardVisibility && _selectedAction != 0) ||
                                (!Settings.Recharge && _selectedAction == 0)) && (Settings.Recharge || !CheckWallet);
        /// <summary>
        /// Changing mode persists the choice to settings and reloads the list for the new mode.
        /// Assigning the same value only raises the pay-form properties.
        /// </summary>
        public bool CheckWallet
        {
            get => _checkWallet;
            set
            {
                // The change is computed before SetProperty, because after it the field already
                // equals value.
                var change = _checkWallet != value;
                SetProperty(ref _checkWallet, value);
                RaisePayFormChange();
                if (change)
                {
                    Settings.SelectWallet = value;
                    ToggleCardOrWalletCommand.Execute(value);
                }
            }
        }
        public bool ShowWallets
        {
            get => _showWallets;
            set => SetProperty(ref _showWallets, value);
        }


        /// <summary>
        /// Bound to the loading indicator that LoadPayDataAsync sets around a server fetch.
        /// </summary>
        public bool LoadingCardVisibilityChange
        {
            get => _loadingCardVisibility;
            set => SetProperty(ref _loadingCardVisibility, value);
        }
        /// <summary>
        /// Period of the chosen deferred option. Set to 0 when the card changes or the transaction
        /// finishes.
        /// </summary>
        public int DeferredSelected
        {
            get => _deferredSelected;
            set => SetProperty(ref _deferredSelected, value);
        }

        #endregion
        #region Commands

        /// <summary>
        /// Every get builds a new command instance, so no command object or execution state is
        /// shared between calls.
        /// </summary>
        public IMvxAsyncCommand<bool> LoadCardCommand => new MvxAsyncCommand<bool>(LoadCards);
        public IMvxAsyncCommand<CardWalletModel> NavigateCardCommand => new MvxAsyncCommand<CardWalletModel>(NavigateCardActionAsync);
        public IMvxAsyncCommand AddCardCommand => new MvxAsyncCommand(AddCardAction);
        public IMvxAsyncCommand StartLocationCommand => new MvxAsyncCommand(StartLocationAction);
        public IMvxAsyncCommand CheckPendingTransactionCommand => new MvxAsyncCommand(CheckForTransactionEveryTenSeconds);
        public IMvxAsyncCommand SelectDeferredCommand => new MvxAsyncCommand(NavigateToDeferredActionAsync);
        public IMvxAsyncCommand<CardModel> DeleteCommand => new MvxAsyncCommand<CardModel>(DeleteCardAction);
        public IMvxAsyncCommand CheckTransferDataCommand => new MvxAsyncCommand(CheckForTransferDataAction);
        public IMvxAsyncCommand SearchStoreOrCustomerCommand => new MvxAsyncCommand(SearchStoreOrCustomerAction);
        public IMvxCommand<bool> ToggleCardOrWalletCommand => new MvxCommand<bool>(ToggleCardOrWalletAction);
        public IMvxAsyncCommand<bool> LoadWalletsCommand => new MvxAsyncCommand<bool>(LoadWallets);

        #endregion
        #region Actions

        /// <summary>
        /// Assigns the field directly, bypassing the CheckWallet setter, so settings are not
        /// written and no reload is triggered. At its only call site _navigateFrom is the
        /// registration screen, so _syncCards becomes true.
        /// </summary>
        private void WalletFirst()
        {
            if (ShowWallets)
                _checkWallet = Settings.SelectWallet;
            if (!string.IsNullOrEmpty(_navigateFrom) && !_navigateFrom.Equals(nameof(LoginViewModel)))
                _syncCards = true;
        }

        /// <summary>
        /// Attaches the handlers that track payment screens. It is paired with ClearNavigation,
        /// which must run before a second call.
        /// </summary>
        private void BeginNavigate()
        {
            NavigationService.AfterClose += NavigationService_AfterClose;
            NavigationService.BeforeNavigate += NavigationService_BeforeNavigate;
            NavigationService.AfterNavigate += NavigationService_AfterNavigate;

        }

        /// <summary>
        /// Cancels and disposes the poll as well, because the poll's results assume these handlers
        /// are attached.
        /// </summary>
        private void ClearNavigation()
        {
            CancelToken(true);
            NavigationService.AfterClose -= NavigationService_AfterClose;
            NavigationService.BeforeNavigate -= NavigationService_BeforeNavigate;
            NavigationService.AfterNavigate -= NavigationService_AfterNavigate;
        }

        /// <summary>
        /// Skips the reload only when both a wallet load and a card load are running. With
        /// showNotification, lists come from the local database; otherwise wallets then cards are
        /// loaded, with a server sync if needed.
        /// </summary>
        void LoadPayForm(bool showNotification)
        {
            if (!_loadingWallets || !_loadingCards)
            {
                Task.Run(async () =>
                {
                    if (showNotification)
                        await UpdatePaymentMethodList();

                    else
                    {
                        await LoadWallets(false);
                        await LoadCards(_syncCards);
                    }
                }).ContinueWith(t =>
                {
                    // IsCompleted is also true for faulted or cancelled tasks, so the view update,
                    // the shared-link check and the poll start after any outcome.
                    if (t.IsCompleted)
                    {
                        UpdateView();
                        CheckTransferDataCommand.Execute();
                        CheckPendingTransactionCommand.Execute();
                    }
                });
            }
        }

        /// <summary>
        /// 0 follows the current mode, 1 pushes cards and any other value pushes wallets. Callers
        /// pass 2 for wallets.
        /// </summary>
        void UpdateView(int cardOrWallet = 0)
        {
            if (cardOrWallet == 0)
                _interaction.Raise(CheckWallet ? new Tuple<List<CardModel>, List<WalletModel>>(null, _wallets) : new Tuple<List<CardModel>, List<WalletModel>>(_cards, null));
            else _interaction.Raise(cardOrWallet == 1 ? new Tuple<List<CardModel>, List<WalletModel>>(_cards, null) : new Tuple<List<CardModel>, List<WalletModel>>(null, _wallets));
        }

        /// <summary>
        /// Cancelling or disposing an already-disposed source throws ObjectDisposedException, and
        /// that case is swallowed here. Without dispose, the source stays usable for its own
        /// finally block.
        /// </summary>
        public void CancelToken(bool dispose = false)
        {
            try
            {
                _tokenSource?.Cancel();
                if (dispose)
                    _tokenSource?.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Goes to the server when a sync is requested, when CardHelper reports one is needed, or
        /// when no cards are loaded. Otherwise it reads the cache, but only when no deferred data
        /// is held, so per-card deferred flags survive.
        /// </summary>
        private async Task LoadCards(bool sync)
        {
            if (sync || (!sync && CardHelper.SyncCard()) || _cards.IsNullOrEmpty())
            {
                await LoadPayDataAsync(LoadCardExecution);
            }
            else if (_deferreds.IsNullOrEmpty() && _deferredAutopay.IsNullOrEmpty())
            {
                _cards = CardHelper.LoadData();
            }

            await RaisePropertyChanged(() => HaveCardVisibility);
            await RaisePropertyChanged(() => HavePayMethodVisibility);
        }

        /// <summary>
        /// Runs the action on the thread pool and shows the loading indicator. The exception is
        /// swallowed on await, and the task state then chooses the alert: cancelled gives
        /// aborted-request, faulted gives incomplete-request.
        /// </summary>
        private async Task LoadPayDataAsync(Action action)
        {
            LoadingCardVisibilityChange = true;

            var task = Task.Run(action);

            try
            {
                await task;
            }
            catch
            {
            }

            if (task.IsCanceled)
            {
                UserDialogs.Alert(new AlertConfig()
                {
                    Message = Utilities.GetStringResource(Common.AbortedRequest),
                    OkText = Utilities.GetStringResource(Common.Accept)
                });
            }
            else if (task.IsFaulted)
            {
                UserDialogs.Alert(new AlertConfig()
                {
                    Message = Utilities.GetStringResource(Common.IncompleteRequest),
                    OkText = Utilities.GetStringResource(Common.Accept)
                });
            }

            LoadingCardVisibilityChange = false;
        }

        /// <summary>
        /// Fetches cards from the server, then swaps in the cached list under the lock. If any
        /// current card shows the deferred option, the swap is skipped and _syncCards stays set.
        /// The first card becomes selected.
        /// </summary>
        private void LoadCardExecution()
        {
            if (_loadingCards) return;
            _loadingCards = true;
            CardHelper.LoadCards();

            lock (thisLock)
            {
                var card = CardHelper.LoadData();

                if (_cards.IsNotNullOrEmpty())
                    if (_cards.ToList().Any(x => x.DeferredVisibility))
                    {
                        //no actualizar las tarjetas por el aplazo
                        _loadingCards = false;
                        return;
                    }

                _cards = card;
                if (_cards.Any())
                    _cards.FirstOrDefault().Selected = true;
            }

            _loadingCards = _syncCards = false;
            // Only IsPayment and ShowButton are raised, because IsPayment depends on the card
            // count.
            RaisePayFormChange(false);
        }

        /// <summary>
        /// Processes a shared link stored in settings. A "?token" link is checked with the server;
        /// a "?data" link carries base64 JSON. A store id produces an autopay model and a customer
        /// id a person model, and the result goes through OnSearchReceived.
        /// </summary>
        private async Task CheckForTransferDataAction()
        {
            var data = Settings.TransferData;

            if (data.IsNotNullOrEmpty())
            {
                StorePersonSearchModel transferData = null;
                SharedLinkVm jsonResult = null;

                if (data.Contains("?token"))
                {
                    var token = GeneralHelper.GetUrlPart(data, "token=");

                    // Returning here leaves TransferData set, so the link is looked at again on
                    // the next check.
                    if (token.IsNullOrEmpty())
                        return;

                    await ExecuteCommandAsync(() =>
                    {
                        var result = ClientData.CheckTokenAutopay(new ValidateTokenParamVm()
                        {
                            Token = token
                        });

                        if (result.HasErrors)
                        {
                            ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, true);
                        }
                        else
                        {
                            // The service flag becomes S as 1 or 0, and the amount is cast to long
                            // for SharedLinkVm.
                            transferData = GeneralHelper.GetAutoPayFromId(new SharedLinkVm()
                            {
                                Amount = (long)result.Result.Amount,
                                Currency = result.Result.Currency,
                                Id = result.Result.Id,
                                S = result.Result.Service ? 1 : 0,
                                Tax = result.Result.Tax,
                                LinkId = result.Result.LinkId,
                                Ref = result.Result.Reference,
                            });
                        }

                        Settings.TransferData = null;
                    }, true);
                }

                if (data.Contains("?data"))
                {
                    data = GeneralHelper.GetUrlPart(data, "data=");
                    if (data.IsNullOrEmpty())
                        return;

                    await ExecuteCommandAsync(() =>
                    {
                        try
                        {
                            // Both spellings of the store id key are renamed to Id, so the JSON
                            // fills SharedLinkVm.Id.
                            var decodeResult = GeneralHelper.Base64Decode(data).Replace("StoreId", "Id");
                            decodeResult = decodeResult.Replace("storeId", "Id");
                            jsonResult = Newtonsoft.Json.JsonConvert.DeserializeObject<SharedLinkVm>(decodeResult);
                        }
                        catch
                        {
                            Settings.TransferData = null;
                        }

                        if (jsonResult == null)
                            return;

                        // If both ids are non-zero, the store check runs second and its result
                        // replaces the person result.
                        if (jsonResult.CId != 0)
                        {
                            transferData = GetClientData(jsonResult);
                            Settings.TransferData = null;
                        }

                        if (jsonResult.Id != 0)
                        {
                            transferData = GeneralHelper.GetAutoPayFromId(jsonResult);
                            Settings.TransferData = null;
                        }
                    }, true);
                }

                // Shared links reuse the same path as a search result picked in the search screen.
                if (transferData != null)
                {
                    await OnSearchReceived(new StoreOrPersonSearchMessenger(this)
                    {
                        Result = transferData
                    });
                }

                // Cleared once this point is reached, whether or not a result was produced, so the
                // link is processed only once.
                Settings.TransferData = null;
            }
        }

        /// <summary>
        /// Shows the no-common-cards alert and returns false for a null or empty id list.
        /// </summary>
        private bool ValidCards(List<int> cards)
        {
            if (cards.IsNullOrEmpty())
            {
                UserDialogs.Alert(NoCommonCardsString, null, OkText);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null when people search is disabled, and OnSearchReceived ignores a null result.
        /// </summary>
        private PersonSearchModel GetClientData(SharedLinkVm jsonResult)
        {
            if (!Settings.SearchPeople)
                return null;
            return GeneralHelper.GetClientFromId(jsonResult);
        }

        /// <summary>
        /// A tapped card is matched by id in the current list. During a payment, a card with
        /// StatusId 3 is ignored. The card-action callbacks reload cards and redraw the card
        /// carousel, or delete the card. A card not in the list starts add-card; a wallet tap opens
        /// the account only when idle.
        /// </summary>
        private async Task NavigateCardActionAsync(CardWalletModel item)
        {
            if (item is CardModel)
            {
                CardModel card = _cards?.FirstOrDefault(x => x.Id == (item as CardModel).Id);
                if (card != null)
                {
                    if (SelectedAction != 0 && card.StatusId == 3)
                        return;
                    await CardHelper.CardActionAsync(this, card, (x) =>
                    {
                        LoadCardCommand.ExecuteAsync(x)?.ContinueWith(t =>
                        {
                            UpdateView(1);
                        });
                    }, (c) =>
                    {
                        DeleteCommand.Execute(c);
                    });
                }
                else await NavigateAddCard();
            }

            if (item is WalletModel)
            {
                if (SelectedAction == 0)
                {
                    await NavigationService.Navigate<MyAccountViewModel, ItemModel>(new ItemModel() { Id = 1 });
                }
            }
        }

        /// <summary>
        /// In wallet mode with no cards, the user is asked to add one. Accepting switches to card
        /// mode (which reloads cards) and runs the command again, which now takes the add-card
        /// branch. In wallet mode with cards it starts a recharge.
        /// </summary>
        private async Task AddCardAction()
        {
            if (CheckWallet && _cards.IsNullOrEmpty())
            {
                if (await UserDialogs.ConfirmAsync(PleaseAddCardToRechargeString, null, Utilities.GetStringResource(Customer.AddCard), Utilities.GetStringResource(Common.Close)))
                {
                    CheckWallet = false;
                    AddCardCommand.Execute();
                }
            }
            else if (CheckWallet && _cards.IsNotNullOrEmpty())
            {
                await OnPurchaseReceived(new PurchaseMessenger(this) { RechargeWallet = true });
            }
            else
            {
                await NavigateAddCard();
            }
        }

        /// <summary>
        /// Opens card registration. A non-zero Id means a card was registered, and Name carries a
        /// numeric result type. If the type does not parse, it is 0 and only the reload below runs.
        /// </summary>
        private async Task NavigateAddCard()
        {
            var result = await NavigationService.Navigate<ItemModel>(typeof(RegisterCardViewModel));

            if (result != null && result.Id != 0)
            {
                _ = int.TryParse(result.Name, out int typeResult);

                //Débito programado (CardTokenized) y Registrada en otro dispositivo, procesada proveniente de registro de tarjeta (CardRegisteredOtherDevice)
                if (typeResult == 1)
                    await NavigationService.Navigate<CheckActivationCardViewModel, ScanCardModel>(new ScanCardModel { Id = result.Id });
                //Rechazada (CardDenied)
                else if (typeResult == 8)
                {
                    var deniedResult = await NavigationService.Navigate<DeniedCardViewModel, ScanCardModel, ItemModel>(new ScanCardModel { Id = result.Id });

                    if (deniedResult != null && deniedResult.Id != 0)
                    {
                        // This reload is not awaited. When the denied screen returns a card, the
                        // list is loaded both here and by the awaited call below.
                        LoadCardCommand.ExecuteAsync(true).ContinueWith(t =>
                       {
                           UpdateView(1);
                       });
                    }
                }
                await LoadCardCommand.ExecuteAsync(true)?.ContinueWith(t =>
                {
                    UpdateView(1);
                });
            }
            else if (!string.IsNullOrEmpty(_navigateFrom) && _navigateFrom.Equals(nameof(RegisterCustomerViewModel)))
            {
                if (ShowWallets)
                {
                    CheckWallet = true;
                    Settings.SelectWallet = true;
                }
                _navigateFrom = string.Empty;
            }
        }

        /// <summary>
        /// Android navigates to the account screen with tab Id 2 when wallets are enabled, else 1.
        /// Other platforms publish the same choice through two messenger messages.
        /// </summary>
        private async Task NavigateCardListAsync()
        {
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
            {
                await NavigationService.Navigate<MyAccountViewModel, ItemModel>(new ItemModel() { Id = Settings.Wallet ? 2 : 1 });
            }
            else
            {
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new NavigateMessenger(this) { navigateScreen = 2 });

                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new NavigateCardMessanger(this) { navigateScreen = Settings.Wallet ? 2 : 1 });
            }
        }

        /// <summary>
        /// Exceptions from starting location or parsing the stored phone number are ignored, so a
        /// failure cannot reach the command caller.
        /// </summary>
        private async Task StartLocationAction()
        {
            try
            {
                await Mvx.IoCProvider.Resolve<ILocationServices>().Start();
                var phoneNumberC = PhoneNumberUtil.GetInstance().Parse(Settings.PhoneNumber, "");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Polls every 10 seconds within a 60000 ms budget: 60000, 50000, … 10000 then 0, so at
        /// most six checks unless cancelled. Each call replaces _tokenSource and _ct, so
        /// CancelToken reaches only the latest poll.
        /// </summary>
        private async Task CheckForTransactionEveryTenSeconds()
        {
            _tokenSource = new CancellationTokenSource();
            _ct = _tokenSource.Token;
            var time = 60000;

            var task = Task.Run(async () =>
            {
                _ct.ThrowIfCancellationRequested();
                while (time > 0)
                {
                    if (_ct.IsCancellationRequested)
                        _ct.ThrowIfCancellationRequested(); // stop when task cancelled
                    await GetPendingTransaction();

                    if (_ct.IsCancellationRequested)
                        _ct.ThrowIfCancellationRequested(); // stop when cancellation requested            
                    // Passing _ct lets a cancellation end the 10-second wait at once instead of
                    // after it.
                    await Task.Delay(10000, _ct);
                    time -= 10000;
                }
            }, _ct);

            try
            {
                await task;
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception e)
            {
                Console.WriteLine($"Cancel en consulta de transacciones : {e}");
            }
            finally
            {

                // Disposed in every outcome. A later CancelToken on this source then throws, and
                // CancelToken swallows that.
                _tokenSource?.Dispose();
            }
        }

        /// <summary>
        /// On iOS, DeferredEnabled doubles as a re-entry guard. ViewAppeared, AfterClose,
        /// AmountMessenger and DeferredEnableMessenger turn it back on. For purchase type 1, it
        /// lists the selected card's options and sends the chosen amount; other types publish a
        /// DeferredMessenger.
        /// </summary>
        private async Task NavigateToDeferredActionAsync()
        {
            if (_cards.IsNullOrEmpty()) return;

            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
            {
                if (!DeferredEnabled)
                    return;

                DeferredEnabled = false;
            }

            if (_purchase?.Type == 1)
            {
                var result = _deferreds.Where(x => x.CardId == _cards.FirstOrDefault(c => c.Selected)?.Id).ToList();
                DeferredList model = new DeferredList
                {
                    DeferredId = _purchase.Deferred,
                    Deferreds = result
                };

                if (result.IsNullOrEmpty())
                    return;

                // An option with Id 0 keeps the base amount text. Any other option appends its
                // Name to _amountOld.
                var deferredModel = await NavigationService.Navigate<DeferredSelectionViewModel, DeferredList, Model.Navigation.DeferredModel>(model);
                if (deferredModel != null && _purchase != null)
                {
                    Messenger.Publish(new CardChangeMessenger(this, false)
                    {
                        Amount = deferredModel.Id == 0 ? _amountOld : (_amountOld + deferredModel.Name),
                        Deferred = deferredModel.Id
                    });
                    DeferredSelected = deferredModel.Period;
                }
            }
            else
            {
                int deferred = _purchase?.Deferred ?? 0;

                // Card id 0 is sent when no card is selected, and deferred 0 when no purchase is
                // open.
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new DeferredMessenger(this) { CardId = _cards.FirstOrDefault(x => x.Selected)?.Id ?? 0, DeferredSelected = deferred });
            }
        }

        /// <summary>
        /// Checks for cancellation around the blocking server call, so a cancelled poll stops
        /// before acting on a result. A failed call with no authenticated session cancels the whole
        /// poll.
        /// </summary>
        private async Task GetPendingTransaction()
        {

            if (_ct.IsCancellationRequested) _ct.ThrowIfCancellationRequested();
            var result = TransactionData.GetTransactionByCustomerList(1, 0, 1, -1, null);
            if (_ct.IsCancellationRequested) _ct.ThrowIfCancellationRequested();

            if (result == null || result.HasErrors)
            {
                if (!Settings.IsAuthenticated())
                {
                    _tokenSource.Cancel();
                }
                return;
            }

            if (result.Result.Transactions.Any())
            {
                // Only the first transaction returned is opened, and ShowPayment ignores it while
                // another purchase is open.
                await ShowPayment(result.Result.Transactions.FirstOrDefault());
            }
            else if (SelectedAction == 2)
            {
                // With no pending transaction left while a non-autopay store payment is open
                // (action 2), HidePayment runs. For action 2 its switch publishes nothing.
                HidePayment();
            }
        }

        /// <summary>
        /// Reads both lists from the local database without a server call, then reapplies store
        /// deferred data and refreshes the view.
        /// </summary>
        private async Task UpdatePaymentMethodList()
        {
            _wallets = CardHelper.LoadWalletsDb();
            _cards = CardHelper.LoadData();
            await CheckForStorePayment();
        }

        /// <summary>
        /// For purchase type 1, deferred options are loaded before the visibility properties are
        /// raised and the carousel for the current mode is redrawn.
        /// </summary>
        private async Task CheckForStorePayment()
        {
            if (_purchase != null && _purchase.Type == 1)
                await LoadCardWithDeferred();

            await RaisePropertyChanged(() => HaveWalletVisibility);
            await RaisePropertyChanged(() => HaveCardVisibility);
            await RaisePropertyChanged(() => HavePayMethodVisibility);

            UpdateView(CheckWallet ? 2 : 1);
        }

        public CardModel GetCard(int id)
        {
            return _cards?.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Builds the purchase only when none is open. Type 8 opens the P2P screen with the
        /// selected or first card. Other types load deferred options and open the store payment
        /// screen with _filter as the accepted cards. _amountOld is set inside the initializer.
        /// </summary>
        private async Task ShowPayment(TransactionByCustomerResultVm transaction, List<int> cards = null)
        {
            if (_purchase == null)
            {
                _purchase = new PurchaseStoreModel()
                {
                    Id = transaction.Id,
                    Store = transaction.Name.AddTestIfNotExist(transaction.Test),
                    Amount = (_amountOld = transaction.Currency + " " + transaction.Amount.ToString().FormatForDecimal()),
                    DateTime = transaction.Date.ToLocalStringDateFormat(culture: Culture),
                    Image = transaction.Image.UrlForImage(DownsampleWidth),
                    ImageBack = transaction.CatImage.UrlForImage(DownsampleWidth),
                    Test = transaction.Test,
                    Type = transaction.Type,
                    Currency = transaction.Currency
                };

                if (_purchase.Type == 8)
                {
                    _purchase.SelectedCard = HaveCardVisibility ? _cards?.FirstOrDefault(x => x.Selected) ?? _cards?.FirstOrDefault() : null;
                    _purchase.Cards = cards;
                    await NavigationService.Navigate<SendP2pViewModel, P2PSendOrReceiveModel>(new P2PSendOrReceiveModel() { Receiver = _purchase });
                }
                else
                {
                    await ExecuteCommandAsync(async () =>
                     {
                         // The annul option is enabled only for purchase type 6.
                         AnullEnabled = _purchase.Type == 6;
                         await CheckForStorePayment();

                         // _purchase is checked again after the await, because FinishTransaction
                         // can clear it while deferred data is loading.
                         if (_purchase == null)
                             return;
                         _purchase.Cards = _filter;
                         await NavigationService.Navigate<SendPayViewModel, PurchaseStoreModel>(_purchase);
                     }, true);
                }
            }
        }

        /// <summary>
        /// Closes the open payment screen by action: 3 closes SendP2p, and 1 or 5 closes SendPay.
        /// Other values, including 2 and 4, publish nothing.
        /// </summary>
        public void HidePayment()
        {
            switch (SelectedAction)
            {
                case 3:
                    Messenger.Publish(new CloseMessenger(this)
                    {
                        ViewModelToClose = typeof(SendP2pViewModel)
                    });
                    break;
                case 1:
                case 5:
                    Messenger.Publish(new CloseMessenger(this)
                    {
                        ViewModelToClose = typeof(SendPayViewModel)
                    });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Resets all payment state after a payment screen closes. The purchase type is read before
        /// _purchase is nulled: type 6 triggers a server reload of wallets and cards. The polling
        /// restarts after the database refresh.
        /// </summary>
        private void FinishTransaction()
        {
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
            {
                CancelToken(true);
            }
            _filter = null;
            AnullEnabled = false;
            if (_purchase != null && _purchase.Type == 6)
            {
                Task.Run(async () =>
                {
                    await LoadWallets(true);
                    await LoadCards(true);
                }).ContinueWith(t =>
                {
                    if (t.IsCompleted)
                        UpdateView();
                });
            }
            _purchase = null;
            _deferreds = null;
            _deferredAutopay = null;
            DeferredVisibility = false;
            DeferredSelected = _selectedFirstPayId = 0;
            // 6 instead of 0 when hidden, so ViewAppeared later closes the screen left open.
            SelectedAction = Visible ? 0 : 6;
            _selectedFirstPayId = 0;
            // Settings are applied again after the refresh, which restores wallet mode if
            // OnPurchaseReceived switched it off for a recharge.
            UpdatePaymentMethodList().ContinueWith(t =>
            {
                ShowWallets = Settings.Wallet;
                CheckWallet = Settings.SelectWallet;
                CheckPendingTransactionCommand.Execute();
            });
        }

        /// <summary>
        /// Fetches wallets from the server only when reload is set or CardHelper reports a sync is
        /// due. It always re-reads the database, hides the deferred option and selects the first
        /// wallet.
        /// </summary>
        private async Task LoadWallets(bool reload)
        {
            _loadingWallets = true;
            if (reload || CardHelper.SyncWallets())
            {
                await LoadPayDataAsync(() =>
                  {
                      CardHelper.LoadWallets();
                  });
            }
            _wallets = CardHelper.LoadWalletsDb();
            DeferredVisibility = false;

            await RaisePropertyChanged(() => HaveWalletVisibility);
            await RaisePropertyChanged(() => HavePayMethodVisibility);

            if (_wallets.IsNotNullOrEmpty())
                _wallets.FirstOrDefault().Selected = true;

            _loadingWallets = false;
        }

        /// <summary>
        /// Clears every selection, then selects the wallet with walletId. An unmatched id, or the
        /// default 0, leaves none selected, but the change is still published with that id.
        /// </summary>
        public void SelectWallet(int walletId = 0)
        {
            if (_wallets.IsNullOrEmpty())
                return;

            foreach (var item in _wallets)
            {
                item.Selected = false;
            }

            WalletModel card = _wallets?.FirstOrDefault(x => x.Id == walletId);
            if (card != null)
            {
                card.Selected = true;
            }

            var amount = _purchase != null && !string.IsNullOrEmpty(_purchase.Amount) ? _purchase.Amount : string.Empty;
            Messenger.Publish(new CardChangeMessenger(this, true) { Amount = amount, WalletId = walletId });
            SelectedWalletId = walletId;
            DeferredVisibility = false;
        }

        /// <summary>
        /// A non-empty Amount means an incoming payment request. If an autopay screen is open and
        /// visible, the user is asked whether to close it; if idle and visible, the payment is
        /// shown. Without an amount it handles recharge requests and closes for types 6 and 1.
        /// </summary>
        private async Task OnPurchaseReceived(PurchaseMessenger purchase)
        {
            if (purchase.Amount.IsNotNullOrEmpty())
            {
                if (SelectedAction == 1 && Visible)
                {
                    UserDialogs.Confirm(new ConfirmConfig()
                    {
                        Title = Utilities.GetStringResource(Customer.PaymentRequest),
                        Message = purchase.Message,
                        OkText = Utilities.GetStringResource(Common.Accept),
                        CancelText = Utilities.GetStringResource(CatCustomerV3.Skip),
                        OnAction = (can) =>
                        {
                            if (can)
                            {
                                HidePayment();
                            }
                        }
                    });
                }

                if (SelectedAction == 0 && Visible)
                    await ShowPayment(purchase.ToResultParam(), purchase.CardsP2P);
            }
            else
            {
                // A recharge is ignored while action 4 or 2 is active.
                if (purchase.RechargeWallet && SelectedAction != 4 && SelectedAction != 2)
                {
                    if (CheckWallet)
                    {
                        // The CheckWallet setter writes false to settings, so true is written back
                        // afterwards. FinishTransaction then restores wallet mode.
                        CheckWallet = false;
                        Settings.SelectWallet = true;
                    }

                    _purchase = new PurchaseStoreModel()
                    {
                        SelectedCard = HaveCardVisibility ? _cards?.FirstOrDefault(x => x.Selected) ?? _cards?.FirstOrDefault() : null
                    };

                    if (_wallets.IsNotNullOrEmpty())
                        if (_wallets.FirstOrDefault(x => x.Selected) != null)
                            _purchase.Currency = _wallets.FirstOrDefault(x => x.Selected).Currency;

                    // navigate_from is "wallets" when the request came from the balance screen,
                    // "home" otherwise.
                    Utilities.SendFirebaseEvent("navigate_recharge", new Dictionary<string, object>()
                    {
                        { "navigate_from", purchase.Sender.GetType().Name == typeof(BalanceViewModel).Name ? "wallets" : "home" }
                    });
                    await NavigationService.Navigate<RechargeWalletViewModel, PurchaseStoreModel>(_purchase);
                }

                if (purchase.Type == 6 || purchase.Type == 1)
                {
                    // Android closes SendPay and relies on the AfterClose handler. Other platforms
                    // close RechargeWallet and finish the transaction here.
                    if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
                        Messenger.Publish(new CloseMessenger(this)
                        {
                            ViewModelToClose = typeof(SendPayViewModel),
                            MustClose = true
                        });
                    else
                    {
                        Messenger.Publish(new CloseMessenger(this)
                        {
                            ViewModelToClose = typeof(RechargeWalletViewModel),
                            MustClose = true
                        });
                        FinishTransaction();
                    }
                }
            }
        }
        /// <summary>
        /// A value in Deferred only records the chosen period. On iOS, a transaction notification
        /// closes and finishes the payment. Otherwise the amount updates the matching wallet or
        /// card balance, and a zero balance hides wallets, before the lists are refreshed.
        /// </summary>
        private async Task OnAmountZentatoCard(AmountMessenger obj)
        {
            DeferredEnabled = true;
            if (obj.Deferred.HasValue)
            {
                DeferredSelected = obj.Deferred.Value;
                return;
            }

            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
            {
                if (obj.GetTransNotif == true)
                {
                    HidePayment();
                    FinishTransaction();
                }
            }
            if (obj.IsWallet)
            {
                if (obj.Amount.IsNotNullOrEmpty())
                {
                    // Falls back to the wallet with obj.Id only when no wallet is selected.
                    var tmpWallet = _wallets?.FirstOrDefault(x => x.Selected) ?? _wallets?.FirstOrDefault(x => x.Id == obj.Id);
                    if (tmpWallet != null)
                    {
                        tmpWallet.Amount = obj.Amount;
                        // A zero balance hides the wallets and records the id, which also hides
                        // the deferred option in CardChangeMessage.
                        if (obj.Amount.ToDecimal() == 0)
                        {
                            CheckWallet = false;
                            ShowWallets = false;
                            _selectedFirstPayId = tmpWallet.Id;
                        }
                        else ShowWallets = Settings.Wallet;
                    }
                }
                if (obj.Reload)
                {
                    await LoadWalletsCommand.ExecuteAsync(true);
                    UpdateView(2);
                }
                else await UpdatePaymentMethodList();
            }
            else
            {
                if (obj.Id != 0)
                {
                    if (obj.Amount.IsNotNullOrEmpty())
                    {
                        _selectedFirstPayId = obj.Id;
                        // Only cards with CardTypeId 3 have their stored Balance written. The
                        // Realm instance is disposed after the write.
                        var realm = _database.GetRealm();
                        var cardDb = realm.Find<CardDbRealm>(_selectedFirstPayId);
                        if (cardDb != null)
                            if (cardDb.CardTypeId == 3)
                                realm.Write(() =>
                                {
                                    cardDb.Balance = obj.Amount.IsNullOrEmpty() ? "0.00" : obj.Amount.ToDecimal().ToString().FormatForDecimal();
                                });
                        realm?.Dispose();

                        var tmpCard = _cards?.FirstOrDefault(x => x.Id == _selectedFirstPayId);
                        if (tmpCard != null)
                        {
                            // The card's Pan field takes the new amount text, so the carousel
                            // shows the balance there.
                            tmpCard.Pan = obj.Amount;
                            // Gift cards keep wallets visible even at zero balance.
                            if (obj.Amount.ToDecimal() == 0 && !tmpCard.IsGift)
                            {
                                CheckWallet = false;
                                ShowWallets = false;
                            }
                            else ShowWallets = Settings.Wallet;
                        }
                    }
                    else
                    {
                        if (obj.Id == 0)
                            return;
                        var realm = _database.GetRealm();
                        var card = realm.Find<CardDbRealm>(obj.Id);
                        if (card != null && card.CardTypeId == 3)
                        {
                            realm.Write(() =>
                            {
                                // This branch only runs when Amount is empty, so the stored
                                // balance becomes "0.00".
                                card.Balance = obj.Amount.IsNullOrEmpty() ? "0.00" : obj.Amount;
                            });
                            await UpdatePaymentMethodList();
                        }
                        realm?.Dispose();
                    }
                }
                else if (obj.Message.IsNotNullOrEmpty() || obj.Reload)
                {
                    LoadCardCommand.ExecuteAsync(true)?.ContinueWith(t =>
                    {
                        UpdateView(1);
                    });
                }
                else await UpdatePaymentMethodList();
            }
        }

        /// <summary>
        /// CardHelper returns a pair: per-card deferred options and the ids of accepted cards. A
        /// null result keeps the previous values. Cards that have options get DeferredVisibility
        /// set; flags are never cleared here.
        /// </summary>
        private async Task LoadCardWithDeferred()
        {
            var resultado = await CardHelper.LoadDeferreds(this, _purchase.Id);

            if (resultado == null) return;
            _deferreds = resultado.Item1;
            _filter = resultado.Item2;

            if (_deferreds.Any() && _cards.IsNotNullOrEmpty())
                _cards.ForEach(item =>
                {
                    if (_deferreds.FirstOrDefault(x => x.CardId == item.Id) != null)
                    {
                        item.DeferredVisibility = true;
                    }
                });
        }

        /// <summary>
        /// Stores the store's per-card deferred list and copies each entry's Deferred flag onto the
        /// matching card. Cards not in the list keep their current flag.
        /// </summary>
        private void LoadCardWithDeferredAutopay(List<DeferredToSelect> cardsStores = null)
        {
            if (cardsStores.IsNullOrEmpty() || _cards.IsNullOrEmpty())
                return;

            _deferredAutopay = cardsStores;

            _cards.ForEach(item =>
            {
                var resultado = cardsStores.FirstOrDefault(x => x.CardId == item.Id);
                if (resultado != null)
                {
                    item.DeferredVisibility = resultado.Deferred;
                }
            });
        }

        /// <summary>
        /// Clears all selections and selects the card with cardId. The change is published even if
        /// no card matches, in which case CardChangeMessage sends an empty CardModel.
        /// </summary>
        public void SelectCard(int cardId)
        {
            CardModel card = null;
            if (_cards.IsNotNullOrEmpty())
            {
                foreach (var item in _cards)
                {
                    item.Selected = false;
                }

                card = _cards?.FirstOrDefault(x => x.Id == cardId);
                if (card != null)
                {
                    card.Selected = true;
                }
            }
            CardChangeMessage(card);
        }

        /// <summary>
        /// Publishes nothing while idle. Except for actions 3 and 4, a chosen deferred option is
        /// dropped and the base amount resent. The deferred option shows only for a StatusId 3 card
        /// in card mode, during actions 1, 2 or 5, with no balance id recorded.
        /// </summary>
        private void CardChangeMessage(CardModel card)
        {
            var amount = string.Empty;
            DeferredVisibility = false;
            if (SelectedAction != 0)
            {
                if (SelectedAction != 4 && SelectedAction != 3)
                {
                    if (_purchase != null && _purchase.Deferred != 0)
                    {
                        _purchase.Deferred = 0;
                        if (!string.IsNullOrEmpty(_purchase.Amount))
                            amount = _purchase.Amount;
                    }
                    if (card != null && card.StatusId == 3 && !CheckWallet)
                        DeferredVisibility = (SelectedAction == 2 || SelectedAction == 5 || SelectedAction == 1) && _selectedFirstPayId == 0 && card.DeferredVisibility;
                }

                // UseCard is true with no filter, or when the card id is in it. Example: filter
                // [4, 7] gives true for card 7 and false for card 5; with a filter, a null card
                // gives false.
                Messenger.Publish(new CardChangeMessenger(this, false)
                {
                    Amount = amount,
                    Card = card ?? new CardModel(),
                    UseCard = _filter == null || _filter.Any(x => x == card?.Id)
                });
                DeferredSelected = 0;
            }
        }

        /// <summary>
        /// The confirmation alert always precedes deletion, and the lists are then refreshed from
        /// the database.
        /// </summary>
        public async Task DeleteCardAction(CardModel selected)
        {
            await UserDialogs.AlertAsync(new AlertConfig
            {
                Message = Utilities.GetStringResource(Customer.TooManyAttempsDeleteCardForSecurity),
                OkText = Utilities.GetStringResource(Common.Remove)
            });

            await CardHelper.DeleteCard(this, selected.Id);
            await UpdatePaymentMethodList();
        }

        private async Task SearchStoreOrCustomerAction()
        {
            await NavigationService.Navigate<SearchAutopayP2pViewModel>();
        }

        /// <summary>
        /// TypeTransaction 1 is a store payment; 3 and 5 are person transfers. A 0 type, or one not
        /// listed, is ignored.
        /// </summary>
        private async Task OnSearchReceived(StoreOrPersonSearchMessenger obj)
        {
            if (obj.Result == null)
                return;

            if (obj.Result.TypeTransaction != 0)
            {
                switch (obj.Result.TypeTransaction)
                {
                    case 1:
                        int? currencyId = 0;
                        var services = false;
                        var result = obj.Result as StoreSearchModel;
                        List<ProductItem> products = null;

                        // Stores with a web view return amount, product and currency from that
                        // page. Closing it without a result aborts. A returned currency must be
                        // one the store supports. With no currency returned and more than one
                        // supported, the case is logged and aborted.
                        if (result.ShowWebView && !string.IsNullOrEmpty(result.ServiceUrl))
                        {
                            var response = await NavigationService.Navigate<AutoPayWebViewModel, AutoPayWebRequestModel, AutoPayWebModel>(new AutoPayWebRequestModel() { Url = result.ServiceUrl, StoreGuid = result.StoreGuid, StoreId = result.Id });

                            if (response == null)
                                return;

                            result.Amount = response.Amount.ToDecimal();
                            products = new List<ProductItem>
                            {
                                new ProductItem
                                {
                                    ProductId = response.ProductId,
                                    ProductName = response.Reference,
                                    UnitPrice = result.Amount
                                }
                            };

                            if (response.Currency.IsNotNullOrEmpty())
                            {
                                var currency = result.Currencies.FirstOrDefault(x => x.Name == response.Currency);
                                if (currency == null)
                                {
                                    await UserDialogs.AlertAsync(Utilities.GetStringResource(CatCustomerV3.StoreDoesNotSupportCurrency));
                                    return;
                                }

                                result.Currencies = new List<Model.Database.CurrencyDb>
                                {
                                    currency
                                };
                            }
                            else if (result.Currencies.Count() > 1)
                            {
                                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(new Exception($"Usuario {Settings.PhoneNumber},StoreId - {result.Id}, Reference - {response.Reference}"), "Moneda nula api de pago WebView", "OnSearchReceived");
                                await UserDialogs.AlertAsync(Utilities.GetStringResource(CatCustomerV3.CannotAccessService));
                                return;
                            }
                        }

                        var r = obj.Result;

                        if (r is StoreScannedModel scannedResult)
                        {
                            if (scannedResult.Currency.IsNotNullOrEmpty())
                            {
                                // A scanned code carries the currency as a name, so its id is
                                // looked up in Realm. If nothing matches, currencyId stays 0.
                                _database.Execute(realm =>
                                {
                                    var c = realm.All<CurrencyDbRealm>().Where(x => x.Name == scannedResult.Currency).FirstOrDefault();
                                    if (c != null)
                                        currencyId = c.Id;
                                });
                            }
                            services = scannedResult.S;
                        }
                        else
                        {
                            // Otherwise the store's default currency is used. A null id becomes 0
                            // when the purchase is built.
                            currencyId = result.Currencies?.FirstOrDefault(x => x.Default)?.Id;
                        }

                        // Tax is added unless it is entered manually. Example: Amount 100, Tax 16,
                        // ManualTax false gives 116.
                        if (!result.ManualTax && result.Tax > 0)
                        {
                            result.Amount += result.Tax;
                        }

                        _purchase = new PurchaseAutopayModel(result, currencyId ?? 0, services, products);

                        if (_purchase != null)
                        {
                            await NavigationService.Navigate<SendPayViewModel, PurchaseStoreModel>(_purchase);

                            // The store's deferred flags and the redraw are applied only after
                            // navigation returns.
                            LoadCardWithDeferredAutopay(result.CardsStores);
                            UpdateView(CheckWallet ? 2 : 1);
                        }
                        break;
                    case 3:
                    case 5:
                        await CallTransfer(obj.Result as PersonSearchModel);
                        break;
                }
            }
        }

        /// <summary>
        /// Type 3 opens P2P: it needs common cards, else it alerts and returns to idle, and it
        /// hides wallets. Any other type opens Transfer with the store's deferred flags, and the
        /// selected card is published. SelectedAction becomes the transaction type before
        /// navigating.
        /// </summary>
        private async Task CallTransfer(PersonSearchModel result)
        {
            Type methodToCall = null;

            if (result.TypeTransaction == 3)
            {
                methodToCall = typeof(SendP2pViewModel);
                if (!result.Cards.IsNotNullOrEmpty())
                {
                    UserDialogs.Alert(new AlertConfig()
                    {
                        Message = NoCommonCardsString,
                        OkText = OkText
                    });
                    SelectedAction = 0;
                    return;
                }

                result.SelectedCard = HaveCardVisibility ? _cards?.FirstOrDefault(x => x.Selected)?.Id ?? 0 : 0;
                CheckWallet = ShowWallets = false;
            }
            else
            {
                methodToCall = typeof(TransferViewModel);
                LoadCardWithDeferredAutopay(result.CardsStores);

                if (_cards.IsNotNullOrEmpty() && !CheckWallet)
                {
                    var card = _cards.FirstOrDefault(x => x.Selected);
                    if (card != null)
                        CardChangeMessage(card);
                }
            }

            SelectedAction = result.TypeTransaction;

            await NavigationService.Navigate(methodToCall, new P2PSendOrReceiveModel
            {
                Sender = result
            });
        }

        /// <summary>
        /// Closing any of the four payment screens finishes the transaction.
        /// </summary>
        private void NavigationService_AfterClose(object sender, IMvxNavigateEventArgs e)
        {
            if (new System.Collections.Generic.List<Type>
            {
                typeof(SendP2pViewModel),
                typeof(SendPayViewModel),
                typeof(RechargeWalletViewModel),
                typeof(TransferViewModel)
            }.Contains(e.ViewModel.GetType()))
            {
                FinishTransaction();
            }

            // On Android the recharge screen took the place of the store or person search, which is
            // shown again once it closes (on iOS OnCloseMessage does this).
            if (e.ViewModel.GetType() == typeof(RechargeWalletViewModel) && Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
                SearchStoreOrCustomerCommand.Execute();

            // After a transfer, wallets are reloaded from the server if none are loaded.
            if (e.ViewModel.GetType() == typeof(TransferViewModel) && _wallets.IsNullOrEmpty())
            {
                LoadWalletsCommand.Execute(true);
            }

            // Turns the iOS deferred button guard back on after every close.
            DeferredEnabled = true;
        }

        /// <summary>
        /// With a purchase open, sets SelectedAction for the screen about to open: Recharge 5;
        /// SendP2p 4 for type 8, else 3; SendPay 1 for an autopay model, else 2. The poll is
        /// cancelled except for autopay models not at action 4. SendPay reorders gift cards first.
        /// </summary>
        private void NavigationService_BeforeNavigate(object sender, IMvxNavigateEventArgs e)
        {
            if (_purchase != null)
            {
                if (e.ViewModel.GetType() == typeof(SendP2pViewModel) || e.ViewModel.GetType() == typeof(SendPayViewModel) ||
                    e.ViewModel.GetType() == typeof(RechargeWalletViewModel))
                {
                    SelectedAction = e.ViewModel.GetType() == typeof(RechargeWalletViewModel) ? 5
                                        : (e.ViewModel.GetType() == typeof(SendP2pViewModel) ? (_purchase.Type == 8 ? 4 : 3) : (_purchase is PurchaseAutopayModel ? 1 : 2));

                    if (SelectedAction == 4 || !(_purchase is PurchaseAutopayModel))
                    {
                        CancelToken();
                    }

                    if (e.ViewModel.GetType() == typeof(SendPayViewModel))
                    {
                        ReorderCards();
                    }
                }
            }

            // Recharge and P2P screens always work with cards, so wallet mode is switched off and
            // wallets hidden even with no purchase.
            if (e.ViewModel.GetType() == typeof(RechargeWalletViewModel) || e.ViewModel.GetType() == typeof(SendP2pViewModel))
            {
                CheckWallet = ShowWallets = false;
            }
        }

        /// <summary>
        /// Sends the current wallet or card selection to the newly opened payment screen, so it
        /// starts with the item shown on the home carousel.
        /// </summary>
        private void NavigationService_AfterNavigate(object sender, IMvxNavigateEventArgs e)
        {
            if (new System.Collections.Generic.List<Type>
            {
                typeof(SendP2pViewModel),
                typeof(SendPayViewModel),
                typeof(RechargeWalletViewModel),
                typeof(TransferViewModel)
            }.Contains(e.ViewModel.GetType()))
            {
                if (CheckWallet)
                {
                    if (_wallets.IsNullOrEmpty()) return;
                    var card = _wallets?.FirstOrDefault(x => x.Selected);
                    if (card != null)
                        Messenger.Publish(new CardChangeMessenger(this, true)
                        {
                            Amount = _purchase != null && !string.IsNullOrEmpty(_purchase.Amount) ? _purchase.Amount : string.Empty,
                            WalletId = card.Id
                        });
                }
                else
                {
                    if (_cards.IsNullOrEmpty()) return;
                    var card = _cards?.FirstOrDefault(x => x.Selected);
                    if (card != null)
                        CardChangeMessage(card);
                }
            }
        }

        /// <summary>
        /// false reloads cards and true reloads wallets, without forcing a server sync. The
        /// matching carousel is redrawn after any outcome.
        /// </summary>
        private void ToggleCardOrWalletAction(bool change)
        {
            (!change ? LoadCardCommand.ExecuteAsync(false) : LoadWalletsCommand.ExecuteAsync(false)).ContinueWith(t =>
            {
                if (t.IsCompleted)
                {
                    if (!change)
                        UpdateView(1);
                    else UpdateView(2);
                }
            });
        }

        #endregion
        #region Messenger

        /// <summary>
        /// The amount subscription is also renewed when the messenger has no subscription under its
        /// tag. The others are made only while their token is null.
        /// </summary>
        private void RegisterMessenger()
        {
            if (_token == null || !Messenger.HasSubscriptionsForTag<AmountMessenger>(nameof(MainMenuViewModel)))
                _token = Messenger.Subscribe<AmountMessenger>(async x => { await OnAmountZentatoCard(x); }, tag: nameof(MainMenuViewModel));
            if (_tokenPurchase == null)
                _tokenPurchase = Messenger.Subscribe<PurchaseMessenger>(async x => { await OnPurchaseReceived(x); });
            if (_tokenSearch == null)
                _tokenSearch = Messenger.Subscribe<StoreOrPersonSearchMessenger>(async x => { await OnSearchReceived(x); });
            if (_tokenClose == null)
                _tokenClose = Messenger.Subscribe<CloseMessenger>(OnCloseMessage);
            if (_tokenWallet == null)
                _tokenWallet = Messenger.Subscribe<UpdateSearchMessenger>(OnChangeConfig);
            if (_tokenPaymentLink == null)
                _tokenPaymentLink = Messenger.Subscribe<CheckPaymentLinkMessenger>(OnPaymentLink);
            if (_tokenDeferredEnable == null)
                _tokenDeferredEnable = Messenger.Subscribe<DeferredEnableMessenger>(OnDeferredMessage);
        }

        /// <summary>
        /// Stops the poll before handling the stored payment link, so a polled transaction does not
        /// race the link.
        /// </summary>
        private void OnPaymentLink(CheckPaymentLinkMessenger obj)
        {
            CancelToken();
            CheckTransferDataCommand.Execute();
        }

        /// <summary>
        /// Wallet visibility is updated only when idle or finished (0 or 6), so an open payment
        /// keeps its mode. The button flags are raised either way.
        /// </summary>
        private void OnChangeConfig(UpdateSearchMessenger obj)
        {
            if (SelectedAction == 0 || SelectedAction == 6)
            {
                ShowWallets = Settings.Wallet;
                if (!ShowWallets)
                    CheckWallet = false;
            }

            RaisePropertyChanged(() => ShowAddPayForm);
            RaisePropertyChanged(() => ShowAddPayFormiOS);
            RaisePropertyChanged(() => ShowButton);
        }

        /// <summary>
        /// On iOS, closing the recharge screen reopens the store or person search, which Android
        /// handles in AfterClose.
        /// </summary>
        private void OnCloseMessage(CloseMessenger x)
        {
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
                if (x.ViewModelToClose == typeof(RechargeWalletViewModel))
                {
                    SearchStoreOrCustomerCommand.Execute();
                }
        }

        private void OnDeferredMessage(DeferredEnableMessenger x)
        {
            if (x.Enable)
            {
                DeferredEnabled = true; return;
            }
        }

        /// <summary>
        /// Tokens are nulled after disposal so RegisterMessenger subscribes again on the next
        /// creation.
        /// </summary>
        private void UnRegisterMessenger()
        {
            _token?.Dispose();
            _tokenPurchase?.Dispose();
            _tokenSearch?.Dispose();
            _tokenClose?.Dispose();
            _tokenWallet?.Dispose();
            _tokenPaymentLink?.Dispose();
            _tokenDeferredEnable?.Dispose();
            _token = _tokenPurchase = _tokenSearch = _tokenClose = _tokenWallet = _tokenPaymentLink = _tokenDeferredEnable = null;
        }

        #endregion

        //Reordenar tarjetas de regalo cuando esta a pagar
        void ReorderCards()
        {
            // Gift cards among the purchase's accepted ids are moved to the front in id order.
            // Each move inserts at 0, so the last one ends first. Example: cards [1, 3, 9],
            // accepted [3, 9], both gifts: [3, 1, 9] then [9, 3, 1].
            if (_cards.IsNotNullOrEmpty() && _purchase.Cards.IsNotNullOrEmpty() && !CheckWallet)
            {
                bool update = false;
                _purchase.Cards.ForEach(item =>
                {
                    var card = _cards.FirstOrDefault(x => x.Id == item);

                    if (card != null && card.IsGift)
                    {
                        _cards.Remove(card);
                        _cards.Insert(0, card);
                        update = true;
                    }
                });

                if (update)
                    UpdateView(1);
            }
        }

        /// <summary>
        /// Passing false raises only IsPayment and ShowButton, as LoadCardExecution does.
        /// </summary>
        private void RaisePayFormChange(bool all = true)
        {
            RaisePropertyChanged(() => IsPayment);
            RaisePropertyChanged(() => ShowButton);

            if (all)
            {
                RaisePropertyChanged(() => ShowAddPayForm);
                RaisePropertyChanged(() => ShowAddPayFormiOS);
            }
        }
    }
}
