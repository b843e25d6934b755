/*
 * Shows the detail of one transaction passed in as a PurchaseSummaryModel, and lets the user open
 * its voucher, share it or send it by SMS or email. RealPrepare fills the screen from the
 * parameter and sets which buttons show, based on type and status. ViewCreated then runs
 * TransactionDataCommand, which fetches the transaction by id; LoadOtherData copies the fetched
 * date, status, authorization, card and amount into bindable properties and back onto the shared
 * _parameter. Selected and IsSms drive a two-tap send flow: the first tap opens the input, and a
 * later tap validates and sends. _parameter is serialized into the bundle on save and passed back
 * through Prepare on reload.
 */
using FFImageLoading.Work;
using FluentValidation.Attributes;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Core;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Customer.Vm;
using ZentaTo.Shared.Vm;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using ZentaTo.Customer.Core.Services;
using MvvmCross.Base;

namespace ZentaTo.Customer.Core.ViewModel.Voucher
{
    /// <summary>
    /// FluentValidation attaches this validator type to the view model; both send paths call
    /// IsValid before making any SMS or email request.
    /// </summary>
    [Validator(typeof(TransactionSummaryViewModelValidator))]
    public class TransactionSummaryViewModel : BaseViewModel<PurchaseSummaryModel>
    {
        #region Properties
        /// <summary>
        /// Localized labels are read again on every get and raise no change notification, so they
        /// follow the culture that is active when the view binds.
        /// </summary>
        public string InstantString { get => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.Instant).ToUpper(); }
        public string DeferredString { get => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Deferred).ToUpper(); }
        public string InsertAPhoneString { get => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.InsertAPhoneNumber); }
        public string InsertAnEmailString { get => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.InsertAnEmail); }
        public string PaymentDetailString { get => Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.DetailTransaction).ToUpper(); }
        public string WaitingApproveString { get => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.WaitingApproval); }
        public string TransactionText { get => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.TransactionNumber).ToUpper(); }
        public string AutorizationText { get => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.AutorizationNumber).ToUpper(); }
        public string DateText { get => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Date).ToUpper(); }
        public string StatusText { get => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Status); }
        public string ViewVoucherText { get => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.ShowVoucher); }
        public string SharedScreenDetailText { get => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.SharedScreenDetail); }
        public string SendSmsString { get => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.SendSms); }
        public string SendEmailString { get => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.SendEmail); }
        public string PaymentTypeString { get => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.PaymentType).ToUpper(); }
        public string PaymentDeferredString { get => Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.DeferredPayment).ToUpper(); }
        public string ReferenceString { get => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Reference).ToUpper(); }
        /// <summary>
        /// Raised with BrandVisibility in LoadOtherData, so the view can react to the card brand
        /// logo being shown or hidden.
        /// </summary>
        public IMvxInteraction<bool> Interaction => _interaction;
        /// <summary>
        /// Raised with ShippingTransfer in RealPrepare: first false as a reset, then true again for
        /// type 14 with SenderVisibility of at most 1.
        /// </summary>
        public IMvxInteraction<bool> InteractionButtons => _interactionButtons;
        public string HeaderText
        {
            get => _headerText;
            set => SetProperty(ref _headerText, value);
        }
        public string StoreName
        {
            get => _storeName;
            set => SetProperty(ref _storeName, value);
        }
        public string Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value);
        }
        public string Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }
        /// <summary>
        /// Backed by _imageEmpty and set from the parameter; LoadOtherData replaces it with
        /// "res:empty_user.png" whenever the brand comes back as -1.
        /// </summary>
        public string ImageLoading
        {
            get => _imageEmpty;
            set => SetProperty(ref _imageEmpty, value);
        }
        public string CardPan
        {
            get => _cardPan;
            set => SetProperty(ref _cardPan, value);
        }
        public string TransactionNumber
        {
            get => _transactionNumber;
            set => SetProperty(ref _transactionNumber, value);
        }
        public string AuthorizationNumber
        {
            get => _authorizationNumber;
            set => SetProperty(ref _authorizationNumber, value);
        }
        public bool HasAuthorization
        {
            get => _hasAuthorization;
            set => SetProperty(ref _hasAuthorization, value);
        }
        public string Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }
        public string DeferredText
        {
            get => _deferredText;
            set => SetProperty(ref _deferredText, value);
        }
        public bool DeferredVisibility
        {
            get => _deferredVisibility;
            set => SetProperty(ref _deferredVisibility, value);
        }
        public string Date
        {
            get => _date;
            set => SetProperty(ref _date, value);
        }
        /// <summary>
        /// Dialing prefix put in front of the typed number for SMS sends on types other than 14.
        /// RealPrepare takes the part of Settings.PhoneNumber before Settings.PhoneNumberShort:
        /// with "12345678" and "345678" it yields "12", so Prefix becomes 12.
        /// </summary>
        public int Prefix
        {
            get => _prefix;
            set => SetProperty(ref _prefix, value);
        }
        public int StatusId
        {
            get => _statusId;
            set => SetProperty(ref _statusId, value);
        }
        public bool IsP2P => false;
        public int Brand
        {
            get => _brand;
            set => SetProperty(ref _brand, value);
        }
        public string PaymentType
        {
            get => _paymentType;
            set => SetProperty(ref _paymentType, value);
        }
        public bool PaymentTypeVisibility
        {
            get => _paymentTypeVisibility;
            set => SetProperty(ref _paymentTypeVisibility, value);
        }
        /// <summary>
        /// Plain auto-properties with no change notification; RealPrepare sets both, using a single
        /// circle transformation.
        /// </summary>
        public double DownsampleWidth { get; set; }
        public List<ITransformation> Transformations { get; set; }
        public string Send
        {
            get => _send;
            set => SetProperty(ref _send, value);
        }
        /// <summary>
        /// True while the SMS or email input is open. Its setter re-raises ButtonText and
        /// CodePrefixVisibility, which are derived from it, and recomputes SharedDetailsVisibility,
        /// so it reads _parameter and needs RealPrepare to have run first.
        /// </summary>
        public bool Selected
        {
            get => _selected;
            set
            {
                SetProperty(ref _selected, value);
                RaisePropertyChanged(() => ButtonText);
                RaisePropertyChanged(() => CodePrefixVisibility);
                // Sharing is hidden while the input is open. Otherwise it needs StatusId 3, and
                // for types 14 and 8 also SenderVisibility of at most 1: type 8 with status 3 and
                // SenderVisibility 2 gives false, while type 10 with status 3 gives true.
                SharedDetailsVisibility = !value && (((_parameter.Type == 14 || _parameter.Type == 8) && (StatusId == 3 && SenderVisibility <= 1)) || (_parameter.Type != 14 && _parameter.Type != 8 && StatusId == 3));
            }
        }
        /// <summary>
        /// Picks the channel of the open input; HintText and CodePrefixVisibility depend on it, so
        /// both are re-raised.
        /// </summary>
        public bool IsSms
        {
            get => _isSms;
            set
            {
                SetProperty(ref _isSms, value);
                RaisePropertyChanged(() => HintText);
                RaisePropertyChanged(() => CodePrefixVisibility);
            }
        }
        /// <summary>
        /// The prefix is shown only while the SMS input is open.
        /// </summary>
        public bool CodePrefixVisibility
        {
            get => IsSms && Selected;
        }
        public bool SmsVisibility
        {
            get => _smsVisibility;
            set => SetProperty(ref _smsVisibility, value);
        }
        public bool SharedDetailsVisibility
        {
            get => _sharedDetailsVisibility;
            set => SetProperty(ref _sharedDetailsVisibility, value);
        }
        public bool EmailVisibility
        {
            get => _emailVisibility;
            set => SetProperty(ref _emailVisibility, value);
        }
        public Color TextColor
        {
            get => _textColor;
            set => SetProperty(ref _textColor, value);
        }
        /// <summary>
        /// While the input is open, the voucher button turns into a cancel button;
        /// ViewVoucherActionAsync checks Selected to decide between closing the input and fetching
        /// the voucher.
        /// </summary>
        public string ButtonText
        {
            get => Selected ? CancelText : ViewVoucherText;
        }
        public string HintText
        {
            get => IsSms ? InsertAPhoneString : InsertAnEmailString;
        }
        public bool BrandVisibility
        {
            get => _brandVisibility;
            set => SetProperty(ref _brandVisibility, value);
        }
        public bool GiftVisibility
        {
            get => _giftVisibility;
            set => SetProperty(ref _giftVisibility, value);
        }
        public bool ShippingTransfer
        {
            get => _shippingTransfer;
            set => SetProperty(ref _shippingTransfer, value);
        }
        /// <summary>
        /// A number, not a flag: RealPrepare and the sharing rule compare it with "at most 1".
        /// </summary>
        public int SenderVisibility
        {
            get => _senderVisibility;
            set => SetProperty(ref _senderVisibility, value);
        }
        public bool VoucherVisibility
        {
            get => _voucherVisibility;
            set => SetProperty(ref _voucherVisibility, value);
        }
        public string Reference
        {
            get => _reference;
            set
            {
                SetProperty(ref _reference, value);
                RaisePropertyChanged(() => HasReference);
            }
        }
        /// <summary>
        /// Recomputed on each read; the Reference setter raises its change.
        /// </summary>
        public bool HasReference => Reference.IsNotNullOrEmpty();
        #endregion

        #region Propiedades
        protected MvxInteraction<bool> _interaction = new MvxInteraction<bool>();
        protected MvxInteraction<bool> _interactionButtons = new MvxInteraction<bool>();

        #endregion
        #region Overrides
        /// <summary>
        /// Builds the first state of the screen only from the parameter; the server fields are
        /// filled later by GetTransactionActionAsync.
        /// </summary>
        protected override void RealPrepare(PurchaseSummaryModel parameter)
        {
            // Starts with the non-shipping layout, so a reused view does not keep a previous
            // shipping state.
            ShippingTransfer = false;
            this._interactionButtons.Raise(ShippingTransfer);
            _parameter = parameter;
            DownsampleWidth = parameter.DownsampleWidth;
            Transformations = new List<ITransformation>
            {
                new FFImageLoading.Transformations.CircleTransformation(),
            };
            ImageLoading = parameter.ImageLoading;
            StoreName = parameter.Store.ToUpper().AddTestIfNotExist(parameter.Test);
            // Requests a 150-sized variant of the store image URL.
            Image = parameter.Image.UrlForImage(150, null);
            TransactionNumber = $"{parameter.Id}";
            StatusId = parameter.StatusId;
            // Status 2 gets the red text colour; every other status gets gray.
            TextColor = StatusId == 2 ? CoreConstants.RedColor : CoreConstants.GrayColor;
            // Both channels start hidden, and only the cases below turn them on.
            EmailVisibility = SmsVisibility = false;
            SenderVisibility = _parameter.SenderVisibility;
            // Type 10 with status 3 offers both SMS and email.
            if (parameter.Type == 10 && parameter.StatusId == 3)
            {
                EmailVisibility = SmsVisibility = true;
            }
            else if (parameter.Type == 14 && SenderVisibility <= 1)
            { //envio
                ShippingTransfer = EmailVisibility = true;
                this._interactionButtons.Raise(ShippingTransfer);
                // For type 14, Store is treated as a phone number; SMS is offered only when it
                // contains "+", and the SMS path later removes "+" and spaces from it.
                if (parameter.Store.Contains("+"))
                {
                    SmsVisibility = true;
                }
            }

            HeaderText = PaymentDetailString;
            Reference = parameter.Reference;

            // Clears any pending notification whose id equals the transaction id cast to int.
            Mvx.IoCProvider.Resolve<INotificationServices>().CancelNotification((int)parameter.Id);
            Prefix = Settings.PhoneNumber.Substring(0, Settings.PhoneNumber.IndexOf(Settings.PhoneNumberShort)).ToInt();
            _countryId = Settings.Country;
            // Same sharing rule as the Selected setter, with Selected taken as false.
            SharedDetailsVisibility = (((_parameter.Type == 14 || _parameter.Type == 8) && (StatusId == 3 && SenderVisibility <= 1)) || (_parameter.Type != 14 && _parameter.Type != 8 && StatusId == 3));
        }
        /// <summary>
        /// Fetches the transaction each time the view is created, using id 0 when there is no
        /// parameter. Subscribes to close messages only if no token is held yet, so repeated calls
        /// do not stack handlers.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();
            TransactionDataCommand.Execute(_parameter?.Id ?? 0);
            if (_tokenCloseSubView == null)
                _tokenCloseSubView = base.Messenger.Subscribe<CloseSubViewMessenger>(OnCloseView);
        }
        /// <summary>
        /// Disposing the token ends the close-message subscription; clearing it lets the next
        /// ViewCreated subscribe again.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            _tokenCloseSubView?.Dispose();
            _tokenCloseSubView = null;
        }
        /// <summary>
        /// A close-subview message closes this screen the same way the back button does, including
        /// the hand-off of external app data.
        /// </summary>
        private void OnCloseView(CloseSubViewMessenger w)
        {
            BackCommand.Execute();
        }
        /// <summary>
        /// Transformations are removed from _parameter before it is serialized, and
        /// ReloadFromBundle rebuilds them, so only plain data goes into the JSON.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            _parameter.Transformations = null;
            bundle.Data.Add("Parameter", Mvx.IoCProvider.Resolve<IMvxJsonConverter>().SerializeObject(_parameter));
            base.SaveStateToBundle(bundle);
        }
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            string parameterJson = null;
            // SafeGetData may return null, and a missing key leaves parameterJson null; either way
            // nothing is restored.
            state.SafeGetData()?.TryGetValue("Parameter", out parameterJson);

            if (parameterJson != null)
            {
                var parameterData = Mvx.IoCProvider.Resolve<IMvxJsonConverter>().DeserializeObject<PurchaseSummaryModel>(parameterJson);
                parameterData.Transformations = new List<ITransformation>
                {
                    new FFImageLoading.Transformations.CircleTransformation(),
                };
                // Prepare runs again with the restored model, so the screen is rebuilt as on first
                // navigation.
                Prepare(parameterData);
            }
        }
        #endregion
        #region Commands
        /// <summary>
        /// Each getter returns a new command instance on every read.
        /// </summary>
        public IMvxAsyncCommand ViewVoucherCommand
        {
            get => new MvxAsyncCommand(() => ViewVoucherActionAsync());
        }
        public IMvxAsyncCommand SendSmsCommand
        {
            get => new MvxAsyncCommand(() => SendActionAsync(isSms: true));
        }
        public IMvxAsyncCommand SendEmailCommand
        {
            get => new MvxAsyncCommand(() => SendActionAsync(isSms: false));
        }
        public override IMvxAsyncCommand BackCommand
        {
            get => new MvxAsyncCommand(() => BackActionAsync());
        }
        public IMvxAsyncCommand<long> TransactionDataCommand
        {
            get => new MvxAsyncCommand<long>((transactionId) => GetTransactionActionAsync(transactionId));
        }
        public MvxCommand ShareDetailCommand
        {
            get => new MvxCommand(() => ShareDetailAction());
        }
        /// <summary>
        /// Shares _parameter together with the current status text; the fields copied back in
        /// LoadOtherData are included in the share.
        /// </summary>
        private void ShareDetailAction()
        {
            Mvx.IoCProvider.Resolve<IDeviceServices>().ShareSummaryTransfer(_parameter, Status);
        }
        /// <summary>
        /// For type 14, or while the input is open, this only closes the input and restores the
        /// buttons, so type 14 never fetches a voucher here. Otherwise it loads the voucher and
        /// opens it.
        /// </summary>
        private async Task ViewVoucherActionAsync()
        {
            if (Selected || _parameter.Type == 14)
            {
                Selected = false;
                IsSms = false;
                VoucherVisibility = _voucherVisibilityDefault;
                if (_parameter.Type == 14)
                {
                    EmailVisibility = true;
                    if (_parameter.Store.Contains("+"))
                        SmsVisibility = true;
                }
                else
                {
                    SmsVisibility = EmailVisibility = true;
                }

            }
            else
            {
                ServiceResult<TransactionVoucherResultVm>
                data = null;
                // The data call runs inside ExecuteCommandAsync; if data is still null afterwards,
                // the method simply ends.
                await ExecuteCommandAsync(() =>
                {
                    data = TransactionData.GetVoucher(_parameter.Id);
                });
                if (data == null)
                {
                    return;
                }

                if (data.HasErrors)
                {
                    ValidationHandler.Instance.ShowErrors(data.Errors, data.Severiry, true);
                    return;
                }

                // The reversed flag comes from the last transaction load.
                await GeneralHelper.ViewVoucher(data, NavigationService, _parameter.StatusId, this._reversed);
            }
        }

        /// <summary>
        /// Two-tap flow. For types other than 14, the first tap shows only the chosen channel,
        /// opens the input and clears Send, and a later tap validates and sends. For type 14, SMS
        /// is sent at once to the number in Store, while email uses the same two-tap flow. Errors
        /// return early and leave the input open for correction.
        /// </summary>
        private async Task SendActionAsync(bool isSms = false)
        {
            if (_parameter.Type != 14)
            {
                IsSms = isSms;
                if (!Selected)
                {
                    SmsVisibility = IsSms;
                    EmailVisibility = !IsSms;
                    Selected = true;
                    VoucherVisibility = true;
                    Send = string.Empty;
                    return;
                }
                if (!IsValid())
                {
                    return;
                }
                ServiceResult<bool>
                    data = null;
                if (isSms)
                {
                    await ExecuteCommandAsync(() =>
                   {

                       // The number sent is Prefix followed by Send after
                       // GeneralHelper.TrimInitalZero, along with the country from Settings.
                       data = TransactionData.SendSmsTransaction(_parameter.Id, $"{Prefix}{GeneralHelper.TrimInitalZero(Send)}", _countryId);
                   });
                }
                else
                {
                    await ExecuteCommandAsync(() =>
                    {
                        data = TransactionData.SendEmailTransaction(_parameter.Id, Send);
                    });
                }
                if (data == null)
                {
                    return;
                }

                if (data.HasErrors)
                {
                    ValidationHandler.Instance.ShowErrors(data.Errors, data.Severiry, true);
                    return;
                }
                else
                {
                    // The success alert shows only when Result is true; a false result with no
                    // errors still closes the input below.
                    if (data.Result)
                        await UserDialogs.AlertAsync(string.Format(Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.SuccessSendInformation), isSms ? "sms" : Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Email), OkText));
                }
            }
            else
            {
                IsSms = isSms;
                if (IsSms)
                {
                    // Removes "+" and spaces from Store, so "+12 345" becomes "12345".
                    Send = _parameter.Store.Replace("+", "").Replace(" ", "");
                }
                else
                {
                    if (!Selected)
                    {
                        SmsVisibility = IsSms;
                        EmailVisibility = !IsSms;
                        Selected = true;
                        VoucherVisibility = true;
                        Send = string.Empty;
                        return;
                    }
                }

                if (!IsValid())
                {
                    return;
                }
                ServiceResult<bool>
                        data = null;
                if (isSms)
                {
                    await ExecuteCommandAsync(() =>
                    {
                        // Type 14 sends go through WalletData instead of TransactionData, without
                        // the prefix.
                        data = WalletData.SendSms(_parameter.Id, Send, _countryId);
                    });
                }
                else
                {
                    await ExecuteCommandAsync(() =>
                    {
                        data = WalletData.SendEmail(_parameter.Id, Send);
                    });
                }
                if (data == null)
                {
                    return;
                }

                if (data.HasErrors)
                {
                    ValidationHandler.Instance.ShowErrors(data.Errors, data.Severiry, true);
                    return;
                }
                else
                {
                    if (data.Result)
                        await UserDialogs.AlertAsync(string.Format(Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.SuccessSendInformation), isSms ? "sms" : Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Email), OkText));
                }
                VoucherVisibility = false;
            }
            // Reached only after a send that returned no errors; it closes the input and restores
            // the buttons to their state before the first tap.
            Selected = false;
            IsSms = false;
            VoucherVisibility = _voucherVisibilityDefault;
            if (_parameter.Type == 14)
            {
                EmailVisibility = true;
                if (_parameter.Store.Contains("+"))
                    SmsVisibility = true;
            }
            else
            {
                SmsVisibility = EmailVisibility = true;
            }
        }

        /// <summary>
        /// When external app data is stored and the type is 1, the data is handed to the view
        /// before closing. The Droid platform gets it deserialized as ExternalDataModel; any other
        /// platform gets the raw string.
        /// </summary>
        private async Task BackActionAsync()
        {

            if (!string.IsNullOrEmpty(Settings.ExternalAppData) && _parameter.Type == 1)
            {
                if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
                {
                    var vmResult = Mvx.IoCProvider.Resolve<IMvxJsonConverter>().DeserializeObject<ExternalDataModel>(Settings.ExternalAppData);
                    _interactionExternal.Raise(vmResult);
                }
                else
                {
                    var strResult = Settings.ExternalAppData;
                    _interactionIosExternal.Raise(strResult);
                }
            }
            await NavigationService.Close(this);
        }

        /// <summary>
        /// Loads the server copy of the transaction. Errors show the first message and close the
        /// screen, and a null result or a missing parameter also closes it.
        /// </summary>
        private async Task GetTransactionActionAsync(long transactionId)
        {
            ServiceResult<TransactionSummaryByCustomerVm>
                    data = null;
            await ExecuteCommandAsync(() =>
            {
                data = TransactionData.TransactionById(transactionId);
            });

            if (data == null)
            {
                return;
            }

            if (data.HasErrors)
            {
                await UserDialogs.AlertAsync(data.Errors.First(), null, Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Accept));
                await NavigationService.Close(this);
                return;
            }

            if (data.Result == null || this._parameter == null)
            {
                await NavigationService.Close(this);
                return;
            }

            var date = data.Result.Date;
            var message = data.Result.Message;
            var reversed = data.Result.Reversed;
            var authorizationNumber = data.Result.Authorization;
            var deferred = data.Result.Deferred;
            // A payment with no deferred text counts as type 1; any deferred text makes it type 2.
            var paymentType = string.IsNullOrEmpty((data.Result.Deferred)) ? 1 : 2;
            // For type 14 with a non-empty Ref, Ref is used with 11 passed to ToNVisible;
            // otherwise Pan is used with 8.
            var pan = ((_parameter.Type == 14 && data.Result.Ref.IsNotNullOrEmpty()) ? data.Result.Ref : data.Result.Pan).ToNVisible((_parameter.Type == 14 && data.Result.Ref.IsNotNullOrEmpty()) ? 11 : 8);
            // -1 marks "no brand" for wallet payments and for type 14, and LoadOtherData then
            // shows the placeholder image.
            var brand = !data.Result.Wallet && _parameter.Type != 14 ? data.Result.BrandId : -1;
            var brandVisiblity = !data.Result.Wallet && _parameter.Type != 14 && (data.Result.CardType != (int)CardTypeEnum.ZentaToCard && !string.IsNullOrEmpty(data.Result.Pan));
            // Currency, a space, then the amount run through FormatForDecimal.
            var amount = _parameter.Currency + " " + data.Result.Amount.ToString().FormatForDecimal();
            // Status 1 switches the header to the waiting-for-approval text.
            HeaderText = data.Result.Status == 1 ? WaitingApproveString : PaymentDetailString;
            // A reference already given in the parameter is kept; the server Ref only fills it in
            // when it is empty.
            if (Reference.IsNullOrEmpty())
                Reference = data.Result.Ref;
            LoadOtherData(date, message, reversed, authorizationNumber, deferred, paymentType, pan, brand, brandVisiblity, amount, data.Result.ShowVoucher);
        }
        /// <summary>
        /// Pushes the fetched values to the bindings, then writes them back into _parameter so that
        /// sharing and saved state carry the loaded data.
        /// </summary>
        private void LoadOtherData(DateTime date, string message,
            bool reversed, string authorizationNumber, string deferred,
            int paymentType, string pan, int brand, bool brandVisiblity, string amount, bool voucherVisibility)
        {
            Date = date.ToLocalStringDateFormat(culture: Culture);
            Status = message;
            AuthorizationNumber = authorizationNumber;
            HasAuthorization = !string.IsNullOrEmpty(authorizationNumber);
            _reversed = reversed;
            if (!string.IsNullOrEmpty(deferred))
            {
                DeferredText = deferred;
                DeferredVisibility = true;
            }
            else
            {
                DeferredVisibility = false;
            }
            Brand = brand;
            CardPan = pan.ToNVisible(8);
            // Types 0 and 1 show as instant and anything else as deferred; the caller only passes
            // 1 or 2.
            PaymentType = paymentType == 1 || paymentType == 0 ? this.InstantString.ToUpper() : DeferredString.ToUpper();
            // The payment type row is hidden for types 14 and 8.
            PaymentTypeVisibility = (_parameter.Type == 14 || _parameter.Type == 8) ? false : true;
            BrandVisibility = _parameter.Type == 14 ? false : brandVisiblity;
            _interaction.Raise(BrandVisibility);
            GiftVisibility = _parameter.GiftVisibility;
            Amount = amount;
            // Keeps the server voucher flag as the default, so the cancel and after-send paths
            // restore it.
            VoucherVisibility = _voucherVisibilityDefault = voucherVisibility;
            if (brand == -1)
            {
                ImageLoading = "res:empty_user.png";
            }

            // The model keeps the masked CardPan and the formatted Amount and Date, not the raw
            // server values.
            _parameter.AuthorizatioNumber = authorizationNumber;
            _parameter.Reference = Reference;
            _parameter.PanNumber = CardPan;
            _parameter.Amount = Amount;
            _parameter.Date = Date;
            // Runs after every successful transaction load.
            Helpers.GeneralHelper.CheckAppReview();
        }
        #endregion
        /// <summary>
        /// Set by LoadOtherData and passed to GeneralHelper.ViewVoucher.
        /// </summary>
        private bool _reversed;
        private bool _selected;
        private bool _isSms;
        private bool _brandVisibility;
        private bool _giftVisibility;
        private int _senderVisibility;
        private bool _voucherVisibility;
        private string _storeName;
        private string _amount;
        private string _image;
        private string _cardPan;
        private string _date;
        private string _deferredText;
        private string _paymentType;
        private string _transactionNumber;
        private string _authorizationNumber;
        private string _status;
        private bool _paymentTypeVisibility;
        private string _send;
        private string _headerText;
        private bool _shippingTransfer;
        private string _imageEmpty;
        private string _reference;
        private int _statusId;
        private bool _sharedDetailsVisibility;
        private int _brand;
        private bool _smsVisibility;
        private bool _emailVisibility;
        private int _prefix;
        /// <summary>
        /// Country from Settings, captured in RealPrepare and sent with both SMS paths.
        /// </summary>
        private int _countryId;
        /// <summary>
        /// Voucher visibility reported by the server; VoucherVisibility returns to it whenever the
        /// send input closes.
        /// </summary>
        private bool _voucherVisibilityDefault;
        private bool _hasAuthorization;
        private bool _deferredVisibility;
        private Color _textColor;
        /// <summary>
        /// Navigation model shared by every method here; LoadOtherData changes it, and it is what
        /// gets saved, restored and shared.
        /// </summary>
        private PurchaseSummaryModel _parameter;
        /// <summary>
        /// Held between ViewCreated and ViewDestroy; null means no subscription is active.
        /// </summary>
        private MvxSubscriptionToken _tokenCloseSubView;
    }
}
