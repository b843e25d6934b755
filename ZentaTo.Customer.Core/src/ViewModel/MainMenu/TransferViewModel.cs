using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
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
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Transactions;
using ZentaTo.Customer.Core.ViewModel.Voucher;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Customer.Vm;
using ZentaTo.Resources.CatCustomerV3;
using Realms;
using Common = ZentaTo.Resources.Common.Strings;
using Strings_Customer = ZentaTo.Resources.Customer.Strings;

namespace ZentaTo.Customer.Core.ViewModel.MainMenu
{
    /// <summary>
    ///     Modelo de vista que hereda de <see cref="BasePaymentViewModel{TParameter}" />.
    /// </summary>
    [Validator(typeof(TransferViewModelValidator))]
    public class TransferViewModel : BasePaymentViewModel<P2PSendOrReceiveModel>
    {
        #region Fields

        /// <summary>
        ///     Transformaciones de la imagen del sender.
        /// </summary>
        private List<ITransformation> _senderTransformations;

        /// <summary>
        ///     Transformaciones de la imagen del receptor.
        /// </summary>
        private List<ITransformation> _receiverTransformations;

        /// <summary>
        ///     Nombre del Sender.
        /// </summary>
        private string _sender;

        /// <summary>
        ///     Nombre del receptor.
        /// </summary>
        private string _receiver;

        /// <summary>
        ///     Imagen del Sender.
        /// </summary>
        private string _senderImage;

        /// <summary>
        ///     Imagen del receptor.
        /// </summary>
        private string _receiverImage;

        /// <summary>
        ///     Numero de telefono al que se le transfirio
        /// </summary>
        private string _phoneNumber;

        /// <summary>
        ///     Id del receptor.
        /// </summary>
        private string _receiverId;

        /// <summary>
        ///     Referencia del producto o servicio.
        /// </summary>
        private string _reference;

        /// <summary>
        ///     Nombre completo del receptor.
        /// </summary>
        private string _nameFull;

        /// <summary>
        ///     Id de la tarjeta seleccionada para el envio de la transferencia.
        /// </summary>
        private int _selectedCardId;

        /// <summary>
        ///     Id del region del receptor.
        /// </summary>
        private int _receiverRegionId;

        /// <summary>
        ///     Id de la billetera seleccionada para el envio de la transferencia.
        /// </summary>
        private int _selectedWalletId;

        /// <summary>
        ///     id para el envió de las cuotas diferidas.
        /// </summary>
        private int _deferredId;

        /// <summary>
        ///     id de la tienda y/o subtienda
        /// </summary>
        private int _storeId;

        /// <summary>
        ///     Bandera para el cobro con dos formas de pago.
        /// </summary>
        private bool _lockWallets;

        /// <summary>
        ///     Bandera para la habilitación del campo de texto del monto.
        /// </summary>
        private bool _amountEnabled;

        /// <summary>
        ///     Bandera que indica si las divisas llegaron con el parametro.
        /// </summary>
        private bool _haveCurrency;

        /// <summary>
        ///     Bandera que indica si el monto puede ser modificado.
        /// </summary>
        private bool _canChange;

        /// <summary>
        ///     Bandera para la habilitación del campo de texto de referencia
        /// </summary>
        private bool _noteEnable;

        /// <summary>
        ///     Bandera que indica si la tarjeta seleccionada puede usarse para el envio.
        /// </summary>
        private bool _useCard;

        /// <summary>
        ///     Token para la suscripción al envio de la transacción.
        /// </summary>
        private MvxSubscriptionToken _token;

        /// <summary>
        ///     Token para la suscripción al envio de las cuotas diferidas.
        /// </summary>
        private MvxSubscriptionToken _tokenDeferred;
        
        private PersonSearchModel _parameter;
        
        /// <summary>
        /// The amount is held in the selected currency and is multiplied by _exchange to get the
        /// wallet or account currency.
        /// </summary>
        public decimal _amountDec;
        
        public decimal _min;
        #endregion Propierties

        #region Public Propierties

        /// <summary>
        /// Texto que se enviara en el boton.
        /// </summary>
        public string SendString => Utilities.GetStringResource(Strings.SendNow).ToUpper();

