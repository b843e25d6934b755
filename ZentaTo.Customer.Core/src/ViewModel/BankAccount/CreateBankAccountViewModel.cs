/*
 * Drives a form that registers a bank account, or fills the same form from an existing account
 * when the prepare parameter carries a non-zero id. Loading is a chain: ViewCreated runs the
 * account-type catalog, whose success step loads countries, which then loads document types, which
 * finally loads the existing account if there is one. Picking a country reloads banks, currencies
 * and provinces for it. Picking a province loads its cities through the SelectedState setter.
 * CreateAccountAction sends the chosen catalog ids to ClientData and closes the view, returning a
 * BankAccountModel for the new account.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FluentValidation.Attributes;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Vm;
using ZentaTo.Resources.Common;
using ZentaTo.Shared.Vm;

namespace ZentaTo.Customer.Core.ViewModel.BankAccount
{
    /// <summary>
    /// FluentValidation's attribute ties CreateBankAccountViewModelValidator to this view model;
    /// the navigation parameter is an ItemModel and the close result is a BankAccountModel.
    /// </summary>
    [Validator(typeof(CreateBankAccountViewModelValidator))]
    public class CreateBankAccountViewModel : BaseViewModel<ItemModel, BankAccountModel>
    {
        /// <summary>
        /// Text shown in the form; for catalog-backed fields these hold only display names, while
        /// the ids sent to the server come from the ItemModel fields below.
        /// </summary>
        string _bankName, _accountNumber, _typeAccount, _countryName, _nameOwner, _documentId, _typeDocument, _address, _currency;
        /// <summary>
        /// The chosen catalog entries; their Id values go into the request, and a null or unset
        /// entry sends 0.
        /// </summary>
        ItemModel _typeAccountResult, _bankNameResult, _typeDocumentResult;

        /// <summary>
        /// Catalogs fetched from CatalogData and handed to CatalogViewModel pickers; _listBank
        /// depends on the current country.
        /// </summary>
        List<ItemModel> _listBank, _listTypeAccount, _listTypeDocument;
        public string SelectCountryText { get; private set; }

        /// <summary>
        /// Every region list built in this class gets a placeholder entry with Id 0 inserted first.
        /// </summary>
        private ObservableCollection<RegionDb> _countries;
        private ObservableCollection<RegionDb> _cities;
        private ObservableCollection<RegionDb> _state;

        private RegionDb _selectedCity;
        private RegionDb _selectedState;

        /// <summary>
        /// Localized labels are looked up again on every read.
        /// </summary>
        public string NumberAccountString => Utilities.GetStringResource(Strings.AccountNumber);
        public string TypeAccountString => Utilities.GetStringResource(Strings.SelectTypeOfAccount);
        public string SelectCountryString => Utilities.GetStringResource(Strings.SelectCountry);
        public string SelectBankString => Utilities.GetStringResource(Strings.SelectABank);
        public string OwnerString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.NameOwner);
        public string SelectTypeDocumentString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.DocumentType);
        public string NumberDocumentString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.DocumentNumber);
        public string RegisterString => Utilities.GetStringResource(Strings.RegisterAction);
        public string AccountDataString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.AccountData).ToUpper();
        public string OwnerDataString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.OwnerData).ToUpper();
        public string CloseString => Utilities.GetStringResource(Strings.Cancel);
        public string BillingInformationString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.BillingInformation).ToUpper();
        public string HomeAddressString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.HomeAddress);

        private readonly IUtilServices _utils;
        #region Properties

        public string Address
        {
            get { return _address; }
            set { SetProperty(ref _address, value); }
        }

        public string AccountNumber
        {
            get { return _accountNumber; }
            set { SetProperty(ref _accountNumber, value); }
        }

        public string TypeAccount
        {
            get { return _typeAccount; }
            set { SetProperty(ref _typeAccount, value); }
        }

        public string CountryName
        {
            get { return _countryName; }
            set { SetProperty(ref _countryName, value); }
        }

        public string BankName
        {
            get { return _bankName; }
            set { SetProperty(ref _bankName, value); }
        }

        public string NameOwner
        {
            get { return _nameOwner; }
            set { SetProperty(ref _nameOwner, value); }
        }

        public string TypeDocument
        {
            get { return _typeDocument; }
            set { SetProperty(ref _typeDocument, value); }
        }

        public string DocumentId
        {
            get { return _documentId; }
            set { SetProperty(ref _documentId, value); }
        }

        public ObservableCollection<RegionDb> Countries
        {
            get { return _countries; }
            set { SetProperty(ref _countries, value); }
        }

        public ObservableCollection<RegionDb> States
        {
            get { return _state; }
            set { SetProperty(ref _state, value); }
        }

        /// <summary>
        /// Order matters: the field is stored first, then State is refreshed, then cities are
        /// loaded for the new id, and IsEnabledCities is raised only after that load finishes.
        /// Selecting the Id 0 placeholder loads no cities from the service, so Cities ends up
        /// holding only its own placeholder.
        /// </summary>
        public RegionDb SelectedState
        {
            get { return _selectedState; }
            set
            {
                SetProperty(ref _selectedState, value);
                RaisePropertyChanged(() => State);
                LoadCityCommand
                    .ExecuteAsync(SelectedState.Id)
                    .ContinueWith(x => RaisePropertyChanged(() => IsEnabledCities));
            }
        }

        /// <summary>
        /// The name is looked up by Id in States instead of taken from the selected object, so it
        /// is empty with no selection and null when the id is not in States.
        /// </summary>
        public string State => _selectedState == null ? string.Empty : States.FirstOrDefault(item => item.Id == _selectedState.Id)?.Name;

        public ObservableCollection<RegionDb> Cities
        {
            get { return _cities; }
            set { SetProperty(ref _cities, value); }
        }

        public RegionDb SelectedCity
        {
            get { return _selectedCity; }
            set
            {
                SetProperty(ref _selectedCity, value);
                RaisePropertyChanged(() => City);
            }
        }

        /// <summary>
        /// Same lookup as State, done against Cities.
        /// </summary>
        public string City => _selectedCity == null ? string.Empty : Cities.FirstOrDefault(item => item.Id == _selectedCity.Id)?.Name;

        /// <summary>
        /// Example: after LoadCitiesAsync fails partway Cities is empty, so this is false; after a
        /// successful load Cities holds at least the placeholder, so only a province with Id 0
        /// keeps it false.
        /// </summary>
        public bool IsEnabledCities => _selectedState != null && _selectedState.Id != 0 && Cities.Count > 0;
        /// <summary>
        /// Set either by the country picker or from the loaded account; it is the key for the
        /// province query.
        /// </summary>
        private int _countryId;
        #endregion
        public CreateBankAccountViewModel(IUtilServices utils) { _utils = utils; }

        private bool _isNewRegister;
        /// <summary>
        /// Zero means a new registration; any other value is loaded once the document-type catalog
        /// has been fetched.
        /// </summary>
        private int idAccount;

        public bool IsNewRegister
        {
            get { return _isNewRegister; }
            set { SetProperty(ref _isNewRegister, value); }
        }

        /// <summary>
        /// Only the id is stored here; loading waits for the catalog chain started in ViewCreated.
        /// </summary>
        protected override void RealPrepare(ItemModel parameter) { idAccount = parameter.Id; }

        #region Currency
        public string Currency
        {
            get { return _currency; }
            set { SetProperty(ref _currency, value); }
        }
        /// <summary>
        /// A plain field, so assigning it raises no change notification; LoadCurrency raises
        /// CurrenciesVisibility itself after replacing it.
        /// </summary>
        public List<ItemModel> ListCurrency;

        /// <summary>
        /// True only with two or more currencies; with a single currency the picker is hidden and
        /// CreateAccountAction does not set CurrencyId.
        /// </summary>
        public bool CurrenciesVisibility => ListCurrency != null && ListCurrency.Any() && ListCurrency.Count() > 1;
        #endregion

        /// <summary>
        /// IsNewRegister starts true here and is switched to false by GetCreateAccountAction when
        /// an existing account loads.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();
            SelectCountryText = _utils.GetStringResource(Strings.SelectCountry);
            IsNewRegister = true;

            // First step of the loading chain; each later step is triggered by the one before it.
            CatTypeAccountCommand.Execute();
        }

        /// <summary>
        /// Every command getter builds a new MvxAsyncCommand on each read, so a command executed
        /// from code is a different instance from the one a view bound to.
        /// </summary>
        public IMvxAsyncCommand<int> CatBankCommand => new MvxAsyncCommand<int>(CatBankAction);

        public IMvxAsyncCommand SelectBankCommand => new MvxAsyncCommand(SelectBankAction);

        public IMvxAsyncCommand CatTypeAccountCommand => new MvxAsyncCommand(CatTypeAccountAction);

        public IMvxAsyncCommand SeletTypeAccountCommand => new MvxAsyncCommand(SelectTypeAccountAction);

        public IMvxAsyncCommand CatCountryAccountCommand => new MvxAsyncCommand(CountryAccountAction);

        public IMvxAsyncCommand SelectCountryAccountCommand => new MvxAsyncCommand(SelectCountryAccountAction);

        public IMvxAsyncCommand CatTypeDocumentCommand => new MvxAsyncCommand(CatTypeDocumentAction);

        public IMvxAsyncCommand SelectTypeDocumentCommand => new MvxAsyncCommand(SelectTypeDocumentAction);

        public IMvxAsyncCommand CreateAccountCommand => new MvxAsyncCommand(CreateAccountAction);

        public IMvxAsyncCommand SelectStateCommand => new MvxAsyncCommand(SelectStateActionAsync);

        public IMvxAsyncCommand SelectCityCommand => new MvxAsyncCommand(SelectCityActionAsync);

        /// <summary>
        /// Executed from the SelectedState setter with the province id.
        /// </summary>
        public IMvxAsyncCommand<int> LoadCityCommand => new MvxAsyncCommand<int>(LoadCitiesAsync);

        public IMvxAsyncCommand SelectCurrencyCommand => new MvxAsyncCommand(SelectCurrencyAction);

        /// <summary>
        /// Carga los datos del correspondiente a la Cuenta relacionada a la Creación
        /// </summary>
        /// <param name="idAccount">Identificador interno de la Cuenta</param>
        /// <returns></returns>
        private async Task GetCreateAccountAction(int idAccount)
        {
            ServiceResult<BankAccountResponseModel> result = new ServiceResult<BankAccountResponseModel>();
            // result is replaced inside the lambda; the null check covers a call that yields null.
            await ExecuteCommand(() => result = ClientData.GetDataAccount(idAccount));
            if (result == null) { return; }
            if (result.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry);
                return;
            }
            // Both the display strings and the chosen-item fields are filled, so saving without
            // new picks resends the stored ids.
            IsNewRegister = false;
            _typeAccountResult = new ItemModel();
            _bankNameResult = new ItemModel();
            _typeDocumentResult = new ItemModel();
            AccountNumber = result.Result.AccountNumber;
            _typeAccountResult.Id = result.Result.AccountTypeId;
            _typeAccountResult.Name = result.Result.AccountType;
            TypeAccount = result.Result.AccountType;
            _countryId = result.Result.RegionId;
            CountryName = result.Result.RegionName;
            // The country cannot be changed here, so its provinces are loaded for the address.
            await LoadStateAsync(_countryId);
            _bankNameResult.Id = result.Result.BankId;
            // The chained assignment gives BankName and _bankNameResult.Name the same value.
            BankName = _bankNameResult.Name = result.Result.BankName;
            NameOwner = result.Result.OwnerName;
            _typeDocumentResult.Id = result.Result.DocumentTypeId;
            _typeDocumentResult.Name = result.Result.DocumentType;
            TypeDocument = result.Result.DocumentType;
            DocumentId = result.Result.DocumentId;
            // The list holds only the stored currency, so CurrenciesVisibility is false and the
            // currency picker offers just that one.
            ListCurrency = new List<ItemModel> { new ItemModel { Id = result.Result.CurrencyId, Name = result.Result.Currency } };
            Currency = result.Result.Currency;
        }

        /// <summary>
        /// Fetches the regions under the given country, sorts them by name and prepends the Id 0
        /// placeholder; selecting that placeholder last runs the SelectedState setter, which resets
        /// Cities to its placeholder alone.
        /// </summary>
        private async Task LoadStateAsync(int idCountry)
        {
            ServiceResult<List<RegionDb>> data = null;
            await ExecuteCommand(() => data = CatalogData.GetRegions(idCountry));

            // On failure nothing is shown and States keeps whatever it held before.
            if (data == null || data.HasErrors)
                return;

            States = new ObservableCollection<RegionDb>();

            var cisRegions = data.Result.OrderBy(x => x.Name);
            var states = new ObservableCollection<RegionDb>
            {
                new RegionDb
                {
                    Id = 0,
                    Name = SelectProvinceText
                }
            };
            cisRegions.ForEach(x =>
            {
                states.Add(new RegionDb
                {
                    Id = x.Id,
                    Name = x.Name
                });
            });
            States = states;
            // Goes through the setter, so it also triggers LoadCityCommand with id 0.
            SelectedState = states.First();
        }

        private async Task LoadCitiesAsync(int idState)
        {
            // Without a province name the user is told to pick one and Cities is left untouched.
            if (string.IsNullOrEmpty(State))
            {
                UserDialogs.Alert(new AlertConfig
                {
                    Message = Utilities.GetStringResource(Resources.CatCustomerV3.Strings.InfoSelectCity),
                    OkText = Utilities.GetStringResource(Strings.Accept)
                });
                return;
            }
            var cities = new ObservableCollection<RegionDb>() { new RegionDb { Id = 0, Name = SelectCityText } };
            // Cities is emptied before the service call, so an early return on error leaves it
            // empty and IsEnabledCities false.
            Cities = new ObservableCollection<RegionDb>();
            // For id 0 no query is made and Cities becomes just the placeholder.
            if (idState != 0)
            {
                ServiceResult<List<RegionDb>> data = null;
                await ExecuteCommandAsync(() => data = CatalogData.GetRegions(idState));

                if (data == null || data.HasErrors)
                    return;
                Cities = new ObservableCollection<RegionDb>();
                data.Result.OrderBy(x => x.Name).ForEach(x =>
                {
                    cities.Add(new RegionDb
                    {
                        Id = x.Id,
                        Name = x.Name
                    });
                });
            }
            Cities = cities;
            // Selects the placeholder, so RegionId in the request stays 0 until a real city is
            // picked.
            SelectedCity = Cities.FirstOrDefault();
        }

        /// <summary>
        /// Returns without a request when validation fails; RegionId is the selected city's id, not
        /// the province's or the country's.
        /// </summary>
        private async Task CreateAccountAction()
        {
            if (!IsValid()) { return; }
            ServiceResult<int> data = null;
            var account = new BankAccountRequest
            {
                AccountNumber = AccountNumber,
                AccountTypeId = _typeAccountResult?.Id ?? 0,
                BankId = _bankNameResult?.Id ?? 0,
                BankName = _bankNameResult?.Name ?? string.Empty,
                DocumentId = DocumentId,
                DocumentTypeId = _typeDocumentResult?.Id ?? 0,
                OwnerName = NameOwner,
                RegionId = _selectedCity?.Id ?? 0,
                Address = Address
            };
            // CurrencyId is matched by the ISO code stored in Currency; no match, or no choice
            // yet, gives 0.
            if (ListCurrency?.Count() > 1)
            {
                account.CurrencyId = ListCurrency.FirstOrDefault(x => x.Name == Currency)?.Id ?? 0;
            }
            await ExecuteCommandAsync(() => data = ClientData.RegisterAccoutBank(account));
            // A null result ends silently; service errors are shown and keep the view open.
            if (data == null) { return; }
            if (data.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(data.Errors, data.Severiry);
                return;
            }
            await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources.CatCustomerV3.Strings.BankAccountRegisterSuccessful), null, Utilities.GetStringResource(Strings.Accept));
            // Example: account "123" at bank "X" returns Name "123 - X"; with no chosen bank it
            // becomes "123 - ".
            await CloseResultAsync(new BankAccountModel
            {
                Id = data.Result,
                Name = AccountNumber + " - " + (_bankNameResult?.Name ?? string.Empty),
                MissingData = false
            });
        }

        /// <summary>
        /// The picker returns null on cancel, which keeps the previous document type.
        /// </summary>
        private async Task SelectTypeDocumentAction()
        {
            var data = await NavigationService.Navigate<CatalogViewModel, List<ItemModel>, ItemModel>(_listTypeDocument);
            if (data != null)
            {
                _typeDocumentResult = data;
                TypeDocument = _typeDocumentResult.Name;
            }
        }

        /// <summary>
        /// Same pattern as the document-type picker: a null result keeps the current account type.
        /// </summary>
        private async Task SelectTypeAccountAction()
        {
            var data = await NavigationService.Navigate<CatalogViewModel, List<ItemModel>, ItemModel>(_listTypeAccount);

            if (data != null)
            {
                _typeAccountResult = data;
                TypeAccount = _typeAccountResult.Name;
            }
        }

        /// <summary>
        /// The country list holds at least the placeholder once loaded. A pick replaces the country
        /// and starts bank, currency and province loads one after another without awaiting them, so
        /// they may finish in any order.
        /// </summary>
        private async Task SelectCountryAccountAction()
        {
            if (Countries.IsNotNullOrEmpty())
            {
                var data = await NavigationService.Navigate<SelectCountryViewModel, List<RegionDb>, RegionDb>(Countries?.ToList());

                if (data != null)
                {
                    CountryName = data.Name;
                    _countryId = data.Id;

                    CatBankCommand.Execute(_countryId);
                    LoadCurrency(_countryId);
                    LoadStateAsync(_countryId);
                }
            }
        }

        /// <summary>
        /// On failure any errors are shown and ListCurrency is cleared; on success each entry is
        /// mapped to an ItemModel named by its IsoCodeA code, the previous choice is cleared and
        /// visibility is re-raised.
        /// </summary>
        private async Task LoadCurrency(int countryId)
        {
            ServiceResult<List<CompanyCurrency>> data = null;
            await ExecuteCommand(() => data = WalletData.GetCurrencyByCountry(countryId));

            if (data == null || data.HasErrors)
            {
                if (data != null)
                    ValidationHandler.Instance.ShowErrors(data.Errors, data.Severiry);
                ListCurrency = null;
                return;
            }

            ListCurrency = data.Result.Select(x => new ItemModel { Id = x.Id, Name = x.IsoCodeA }).ToList();

            Currency = null;
            await RaisePropertyChanged(() => CurrenciesVisibility);
        }

        /// <summary>
        /// Banks are loaded per country, so the picker is blocked with a message until a country is
        /// chosen.
        /// </summary>
        private async Task SelectBankAction()
        {
            if (string.IsNullOrEmpty(CountryName))
            {
                UserDialogs.Alert(new AlertConfig
                {
                    Message = Utilities.GetStringResource(Resources.CatCustomerV3.Strings.InfoSelectBank),
                    OkText = Utilities.GetStringResource(Strings.Accept)
                });
                return;
            }
            var data = await NavigationService.Navigate<CatalogViewModel, List<ItemModel>, ItemModel>(_listBank);
            if (data != null)
            {
                _bankNameResult = data;
                BankName = _bankNameResult.Name;
            }
        }

        /// <summary>
        /// The success callback stores the account types and only then starts the country load, so
        /// a failed call stops the chain here.
        /// </summary>
        private async Task CatTypeAccountAction() => await this.ExecuteCommandAsyncShort(() => { return CatalogData.GetTypeAccountBank(); }, data =>
        {
            _listTypeAccount = data;
            CatCountryAccountCommand.Execute();
        });

        private async Task CountryAccountAction()
        {
            ServiceResult<List<CatalogResultVm>> service = null;
            await ExecuteCommand(() => service = WalletData.CountriesCreateBankAccount());
            if (service == null || service.HasErrors)
            {
                //si por una razón la lista de paises no viene se cierra la pantalla
                //si la respuesta externa viene mal se cierra la ventana
                await NavigationService.Close(this);
                return;
            }
            // Service entries are copied into RegionDb items and sorted by name; the placeholder
            // is inserted at index 0 after sorting so it stays first.
            var data = from obj in service.Result
                       select new RegionDb
                       {
                           Id = obj.Id,
                           Name = obj.Name
                       };
            var cisRegions = data.ToList().OrderBy(x => x.Name);

            Countries = new MvxObservableCollection<RegionDb>();
            var countryDbs = new ObservableCollection<RegionDb>();
            foreach (var item in cisRegions)
            {
                countryDbs.Add(new RegionDb
                {
                    Id = item.Id,
                    Name = item.Name
                });
            }
            countryDbs.Insert(0, new RegionDb
            {
                Id = 0,
                Name = SelectCountryText
            });
            Countries = countryDbs;

            // Next step of the chain: document types, then the existing account if any.
            CatTypeDocumentCommand.Execute();
        }

        /// <summary>
        /// Replaces the bank catalog for the new country and clears the chosen bank, so a bank from
        /// the previous country is not sent.
        /// </summary>
        private async Task CatBankAction(int countryId)
        {
            ServiceResult<List<ItemModel>> data = null;
            await ExecuteCommandAsync(() => data = CatalogData.GetCatBank(countryId));

            if (data == null) { return; }

            if (data.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(data.Errors, data.Severiry);
                return;
            }
            _listBank = data.Result;
            _bankNameResult = new ItemModel();
            BankName = null;
        }

        /// <summary>
        /// The first document type is preselected as the default choice; the existing account,
        /// loaded afterwards, overwrites it along with the other fields.
        /// </summary>
        private async Task CatTypeDocumentAction()
        {
            await this.ExecuteCommandAsyncShort(() => CatalogData.GetTypeDocument(), data =>
            {
                _listTypeDocument = data;
                _typeDocumentResult = _listTypeDocument.FirstOrDefault();
            });
            if (idAccount != 0)
            {
                await GetCreateAccountAction(idAccount);
            }
        }

        /// <summary>
        /// Seleccione Provincia / Estado
        /// </summary>
        /// <returns></returns>
        private async Task SelectStateActionAsync()
        {
            if (string.IsNullOrEmpty(CountryName))
            {
                UserDialogs.Alert(new AlertConfig
                {
                    Message = Utilities.GetStringResource(Strings.SelectCountry),
                    OkText = Utilities.GetStringResource(Strings.Accept)
                });
                return;
            }
            if (States.IsNotNullOrEmpty())
            {
                var data = await NavigationService.Navigate<SelectCountryViewModel, List<RegionDb>, RegionDb>(States.ToList());
                if (data != null && data.Id != 0)
                {
                    SelectedState = States.FirstOrDefault(x => x.Id == data.Id) ?? States.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Unlike the province picker, the placeholder can be chosen here, which returns RegionId
        /// to 0.
        /// </summary>
        private async Task SelectCityActionAsync()
        {
            if (Cities.IsNotNullOrEmpty())
            {
                var data = await NavigationService.Navigate<SelectCountryViewModel, List<RegionDb>, RegionDb>(Cities.ToList());
                if (data != null)
                {
                    SelectedCity = Cities.FirstOrDefault(x => x.Id == data.Id) ?? Cities.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Lista de simbolos de moneda
        /// </summary>
        /// <returns></returns>
        private async Task SelectCurrencyAction()
        {
            if (string.IsNullOrEmpty(CountryName))
            {
                UserDialogs.Alert(new AlertConfig
                {
                    Message = Utilities.GetStringResource(Strings.SelectCountry),
                    OkText = Utilities.GetStringResource(Strings.Accept)
                });
                return;
            }

            var data = await NavigationService.Navigate<CatalogViewModel, List<ItemModel>, ItemModel>(ListCurrency);

            if (data != null)
            {
                Currency = data.Name;
            }
        }
    }
}
