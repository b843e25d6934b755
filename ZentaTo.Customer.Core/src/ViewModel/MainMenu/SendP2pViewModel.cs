/*
 * A view model for a peer-to-peer money transfer screen that runs in one of two modes: sending
 * money to a contact, or accepting or declining a request that was received. RealPrepare reads the
 * navigation parameter and sets the display names, images, card filter, selected card, transaction
 * id and amount that the commands read later, so it must run before they do.
 * AcceptTransactionAction checks the chosen card, validates, asks for authentication and then
 * calls SendP2PTransaction or AcceptP2P. CancelTransactionAction declines a received request
 * through CancelP2P. Messenger subscriptions keep the selected card in step and close the screen
 * when a purchase is approved.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FluentValidation.Attributes;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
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
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Customer.Vm;
using Realms;
using System.Collections.Generic;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using CommonStrings = ZentaTo.Resources.Common.Strings;
using Strings = ZentaTo.Resources.CatCustomerV3.Strings;
using CustomerStrings = ZentaTo.Resources.Customer.Strings;

namespace ZentaTo.Customer.Core.ViewModel.MainMenu
{
    [Validator(typeof(SendP2pViewModelValidator))]
    public class SendP2pViewModel : BasePaymentViewModel<P2PSendOrReceiveModel>
    {
        #region Attributes

        /// <summary>
        /// Avatar transformations built by ChangeTransformationColor, one list per side of the
        /// transfer.
        /// </summary>
        private List<ITransformation> _senderTransformations;
        private List<ITransformation> _receiverTransformations;

        private string _senderP2P;
        private string _receiver;
        private string _senderImage;
        private string _receiverImage;
        /// <summary>
        /// Member id of the contact; set only in send mode and sent as ReceiverId.
        /// </summary>
        private string _receiverId;
        /// <summary>
        /// Received amount text; ShowCurrencies strips the currency text from it through
        /// RemoveSymbol before showing it.
        /// </summary>
        private string _amountP;
        /// <summary>
        /// Currency name of a received request; ShowCurrencies matches it against
        /// Currencies[].Name.
        /// </summary>
        private string _currencyP;
        private bool _receiveP2pEnable;
        /// <summary>
        /// True when the parameter carries a Sender object. Almost every send-or-receive choice in
        /// this class branches on it.
        /// </summary>
        public bool Sender;
        /// <summary>
        /// Holds parameter.Sender.TypeTransaction in send mode and the Receiver enum value
        /// otherwise. The accept, cancel and currency logic branch on this field, not on Sender.
        /// </summary>
        private int _selectedAction;
        /// <summary>
        /// Card used for the transfer; set from the parameter and replaced whenever a
        /// CardChangeMessenger carries a card.
        /// </summary>
        private int _selectedCardId;
        private MvxSubscriptionToken _token;
        private MvxSubscriptionToken _tokenPurchase;
        /// <summary>
        /// Id of the received transaction; used for AcceptP2P, CancelP2P and CardsForReceiveP2P.
        /// </summary>
        private long _transactionId;
        /// <summary>
        /// Sanitized amount as a decimal; set before validation and set again in the send branch.
        /// </summary>
        public decimal _amountDec;
        #endregion

        #region Properties

        public string SendString => Utilities.GetStringResource(Strings.SendNow).ToUpper();
        public string AcceptString => Utilities.GetStringResource(CommonStrings.Accept).ToUpper();
        /// <summary>
        /// Sender is a plain field, so RealPrepare raises a change for this property by hand after
        /// setting Sender.
        /// </summary>
        public override string RejectString => Sender ? Utilities.GetStringResource(CommonStrings.Cancel).ToUpper() : Utilities.GetStringResource(CommonStrings.Decline).ToUpper();

        public string SenderP2p { get => _senderP2P; set => SetProperty(ref _senderP2P, value); }
        public string ReceiverP2p { get => _receiver; set => SetProperty(ref _receiver, value); }
        public string SenderImage { get => _senderImage; set => SetProperty(ref _senderImage, value); }
        public string ReceiverImage { get => _receiverImage; set => SetProperty(ref _receiverImage, value); }
        public List<ITransformation> SenderTransformations { get => _senderTransformations; set => SetProperty(ref _senderTransformations, value); }
        public List<ITransformation> ReceiverTransformations { get => _receiverTransformations; set => SetProperty(ref _receiverTransformations, value); }
        public bool ReceiveP2pEnable { get => _receiveP2pEnable; set => SetProperty(ref _receiveP2pEnable, value); }

        #endregion

        #region Overrides
        public override void Prepare()
        {
            base.Prepare();
            // Default background; RealPrepare replaces it once the mode is known.
            BackgroundColor = CoreConstants.OrangeLight;
        }
        /// <summary>
        /// Every assignment here picks one of two sources based on Sender. The send side takes the
        /// current client from Settings and the contact from parameter.Sender. The receive side
        /// takes the requester from parameter.Receiver.Store and the client from Settings.
        /// </summary>
        protected override void RealPrepare(P2PSendOrReceiveModel parameter)
        {
            _token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<CardChangeMessenger>(OnCardChange);
            Sender = parameter.Sender != null;
            RaisePropertyChanged(() => RejectString);
            // A received request always maps to the Receiver action, whatever the parameter holds.
            _selectedAction = Sender ? parameter.Sender.TypeTransaction : (int)TransactionUserTypeEnum.Receiver;
            var currentDate = DateTime.Now.ToUniversalTime();
            TransactionDate = Sender ? currentDate.ToLocalStringDateFormat(string.Empty, Culture) : parameter.Receiver.DateTime;
            SenderP2p = Sender ? TransformName(Settings.ClientName, Settings.ClientLastName) : TransformName(parameter.Receiver.Store);
            SenderImage = Sender ? Settings.Image.UrlForImage(150, null) : parameter.Receiver.Image;
            ReceiverP2p = Sender ? TransformName(parameter.Sender.Name) : TransformName(Settings.ClientName, Settings.ClientLastName);
            ReceiverImage = Sender ? parameter.Sender.Image.UrlForImage(150, null) : Settings.Image.UrlForImage(150, null);
            AcceptText = Sender ? SendString : AcceptString;
            ChangeTransformationColor();
            BackgroundColor = Sender ? CoreConstants.OrangeLight : CoreConstants.ApprovedColor;
            ReceiveP2pEnable = Sender;
            // List of card ids allowed for this transfer. Null means no restriction, and the
            // accept check skips it. In receive mode a null list is fetched later in
            // ShowCurrencies.
            _filter = Sender ? parameter.Sender.Cards : parameter.Receiver.Cards;
            // The selected card is an int on the sender model but an object with an Id on the
            // receiver model.
            _selectedCardId = Sender ? parameter.Sender.SelectedCard : parameter.Receiver.SelectedCard.Id;
            if (parameter.Sender != null)
            {
                _receiverId = parameter.Sender.IdMember;
            }
            else
            {
                _transactionId = parameter.Receiver.Id;
                _currencyP = parameter.Receiver.Currency;
                _amountP = parameter.Receiver.Amount;
            }
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            // Purchase notifications let the screen close when a received transfer is approved
            // elsewhere.
            _tokenPurchase = Messenger.Subscribe<PurchaseMessenger>(async x => await OnPurchaseReceived(x));
            LoadCurrencyCommand.Execute(null);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Disposing the tokens stops card and purchase handlers from running after the view is
            // gone.
            _token?.Dispose();
            _token = null;
            _tokenPurchase?.Dispose();
            base.ViewDestroy(viewFinishing);
        }

        #endregion

        #region Methods

        /// <summary>
        /// A message without a card leaves the current selection unchanged.
        /// </summary>
        private void OnCardChange(CardChangeMessenger obj)
        {
            if (obj.Card != null)
            {
                _selectedCardId = obj.Card.Id;
            }
        }

        /// <summary>
        /// Each read of these properties builds a new command instance.
        /// </summary>
        public IMvxAsyncCommand AcceptTransactionCommand => new MvxAsyncCommand(AcceptTransactionAction);
        public IMvxAsyncCommand CancelTransactionCommand => new MvxAsyncCommand(CancelTransactionAction);

        private async Task AcceptTransactionAction()
        {
            // The card is looked up in Realm by id and converted inside Execute; a missing id
            // gives a null card.
            var card = RealmDatabaseServices.Instance.Execute(realm => realm.Find<CardDbRealm>(_selectedCardId).ToCardDb());

            // The invalid-card alert only shows when StatusId is exactly 0. A null card makes the
            // comparison true, so it goes through the filter and status checks below instead.
            if (card?.StatusId != 0)
            {
                // Rejects a card that is not in a non-null filter. The message differs between
                // receiving and sending.
                if (_filter != null && _filter.All(x => x != _selectedCardId))
                {
                    await UserDialogs.AlertAsync(_selectedAction == (int)TransactionUserTypeEnum.Receiver ? CantAcceptWithThisCardString : Utilities.GetStringResource(Strings.PayWithValidCard), null, OkText, false, false, false);
                    return;
                }

                // Any status other than 3 is refused with the valid-card message.
                if (card?.StatusId != 3)
                {
                    await UserDialogs.AlertAsync(PayWithValidCardString, null, OkText, false, false, false);
                    return;
                }
            } else
            {
                await UserDialogs.AlertAsync(Utilities.GetStringResource(CustomerStrings.Invalid_Card), null, OkText, false, false, false);
                return;
            }

            // Amount is sanitized against Currency and converted to a decimal before IsValid runs.
            _amountDec = GeneralHelper.FormatAmountDecimal(GeneralHelper.Sanitize(Amount, Currency));

            if (!IsValid())
            {
                // On validation failure a FocusFieldMessenger is published with false, and nothing
                // is sent.
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new FocusFieldMessenger(this, false));
                return;
            }

            var authenticationResult = await AuthenticationHelper.RequestAuthenticationAsync(GetType());

            // A null result or an empty secret means authentication did not finish; the action
            // stops without a message.
            if (authenticationResult == null || string.IsNullOrEmpty(authenticationResult.Item2))
            {
                return;
            }

            // The send branch builds SendP2PParamVm, converting coordinates to decimal. The accept
            // branch passes them as they are.
            if (_selectedAction == (int)TransactionUserTypeEnum.Sender)
            {
                var sanitize = GeneralHelper.Sanitize(Amount, Currency);
                _amountDec = sanitize.ToDecimal();
                var transaction = new SendP2PParamVm
                {
                    Amount = _amountDec,
                    CardId = _selectedCardId,
                    CurrencyId = CurrencyId,
                    Lat = Convert.ToDecimal(Settings.MobileLatitude),
                    Lng = Convert.ToDecimal(Settings.MobileLongitude),
                    ReceiverId = _receiverId,
                    Password = authenticationResult.Item1 ? authenticationResult.Item2 : Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(authenticationResult.Item2)
                };
                ServiceResult<int> data = null;
                // ExecuteCommandAsync runs the service call; if data is still null afterwards, no
                // result was stored and the action ends quietly.
                await ExecuteCommandAsync(() => { data = TransactionData.SendP2PTransaction(transaction); }, true);
                if (data == null)
                {
                    return;
                }
                if (data.HasErrors)
                {
                    // Server errors are shown and the view stays open so the user can retry.
                    ValidationHandler.Instance.ShowErrors(data.Errors, data.Severiry, true);
                    return;
                }
                await CloseView();
            }
            else
            {
                var transaction = new AcceptP2PParamVm
                {
                    TransactionId = _transactionId,
                    CardId = _selectedCardId,
                    Lat = Settings.MobileLatitude,
                    Lng = Settings.MobileLongitude,
                    Password = authenticationResult.Item1 ? authenticationResult.Item2 : Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(authenticationResult.Item2)
                };
                ServiceResult<bool> data = null;
                await ExecuteCommandAsync(() => { data = TransactionData.AcceptP2P(transaction); }, true);
                if (data == null)
                {
                    return;
                }
                if (data.HasErrors)
                {
                    // For these three exception codes the view closes without showing the errors.
                    // Any other error is displayed.
                    if (data.Exceptions.Any(x => x == 2067 || x == 2029 || x == 2063))
                    {
                        await CloseView();
                        return;
                    }
                    ValidationHandler.Instance.ShowErrors(data.Errors, data.Severiry, true);
                    return;
                }

                // The server answers true or false, and each answer gets its own alert naming
                // ReceiverP2p. The view closes in both cases.
                if (data.Result)
                {
                    await UserDialogs.AlertAsync(string.Format(Utilities.GetStringResource(CustomerStrings.TransactionP2PApproved), ReceiverP2p), null, OkText, false, false, false);
                }
                else
                {
                    await UserDialogs.AlertAsync(string.Format(Utilities.GetStringResource(CustomerStrings.TransactionP2PCanceled), ReceiverP2p), null, OkText, false, false, false);
                }
                await CloseView();
            }
        }

        private async Task CancelTransactionAction()
        {
            // Only a received request is declined on the server. In send mode cancelling just
            // closes the view. Error code 2029 is treated like success and still closes.
            if (_selectedAction == (int)TransactionUserTypeEnum.Receiver)
            {
                ServiceResult<bool> data = null;
                await ExecuteCommandAsync(() => { data = TransactionData.CancelP2P(_transactionId); }, true);
                if (data == null)
                {
                    return;
                }
                if (data.HasErrors)
                {
                    if (!data.Exceptions.Any(x => x == 2029))
                    {
                        ValidationHandler.Instance.ShowErrors(data.Errors, data.Severiry, true);
                        return;
                    }
                }
                await CloseView();
            }
            else
            {
                await CloseView();
            }
        }

        /// <summary>
        /// Closing the screen through the messenger goes through the same path as pressing reject,
        /// so a received request is declined.
        /// </summary>
        public override async Task OnCloseMessage(CloseMessenger close)
        {
            await CancelTransactionAction();
        }

        /// <summary>
        /// Shortens a name to an initial plus one word. With name "alpha beta" and no lastName the
        /// result is "a. beta". With lastName "gamma delta" it is "a. gamma". Null or empty input
        /// is returned unchanged.
        /// </summary>
        private string TransformName(string name, string lastName = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            name = name.Trim();
            var result = string.Empty;
            var words = name.Split(' ');
            // After Trim a non-empty name cannot start with a space, so words[0] has at least one
            // character.
            result = words[0].Substring(0, 1) + ". ";
            if (string.IsNullOrEmpty(lastName))
            {
                if (words.Length > 1)
                {
                    // Double spaces give empty entries, so words[1] can be empty and only "a. " is
                    // returned.
                    result += words[1];
                }
            }
            else
            {
                lastName = lastName.Trim();
                var words2 = lastName.Split(' ');
                if (words2.Any())
                {
                    result += words2[0];
                }
            }

            return result;
        }
        /// <summary>
        /// The "#ff9103" border always goes on the current client's avatar and "#ffffff" on the
        /// other party's. Android uses a border width of 15 and other platforms 40.
        /// </summary>
        private void ChangeTransformationColor()
        {
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
            {
                SenderTransformations = Sender ? new List<ITransformation> { new CircleTransformation(15d, "#ff9103") } : new List<ITransformation> { new CircleTransformation(15d, "#ffffff") };
                ReceiverTransformations = Sender ? new List<ITransformation> { new CircleTransformation(15d, "#ffffff") } : new List<ITransformation> { new CircleTransformation(15d, "#ff9103") };
            }
            else
            {
                SenderTransformations = Sender ? new List<ITransformation> { new CircleTransformation(40d, "#ff9103") } : new List<ITransformation> { new CircleTransformation(40d, "#ffffff") };
                ReceiverTransformations = Sender ? new List<ITransformation> { new CircleTransformation(40d, "#ffffff") } : new List<ITransformation> { new CircleTransformation(40d, "#ff9103") };
            }
        }

        /// <summary>
        /// In receive mode the currency selector is hidden after every change, because the currency
        /// is fixed by the request.
        /// </summary>
        protected override void OnCurrencyChange(int value)
        {
            base.OnCurrencyChange(value);

            if (_selectedAction == (int)TransactionUserTypeEnum.Receiver && VisibilityCurrency)
            {
                VisibilityCurrency = false;
            }
        }

        /// <summary>
        /// Receive mode skips the base currency list. It selects the request's currency, or the
        /// first one if no name matches. It then fills Amount from the received text and loads the
        /// card filter.
        /// </summary>
        protected override void ShowCurrencies()
        {
            if (_selectedAction != (int)TransactionUserTypeEnum.Receiver)
            {
                base.ShowCurrencies();
            }

            if (!Sender)
            {
                if (Currencies != null && Currencies.Count() > 1)
                {
                    SelectedCurrencyItem = Currencies.FirstOrDefault(x => x.Name == _currencyP) ?? Currencies.FirstOrDefault();
                }

                Amount = RemoveSymbol(_amountP);

                // Runs in the background so the card lookup does not block the caller. The filter
                // is only fetched when the parameter did not supply one.
                Task.Run(async () =>
                {
                    if (_filter == null)
                    {
                        ServiceResult<List<int>> result = null;
                        await ExecuteCommandAsync(() => { result = CardData.CardsForReceiveP2P(_transactionId); }, true);
                        if (result == null)
                        {
                            return;
                        }
                        if (result.HasErrors)
                        {
                            await UserDialogs.AlertAsync(result.Errors.FirstOrDefault(), Utilities.GetStringResource(CommonStrings.Warning), Utilities.GetStringResource(CommonStrings.Accept), false, false, false);
                            return;
                        }

                        // An empty card list leaves _filter unchanged and tells the user that no
                        // card can receive the transfer.
                        if (!result.Result.Any())
                        {
                            await UserDialogs.AlertAsync(Utilities.GetStringResource(CustomerStrings.NoCardsToReceiveP2P), Utilities.GetStringResource(CommonStrings.Information), Utilities.GetStringResource(CommonStrings.Accept), false, false, false);
                            return;
                        }

                        _filter = result.Result;
                    }
                }).ContinueWith(x =>
                {
                    if (!x.IsFaulted)
                    {
                        if (_filter.Any())
                        {
                            OnCurrencyChange(CurrencyId);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Closes the view only when no command is running, the purchase status is Approved and the
        /// screen is in receive mode.
        /// </summary>
        private async Task OnPurchaseReceived(PurchaseMessenger purchase)
        {
            if (!IsBusy)
            {
                if (purchase.StatusId == (int)TransactionStatusEnum.Approved)
                {
                    if (!Sender)
                    {
                        await NavigationService.Close(this);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the current Currency text from an amount. For example, with Currency "USD", "USD
        /// 25.50" becomes "25.50". Null or empty input is returned unchanged.
        /// </summary>
        private string RemoveSymbol(string amount)
        {
            if (!amount.IsNullOrEmpty())
            {
                return amount.Replace(Currency, "").Trim();
            }

            return amount;
        }

        #endregion
    }
}