        /// <summary>
        /// Texto que se enviara en el boton.
        /// </summary>
        public string AddNoteString => Utilities.GetStringResource(Strings.AddNote);

        /// <summary>
        ///     Gets the cancel string.
        /// </summary>
        public override string RejectString => Utilities.GetStringResource(Common.Cancel).ToUpper();

        /// <summary>
        ///     Gets or sets the Sender (Es el que esta enviando el Sender).
        /// </summary>
        public string Sender
        {
            get => _sender;
            set => SetProperty(ref _sender, value, nameof(Sender));
        }

        /// <summary>
        ///     Gets or sets the Receiver (Es el que esta recibiendo el Sender). .
        /// </summary>
        public string Receiver
        {
            get => _receiver;
            set => SetProperty(ref _receiver, value, nameof(Receiver));
        }

        /// <summary>
        ///     Gets or sets the image of the sender
        /// </summary>
        public string SenderImage
        {
            get => _senderImage;
            set => SetProperty(ref _senderImage, value, nameof(SenderImage));
        }

        /// <summary>
        ///     Gets or sets the image of the receiver
        /// </summary>
        public string ReceiverImage
        {
            get => _receiverImage;
            set => SetProperty(ref _receiverImage, value, nameof(ReceiverImage));
        }

        /// <summary>
        ///     Gets or sets the image transformation
        /// </summary>
        public List<ITransformation> SenderTransformations
        {
            get => _senderTransformations;
            set => SetProperty(ref _senderTransformations, value, nameof(SenderTransformations));
        }

        /// <summary>
        ///     Gets or sets the image transformation
        /// </summary>
        public List<ITransformation> ReceiverTransformations
        {
            get => _receiverTransformations;
            set => SetProperty(ref _receiverTransformations, value, nameof(ReceiverTransformations));
        }

        /// <summary>
        ///     Gets or sets the amount enabled.
        /// </summary>
        public bool AmountEnabled
        {
            get => _amountEnabled;
            set => SetProperty(ref _amountEnabled, value, nameof(AmountEnabled));
        }

        /// <summary>
        ///     Gets or sets the note enabled.
        /// </summary>
        public bool NoteEnable
        {
            get => _noteEnable;
            set => SetProperty(ref _noteEnable, value, nameof(NoteEnable));
        }

        /// <summary>
        ///     Gets or sets the reference.
        /// </summary>
        public string Reference
        {
            get => _reference;
            set => SetProperty(ref _reference, value, nameof(Reference));
        }

        /// <summary>
        ///     Gets / sets currency ratio
        /// </summary>
        public decimal _exchange = decimal.One;

        #endregion

        /// <summary>
        ///     Method to prepare the Transfer <see cref="TransferViewModel" />.
        /// </summary>
        /// <param name="param">Model with received information.</param>
        protected override void RealPrepare(P2PSendOrReceiveModel param)
        {
            _token = Messenger.Subscribe<CardChangeMessenger>(OnCardChange);

            _parameter = param.Sender;

            // When currencies arrive with the parameter, they are used directly and the currency
            // load in ViewCreated is skipped.
            if (_parameter.Currencies.IsNotNullOrEmpty())
            {
                InitCurrencies(_parameter.Currencies);

                _min = SelectedCurrencyItem.Min;

                _haveCurrency = true;
            }

            TransactionDate = DateTime.Now.ToUniversalTime().ToLocalStringDateFormat(string.Empty, Culture);
            Sender = TransformName(Settings.ClientName, Settings.ClientLastName);
            Receiver = TransformName(_parameter.Name, _parameter.LastNames);
            _nameFull = _parameter.Name + " " + _parameter.LastNames;
            ReceiverImage = _parameter.Image.UrlForImage(150, "res:empty_user.png");
            AcceptText = SendString;

            ChangeTransformationColor();

            SenderImage = Settings.Image.UrlForImage();

            _selectedCardId = _parameter.SelectedCard;
            _receiverId = _parameter.IdMember;
            _phoneNumber = _parameter.PhoneNumber;
            _receiverRegionId = _parameter.RegionId;
            // An amount given by the parameter cannot be edited. In that case, the stored transfer
            // data is cleared and the currency picker is hidden.
            _canChange = _parameter.Amount.IsNullOrEmpty();
            NoteEnable = _parameter.Reference.IsNullOrEmpty();

            BackgroundColor = _canChange ? CoreConstants.OrangeLight : CoreConstants.ApprovedColor;

            AmountEnabled = _canChange;
            Amount = _parameter.Amount;
            _storeId = _parameter.StoreId;
            Reference = _parameter.Reference;

            if (!_canChange)
            {
                Settings.TransferData = null;
                VisibilityCurrency = false;
            }
        }

