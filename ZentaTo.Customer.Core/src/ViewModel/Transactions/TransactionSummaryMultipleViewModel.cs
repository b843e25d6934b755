/*
 * Shows the summary screen for one purchase that was paid through several transactions.
 * RealPrepare copies the navigation parameter into bindable properties, builds one
 * TransactionSummaryData row per transaction, cancels the notification keyed by the parameter's Id
 * and derives a dialing prefix from the stored phone settings. The parameter is kept in
 * _parameter, written to the bundle on save and passed back through RealPrepare on reload, so the
 * SMS, email, voucher and back commands can all read it later. A messenger subscription taken in
 * ViewCreated and disposed in ViewDestroy closes the screen when a CloseSubViewMessenger arrives.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Core;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Resources;
using ZentaTo.Shared.Vm;
using Strings = ZentaTo.Resources.Common.Strings;
using CustomerStrings = ZentaTo.Resources.Customer.Strings;
using CatCustomerV3 = ZentaTo.Resources.CatCustomerV3;

namespace ZentaTo.Customer.Core.ViewModel.Transactions
{
    public class TransactionSummaryMultipleViewModel : BaseViewModel<PurchaseSummaryMultipleModel>
    {
        private string _storeName;
        private string _image;
        private string _date;
        private string _headerText;
        private string _paymentType;
        private string _send;
        private string _imageLoading;
        private string _reference;
        /// <summary>
        /// Stays null until RealPrepare runs. The send, voucher and back actions and
        /// SaveStateToBundle all read it afterwards.
        /// </summary>
        private PurchaseSummaryMultipleModel _parameter;
        private bool _isSms;
        private bool _sendVisibility;
        private bool _voucherVisibility;
        private int _statusId;
        /// <summary>
        /// Holds the digits of Settings.PhoneNumber that come before Settings.PhoneNumberShort.
        /// SendActionAsync puts them in front of every number typed for SMS.
        /// </summary>
        private int _prefix;
        private Color _textColor;
        /// <summary>
        /// Non-null only while subscribed. ViewCreated checks it so that a repeated call does not
        /// add a second subscription, and ViewDestroy clears it so the next ViewCreated can
        /// subscribe again.
        /// </summary>
        private MvxSubscriptionToken _tokenCloseSubView;

        /// <summary>
        /// These labels are looked up and upper-cased again on every read. They have no backing
        /// field.
        /// </summary>
        public string PaymentDetailString => Utilities.GetStringResource(Strings.MultiPaymentDetail).ToUpper();
        public string TransactionString => Utilities.GetStringResource(Strings.TransactionNumber).ToUpper();
        public string AutorizationString => Utilities.GetStringResource(Strings.AutorizationNumber).ToUpper();
        public string DateString => Utilities.GetStringResource(Strings.Date).ToUpper();
        public string PaymentTypeString => Utilities.GetStringResource(Strings.PaymentType).ToUpper();
        public string ViewVoucherString => Utilities.GetStringResource(Strings.ShowVoucher);
        public string SendSmsString => Utilities.GetStringResource(Strings.SendSms);
        public string SendEmailString => Utilities.GetStringResource(Strings.SendEmail);
        
        public int StatusId
        {
            get => _statusId;
            set => SetProperty(ref _statusId, value);
        }

        public string StoreName
        {
            get => _storeName;
            set => SetProperty(ref _storeName, value);
        }

        public string Date
        {
            get => _date;
            set => SetProperty(ref _date, value);
        }

        public string Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        public string ImageLoading
        {
            get => _imageLoading;
            set => SetProperty(ref _imageLoading, value);
        }

        public string HeaderText
        {
            get => _headerText;
            set => SetProperty(ref _headerText, value);
        }

        public string PaymentType
        {
            get => _paymentType;
            set => SetProperty(ref _paymentType, value);
        }

        public Color TextColor
        {
            get => _textColor;
            set => SetProperty(ref _textColor, value);
        }

        public bool IsSms
        {
            get => _isSms;
            set => SetProperty(ref _isSms, value);
        }

        public string Send
        {
            get => _send;
            set => SetProperty(ref _send, value);
        }

        public bool SendVisibility
        {
            get => _sendVisibility;
            set => SetProperty(ref _sendVisibility, value);
        }

        public string Reference
        {
            get => _reference;
            set
            {
                // HasReference is derived from Reference, so its change is raised here as well, or
                // bindings to it would keep the old value.
                SetProperty(ref _reference, value);
                RaisePropertyChanged(() => HasReference);
            }
        }

        public bool VoucherVisibility
        {
            get => _voucherVisibility;
            set => SetProperty(ref _voucherVisibility, value);
        }

        public bool HasReference => Reference.IsNotNullOrEmpty();

        /// <summary>
        /// DownsampleWidth and Transformations are set only in RealPrepare and raise no change
        /// notification. Their values must be in place before the view reads them.
        /// </summary>
        public double DownsampleWidth { get; set; }

        public List<ITransformation> Transformations { get; set; }

        /// <summary>
        /// LoadOtherData replaces this list as a whole and raises no change for it.
        /// </summary>
        public List<TransactionSummaryData> SummaryData { get; set; }

        /// <summary>
        /// ReloadFromBundle calls this method too, so it must rebuild every property from the
        /// parameter alone.
        /// </summary>
        protected override void RealPrepare(PurchaseSummaryMultipleModel parameter)
        {
            _parameter = parameter;
            DownsampleWidth = _parameter.DownsampleWidth;
            Transformations = new List<ITransformation> { new CircleTransformation() };
            StoreName = parameter.Store.AddTestIfNotExist(parameter.Test).ToUpper();
            Image = parameter.Image.UrlForImage(150);
            Date = parameter.Date;
            StatusId = parameter.StatusId;
            // Status 2 gives the red colour, and any other status gives gray. For example,
            // StatusId 3 is shown in gray.
            TextColor = StatusId == 2 ? CoreConstants.RedColor : CoreConstants.GrayColor;
            HeaderText = PaymentDetailString + " " + parameter.Amount;

            // Only PaymentType 1 counts as instant. Every other value, including 0, shows the
            // deferred text.
            PaymentType = parameter.PaymentType == 1 ? Utilities.GetStringResource(CatCustomerV3.Strings.Instant) : Utilities.GetStringResource(Strings.Deferred);
            // The send options show only when both hold, for example Type 10 with StatusId 3. Type
            // 10 with StatusId 2 hides them.
            SendVisibility = parameter.Type == 10 && parameter.StatusId == 3;
            Reference = parameter.Reference;
            // This runs after _parameter is assigned, because LoadOtherData reads Currency and
            // Message from it.
            LoadOtherData(_parameter.Transactions);

            global::ZentaTo.Customer.Core.Services.INotificationServices notificationServices =
                Mvx.IoCProvider.Resolve<global::ZentaTo.Customer.Core.Services.INotificationServices>();
            notificationServices.CancelNotification((int)parameter.Id);

            // For example, PhoneNumber "52551234" with PhoneNumberShort "551234" gives IndexOf 2,
            // then Substring "52", then a prefix of 52.
            _prefix = Settings.PhoneNumber
                .Substring(0, Settings.PhoneNumber
                    .IndexOf(Settings.PhoneNumberShort)).ToInt();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            // ReloadFromBundle looks for this same "Parameter" key. Renaming it on one side only
            // would leave restored screens empty.
            bundle.Data.Add("Parameter", Mvx.IoCProvider.Resolve<IMvxJsonConverter>().SerializeObject(_parameter));

            base.SaveStateToBundle(bundle);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            // The base restore runs first. The screen is then rebuilt only if a serialized
            // parameter was found. Without one, the properties keep their defaults.
            base.ReloadFromBundle(state);

            string parameter = null;
            state.SafeGetData()?.TryGetValue("Parameter", out parameter);
            if (parameter != null)
            {
                var para = Mvx.IoCProvider.Resolve<IMvxJsonConverter>()
                    .DeserializeObject<PurchaseSummaryMultipleModel>(parameter);
                RealPrepare(para);
            }
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            GeneralHelper.CheckAppReview();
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
            // Closing goes through BackCommand rather than closing the view directly, so the
            // hand-off back to the external app in BackActionAsync still happens.
            BackCommand.Execute();
        }

        /// <summary>
        /// Each read of these properties creates a new command instance.
        /// </summary>
        public IMvxAsyncCommand<long> ViewVoucherCommand => new MvxAsyncCommand<long>(ViewVoucherActionAsync);
        public override IMvxAsyncCommand BackCommand => new MvxAsyncCommand(BackActionAsync);

        public IMvxAsyncCommand SendSmsCommand => new MvxAsyncCommand(() => SendActionAsync(true));
        public IMvxAsyncCommand SendEmailCommand => new MvxAsyncCommand(() => SendActionAsync(false));

        private async Task SendActionAsync(bool isSms = false)
        {
            // A cancelled prompt returns an empty string, which skips sending altogether.
            Send = await PromptInput(isSms);
            if (!string.IsNullOrEmpty(Send))
            {
                ServiceResult<bool> data = null;
                if (isSms)
                    await ExecuteCommandAsync(() => data = TransactionData.SendSmsTransaction(_parameter.Id, $"{_prefix}{Send.TrimInitalZero()}", Settings.Country));
                else
                    await ExecuteCommandAsync(() => data = TransactionData.SendEmailTransaction(_parameter.Id, Send));

                // data is assigned only inside the lambda. If ExecuteCommandAsync never ran it,
                // data stays null and the method returns quietly.
                if (data == null) 
                    return;

                // Errors take priority. The success alert needs both no errors and Result true, so
                // a false result without errors shows nothing.
                if (data.HasErrors)
                    global::ZentaTo.Customer.Core.Validation.ValidationHandler.Instance.ShowErrors(data.Errors, data.Severiry, true);
                else if (data.Result)
                    await UserDialogs.AlertAsync(string.Format(Utilities.GetStringResource(CustomerStrings.SuccessSendInformation), isSms ? "sms" : Utilities.GetStringResource(Strings.Email), OkText));
            }
        }

        private async Task<string> PromptInput(bool isSms)
        {
            // OnTextChanged re-checks the input on every change: digits only for a phone number,
            // or EmailValidator for an email. Input length is capped at 15 characters for a phone
            // number and 50 for an email.
            var result = await UserDialogs.PromptAsync(new PromptConfig
            {
                Message = isSms ? Utilities.GetStringResource(CatCustomerV3.Strings.InsertAPhoneNumber) : Utilities.GetStringResource(CatCustomerV3.Strings.InsertAnEmail),
                Placeholder = isSms ? Utilities.GetStringResource(Strings.PhoneNumber) : Utilities.GetStringResource(Strings.Email),
                CancelText = Utilities.GetStringResource(Strings.Cancel),
                OkText = Utilities.GetStringResource(Strings.Send),
                OnTextChanged = args => args.IsValid = isSms ? args.Value.IsAllDigits(true) : EmailValidator.IsValidEmail(args.Value),
                InputType = isSms ? InputType.Phone : InputType.Email,
                MaxLength = isSms ? 15 : 50
            });
            // An empty string on cancel is the signal that SendActionAsync checks for.
            return result.Ok ? result.Value : string.Empty;
        }

        /// <summary>
        /// transactionId comes from a row's Id, which is 0 when its TransactionNumber did not parse
        /// as a long.
        /// </summary>
        private async Task ViewVoucherActionAsync(long transactionId)
        {
            ServiceResult<TransactionVoucherResultVm> data = null;
            await ExecuteCommandAsync(() => data = TransactionData.GetVoucher(transactionId));
            if (data == null) return;
            if (data.HasErrors)
                global::ZentaTo.Customer.Core.Validation.ValidationHandler.Instance.ShowErrors(data.Errors, data.Severiry, true);
            else
                await data.ViewVoucher(NavigationService, _parameter.StatusId, false);
        }

        private async Task BackActionAsync()
        {
            // The screen is closed before any external hand-off. The hand-off happens only when
            // ExternalAppData is non-empty and the purchase Type is 1.
            await NavigationService.Close(this);
            if (!string.IsNullOrEmpty(Settings.ExternalAppData) && _parameter.Type == 1)
            {
                if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
                {
                    // On Android the stored JSON is deserialized into an ExternalDataModel first.
                    // On other platforms the raw string is raised as it is.
                    var external = Mvx.IoCProvider.Resolve<IMvxJsonConverter>()
                        .DeserializeObject<ExternalDataModel>(Settings.ExternalAppData);
                    _interactionExternal.Raise(external);
                }
                else
                {
                    var external = Settings.ExternalAppData;
                    _interactionIosExternal.Raise(external);
                }
            }
        }

        private void LoadOtherData(List<PurchaseSummaryMultipleItem> data)
        {
            SummaryData = new List<TransactionSummaryData>();
                // Sorting by descending on a bool puts rows with CardType 3 first.
                // OrderByDescending is stable, so the other rows keep their order. For example,
                // types [1, 3, 2] become [3, 1, 2].
                data = data.OrderByDescending(x => x.CardType == 3).ToList();
                // Only the first row after sorting decides whether the placeholder image is used.
                // The other rows' Brand values are not checked.
                if (data.FirstOrDefault().Brand == -1)
                    ImageLoading = "res:empty_user.png";

                foreach (var transaction in data)
                {
                    // The out variable is 0 when parsing fails. The row still gets added, with Id
                    // 0.
                    long.TryParse(transaction.TransactionNumber, out var id);
                    // Amount puts the currency in front and swaps commas for dots, so "$" and
                    // "10,50" give "$ 10.50". The gift flag needs both a card number and IsGift.
                    // Payment type is hidden for CardType 3. A row with an empty Message shows the
                    // purchase-level Message instead.
                    SummaryData.Add(new TransactionSummaryData
                    {
                        Amount = $"{_parameter.Currency} {transaction.Amount?.Replace(",", ".")}",
                        AuthorizationNumber = transaction.AuthorizatioNumber,
                        Brand = transaction.Brand,
                        BrandVisibility = transaction.BrandVisibility,
                        CardPan = transaction.CardPan.ToNVisible(8),
                        HasAuthorization = !string.IsNullOrEmpty(transaction.AuthorizatioNumber),
                        TransactionNumber = transaction.TransactionNumber,
                        GiftVisibility = !string.IsNullOrEmpty(transaction.CardPan) && transaction.IsGift,
                        Id = id,
                        PaymentTypeVisibility = transaction.CardType != 3,
                        ShowVoucher = transaction.ShowVoucher,
                        Message = transaction.Message.IsNullOrEmpty() ? _parameter.Message : transaction.Message
                    });
                }
        }
    }
}
