/*
 * Drives the screen that turns an entered amount, a currency and an optional note into a transfer
 * link and QR code. When the view is created, it picks the currency-selection command for the
 * platform. It then loads currencies from the local Realm store, fetching them from the server
 * when the store is empty, and selects one. ChargeCommand parses and validates the amount,
 * requests the link with the amount in hundredths, and on success opens the QR screen.
 * SelectedCurrencyItem, CurrencyId and Currency are chained, so changing the selection refreshes
 * the displayed currency name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using FluentValidation.Attributes;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Vm;
using ZentaTo.Resources.CatCustomerV3;
using ZentaTo.Shared.Vm;
using Realms;
using Message = ZentaTo.Customer.Core.Model.Navigation.FocusFieldMessenger;

namespace ZentaTo.Customer.Core.ViewModel.Transactions
{
    [Validator(typeof(SendTransferViewModelValidator))]
    public class SendTransferViewModel : BaseViewModel<ItemModel>
    {
        #region private
        /// <summary>
        /// Parsed form of Amount, set by ChargeActionAsync before validation and then used for the
        /// link request and the analytics event.
        /// </summary>
        public decimal _amountDec;
        private bool _returnFromSendLink;
        private string _reference;
        private string _amount;
        private Color _backgroundColor;
        private bool _visibilityCurrency;
        private int _currencyId;
        private CurrencyDb _selectedCurrencyItem;
        private ObservableCollection<CurrencyDb> _currencies;

        #endregion

        #region Commands
        /// <summary>
        /// Stays null until ViewCreated assigns it; on iOS it takes the chosen CurrencyDb directly,
        /// and on other platforms it opens the selection screen.
        /// </summary>
        public IMvxCommand SelectedCurrencyCommand;

        #endregion

        #region Properties
        public string AmountToChargeString
        {
            get => Resources.CatCustomerV3.Strings.AmountToCharge.GetStringResource();
        }
        public string AddNoteString
        {
            get => Resources.CatCustomerV3.Strings.AddNote.GetStringResource();
        }
        public string CancelString
        {
            get => Resources.Common.Strings.Cancel.GetStringResource();
        }
        public string GenerateString
        {
            get => Resources.CatCustomerV3.Strings.Generate.GetStringResource();
        }
        public string AmountString
        {
            get => Resources.CatCustomerV3.Strings.EnterAmount.GetStringResource();
        }
        public bool VisibilityCurrency
        {
            get => _visibilityCurrency;
            set
            {
                SetProperty(ref _visibilityCurrency, value);
            }
        }
        public ObservableCollection<CurrencyDb> Currencies
        {
            get => _currencies;
            set
            {
                SetProperty(ref _currencies, value);
            }
        }

        /// <summary>
        /// Setting a selection also copies its Id into CurrencyId, which in turn raises a change
        /// for Currency.
        /// </summary>
        public CurrencyDb SelectedCurrencyItem
        {
            get => _selectedCurrencyItem;
            set
            {
                SetProperty(ref _selectedCurrencyItem, value);
                CurrencyId = value.Id;
            }
        }
        public int CurrencyId
        {
            get => _currencyId;
            set
            {
                SetProperty(ref _currencyId, value);
                RaisePropertyChanged(() => Currency);
            }
        }
        /// <summary>
        /// Yields an empty string while no currency id is set (0), and null when the id is not
        /// found in Currencies.
        /// </summary>
        public string Currency
        {
            get => _currencyId == 0 ? string.Empty : Currencies?.FirstOrDefault(item => item.Id == CurrencyId)?.Name;
        }
        public Color BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                SetProperty(ref _backgroundColor, value);
            }
        }
        public string Reference
        {
            get => _reference;
            set
            {
                SetProperty(ref _reference, value);
            }
        }
        public string Amount
        {
            get => _amount;
            set
            {
                SetProperty(ref _amount, value);
            }
        }
        public bool ReturnFromSendLink
        {
            get => _returnFromSendLink;
            set
            {
                SetProperty(ref _returnFromSendLink, value);
            }
        }
        #endregion

        #region Overrides
        protected override void RealPrepare(ItemModel parameter)
        {
            BackgroundColor = CoreConstants.OrangeLight;
            Reference = "";
        }
        #endregion

        #region Lifecycle

        public override void ViewCreated()
        {
            base.ViewCreated();

            Utilities.SendFirebaseEvent("navigate_send_charge", null);
            // The command must be assigned before LoadCurrencyCommand runs, because ShowCurrencies
            // may execute it on Android as soon as the list is loaded.
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
            {
                SelectedCurrencyCommand = new MvxCommand<CurrencyDb>(x => SelectedCurrencyItem = x);
            }
            else
            {
                SelectedCurrencyCommand = new MvxCommand(async () => await SelectCurrencyActionAsync());
            }
            LoadCurrencyCommand.Execute(null);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each read of this property, like LoadCurrencyCommand below, builds a new command
        /// instance.
        /// </summary>
        public IMvxAsyncCommand ChargeCommand
        {
            get
            {
                return new MvxAsyncCommand(ChargeActionAsync);
            }
        }
        public IMvxAsyncCommand<string> LoadCurrencyCommand
        {
            get
            {
                return new MvxAsyncCommand<string>(LoadCurrencyAction);
            }
        }
        #endregion

        #region Actions
        private async Task SelectCurrencyActionAsync()
        {
            // The picker is offered only when InitCurrencies loaded more than one currency and
            // made it visible.
            if (!VisibilityCurrency) return;

            var result = await NavigationService.Navigate<SelectCurrencyViewModel, List<CurrencyDb>, CurrencyDb>(Currencies.ToList());
            if (result != null)
            {
                // The returned item is matched by Id back to the instance held in Currencies; if
                // nothing matches, the first currency is used instead.
                var selected = Currencies?.FirstOrDefault(x => x.Id == result.Id) ?? Currencies?.FirstOrDefault();
                if (selected != null)
                {
                    SelectedCurrencyItem = selected;
                }
            }
        }

        /// <summary>
        /// The optional ISO code is passed through to InitCurrencies to choose the initial
        /// selection.
        /// </summary>
        private async Task LoadCurrencyAction(string currency = null)
        {
            var currencyList = RealmDatabaseServices.Instance.Execute(realm => realm.All<CurrencyDbRealm>().ToCurrencyList());
            // An empty local store triggers a server fetch, which also writes the result to Realm
            // for later loads.
            if (currencyList.IsNullOrEmpty()) currencyList = await SyncCurrencyDataAsync();

            InitCurrencies(currencyList, false, currency);
            ShowCurrencies();
        }

        /// <summary>
        /// Rebuilds Currencies from scratch. With no data, a single entry built from the saved
        /// settings is used. With more than one currency the picker is enabled, and the selection
        /// is made by the Default flag when useDefault is set, else by ISO code when one is given,
        /// else by the settings currency id. For example, with USD (1) and EUR (2), no ISO code and
        /// settings currency 2, EUR is selected. A failed match or a single-currency list falls
        /// back to the first entry.
        /// </summary>
        protected void InitCurrencies(IEnumerable<CurrencyDb> data, bool useDefault, string isoCode = null)
        {
            Currencies = new ObservableCollection<CurrencyDb>();
            CurrencyDb selectedCurrency = null;

            if (!data.IsNotNullOrEmpty())
            {
                Currencies.Add(new CurrencyDb() { Id = Helpers.Settings.Currency, Name = Helpers.Settings.IsoCode, Symbol = Helpers.Settings.Symbol, Min = 0 });
                selectedCurrency = data.FirstOrDefault();
            }
            else
            {
                data.ForEach(x => Currencies.Add(x));

                if (Currencies.Count() > 1)
                {
                    VisibilityCurrency = true;
                    selectedCurrency = useDefault ? data.FirstOrDefault(x => x.Default) : isoCode.IsNotNullOrEmpty() ? data.FirstOrDefault(x => x.Name == isoCode) : data.FirstOrDefault(x => x.Id == Helpers.Settings.Currency);
                }
            }
            SelectedCurrencyItem = selectedCurrency ?? Currencies.FirstOrDefault();
        }

        /// <summary>
        /// On Android with several currencies, the selection screen opens right after loading
        /// instead of waiting for a tap.
        /// </summary>
        protected virtual void ShowCurrencies()
        {
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid && Currencies.IsNotNullOrEmpty() && Currencies.Count() > 1)
            {
                SelectedCurrencyCommand.Execute();
            }
        }

        /// <summary>
        /// Returns an empty list when the call yields no result or no currencies; otherwise the
        /// same currencies are written to Realm, with Min converted to double, and returned as
        /// CurrencyDb items.
        /// </summary>
        private async Task<List<CurrencyDb>> SyncCurrencyDataAsync()
        {
            List<CurrencyDb> currencyList = new List<CurrencyDb>();
            ServiceResult<List<CompanyCurrency>> data = null;
            await ExecuteCommandAsync(() => data = CatalogData.GetCurrency(), true);
            if (data != null && data.Result.Any())
            {
                RealmDatabaseServices.Instance.Add(data.Result.Select(currency => new CurrencyDbRealm
                {
                    Id = currency.Id,
                    Name = currency.IsoCodeA,
                    Symbol = currency.Symbol,
                    Min = (double)currency.Min,
                    Default = currency.Default,
                }).ToList(), true);

                currencyList = data.Result.Select(currency => new CurrencyDb
                {
                    Id = currency.Id,
                    Name = currency.IsoCodeA,
                    Symbol = currency.Symbol,
                    Min = currency.Min,
                    Default = currency.Default,
                }).ToList();
            }
            return currencyList;
        }

        private async Task ChargeActionAsync()
        {
            // Amount is parsed using the current currency name before either validation path runs.
            _amountDec = Amount.Sanitize(Currency).FormatAmountDecimal();

            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
            {
                // iOS validates through the model validator and shows only the last error message
                // in an alert, while other platforms use IsValid; both publish a focus message
                // with false and stop on failure.
                var validation = Validation.ModelValidatorServices.Instance.Validate(this);
                if (!validation.IsValid)
                {
                    var listErrors = validation.Errors.Select(x => x.ErrorMessage).ToList();
                    await UserDialogs.AlertAsync(listErrors[listErrors.Count() - 1], null, OkText);
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new Message(this, false));
                    return;
                }
            }
            else if (!IsValid())
            {
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new Message(this, false));
                return;
            }

            ServiceResult<AmountLinkResultVm> data = null;
            // The amount is sent in hundredths and truncated: 12.345 becomes 1234.5, which the
            // cast turns into 1234.
            await ExecuteCommandAsync(() => data = ClientData.LinkForTransfer(new AmountLinkVm
            {
                Amount = (long)(_amountDec * 100),
                Currency = SelectedCurrencyItem.Name,
                Ref = Reference
            }), true);
            // A null result ends the action without any message to the user.
            if (data == null) return;

            // Service errors are shown and stop the flow before the analytics event and the
            // navigation.
            if (data.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(data.Errors, data.Severiry, true);
                return;
            }
            Utilities.SendFirebaseEvent("generate_payment_link",
                new Dictionary<string, object>
                {
                    {"amount", _amountDec.ToString()},
                    {"note",Reference.IsNullOrEmpty()?"":Reference}
                });
            // The QR screen receives the raw Amount text rather than the parsed decimal.
            await NavigationService.Navigate<TransferLinkQrViewModel, TransferLinkModel>(new TransferLinkModel()
            {
                Amount = Amount,
                CurrencyId = CurrencyId,
                Link = data.Result.Link,
                LinkQr = data.Result.QrLink
            });
            // Set only after a link was generated and the navigation to the QR screen has
            // completed.
            ReturnFromSendLink = true;
        }
        #endregion
    }
}