        /// <summary>
        ///     this method is executed when the view is created
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();

            // Instalment navigation is subscribed when the view is created. Both tokens are
            // released in ViewDestroy.
            _tokenDeferred = Messenger.Subscribe<DeferredMessenger>(async x => await OnNavigateDeferred(x));

            if (!_haveCurrency)
                LoadCurrencyCommand.Execute(null);
            else
                ShowCurrencies();
        }

        /// <inheritdoc />
        public override void ViewDestroy(bool viewFinishing = true)
        {
            DisponseTokes();
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// This is also called on iOS after a successful transfer or a cancel, so it must tolerate
        /// tokens that are already null.
        /// </summary>
        protected void DisponseTokes()
        {
			  _token?.Dispose();
			  _tokenDeferred?.Dispose();

           _token = _tokenDeferred = null;
        }

        /// <summary>
        ///     Método para suscribirse al cambio de tarjeta.
        /// </summary>
        /// <param name="obj">Objeto con información de la nueva tarjeta.</param>
        private void OnCardChange(CardChangeMessenger obj)
        {
            // A null card or a wallet id of 0 keeps the previous selection.
            if (obj.Card != null)
                _selectedCardId = obj.Card.Id;

            _useCard = obj.UseCard;

            if (obj.WalletId != 0)
                _selectedWalletId = obj.WalletId;

            IsWallet = obj.IsWallet;
            _deferredId = obj.Deferred;
        }

        /// <summary>
        ///     First Command
        /// </summary>
        public IMvxAsyncCommand AcceptTransactionCommand => new MvxAsyncCommand(AcceptTransactionAction);

        /// <summary>
        ///     Second Command
        /// </summary>
        public IMvxAsyncCommand CancelTransactionCommand => new MvxAsyncCommand(CancelTransactionAction);

        /// <summary>
        ///     Third Command
        /// </summary>
        public IMvxAsyncCommand ReferenceCommand => new MvxAsyncCommand(ReferenceAction);

        #region Private Methods

        /// <summary>
        /// Accion para en comando de Referencia
        /// </summary>
        /// <returns>Task</returns>
        private async Task ReferenceAction()
        {
            if (!NoteEnable)
                return;

            // The note is limited to 35 characters, and every text is accepted while typing.
            var result = await UserDialogs.PromptAsync(new PromptConfig
            {
                Message = Utilities.GetStringResource(Strings.EnterReference),
                Placeholder = Utilities.GetStringResource(Strings.AddNote),
                CancelText = Utilities.GetStringResource(Common.Cancel),
                OkText = Utilities.GetStringResource(Common.Accept),
                OnTextChanged = args => args.IsValid = true,
                Text = Reference,
                MaxLength = 35,
                InputType = InputType.Name,
                Title = Utilities.GetStringResource(Strings.AddNote)
            });
            
            if (result.Ok)
                Reference = result.Text;
        }

        /// <summary>
        /// Accion para el comando de Aceptar
        /// </summary>
        /// <returns>Task</returns>
        private async Task AcceptTransactionAction()
        {
            // The rate is reset to 1 on every attempt. A rate from an earlier attempt would
            // otherwise be applied when the currencies match.
            _exchange = decimal.One;
            var wallet = _database.Execute(realm => realm.Find<WalletDbRealm>(_selectedWalletId).ToWalletDb());
            var card = _database.Execute(realm => realm.Find<CardDbRealm>(_selectedCardId).ToCardDb());

            // Caso en el que el monto esta bloqueado por haber selecionado la opcion de actualizarlo a Zentato Card
            if (!_lockWallets)
                _amountDec = GeneralHelper.FormatAmountDecimal(GeneralHelper.Sanitize(Amount, Currency));

            if (IsWallet)
            {
                if (wallet == null)
                {
                    await UserDialogs.AlertAsync(Utilities.GetStringResource(Strings.NoHaveWallets), null, OkText);
                    return;
                }

                var walletAmount = wallet.GetBalance();

                if (walletAmount == decimal.Zero)
                {
                    await UserDialogs.AlertAsync(Utilities.GetStringResource(Strings.InsufficientWalletAmount));
                    return;
                }

                var currency = SelectedCurrencyItem?.Name;

                if (currency != wallet.CurrencyName && !await ExchangeRate(currency, wallet.CurrencyName))
                    return;

                // This is the amount expressed in the wallet's currency; it is the value compared
                // against the balance.
                var amount = _amountDec * _exchange;

                // A negative result means the wallet cannot cover the amount. Paying the rest is
                // only possible if a card exists whose type is neither 3 nor 4; otherwise the
                // transfer is refused.
                if (walletAmount - amount < decimal.Zero)
                {
                    if (_database.Execute(realm => realm.All<CardDbRealm>().Count(x => x.CardTypeId != 3 && x.CardTypeId != 4))
                        == 0)
                    {
                        await UserDialogs.AlertAsync(Utilities.GetStringResource(Strings.InsufficientCardFunds), null, OkText);
                        return;
                    }

                    // Cambiando forma de envio por la Zentato Card
                    if (CalculatePushAmounts(walletAmount))
                        return;
                }
            }
            else
            {
                if (card != null)
                {
                    var isZentatoCard = card.CardTypeId == 3;
                    if (card.StatusId != 3 || isZentatoCard)
                    {
                        await UserDialogs.AlertAsync(PayWithValidCardString, null, OkText);
                        return;
                    }

                    if (!_useCard)
                    {
                        await UserDialogs.AlertAsync(Utilities.GetStringResource(Strings_Customer.InvalidP2PCardSender), null, OkText);
                        return;
                    }
                }
                else
                {
                    await UserDialogs.AlertAsync(PleaseAddCardString, Utilities.GetStringResource(Common.Warning), OkText);
                    return;
                }
            }

            // Validation runs only after the payment source checks. On failure, a focus message is
            // published so the view can highlight the invalid field.
            if (!IsValid())
            {
                Mvx.IoCProvider.Resolve<IMvxMessenger>()
                .Publish(new FocusFieldMessenger(this, false));

                return;
            }

            // The confirmation with converted amounts is shown only when the selected currency is
            // not among the locally stored currencies.
            var currencies = _database.Execute(realm => realm.All<CurrencyDbRealm>().ToCurrencyList().Select(x => x.Name));

            if (IsWallet && !_lockWallets)
            {
                if (!currencies.Contains(SelectedCurrencyItem?.Name))
                {
                    var textAmount = GeneralHelper.TextForAmountTransfer(Utilities,
                        SelectedCurrencyItem?.Name + " " + _amountDec.ToString().FormatForDecimal(),
                        wallet?.CurrencyName + " " + (_amountDec * _exchange).ToString().FormatForDecimal(), "1 " + SelectedCurrencyItem?.Name,
                        _exchange.ToString(), wallet?.CurrencyName);

                    if (!await UserDialogs.ConfirmHtmlAsync(textAmount, Utilities.GetStringResource(Common.Information), OkText,
                        CancelText))
                        return;
                }
            }

            // For card payments, the rate is taken against Settings.IsoCode. The confirmation is
            // shown only when that rate request succeeds.
            if (!IsWallet && !_lockWallets)
            {
                if (!currencies.Contains(SelectedCurrencyItem?.Name))
                {
                    if (await ExchangeRate(SelectedCurrencyItem?.Name, Settings.IsoCode))
                    {
                        var textAmount = GeneralHelper.TextForAmountTransfer(Utilities,
                            SelectedCurrencyItem?.Name + " " + _amountDec.ToString().FormatForDecimal(),
                            Settings.IsoCode + " " + (_amountDec * _exchange).ToString().FormatForDecimal(),
                            "1 " + SelectedCurrencyItem?.Name,
                            _exchange.ToString(), Settings.IsoCode);


                        if (!await UserDialogs.ConfirmHtmlAsync(textAmount, Utilities.GetStringResource(Common.Information), OkText,
                            CancelText))
                            return;
                    }
                }
            }

            // Item1 tells whether Item2 is sent as is or as a digest. A null result or an empty
            // Item2 means authentication did not complete, and nothing is sent.
            var authType = await AuthenticationHelper.RequestAuthenticationAsync(GetType());

            // verificacion de autenticacion
            if (authType == null || string.IsNullOrEmpty(authType.Item2)) return;

            // variable con los datos a enviar hacie el servicio.
            var transaction = new TransferWalletParamVm
            {
                Amount = _amountDec,
                CurrencyId = CurrencyId,
                Lat = Convert.ToDecimal(Settings.MobileLatitude),
                Lng = Convert.ToDecimal(Settings.MobileLongitude),
                Password = authType.Item1 ? authType.Item2 : Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(authType.Item2),
                CreditedRegionId = _receiverRegionId,
                Ref = Reference,
                PaymentTypeId = 1,
                LinkId = _parameter.LinkId
            };

            // A non-zero instalment id switches the payment type from 1 to 2 and attaches the
            // instalment plan.
            if (_deferredId != 0)
            {
                transaction.PaymentTypeId = 2;
                transaction.DeferredId = _deferredId;
            }

            // The receiver is identified by customer id when one is known, and otherwise by phone
            // number.
            if (string.IsNullOrEmpty(_receiverId))
                transaction.PhoneNumber = _phoneNumber;
            else
                transaction.CustomerId = _receiverId;

            // In the combined mode, both the card and the wallet are sent. The wallet supplies its
            // whole balance and the card covers the rest.
            if (_lockWallets)
            {
                transaction.CardId = _selectedCardId;
                transaction.Cvv = Convert.FromBase64String(card?.Cvv ?? string.Empty);
                transaction.DebitedWalletId = wallet.Id;
            }
            else if (!IsWallet)
            {
                transaction.CardId = _selectedCardId;
                transaction.Cvv = Convert.FromBase64String(card?.Cvv ?? string.Empty);
            }
            else
                transaction.DebitedWalletId = wallet.Id;

            ServiceResult<TransferResultVm> data = null;

            // data stays null if the call never assigned it. In that case the method returns
            // without any message.
            await ExecuteCommandAsync(() => { data = WalletData.Transfer(transaction); }, true);

            if (data == null) return;

            if (data.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(data.Errors, data.Severiry, true);
                return;
            }

            // The local wallet is updated before the view closes, and the summary is opened after
            // the close.
            if (data.Result.Success)
            {
                SendFirebaseEvent(Amount);
                UpdateWallet(wallet);
                LatestTransfersHelper.UpdateLastTransfers();
                await CloseView();
                await NavigateToSummaryAsync(data.Result.TransactionId, wallet?.CurrencyName);

                // Escenario en el que el cliente regresa sobre el wallet principal de la app
                if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
                    DisponseTokes();
            }
        }

        private void SendFirebaseEvent(string amount)
        {
            var parameters = new Dictionary<string, object>
            {
                { "pay_form", _lockWallets ? "both" : IsWallet ? "wallet" : "card" },
                { "amount", amount }
            };

            if (Reference.IsNotNullOrEmpty())
                parameters.Add("note", Reference);

            Utilities.SendFirebaseEvent("confirm_transfer", parameters);
        }

        /// <summary>
        /// Verificacion para la conversion de tipo de moneda
        /// </summary>
        /// <param name="iso1">Iso de la primera variable</param>
        /// <param name="iso2">Iso de la segunda variable</param>
        /// <returns>Task</returns>
        private async Task<bool> ExchangeRate(string iso1, string iso2)
        {
            ServiceResult<ExchangeItemVm> exchange = null;

            await ExecuteCommandAsync(() => { exchange = WalletData.CurrencyExchangeRate(iso1, iso2); }, true);

            if (exchange == null || exchange.HasErrors)
            {
                if (exchange == null)
                    ValidationHandler.Instance.ShowErrors(new List<string> { Utilities.GetStringResource(Common.UnknownError) });
                else
                    ValidationHandler.Instance.ShowErrors(exchange.Errors, exchange.Severiry, true);

                return false;
            }

            _exchange = exchange.Result.Rate;
            return true;
        }

        /// <summary>
        /// Vista que mostratara el resumen de la transaccion
        /// </summary>
        /// <param name="transactionId">id de la transaccion</param>
        /// <param name="currency">divisa en la que se envio la transaccion</param>
        /// <returns>Task</returns>
        private async Task NavigateToSummaryAsync(long transactionId, string currency)
        {
            var parameter = new PurchaseSummaryModel
            {
                Store = _nameFull,
                Id = transactionId,
                StatusId = 3,
                Image = ReceiverImage == CoreConstants.EmptyImage || ReceiverImage == "res:profile.png" ? "res:empty_user.png" : ReceiverImage,
                Type = 14,
                Currency = currency ?? Currency,
                SenderVisibility = 1,
                Reference = Reference
            };

            await NavigationService.Navigate<TransactionSummaryViewModel, PurchaseSummaryModel>(parameter);
        }

        /// <summary>
        /// Actulizar la billetera que esta mostrar calculando el monto enviado y recibido
        /// </summary>
        /// <param name="wallet">Billetera a la que se le hara la actualizacion</param>
        private void UpdateWallet(WalletDb wallet)
        {
            var change = false;

            if (wallet == null)
                return;

            // Caso en el que el usuario uso la tarjeta para completar la transferencia entre billeteras
            if (_lockWallets)
            {
                _database.Execute(realm =>
                {
                    var w = realm.Find<WalletDbRealm>(wallet.Id);

                    if (w != null)
                    {
                        // After a combined payment, the whole wallet balance was used, so the
                        // local balance is set to zero.
                        realm.Write(() => w.Balance = 0.ToString().FormatForDecimal());
                        change = true;
                    }
                });
            }
            else if (IsWallet)
            {
                // The amount is subtracted in the wallet's currency. For example, a balance of 20
                // with 10 at a rate of 1.5 leaves 5.00.
                var balance = wallet.Balance.ToDecimal();
                var amount = _amountDec * _exchange;

                _database.Execute(realm =>
                {
                    var w = realm.Find<WalletDbRealm>(wallet.Id);

                    if (w != null)
                    {
                        realm.Write(() => w.Balance = (balance - amount).ToString().FormatForDecimal());
                        change = true;
                    }
                });
            }

            // This publishes only when the wallet row was found and written.
            if (change)
                Messenger.Publish(new AmountMessenger(this) { IsWallet = true, Reload = false });
        }

        /// <summary>
        /// Cierra la vista e el caso de que se le de al boton cancelar
        /// </summary>
        /// <returns>Task</returns>
        private async Task CancelTransactionAction()
        {
            // In the combined mode, Cancel undoes the lock instead of closing. It restores the
            // full amount from _amountDec and the real wallet balance.
            if (_lockWallets)
            {
                _lockWallets = false;
                var wallet = _database.Execute(realm => realm.Find<WalletDbRealm>(_selectedWalletId).ToWalletDb());
                if (wallet != null)
                {
                    Amount = _amountDec.ToString().FormatForDecimal();

                    if (_canChange)
                        AmountEnabled = true;

                    Messenger.Publish(new AmountMessenger(this) { IsWallet = true, Amount = wallet.Balance, Id = wallet.Id });
                }
            }
            else
            {
                // Escenario en el que el cliente regresa sobre el wallet principal de la app
                if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
                    DisponseTokes();

                await CloseView();
            }

            // The currency picker is shown again only for editable amounts with more than one
            // currency.
            if (_canChange)
                VisibilityCurrency = Currencies?.Count() > 1;
        }

        /// <summary>
        /// Accion a realizar cuando se esta cerrando la vista
        /// </summary>
        /// <param name="close">mensajero que indica si se esta cerrando la vista</param>
        /// <returns>Task</returns>
        public override async Task OnCloseMessage(CloseMessenger close)
        {
            await CancelTransactionAction();
        }

        /// <summary>
        /// Trasforma el nombre completo en un nombre acotado.
        /// </summary>
        /// <param name="userName">Primer nombre</param>
        /// <param name="lastName">Apellido</param>
        private string TransformName(string userName, string lastName)
        {
            // A null or empty name is returned unchanged.
            if (string.IsNullOrEmpty(userName)) return userName;

            var name = string.Empty;

            // An all-digit name is treated as a phone number without its plus sign and shown in
            // international format. If parsing fails, the result is an empty string.
            if (userName.Trim().IsAllDigits())
            {
                try
                {
                    var phoneNumberUtil = PhoneNumbers.PhoneNumberUtil.GetInstance();

                    var formatNumber = phoneNumberUtil.Parse("+" + userName, "");

                    name = phoneNumberUtil.Format(formatNumber, PhoneNumbers.PhoneNumberFormat.INTERNATIONAL);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Problemas al convertir un numero  : " + ex);
                }
            }
            else
                try
                {
                    // For example, "Ana Maria" with "Lopez Diaz" gives "A. Lopez". Without a last
                    // name, the second given name is used instead.
                    var names = userName.Split(' ');

                    name = names[0].Substring(0, 1) + ". ";

                    if (string.IsNullOrEmpty(lastName))
                    {
                        if (names.Length > 1)
                            name += names[1];
                    }
                    else
                    {
                        var lastNames = lastName.Split(' ');

                        if (lastNames.Any())
                            name += lastNames[0];
                    }
                }
                catch (Exception ex)
                {
                    Mvx.IoCProvider.Resolve<ICrashServices>().SetKey("Error en conversion en transfer");
                    Mvx.IoCProvider.Resolve<ICrashServices>().SetKey("Nombre", userName);
                    Mvx.IoCProvider.Resolve<ICrashServices>().SetKey("Apellido", lastName);
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex);

                    if (!string.IsNullOrEmpty(userName))
                        return userName;
                    if (!string.IsNullOrEmpty(lastName))
                        return lastName;
                    return "";
                }

            return name;
        }

