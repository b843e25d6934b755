/*
 * Drives the screen where a customer pays or answers a store purchase: an autopay push, a phone
 * charge or an annulment request. The payer can be a card, a wallet, or a split in which a ZentaTo
 * card or a wallet pays what it can and a second card pays the rest. RealPrepare loads the
 * purchase and the first card, and messenger subscriptions then feed card, wallet, purchase-status
 * and deferred-plan changes into shared state: _selectedCard, _selectedWalletId,
 * _selectedZentaToCardId, _lockWallets and _exchange. AcceptTransactionAction checks balances and
 * currencies, may reduce the amounts and switch to a split, asks for authentication and sends a
 * single or multi-payer request. CheckTransactionStatus then turns the answer into a status, and
 * ShowSummaryAsync writes balances back to Realm before CloseHeader opens the summary.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZentaTo.Customer.Core.Helpers;
using Realms;
using System.Linq;
using MvvmCross.Plugin.Messenger;
using ZentaTo.Customer.Core.Model.Messenger;
using System.Linq.Expressions;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services;
using MvvmCross.Navigation;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Validation;
using FluentValidation.Attributes;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Shared.Vm;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Vm;

namespace ZentaTo.Customer.Core.ViewModel.MainMenu
{
    /// <summary>
    /// Links this view model to SendPayViewModelValidator; the IsValid calls in
    /// AcceptTransactionAction and OnNavigateDeferred gate sending and the deferred-plan screen.
    /// </summary>
    [ValidatorAttribute(typeof(SendPayViewModelValidator))]
    public class SendPayViewModel : BasePaymentViewModel<PurchaseStoreModel>
    {

        #region Attributes        

        private string _storeImage;
        private string _storeName;
        private string _tipStore;
        private string _taxStore;
        /// <summary>
        /// The part a wallet could not cover, as formatted decimal text. It is set when the wallet
        /// balance falls short, shown in the "complete payment" alert, and reused as the converted
        /// amount in the autopay confirmation once wallets are locked.
        /// </summary>
        private string _pendingPay;
        /// <summary>
        /// The currency pair of the last successful LoadExchange, written as from + "/" + to.
        /// Together with _exchange it lets LoadExchange skip a second request for the same pair.
        /// </summary>
        private string _lastExchangeCountryLoaded = string.Empty;
        /// <summary>
        /// Holds -1 until ChangePayFunction runs. After that it is 1 when the store accepts the
        /// selected card (no filter, or the card id is in the filter) and 0 otherwise;
        /// CanPayWithCard rejects non-gift cards only at 0.
        /// </summary>
        private int _useCard = -1;
        private bool _anullEnabled;
        private bool _amountEnabled;
        private bool _visibilityAutopay;
        /// <summary>
        /// True only while ShowSummaryAsync runs, so OnPurchaseReceived does not close the view for
        /// a canceled phone charge during the summary.
        /// </summary>
        private bool _enterSummary;
        /// <summary>
        /// Set from ViewDestroy's viewFinishing argument; it ends the status polling loop in
        /// CheckTransactionStatus.
        /// </summary>
        private bool _viewDestroyed;
        /// <summary>
        /// Set by CalculatePushAmounts when a wallet could not cover the total and its whole
        /// balance was applied. From then on the rest must go to a card that is not a ZentaTo card,
        /// requests go out as multi-payer, and the wallet balance is written as zero after the
        /// summary. CancelTransactionAction clears it.
        /// </summary>
        private bool _lockWallets;
        /// <summary>
        /// Id of the ZentaTo card that already paid part of a split, set by
        /// UpdateZentatoCardAmount(false). A nonzero value makes the request multi-payer and puts
        /// this card first in the payer list.
        /// </summary>
        private int _selectedZentaToCardId;
        /// <summary>
        /// 0 means no wallet is selected. ChangePayFunction clears it on a card choice unless
        /// wallets are locked.
        /// </summary>
        private int _selectedWalletId;
        /// <summary>
        /// Pay mode compared against 1, 2 and 3 in AcceptButtonEnabled and against the
        /// PayIconVisibility values elsewhere; mode 3 keeps a split in progress and is not
        /// overwritten by ChangeBackgrounds or ChangePayFunction.
        /// </summary>
        private int _iconPayVisibility;
        private int _storeId;
        /// <summary>
        /// Multiplier from the current purchase currency to the payer's currency, such as the
        /// wallet currency or lastCurrency. For example a sum of 10 with a rate of 1.5 becomes 15
        /// in the wallet currency. It starts at 1 and keeps its last value when a rate request
        /// fails.
        /// </summary>
        private decimal _exchange = 1m;
        private CardModel _selectedCard;
        private PurchaseStoreModel _purchase;
        /// <summary>
        /// The same object as _purchase, cast to the autopay model; it is null for other purchase
        /// types.
        /// </summary>
        private PurchaseAutopayModel _pushParameter;
        /// <summary>
        /// Subscription tokens for purchase, card and deferred messages. DisponseTokes disposes
        /// them and sets them to null, and ViewCreated subscribes only where a token is null, so no
        /// duplicate handlers build up.
        /// </summary>
        private MvxSubscriptionToken _tokenPurchase;
        private MvxSubscriptionToken _tokenCard;
        private MvxSubscriptionToken _tokenDeferred;

        /// <summary>
        /// Decimal values of the Amount, TipStore and TaxStore text, filled by SumAll.
        /// GetDataModel, GetMultipleTransactionData, CalculatePushAmounts and the analytics event
        /// read them, so they hold whatever the last SumAll call saw.
        /// </summary>
        public decimal AmountDec;
        public decimal Tip;
        public decimal Tax;
        public bool TipEnabled;
        public bool EnterManualTax;

        /// <summary>
        /// Cache of deferred plans keyed by (sum in cents, card id). A sum of 12.34 on card 7 gives
        /// the key (1234, 7); the cast to long drops any fraction of a cent.
        /// </summary>
        private Dictionary<Tuple<long, int>, List<DeferredDbRealm>> _deferredsByCard = new Dictionary<Tuple<long, int>, List<DeferredDbRealm>>();

        #endregion

        #region Public Properties        

        public string AnnulString => Utilities.GetStringResource(Resources.Common.Strings.Annul).ToUpper();
        public string UseItString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.UseIt).ToUpper();
        public string ChooseCardString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.ChooseCard).ToUpper();
        public string StoreCantAcceptCardString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.StoreCantAcceptCard);
        public string StoreCantAcceptGiftString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.NoComplyUseCard);
        public string TestCardOnlyString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.TextCardOnly);
        public string AmountString => Utilities.GetStringResource(Resources.Common.Strings.Amount);
        public string TipString => Utilities.GetStringResource(Resources.Common.Strings.Tip);
        public string TaxString => Utilities.GetStringResource(Resources.Common.Strings.Tax);
        /// <summary>
        /// Annulments and phone charges show "Decline", autopay shows "Cancel", and a missing
        /// purchase also shows "Decline". RealPrepare raises a change for this property after it
        /// sets _purchase.
        /// </summary>
        public override string RejectString => _purchase == null || _purchase.Type != (int)PurchaseType.PurchaseAuto
            ? Utilities.GetStringResource(Resources.Common.Strings.Decline).ToUpper()
            : Utilities.GetStringResource(Resources.Common.Strings.Cancel).ToUpper();

        public string StoreImage
        {
            get => _storeImage;
            set => SetProperty(ref _storeImage, value);
        }

        public string StoreName
        {
            get => _storeName;
            set => SetProperty(ref _storeName, value);
        }

        public bool AnullEnabled
        {
            get => _anullEnabled;
            set => SetProperty(ref _anullEnabled, value);
        }

        /// <summary>
        /// Setting the tip, including from CalculatePushAmounts, also calls OnAmountChange, which
        /// drops any deferred plan already chosen.
        /// </summary>
        public string TipStore
        {
            get => _tipStore;
            set
            {
                SetProperty(ref _tipStore, value);
                OnAmountChange();
            }

        }

        /// <summary>
        /// Like TipStore, every set goes through OnAmountChange, so a tax change also resets the
        /// deferred plan.
        /// </summary>
        public string TaxStore
        {
            get => _taxStore;
            set
            {
                SetProperty(ref _taxStore, value);
                OnAmountChange();
            }
        }

        /// <summary>
        /// Computed on each read and never raised on its own; code that changes the card, wallet or
        /// mode raises AcceptEnabled itself.
        /// </summary>
        public bool AcceptEnabled => AcceptButtonEnabled();

        /// <summary>
        /// Annulments need no payer, so they are always enabled. Otherwise a card or wallet is
        /// required, and the mode decides which one qualifies. For example, in mode 1 with no card
        /// and wallet 5, _selectedCard?.CardTypeId is null, which differs from ZentaToCard, so the
        /// first clause holds and the button is enabled.
        /// </summary>
        private bool AcceptButtonEnabled()
        {
            if (_purchase != null && _purchase.Type == (int)PurchaseType.PurchaseAnnullment)
            {
                return true;
            }

            if (_selectedCard == null && _selectedWalletId == 0)
            {
                return false;
            }

            // The mode decides the valid payers. Modes 1 and 3 need a card other than a ZentaTo
            // card, or a wallet. Mode 2 needs the ZentaTo card.
            if (IconPayVisibility == 1 && (_selectedCard?.CardTypeId != (int)CardTypeEnum.ZentaToCard || IsWallet && _selectedWalletId != 0) ||
                IconPayVisibility == 2 && _selectedCard?.CardTypeId == (int)CardTypeEnum.ZentaToCard ||
                IconPayVisibility == 3 && (_selectedCard?.CardTypeId != (int)CardTypeEnum.ZentaToCard || IsWallet && _selectedWalletId != 0))
            {
                return true;
            }

            return false;
        }

        public bool AmountEnabled
        {
            get => _amountEnabled;
            set => SetProperty(ref _amountEnabled, value);
        }

        public int IconPayVisibility
        {
            get => _iconPayVisibility;
            set => SetProperty(ref _iconPayVisibility, value);
        }

        /// <summary>
        /// A new list is built on each read; the Android and iOS variants differ only in the first
        /// CircleTransformation argument.
        /// </summary>
        public List<ITransformation> Transformations => new List<ITransformation>
        {
            new CircleTransformation(15, "#ff9103")
        };

        public List<ITransformation> TransformationsiOS => new List<ITransformation>
        {
            new CircleTransformation(40, "#ff9103")
        };


        /// <summary>
        /// VisibilityManualTax and VisibilityTip are computed from this flag together with the
        /// plain fields EnterManualTax and TipEnabled. Those fields must be set before this
        /// property so the raised changes read their new values; RealPrepare keeps that order.
        /// </summary>
        public bool VisibilityAutopay
        {
            get => _visibilityAutopay;
            set
            {
                SetProperty(ref _visibilityAutopay, value);
                RaisePropertyChanged(() => VisibilityManualTax);
                RaisePropertyChanged(() => VisibilityTip);

            }
        }
        public bool VisibilityManualTax => VisibilityAutopay && EnterManualTax;
        public bool VisibilityTip => VisibilityAutopay && TipEnabled;

        #endregion

        #region Commands

        /// <summary>
        /// Each read builds a new command around the same action.
        /// </summary>
        public IMvxAsyncCommand AcceptTransactionCommand => new MvxAsyncCommand(AcceptTransactionAction);

        public IMvxAsyncCommand CancelTransactionCommand => new MvxAsyncCommand(CancelTransactionAction);

        #endregion

        #region Override Methods       

        /// <summary>
        /// Defaults applied before the parameter arrives; RealPrepare may replace AnullEnabled and
        /// BackgroundColor according to the purchase type.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            AnullEnabled = true;
            BackgroundColor = CoreConstants.OrangeLight;
        }

        /// <summary>
        /// Subscribes to card changes before the view exists, starts in the verified mode, and
        /// copies the purchase into the bound properties. Autopay also reads store id, manual tax,
        /// currencies and tip rules from the push model. Other types set the annul button and
        /// background by type. A card that came with the purchase is applied last through
        /// ChangePayFunction.
        /// </summary>
        protected override void RealPrepare(PurchaseStoreModel parameter)
        {
            _tokenCard = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<CardChangeMessenger>(OnCardChange);
            IconPayVisibility = (int)PayIconVisibility.Verified;
            _purchase = parameter;
            RaisePropertyChanged(() => RejectString);
            StoreName = parameter.Store;
            TransactionDate = parameter.DateTime;
            StoreImage = parameter.Image;
            // Autopay and phone charges get the pay label, and annulments get the annul label.
            AcceptText = _purchase.Type == (int)PurchaseType.PurchaseAuto ? PayString : _purchase.Type == (int)PurchaseType.PurchaseAnnullment ? AnnulString : PayString;
            CategoryImage = parameter.ImageBack;
            Amount = _purchase.Amount;
            // _filter is the list of card ids the store accepts; null means every card is
            // accepted.
            _filter = parameter.Cards;
            // The amount can be edited only when the purchase arrives without one.
            AmountEnabled = _purchase.Amount.IsNullOrEmpty();


            if (parameter.Type == (int)PurchaseType.PurchaseAuto)
            {
                _storeId = (int)parameter.Id;
                _pushParameter = parameter as PurchaseAutopayModel;
                EnterManualTax = _pushParameter.ManualTax;
                if (EnterManualTax)
                {
                    TaxStore = _pushParameter.Tax;
                }
                InitCurrencies(_pushParameter.Currencies);
                // A tip is offered only on an autopay whose amount the customer types in.
                TipEnabled = _purchase.Amount.IsNullOrEmpty() ? _pushParameter.Tip : false;
                VisibilityAutopay = true;
            }
            else
            {
                AnullEnabled = (_purchase.Type != (int)PurchaseType.PurchaseAnnullment);
                BackgroundColor = _purchase.Type == (int)PurchaseType.PurchaseAnnullment ? CoreConstants.CanceledColor : CoreConstants.ApprovedColor;
            }



            // AcceptEnabled depends on the purchase type, which is known only now.
            RaisePropertyChanged(() => AcceptEnabled);

            if (parameter.SelectedCard != null)
            {
                // The store accepts the card when there is no filter or the filter contains the
                // card's id; that result becomes _useCard.
                ChangePayFunction(parameter.SelectedCard, _filter == null || _filter.Any(x => x == parameter.SelectedCard.Id));
            }
        }

        #region View Life Cycle        

        /// <summary>
        /// Subscribes where tokens are null; the iOS path drops them in ViewDisappearing and needs
        /// them again on the next creation. Non-autopay purchases load their currencies for the
        /// purchase currency once, and autopay, or a missing purchase, goes through ShowCurrencies.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();

            if (_tokenPurchase == null)
            {
                _tokenPurchase = Messenger.Subscribe<PurchaseMessenger>(async x => await OnPurchaseReceived(x));
            }

            if (_tokenDeferred == null)
            {
                _tokenDeferred = Messenger.Subscribe<DeferredMessenger>(async x => await OnNavigateDeferred(x));
            }

            if (_tokenCard == null)
            {
                _tokenCard = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<CardChangeMessenger>(OnCardChange);
            }

            if (_purchase != null && _purchase.Type != (int)PurchaseType.PurchaseAuto)
            {
                if (Currencies.IsNullOrEmpty())
                {
                    LoadCurrencyCommand.Execute(_purchase.Currency);
                }
            }
            else
            {
                ShowCurrencies();
            }



        }

        /// <summary>
        /// Only on iOS are the subscriptions dropped when the view disappears; ViewCreated restores
        /// them.
        /// </summary>
        public override void ViewDisappearing()
        {
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
            {
                DisponseTokes();
            }
            base.ViewDisappearing();
        }

        /// <summary>
        /// Polling in CheckTransactionStatus stops only when the view is finishing; a destroy
        /// without finishing lets it go on.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            _viewDestroyed = viewFinishing;
            DisponseTokes();
            base.ViewDestroy(viewFinishing);
        }

        #endregion


        #endregion

        #region Action

        /// <summary>
        /// Runs in phases. It re-checks AcceptEnabled and loads both payers. For non-annulments it
        /// then checks balance and currency per payer, and may switch to a split and return so the
        /// user picks a second card. Next come form validation, currency confirmations,
        /// authentication and the payer check. Finally it sends the autopay or store request and
        /// hands the answer to CheckTransactionStatus.
        /// </summary>
        private async Task AcceptTransactionAction()
        {
            ServiceResult<long> data = null;
            WalletDb wallet = null;
            CardDb card = null;

            // Raising the change re-reads AcceptEnabled for the binding before it is checked here.
            await RaisePropertyChanged(() => AcceptEnabled);

            if (AcceptEnabled)
            {
                // Both payers are looked up by id in one Execute; a missing card is looked up with
                // id 0.
                _database.Execute(realm =>
                {
                    wallet = realm.Find<WalletDbRealm>(_selectedWalletId).ToWalletDb();
                    var id = _selectedCard != null ? _selectedCard.Id : 0;
                    card = realm.Find<CardDbRealm>(id).ToCardDb();
                });

                // The currency a card payment converts into: the loaded currency matching
                // Settings.Currency, or Settings.IsoCode when none matches.
                string lastCurrency = Currencies.FirstOrDefault(x => x.Id == Settings.Currency)?.Name ?? Settings.IsoCode;

                if (_purchase?.Type != (int)PurchaseType.PurchaseAnnullment)
                {
                    if (IsWallet)
                    {
                        if (wallet == null)
                        {
                            await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources.CatCustomerV3.Strings.NoHaveWallets),
                                    null, OkText);

                            return;
                        }

                        decimal sum = 0;

                        // In mode 3 with a ZentaTo card already used, the text fields already hold
                        // the remainder, so the sum is read from them without touching AmountDec,
                        // Tip or Tax. With wallets locked outside mode 3 the sum stays 0 and the
                        // checks below pass.
                        if (IconPayVisibility == 3 && _selectedZentaToCardId != 0)
                        {
                            sum = GeneralHelper.FormatAmountDecimal(GeneralHelper.Sanitize(Amount, Currency)) +
                                GeneralHelper.FormatAmountDecimal(GeneralHelper.Sanitize(TipStore, Currency)) +
                                GeneralHelper.FormatAmountDecimal(GeneralHelper.Sanitize(TaxStore, Currency));
                        }
                        else if (!_lockWallets)
                        {
                            // Only autopay adds tip and tax; other types sum the amount alone.
                            sum = SumAll(_purchase.Type == (int)PurchaseType.PurchaseAuto);
                        }


                        // A wallet in another currency is refused in mode 3; otherwise the rate is
                        // loaded.
                        if (CurrentCurrency() != wallet.CurrencyName)
                        {
                            if (IconPayVisibility == 3)
                            {
                                await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources.CatCustomerV3.Strings.NoCurrencyCard),
                                 null, null);

                                return;
                            }

                            await LoadExchange(CurrentCurrency(), wallet.CurrencyName);
                        }
                        else
                        {
                            _exchange = 1m;
                        }
                        // _exchange is 1 when the currencies match, and stays at its last value
                        // when the rate fails to load.
                        sum *= _exchange;

                        decimal walletAmount = wallet.GetBalance();

                        // An empty wallet cannot take part in a split, so it is refused outright.
                        if (walletAmount == 0)
                        {
                            await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources.CatCustomerV3.Strings.InsufficientWalletAmount),
                                null, null);

                            return;
                        }

                        // When the wallet cannot cover the sum, the user must have a card outside
                        // the ZentaTo types to pay the rest. Otherwise the wallet pays part of it
                        // and the view switches to card selection.
                        if (walletAmount - sum < 0)
                        {

                            if (IconPayVisibility == 3)
                            {
                                await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources.CatCustomerV3.Strings.InsufficientWalletAmount),
                                null, null);

                                return;
                            }

                            if (_database.Execute(realm => realm.All<CardDbRealm>().Count(x =>
                                    x.CardTypeId != (int)CardTypeEnum.ZentaToCard && x.CardTypeId != (int)CardTypeEnum.ZentaToTestingCard)) == 0)
                            {
                                await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources
                                        .CatCustomerV3.Strings.InsufficientCardFunds),
                                    null, OkText);
                            }
                            else
                            {
                                // For example, a sum of 30 against a wallet balance of 12 leaves
                                // 18, formatted by FormatForDecimal.
                                _pendingPay = (sum - walletAmount).ToString().FormatForDecimal();

                                await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources.CatCustomerV3.Strings.SelectACardToComplete),
                                    string.Format(Utilities.GetStringResource(Resources
                                        .CatCustomerV3.Strings.CompletePayment), wallet.CurrencyName, _pendingPay),
                                    null);

                                // Reduces Amount, TaxStore and TipStore by what the wallet covers,
                                // locks wallets and publishes a zero wallet balance; the currency
                                // picker is hidden after that.
                                CalculatePushAmounts(walletAmount, true);
                                VisibilityCurrency = false;
                            }


                            // Nothing is sent yet; the user chooses a card and presses accept
                            // again.
                            return;
                        }
                    }
                    else
                    {
                        // Once wallets are locked, the second payer must be a card that is not of
                        // the ZentaTo type.
                        if (_lockWallets && (card == null || card.CardTypeId == (int)CardTypeEnum.ZentaToCard))
                        {
                            await UserDialogs.AlertAsync(PayWithValidCardString, null, OkText);
                            return;
                        }

                        // Gift mode: a ZentaTo card pays, and it must be in the purchase currency.
                        if (IconPayVisibility == (int)PayIconVisibility.Gift)
                        {
                            var cardCurrency = Currencies.FirstOrDefault(x => x.Id == card.Currency);

                            if (_purchase?.Type == (int)PurchaseType.PurchaseAuto)
                            {
                                // For autopay the purchase currency is first taken from the user's
                                // choice, so the comparison below uses it.
                                _purchase.Currency = SelectedCurrencyItem.Name;
                            }

                            if (_purchase?.Currency != cardCurrency?.Name)
                            {
                                await UserDialogs.AlertAsync(NoCurrencyCardString, null, OkText);
                                return;
                            }
                            decimal cardAmount = card.GetBalance();

                            if (_purchase?.Type == (int)PurchaseType.PurchaseAuto)
                            {
                                // Example: card balance 20 against an autopay total of 25 leaves
                                // 5, so CalculatePushAmounts moves the 20 to the card and the view
                                // asks for a second card.
                                decimal totalAutopay = SumAll();
                                // A zero balance skips the split and falls through to
                                // CanPayWithCard, which shows the recharge message.
                                if (cardAmount != 0 && cardAmount - totalAutopay < 0)
                                {
                                    CalculatePushAmounts(cardAmount, false);
                                    return;
                                }
                            }
                            else
                            {
                                // Other types compare the amount alone. For example, 50 against a
                                // card balance of 20 sets Amount to the current currency and 30,
                                // then switches to the split.
                                decimal total = Amount.ToDecimal();
                                if (cardAmount != 0 && cardAmount - total < 0)
                                {
                                    decimal subtraction = total - cardAmount;
                                    Amount = $"{CurrentCurrency()} {subtraction.ToString().FormatForDecimal()}";
                                    UpdateZentatoCardAmount(false);
                                    return;
                                }
                            }

                        }

                        // CanPayWithCard shows its own alert when it refuses the card.
                        if (CanPayWithCard(card))
                        {
                            // The card may be charged in lastCurrency, so the rate from the
                            // purchase currency is loaded when the two differ.
                            if (lastCurrency != null && CurrentCurrency() != lastCurrency)
                            {
                                await LoadExchange(CurrentCurrency(), lastCurrency);
                            }
                        }
                        else
                        {
                            return;
                        }


                    }
                }

                // For a plain autopay this refreshes AmountDec, Tip and Tax from the text fields,
                // because GetDataModel builds the request from them.
                if (_purchase?.Type == (int)PurchaseType.PurchaseAuto && _selectedZentaToCardId == 0 && !_lockWallets)
                {
                    SumAll();
                }

                // Publishes a FocusFieldMessenger with false when the form fails validation.
                if (!IsValid())
                {
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new FocusFieldMessenger(this, false));
                    return;
                }

                if (_purchase?.Type != (int)PurchaseType.PurchaseAnnullment)
                {
                    // Confirms the conversion for a wallet in another currency. For example, a
                    // target of 10 at a rate of 1.5 is shown as 15 in the wallet currency;
                    // declining aborts.
                    if (IsWallet && !_lockWallets && CurrentCurrency() != wallet?.CurrencyName)
                    {
                        var targetAmount = (AmountDec + Tip + Tax);
                        var text = GeneralHelper.TextForAmountTransfer(Utilities, $"{CurrentCurrency()} {targetAmount.ToString().FormatForDecimal()}",
                        wallet?.CurrencyName + " " + (targetAmount * _exchange).ToString().FormatForDecimal(), $"1 {CurrentCurrency()}", _exchange.ToString(), wallet?.CurrencyName);
                        if (!await UserDialogs.ConfirmHtmlAsync(text, Utilities.GetStringResource(Resources.Common.Strings.Information), OkText, CancelText))
                        {
                            return;
                        }
                    }

                    if (!IsWallet)
                    {
                        // In a split or with locked wallets, the text fields hold only the
                        // remainder, so amounts are read from them instead of from the purchase.
                        bool justWallet = _lockWallets || _selectedZentaToCardId != 0;
                        var currencies = _database.Execute(realm => realm.All<CurrencyDbRealm>().ToCurrencyList()
                            .Select(x => x.Name));

                        // A phone charge in a currency missing from the local currency table is
                        // shown converted to lastCurrency and must be confirmed.
                        if (_purchase?.Type == (int)PurchaseType.PurchasePhoneCharge && !currencies.Contains(_purchase?.Currency))
                        {
                            var aa = justWallet ? Amount.ToDecimal() : _purchase?.Amount.ToDecimal();
                            string text = GeneralHelper.TextForAmountTransfer(Utilities,
                                _purchase?.Currency + " " + aa.ToString().FormatForDecimal(), lastCurrency + " " + (aa * _exchange).ToString().FormatForDecimal(), $"1 {_purchase?.Currency}", _exchange.ToString(), lastCurrency);
                            if (!await UserDialogs.ConfirmHtmlAsync(text, Utilities.GetStringResource(Resources.Common.Strings.Information), OkText, CancelText))
                            {
                                return;
                            }
                        }

                        if (_purchase?.Type == (int)PurchaseType.PurchaseAuto && !currencies.Contains(SelectedCurrencyItem?.Name))
                        {
                            // With wallets locked, the converted amount shown is _pendingPay
                            // instead of sum times rate.
                            decimal sumOfAll = justWallet ? Amount.ToDecimal() + TaxStore.ToDecimal() + TipStore.ToDecimal() : AmountDec + Tip + Tax;
                            string amount = !_lockWallets ? (sumOfAll * _exchange).ToString().FormatForDecimal() : _pendingPay.FormatForDecimal();
                            var text = GeneralHelper.TextForAmountTransfer(Utilities,
                                $"{SelectedCurrencyItem?.Name} {sumOfAll.ToString().FormatForDecimal()}", $"{Settings.IsoCode} {amount}", $"1 {SelectedCurrencyItem?.Name}", _exchange.ToString(), Settings.IsoCode);
                            if (!await UserDialogs.ConfirmHtmlAsync(text, Utilities.GetStringResource(Resources.Common.Strings.Information), OkText, CancelText))
                            {
                                return;
                            }
                        }
                    }
                }

                // An answer that is null or has an empty Item2 ends the action. When Item1 is
                // true, Item2 is sent as is; otherwise ICryptoServices.GetDigest is applied to it.
                var auth = await AuthenticationHelper.RequestAuthenticationAsync(GetType());

                if (auth == null || string.IsNullOrEmpty(auth.Item2))
                {
                    return;
                }

                var model = GetDataModel(card == null ? 0 : card.Id, card?.Cvv, auth);

                if (_purchase?.Type != (int)PurchaseType.PurchaseAnnullment)
                {
                    // The payer check runs after authentication, so it applies to the payer chosen
                    // at that time.
                    if ((IsWallet && wallet == null) || (!IsWallet && card == null))
                    {
                        await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources
                                    .CatCustomerV3.Strings.NoHaveWallets),
                            null, OkText);

                        return;
                    }
                }

                // Autopay returns the new transaction id, which is then polled; other types return
                // a bool result.
                if (_purchase?.Type == (int)PurchaseType.PurchaseAuto)
                {
                    await ExecuteCommandAsync(() =>
                    {
                        // Any ZentaTo card in the split, or a locked wallet, sends a multi-payer
                        // transaction. Otherwise a single-payer request is sent.
                        if (_selectedZentaToCardId != 0
                            || (_lockWallets && _selectedWalletId != 0)
                            || (_selectedZentaToCardId != 0 && _selectedWalletId != 0))
                        {
                            // The multi-payer body comes from GetMultipleTransactionData and is
                            // adapted to the push format with the autopay parameters.
                            data = TransactionData.SetCustomerPushMultipleTransaction(GetMultipleTransactionData(card.Id, card.Cvv, card.CardTypeId, auth).ToPushMult(_pushParameter));
                        }
                        else
                        {
                            data = TransactionData.SetCustomerPushTransaction(model.ToPush(_pushParameter));
                        }
                    }, true);

                    if (data != null)
                    {
                        // The returned id replaces the purchase id in CheckTransactionStatus
                        // before polling starts.
                        await CheckTransactionStatus(data.HasErrors, data.Exceptions, data.Errors, data.Severiry, wallet, dataResultPay: data.Result);
                    }
                }
                else
                {
                    ServiceResult<bool> response = null;

                    // A split goes out as a multi-card transaction. Otherwise phone charges use
                    // the customer response call, and any other type goes through
                    // AnnulTransaction.
                    await ExecuteCommandAsync(() =>
                    {
                        if (_selectedZentaToCardId != 0
                            || (_lockWallets && _selectedWalletId != 0)
                            || (_selectedZentaToCardId != 0 && _selectedWalletId != 0))
                        {
                            var multiple = GetMultipleTransactionData(card.Id, card.Cvv, card.CardTypeId, auth);

                            response = TransactionData.SendTransactionMultipleCards(multiple.ToStoreCustomerMult());
                        }
                        else
                        {
                            if (_purchase?.Type == (int)PurchaseType.PurchasePhoneCharge)
                            {
                                response = TransactionData.SetCustomerResponseTransaction(model.ToStoreCustomer());
                            }
                            else
                            {
                                response = TransactionData.AnnulTransaction(model.ToAnnul());
                            }

                        }
                    }, true);


                    if (response != null)
                    {
                        await CheckTransactionStatus(response.HasErrors, response.Exceptions, response.Errors, response.Severiry, wallet, dataResult: response.Result);
                    }
                }
            }
        }

        /// <summary>
        /// Parses the text fields through Sanitize and FormatAmountDecimal. With all false only
        /// AmountDec is updated, and Tip and Tax keep their previous values. For example, Amount,
        /// tip and tax parsing to 10, 1.5 and 0.8 return 12.3.
        /// </summary>
        private decimal SumAll(bool all = true)
        {
            AmountDec = GeneralHelper.FormatAmountDecimal(GeneralHelper.Sanitize(Amount, Currency));
            if (all)
            {
                Tip = GeneralHelper.FormatAmountDecimal(GeneralHelper.Sanitize(TipStore, Currency));
                Tax = GeneralHelper.FormatAmountDecimal(GeneralHelper.Sanitize(TaxStore, Currency));
                return AmountDec + Tip + Tax;
            }
            return AmountDec;
        }

        /// <summary>
        /// An annulment sends only its transaction id and the password. Otherwise CardId is the
        /// wallet id with an empty CVV for wallets, or the card id with the base64-decoded CVV,
        /// where an empty CVV decodes to an empty array. Phone charges add the transaction id,
        /// autopay adds store, currency, amounts, services and products, and a chosen deferred plan
        /// switches the payment type.
        /// </summary>
        private CustomerTransactionAllModel GetDataModel(int id, string cvv, Tuple<bool, string> auth)
        {
            if (_purchase?.Type == (int)PurchaseType.PurchaseAnnullment)
            {
                return new CustomerTransactionAllModel
                {
                    TransactionId = _purchase.Id,
                    Password = auth.Item1 ? auth.Item2 : Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(auth.Item2)
                };
            }
            var model = new CustomerTransactionAllModel
            {
                CardId = IsWallet ? _selectedWalletId : id,
                Cvv = IsWallet ? new byte[0] : Convert.FromBase64String(string.IsNullOrEmpty(cvv) ? string.Empty : cvv),
                Password = auth.Item1 ? auth.Item2 : Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(auth.Item2),

            };
            if (_purchase?.Type == (int)PurchaseType.PurchasePhoneCharge)
            {
                model.TransactionId = _purchase.Id;
            }
            if (_purchase?.Type == (int)PurchaseType.PurchaseAuto)
            {
                model.Currency = _currencyId;
                model.StoreId = (int)_purchase.Id;
                model.Total = AmountDec + Tip + Tax;
                model.Tip = Tip;
                model.Tax = Tax;
                model.Amount = AmountDec;
                model.Service = _pushParameter.Services;
                model.Products = _purchase.Products;
            }
            // Use Deferred
            model.PaymentTypeId = (int)PaymentTypeEnum.Normal;
            if (_purchase.Deferred != 0)
            {
                model.PaymentTypeId = (int)PaymentTypeEnum.DeferredWithInterest;
                model.DeferredId = _purchase.Deferred;
            }
            return model;
        }

        /// <summary>
        /// Reduces the service answer to a status, where 0 means no final result and nothing
        /// further happens. Errors in the listed exception set still yield a status: 2066 gives
        /// Approved, the rest give Canceled. Other errors are only shown. A success is polled for
        /// phone charges and autopay and read from the bool for other types. A nonzero status leads
        /// to the annulment alert or the summary.
        /// </summary>
        private async Task CheckTransactionStatus(
            bool hasError, IList<int> exceptions,
            IList<string> errors, int severity, WalletDb wallet,
            bool? dataResult = null, long? dataResultPay = null)
        {
            bool annulmentCanceled = false;
            int status = 0;
            bool multiple = false;
            ServiceResult<TransactionStatusVm> result = null;

            if (hasError)
            {
                if (exceptions.Any(x => x == 2066 || x == 2067 || x == 2029 || x == 2063))
                {
                    bool isApproved = exceptions.Any(x => x == 2066);
                    status = isApproved ? (int)TransactionStatusEnum.Approved : (int)TransactionStatusEnum.Canceled;

                    // Only for non-autopay types does the listed-exception path set
                    // annulmentCanceled, which chooses the "previously accepted or canceled" alert
                    // for annulments.
                    if (_purchase?.Type != (int)PurchaseType.PurchaseAuto)
                    {
                        annulmentCanceled = true;
                    }

                }
                else
                {
                    ValidationHandler.Instance.ShowErrors(errors, severity, true);

                    if (_purchase?.Type != (int)PurchaseType.PurchaseAuto)
                    {
                        // Card locked or inactive
                        if (exceptions.Any(x => x == 3054) || exceptions.Any(x => x == 3108))
                        {
                            await CloseHeader();
                        }
                    }
                }
            }
            else
            {
                // An autopay answer carries the new transaction id, which the polling below needs.
                if (dataResultPay != null)
                {
                    _purchase.Id = dataResultPay.Value;
                }

                if (_purchase?.Type == (int)PurchaseType.PurchasePhoneCharge || _purchase?.Type == (int)PurchaseType.PurchaseAuto)
                {
                    // Phone charge and autopay results are polled every 5 seconds until the status
                    // is Approved or Canceled, the service answers an error or the view is
                    // destroyed. A null result keeps polling.
                    bool approved = false;
                    while (!approved && !_viewDestroyed)
                    {
                        await Task.Delay(5000);

                        result = TransactionData.TransactionStatus(_purchase.Id);

                        if (result != null)
                        {
                            if (result.HasErrors)
                            {
                                ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, true);
                                break;
                            }
                            else if (result.Result.Status == (int)TransactionStatusEnum.Approved || result.Result.Status == (int)TransactionStatusEnum.Canceled)
                            {
                                approved = true;
                                status = result.Result.Status;
                                // Multiple decides whether ShowSummaryAsync builds the multi-payer
                                // summary.
                                multiple = result.Result.Multiple;
                            }
                        }
                    }
                }
                else
                {
                    // For other types, including annulments, a true result is Approved and false
                    // is Canceled.
                    status = dataResult.Value ? (int)TransactionStatusEnum.Approved : (int)TransactionStatusEnum.Canceled;
                }
            }

            if (status != 0)
            {
                if (_purchase?.Type == (int)PurchaseType.PurchaseAnnullment)
                {
                    if (annulmentCanceled)
                    {
                        await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources.Customer.Strings.AnnulmentRequestWasPreviouslyAcceptedOrCanceled),
                       ReadyString, OkText);
                    }
                    else
                    {
                        await UserDialogs.AlertAsync(string.Format(Utilities.GetStringResource(status == (int)TransactionStatusEnum.Approved ? Resources.Customer.Strings.TransactionAnnulmentApproved : Resources.Customer.Strings.TransactionAnnulmentCanceled), _purchase.Id, _purchase.Store),
                       ReadyString, OkText);
                    }
                    await CloseHeader();
                }
                else
                {
                    _enterSummary = true;
                    // "-1" marks a failed call so that UpdateWallet and UpdateZentatoCardAmount
                    // skip writing a balance; otherwise it is the polled balance, which is null
                    // when no polling took place.
                    string balance = hasError ? "-1" : result?.Result?.Balance;
                    await ShowSummaryAsync(status, multiple, wallet, balance);
                    _enterSummary = false;
                }
            }
        }

        /// <summary>
        /// Checks run in order, and the first failure shows its alert and returns false. For
        /// example, an inactive ZentaTo card with zero balance gets the recharge message, because
        /// the balance check comes before the status check. Testing cards are refused only when the
        /// purchase is marked as not a test.
        /// </summary>
        private bool CanPayWithCard(CardDb card)
        {
            string message;

            if (card == null)
            {
                message = PleaseAddCardString;
            }
            else if (_useCard == 0 && !card.IsGiftCard)
            {
                message = StoreCantAcceptCardString;
            }
            else if (card.CardTypeId == (int)CardTypeEnum.ZentaToCard && card.GetBalance() == 0m)
            {
                message = RechargeZentaToCardString;
            }
            else if (card.StatusId != (int)CardStatusEnum.Active)
            {
                message = PayWithValidCardString;
            }
            else if (_purchase?.Test == false && card.CardTypeId == (int)CardTypeEnum.ZentaToTestingCard)
            {
                message = TestCardOnlyString;
            }
            else
            {
                return true;
            }

            UserDialogs.Alert(message, null, OkText);
            return false;
        }

        private async Task LoadExchange(string from, string to)
        {
            // A request is made when the pair differs from the last one loaded, or when the rate
            // is exactly 1.
            if (_lastExchangeCountryLoaded != from + "/" + to || _exchange == 1)
            {
                ServiceResult<ExchangeItemVm> exchange = null;

                await ExecuteCommandAsync(() =>
                {
                    exchange =
                         WalletData.CurrencyExchangeRate(from, to);
                }, true);

                if (exchange == null || exchange.HasErrors)
                {
                    if (exchange == null)
                    {
                        ValidationHandler.Instance.ShowErrors(new List<string> { Utilities.GetStringResource(Resources.Common.Strings.UnknownError) });
                    }
                    else
                    {
                        ValidationHandler.Instance.ShowErrors(exchange.Errors, exchange.Severiry, true);
                    }

                    // On failure the error is shown, and _exchange and the stored pair keep their
                    // previous values.
                    return;
                }

                _exchange = exchange.Result.Rate;
                _lastExchangeCountryLoaded = from + "/" + to;
            }
        }

        /// <summary>
        /// Falls back to the selected card when no ZentaTo card has been recorded for a split, so
        /// the balance update still has a target.
        /// </summary>
        private int TakeZentaToCardId()
        {
            if (_selectedZentaToCardId == 0)
            {
                if (_selectedCard?.CardTypeId == (int)CardTypeEnum.ZentaToCard)
                {
                    return _selectedCard?.Id ?? 0;
                }
            }
            return _selectedZentaToCardId;
        }

        /// <summary>
        /// Undoes any split state before leaving. It unlocks wallets and republishes the wallet's
        /// stored balance, and in mode 3 asks for a reload of card amounts. Then, for non-autopay
        /// purchases, it asks the service to cancel the transaction. Autopay is only closed
        /// locally.
        /// </summary>
        private async Task CancelTransactionAction()
        {
            ServiceResult<bool> data;
            // The realm is opened directly here and disposed once the two lookups are done.
            var realm = _database.GetRealm();

            if (_purchase == null)
            {
                return;
            }

            if (_lockWallets)
            {
                _lockWallets = false;

                var wallet = realm.Find<WalletDbRealm>(_selectedWalletId);

                if (wallet != null)
                {
                    Messenger.Publish(new AmountMessenger(this)
                    {
                        IsWallet = true,
                        Amount = wallet.Balance,
                        Id = wallet.Id
                    });
                }
            }

            if (IconPayVisibility == 3 && realm.Find<CardDbRealm>(_selectedZentaToCardId) != null)
            {
                Messenger.Publish(new AmountMessenger(this) { Reload = true });
            }

            realm?.Dispose();

            if (_purchase.Type != (int)PurchaseType.PurchaseAuto)
            {
                data = null;

                await ExecuteCommandAsync(() =>
                {
                    data = TransactionData.CancelTransaction(_purchase.Id);
                }, true);

                // A missing answer leaves the screen open.
                if (data == null)
                {
                    return;
                }

                if (data.HasErrors)
                {
                    ValidationHandler.Instance.ShowErrors(data.Errors, data.Severiry, true);

                    // Errors stop the close unless their exception is in the same set that
                    // CheckTransactionStatus treats as a final status.
                    if (!data.Exceptions.Any(x => x == 2066 || x == 2067 || x == 2029 || x == 2063))
                    {
                        return;
                    }
                }


                // For a phone charge started from another app, the stored data is returned: on
                // Android it is deserialized to ExternalDataModel, and on iOS the raw string is
                // passed.
                if (_purchase.Type == (int)PurchaseType.PurchasePhoneCharge && !string.IsNullOrEmpty(Settings.ExternalAppData))
                {
                    if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
                    {
                        var sent = Mvx.IoCProvider.Resolve<IMvxJsonConverter>().DeserializeObject<ExternalDataModel>(Settings.ExternalAppData);
                        _interactionExternal.Raise(sent);
                    }
                    else
                    {
                        var sent = Settings.ExternalAppData;
                        _interactionIosExternal.Raise(sent);
                    }
                }


            }
            await CloseHeader();
        }

        /// <summary>
        /// A close that must happen reloads amounts and closes through the base class; any other
        /// close runs the same cancel flow as the reject button.
        /// </summary>
        public override async Task OnCloseMessage(CloseMessenger close)
        {
            if (close.MustClose)
            {
                Messenger.Publish(new AmountMessenger(this) { Reload = true });
                await base.OnCloseMessage(close);
            }
            else
            {
                await CancelTransactionAction();
            }
        }

        /// <summary>
        /// Moves what a card or wallet covers out of the amount fields, first from the amount, then
        /// tax, then tip. For a wallet the amount is converted first. For example, AmountDec 20 at
        /// a rate of 1.5 is 30 in wallet units; against a balance of 12 it leaves 18, and Amount
        /// becomes 18 / 1.5 = 12. Phone charges paid by wallet keep the currency prefix in Amount.
        /// </summary>
        private void CalculatePushAmounts(decimal cardAmount, bool isWallet)
        {
            decimal subtraction = isWallet ? (AmountDec * _exchange) - cardAmount : AmountDec - cardAmount;

            if (subtraction > 0)
            {
                Amount = isWallet && _purchase?.Type == (int)PurchaseType.PurchasePhoneCharge
                    ? $"{CurrentCurrency()} {(subtraction / _exchange).ToString().FormatForDecimal()}"
                    : (isWallet ? subtraction / _exchange : subtraction).ToString().FormatForDecimal();
            }
            else
            {
                // Covered amount spills over into tax, then tip. For example, with AmountDec 10,
                // Tax 2, Tip 3 and card balance 13, 3 is left after the amount, tax becomes 0 with
                // 1 left, and TipStore becomes 2. With a balance of 11, TaxStore becomes 1 and the
                // tip is untouched.
                Amount = "0.00";
                cardAmount = isWallet ? Math.Abs(subtraction) / _exchange : Math.Abs(subtraction);
                subtraction = Tax - cardAmount;

                if (subtraction > 0)
                {
                    TaxStore = subtraction.ToString().FormatForDecimal();
                }
                else
                {
                    TaxStore = "0.00";
                    cardAmount = Math.Abs(subtraction);
                    subtraction = Tip - cardAmount;

                    if (subtraction > 0)
                    {
                        TipStore = subtraction.ToString().FormatForDecimal();
                    }
                }
            }

            // After a split the amount can no longer be edited; wallets are locked only when the
            // wallet paid.
            AmountEnabled = false;

            if (isWallet)
            {
                _lockWallets = true;
            }

            UpdateZentatoCardAmount(isWallet);
        }

        /// <summary>
        /// Builds a two-entry payer list. With both a ZentaTo card and a wallet, the card comes
        /// first and the wallet second. Otherwise the first entry is the ZentaTo card or the
        /// wallet, and the second is the given card with its decoded CVV and type. Autopay adds its
        /// amounts and currency; other types carry only the transaction id.
        /// </summary>
        private CustomerTransactionAllModel GetMultipleTransactionData(int id, string cvv, int type, Tuple<bool, string> auth)
        {
            CustomerTransactionAllModel multiple = new CustomerTransactionAllModel
            {
                Password = auth.Item1 ? auth.Item2 : Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(auth.Item2)
            };

            if (_purchase?.Type != (int)PurchaseType.PurchaseAuto)
            {
                multiple.TransactionId = _purchase.Id;
            }
            else
            {
                multiple.Amount = AmountDec;
                multiple.Currency = SelectedCurrencyItem.Id;
                multiple.StoreId = _storeId;
                multiple.Tax = Tax;
                multiple.Tip = Tip;
                multiple.Total = AmountDec + Tax + Tip;
            }
            multiple.Cards = new List<PaymentCardVm> { new PaymentCardVm
            {
                // The first payer is the ZentaTo card when one is set, otherwise the wallet. Both
                // are tagged as TakeFromWallet.
                CardId = _selectedZentaToCardId != 0 ? _selectedZentaToCardId : _selectedWalletId,
                Type = (int)TransactionTypeEnum.TakeFromWallet
            } };

            if (_selectedZentaToCardId != 0 && _selectedWalletId != 0)
            {
                multiple.Cards.Add(new PaymentCardVm
                {
                    CardId = _selectedWalletId,
                    Type = (int)TransactionTypeEnum.TakeFromWallet
                });
            }
            else
            {
                multiple.Cards.Add(new PaymentCardVm
                {
                    CardId = id,
                    Cvv = Convert.FromBase64String(string.IsNullOrEmpty(cvv) ? string.Empty : cvv),
                    Type = type
                });
            }

            return multiple;
        }

        /// <summary>
        /// After a payment it writes the returned balance to the card from TakeZentaToCardId and
        /// publishes the change. "-1" or a missing card skips the write and the message. Annulments
        /// only ask for a reload.
        /// </summary>
        private void UpdateZentatoCardAmount(string balance, bool isAnnull)
        {
            if (!isAnnull)
            {
                _database.Execute(realm =>
                {
                    var card = realm.Find<CardDbRealm>(TakeZentaToCardId());

                    if (card != null && balance != "-1")
                    {
                        realm.Write(() =>
                        {
                            card.Balance = balance;
                        });
                        Messenger.Publish(new AmountMessenger(this));
                    }
                });
            }
            else
            {
                Messenger.Publish(new AmountMessenger(this) { Reload = true });
            }
        }

        /// <summary>
        /// Publishes a zero balance in the selected currency for the payer just used, with id 0 for
        /// wallets. For a card it also switches the screen to choosing a second card and alerts
        /// with RemainingAmount, which reads the reduced fields.
        /// </summary>
        private void UpdateZentatoCardAmount(bool isWallet)
        {
            string balance = SelectedCurrencyItem.Name + " 0.00";

            if (!isWallet)
            {
                AcceptText = ChooseCardString;
                IconPayVisibility = (int)PayIconVisibility.Both;
                RaisePropertyChanged(() => AcceptEnabled);
                // The card just used becomes the first payer of the split, which
                // TakeZentaToCardId and GetMultipleTransactionData rely on.
                _selectedZentaToCardId = _selectedCard?.Id ?? 0;
                UserDialogs.Alert(Utilities.GetStringResource(Resources.CatCustomerV3.Strings.SelectACardToComplete),
                                      string.Format(Utilities.GetStringResource(Resources.CatCustomerV3.Strings.CompletePayment), SelectedCurrencyItem.Name, RemainingAmount()), null);
            }

            Messenger.Publish(new AmountMessenger(this)
            {
                IsWallet = isWallet,
                Amount = balance,
                Id = isWallet ? 0 : _selectedCard?.Id ?? 0
            });
        }

        /// <summary>
        /// Locked wallets are written as zero because their whole balance went into the split. An
        /// unlocked wallet payment stores the returned balance, normalized through ToDecimal and
        /// FormatForDecimal, unless it is "-1". The message asks for a reload when a ZentaTo card
        /// was part of the split.
        /// </summary>
        private void UpdateWallet(WalletDb wallet, string balance)
        {
            bool change = false;

            if (wallet == null)
            {
                return;
            }

            if (_lockWallets)
            {
                _database.Execute(realm =>
                {
                    var w = realm.Find<WalletDbRealm>(wallet.Id);

                    realm.Write(() =>
                    {
                        w.Balance = 0.ToString().FormatForDecimal();
                    });
                    change = true;
                });
            }
            else if (IsWallet && balance != "-1")
            {
                _database.Execute(realm =>
                {
                    var w = realm.Find<WalletDbRealm>(wallet.Id);

                    realm.Write(() =>
                    {
                        w.Balance = balance.ToDecimal().ToString().FormatForDecimal();
                    });
                    change = true;
                });
            }


            if (change)
            {
                Messenger.Publish(new AmountMessenger(this)
                {
                    IsWallet = true,
                    Reload = _selectedZentaToCardId != 0
                });
            }
        }

        /// <summary>
        /// Builds the summary model: a single one from local data, or a multi-payer one from
        /// TransactionMultipleById. If that lookup fails, respo stays null and CloseHeader closes
        /// without opening a summary.
        /// </summary>
        private async Task ShowSummaryAsync(int statusId, bool multiple, WalletDb wallet, string balance = null)
        {
            PurchaseBaseModel respo = null;

            if (!multiple)
            {
                respo = new PurchaseSummaryModel
                {
                    Store = StoreName,
                    Id = _purchase.Id,
                    StatusId = statusId,
                    Image = _purchase.Image,
                    Type = _purchase.Type,
                    Test = _purchase.Test,
                    Currency = CurrentCurrency()
                };
            }
            else
            {
                var vm = TransactionData.TransactionMultipleById(_purchase.Id);

                if (vm == null || vm.HasErrors)
                {
                    if (vm != null)
                    {
                        ValidationHandler.Instance.ShowErrors(vm.Errors, 0, true);
                    }
                }
                else
                {
                    respo = new PurchaseSummaryMultipleModel
                    {
                        Store = StoreName,
                        Id = _purchase.Id,
                        StatusId = statusId,
                        Image = _purchase.Image,
                        Test = _purchase.Test,
                        Date = TransactionDate,
                        Currency = CurrentCurrency(),
                        PaymentType = (int)PaymentTypeEnum.Normal,
                        Type = _purchase.Type,
                        ShowVoucher = vm.Result.ShowVoucher,
                        Reference = vm.Result.Ref
                    };

                    (respo as PurchaseSummaryMultipleModel).Amount = CurrentCurrency() + " " + vm.Result.Amount.ToString().FormatForDecimal();
                    (respo as PurchaseSummaryMultipleModel).Message = vm.Result.Message;
                    (respo as PurchaseSummaryMultipleModel).Reversed = vm.Result.Reversed;

                    var trans = new List<PurchaseSummaryMultipleItem>();


                    foreach (var item in vm.Result.Transactions)
                    {
                        trans.Add(new PurchaseSummaryMultipleItem
                        {
                            Amount = item.Amount,
                            AuthorizatioNumber = item.Auth,
                            Brand = !string.IsNullOrEmpty(item.Pan) && (item.Pan.ToLower() == "wallet" || item.Pan.ToLower().Contains("billetera"))
                              ? -1 : item.BrandId,
                            BrandVisibility = !string.IsNullOrEmpty(item.Pan) && (item.Pan.ToLower() == "wallet" || item.Pan.ToLower().Contains("billetera"))
                                ? true : item.CardType == (int)CardTypeEnum.ZentaToCard ? false : !string.IsNullOrEmpty(item.Pan),
                            CardPan = item.Pan,
                            Message = item.Message,
                            TransactionNumber = item.Id.ToString(),
                            CardType = item.CardType,
                            IsGift = vm.Result.Gift,
                            ShowVoucher = item.ShowVoucher
                        });
                    }

                    (respo as PurchaseSummaryMultipleModel).Transactions = trans;
                }
            }

            // The balance is written back before closing: closing makes the home screen select its card again,
            // which would change the card this payment used.
            if (IsWallet || _lockWallets)
            {
                UpdateWallet(wallet, balance);
            }
            else
            {
                // True only for annulments, so that case gets a reload instead of a balance write.
                UpdateZentatoCardAmount(balance, _purchase.Type != (int)PurchaseType.PurchaseAuto && _purchase.Type == (int)PurchaseType.PurchaseAnnullment);
            }

            await CloseHeader(respo);
        }

        /// <summary>
        /// Sets IsBusy so OnPurchaseReceived ignores messages while closing. The analytics event
        /// and the summary navigation happen only after a successful close and only when a summary
        /// model is given. On iOS the subscriptions are dropped afterwards.
        /// </summary>
        private async Task CloseHeader(PurchaseBaseModel purchase = null)
        {
            IsBusy = true;

            if (await NavigationService.Close(this))
            {
                IsBusy = false;

                if (purchase != null)
                {
                    SendFirebaseEvent();

                    if (purchase is PurchaseSummaryMultipleModel)
                    {
                        await NavigationService.Navigate<Transactions.TransactionSummaryMultipleViewModel, PurchaseSummaryMultipleModel>(purchase as PurchaseSummaryMultipleModel);
                    }
                    else
                    {
                        await NavigationService.Navigate<Voucher.TransactionSummaryViewModel, PurchaseSummaryModel>(purchase as PurchaseSummaryModel);
                    }
                }
            }

            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
            {
                DisponseTokes();
            }
        }

        /// <summary>
        /// Tokens are set to null after disposal, so a second call does nothing and ViewCreated can
        /// subscribe again.
        /// </summary>
        private void DisponseTokes()
        {
            _tokenPurchase?.Dispose();
            _tokenCard?.Dispose();
            _tokenDeferred?.Dispose();
            _tokenPurchase = _tokenCard = _tokenDeferred = null;
        }

        /// <summary>
        /// Autopay reports the decimal total and other types the sanitized Amount text. pay_form is
        /// "both" when wallets are locked, then "wallet" or "card". Only autopay and phone charges
        /// send an event, and the tip is added only when it is not zero.
        /// </summary>
        private void SendFirebaseEvent()
        {
            var amount = _purchase != null && _purchase.Type == (int)PurchaseType.PurchaseAuto ? (AmountDec + Tax + Tip).ToString() : GeneralHelper.Sanitize(Amount, Currency);

            var values = new Dictionary<string, object>
            {
                { "pay_form", _lockWallets ? "both" : IsWallet ? "wallet" : "card" },
                { "amount", amount }
            };

            if (_purchase.Type == (int)PurchaseType.PurchaseAuto)
            {
                if (Tip != 0)
                {
                    values.Add("tip", Tip.ToString());
                }
                Utilities.SendFirebaseEvent("confirm_autopay", values);
            }

            if (_purchase.Type == (int)PurchaseType.PurchasePhoneCharge)
            {
                Utilities.SendFirebaseEvent("confirm_pay", values);
            }
        }

        /// <summary>
        /// Records the card and whether the store accepts it. Outside annulments a ZentaTo card
        /// switches to gift mode unless a split is already in mode 3, which only changes the button
        /// text; other cards reset the look through ChangeBackgrounds. Choosing a card clears the
        /// wallet unless wallets are locked.
        /// </summary>
        private void ChangePayFunction(CardModel card, bool useCard)
        {
            _selectedCard = card;
            _useCard = useCard ? 1 : 0;

            if (card.CardTypeId == (int)CardTypeEnum.ZentaToCard && _purchase?.Type != (int)PurchaseType.PurchaseAnnullment)
            {
                if (IconPayVisibility != 3)
                {
                    AcceptText = UseItString;
                    BackgroundColor = CoreConstants.ApprovedColor;
                    IconPayVisibility = (int)PayIconVisibility.Gift;
                }

                if (IconPayVisibility == 3)
                {
                    AcceptText = ChooseCardString;
                }
            }
            else
            {
                ChangeBackgrounds();
            }

            RaisePropertyChanged(() => AcceptEnabled);

            if (!_lockWallets)
            {
                _selectedWalletId = 0;
            }


        }

        /// <summary>
        /// Returns to the verified mode unless a split is in mode 3, and sets the button text and
        /// background by purchase type; autopay keeps its current background.
        /// </summary>
        private void ChangeBackgrounds()
        {
            if (IconPayVisibility != 3)
            {
                IconPayVisibility = (int)PayIconVisibility.Verified;
            }
            AcceptText = _purchase?.Type == (int)PurchaseType.PurchaseAnnullment ? AnnulString : PayString;

            if (_purchase?.Type == (int)PurchaseType.PurchasePhoneCharge)
            {
                BackgroundColor = CoreConstants.ApprovedColor;
            }

            if (_purchase?.Type == (int)PurchaseType.PurchaseAnnullment)
            {
                BackgroundColor = CoreConstants.CanceledColor;
            }
        }

        /// <summary>
        /// Applies a card or wallet choice from the home screen. The amount is copied only outside
        /// mode 3, so a split remainder is not overwritten. The wallet id is applied after
        /// ChangePayFunction, because that call clears the wallet. Deferred is always copied, so a
        /// message with 0 drops a chosen plan.
        /// </summary>
        private void OnCardChange(CardChangeMessenger obj)
        {
            if (!obj.Amount.IsNullOrEmpty() && IconPayVisibility != 3)
            {
                Amount = obj.Amount;
            }

            IsWallet = obj.IsWallet;

            if (obj.Card != null)
            {
                ChangePayFunction(obj.Card, obj.UseCard);
            }

            if (obj.WalletId != 0)
            {
                _selectedWalletId = obj.WalletId;
                ChangeBackgrounds();
                RaisePropertyChanged(() => AcceptEnabled);
            }

            if (obj.Deferred != 0)
            {
                BackgroundColor = CoreConstants.ApprovedColor;
            }

            _purchase.Deferred = obj.Deferred;
        }

        protected override void OnCurrencyChange(int value)
        {
            base.OnCurrencyChange(value);

            // Once a phone charge currency is chosen, the selector is hidden.
            if (_purchase?.Type == (int)PurchaseType.PurchasePhoneCharge && VisibilityCurrency)
            {
                VisibilityCurrency = false;
            }
        }

        private async Task OnPurchaseReceived(PurchaseMessenger purchase)
        {
            // Messages are ignored while the view is busy, such as during CloseHeader.
            if (IsBusy)
            {
                return;
            }
            if (_purchase?.Type == (int)PurchaseType.PurchasePhoneCharge)
            {
                // Only a canceled phone charge closes the view, and not while the summary is being
                // shown.
                if (purchase?.StatusId == (int)TransactionStatusEnum.Canceled && !_enterSummary)
                {
                    await CloseHeader();
                }
            }
        }

        /// <summary>
        /// Sums the text fields as they now stand. After a split this is the part still to pay, for
        /// example amount 30 with empty tip and tax gives 30.
        /// </summary>
        private string RemainingAmount()
        {
            var amount = Amount.ToDecimal();
            var tip = TipStore.ToDecimal();
            var tax = TaxStore.ToDecimal();
            var result = amount + tip + tax;
            return result.ToString().FormatForDecimal();
        }

        protected override void ShowCurrencies()
        {
            // Currencies are hidden only for autopay or annulment purchases that arrive with an
            // amount; every other case shows them.
            if (_purchase == null || !_purchase.Amount.IsNotNullOrEmpty() ||
                (_purchase.Type != (int)PurchaseType.PurchaseAuto && _purchase.Type != (int)PurchaseType.PurchaseAnnullment))
            {
                base.ShowCurrencies();
            }
        }

        /// <summary>
        /// Phone charges keep the purchase's own currency; every other type uses the selected
        /// currency.
        /// </summary>
        private string CurrentCurrency() => _purchase?.Type == (int)PurchaseType.PurchasePhoneCharge
            ? _purchase?.Currency
            : SelectedCurrencyItem?.Name;

        /// <summary>
        /// Opens deferred-plan selection for the selected card. Plans depend on the sum, so the
        /// cache key holds the sum in cents and the card id, and a miss loads them through
        /// CardHelper. An empty list gets an id-0 "normal pay" entry for the card. The chosen plan
        /// is applied through OnCardChange and its period published.
        /// </summary>
        private async Task OnNavigateDeferred(DeferredMessenger obj)
        {
            var sum = SumAll(true);

            if (!IsValid() || obj.CardId == 0 || _selectedCard == null)
            {
                // On iOS an invalid form or missing card republishes the deferred control as
                // enabled before returning.
                if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
                {
                    Messenger.Publish(new DeferredEnableMessenger(this) { Enable = true });
                }
                return;
            }

            _deferredsByCard.TryGetValue(new Tuple<long, int>((long)(sum * 100m), _selectedCard.Id), out List<DeferredDbRealm> ListRealm);

            bool isLoaded = false;

            if (ListRealm == null)
            {
                var list = await CardHelper.LoadDeferreds(this, 0, _storeId, SelectedCurrencyItem.Name, (long)(sum * 100m));
                if (list == null)
                {
                    // A failed load returns without re-enabling the control or opening the
                    // selection.
                    return;
                }
                ListRealm = list.Item1;
                isLoaded = true;
            }

            if (!ListRealm.Any())
            {
                ListRealm.Add(new DeferredDbRealm
                {
                    Id = 0,
                    Description = Utilities.GetStringResource(Resources.Customer.Strings.NoDeferredNormalPay),
                    Period = 0,
                    DeferredByProcessorId = 0,
                    CardId = _selectedCard.Id
                });
            }

            if (isLoaded)
            {
                var key = new Tuple<long, int>((long)(sum * 100m), _selectedCard.Id);

                if (_deferredsByCard.ContainsKey(key))
                {
                    _deferredsByCard[key] = ListRealm;
                }
                else
                {
                    _deferredsByCard.Add(key, ListRealm);
                }
            }

            // Cached lists may hold plans for several cards, so only those of the selected card
            // are offered.
            var deferreds = ListRealm.Where(x => x.CardId == _selectedCard?.Id).ToList();

            var list2 = new DeferredList { DeferredId = obj.DeferredSelected, Deferreds = deferreds };

            var result = await NavigationService.Navigate<Transactions.DeferredSelectionViewModel, DeferredList, Model.Navigation.DeferredModel>(list2);

            if (result != null && _purchase != null)
            {
                OnCardChange(new CardChangeMessenger(this, false) { Deferred = result.Id, UseCard = _useCard != 0 });
                Messenger.Publish(new AmountMessenger(this) { Deferred = result.Period });
            }
        }

        /// <summary>
        /// Plans were loaded for a specific sum, so any change to amount, tip or tax resets a
        /// chosen plan to 0 and tells the home screen.
        /// </summary>
        protected override void OnAmountChange()
        {
            if (_purchase.Deferred != 0)
            {
                _purchase.Deferred = 0;
                Messenger.Publish(new AmountMessenger(this) { Deferred = 0 });
            }

        }

        #endregion
    }
}