        /// <summary>
        /// Cambia la transformacion para asignarle color a la imagen para cuando no posee
        /// </summary>
        private void ChangeTransformationColor()
        {
            // The radius is 15 on Android and 40 elsewhere. The sender gets an orange border and
            // the receiver a white one.
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
            {
                SenderTransformations = new List<ITransformation>
                {
                    new CircleTransformation(15, "#ff9103")
                };
                ReceiverTransformations = new List<ITransformation> { new CircleTransformation(15, "#ffffff") };
            }
            else
            {
                SenderTransformations = new List<ITransformation> { new CircleTransformation(40, "#ff9103") };
                ReceiverTransformations = new List<ITransformation> { new CircleTransformation(40, "#ffffff") };
            }
        }

        /// <summary>
        /// Calcula la diferecia que hace falta para cubrir la transferencia entre billeteras con el saldo que posee
        /// </summary>
        /// <param name="walletAmount">monto en la billetera</param>
        /// <returns>Verificador</returns>
        private bool CalculatePushAmounts(decimal walletAmount)
        {
            // The shortfall is computed in the wallet's currency. For example, an amount of 10 at
            // a rate of 1.5 is 15 in the wallet currency; with a balance of 12, the difference is
            // 3. That gives 3 / 1.5 = 2.00 in the selected currency.
            var difference = _amountDec * _exchange - walletAmount;

            // Caso en el que el saldo que se posee no cubre el monto
            if (difference > decimal.Zero)
            {
                var updateAmount = (difference / _exchange).ToString().FormatForDecimal();
                // Caso en el que llegue un monto que, con el inverso de la tasa de conversion se obtiene 0.00
                if (updateAmount == "0.00") return false;

                Amount = updateAmount;
            }

            // From here on, _lockWallets makes Accept skip re-reading Amount. _amountDec keeps the
            // full original amount while Amount shows only the part still to be covered.
            AmountEnabled = false;
            _lockWallets = true;

            // This reports a wallet amount of zero in the selected currency and asks the user to
            // pick a card for the rest.
            UpdateZentatoCardAmount();

            return true;
        }

        /// <summary>
        /// actualizar el <see cref="CardListViewModel"/> con el monto faltante
        /// </summary>
        private void UpdateZentatoCardAmount()
        {
            var updateAmount = SelectedCurrencyItem?.Name + " 0.00";

            Messenger.Publish(new AmountMessenger(this) { IsWallet = true, Amount = updateAmount });

            var textAlert = string.Format(Utilities.GetStringResource(Strings.CompletePayment), SelectedCurrencyItem?.Name, Amount);

            UserDialogs.Alert(Utilities.GetStringResource(Strings.SelectACardToComplete), textAlert);

            VisibilityCurrency = false;
        }

        /// <inheritdoc />
        protected override void OnCurrencyChange(int value)
        {
            base.OnCurrencyChange(value);

            _min = SelectedCurrencyItem.Min;
        }

        #region DEFERRED CARD

        /// <summary>
        /// The cache is keyed by the amount in cents and the card id. For example, 12.34 on card 7
        /// uses the key (1234, 7).
        /// </summary>
        private readonly Dictionary<Tuple<long, int>, List<DeferredDbRealm>> _deferredsByCard =
            new Dictionary<Tuple<long, int>, List<DeferredDbRealm>>();   

        private async Task OnNavigateDeferred(DeferredMessenger obj)
        {
            // The amount is re-read here because instalment plans depend on the current amount.
            _amountDec = GeneralHelper.FormatAmountDecimal(GeneralHelper.Sanitize(Amount, Currency));

            // On iOS, the instalment control is re-enabled when navigation is refused.
            if (!IsValid() || obj.CardId == 0 || _selectedCardId == 0)
            {
                if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
                    Messenger.Publish(new DeferredEnableMessenger(this) { Enable = true });

                return;
            }

            _deferredsByCard.TryGetValue(new Tuple<long, int>((long)(_amountDec * 100), _selectedCardId),
            out var deferreds);

            var loadApi = false;
            if (deferreds == null)
            {
                var dataDeferred = await CardHelper.LoadDeferreds(this, 0, _storeId, SelectedCurrencyItem.Name,
                                                                  (long)(_amountDec * 100));
                if (dataDeferred == null)
                    return;

                deferreds = dataDeferred.Item1;
                loadApi = true;
            }

            // An empty plan list gets an entry with id 0, which stands for normal payment. This
            // entry is cached along with the list.
            if (!deferreds.Any())
            {
                deferreds.Add(new DeferredDbRealm
                {
                    Id = 0,
                    Description = Utilities.GetStringResource(Strings_Customer.NoDeferredNormalPay),
                    Period = 0,
                    DeferredByProcessorId = 0,
                    CardId = _selectedCardId
                });
            }

            // Only lists fetched from the service are added, so the key is never already present.
            if (loadApi)
                _deferredsByCard.Add(new Tuple<long, int>((long)(_amountDec * 100), _selectedCardId), deferreds);

            var deferredsByCard = deferreds.Where(x => x.CardId == _selectedCardId).ToList();

            var param = new DeferredList
            {
                DeferredId = _deferredId,
                Deferreds = deferredsByCard
            };

            var deferredData = await NavigationService.Navigate<DeferredSelectionViewModel, DeferredList, Model.Navigation.DeferredModel>(param);

            if (deferredData != null)
            {
                // Only the instalment id changes here, and the current card-usage flag is kept.
                OnCardChange(new CardChangeMessenger(this, false) { Deferred = deferredData.Id, UseCard = _useCard });
                Messenger.Publish(new AmountMessenger(this) { Deferred = deferredData.Id });
            }
        }

        /// <inheritdoc />
        protected override void OnAmountChange()
        {
            // Changing the amount discards the chosen instalment plan, because plans are looked up
            // per amount.
            if (_deferredId != 0)
            {
                _deferredId = 0;
                Messenger.Publish(new AmountMessenger(this) { Deferred = 0 });
            }
        }
        #endregion DEFERRED CARD

        #endregion Private Methods
    }
}
