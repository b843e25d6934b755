/*
 * Drives a search screen that works in one of three modes, chosen by the search type passed to
 * Prepare: autopay stores, people found by phone number for a transfer, or a card-holder lookup.
 * ViewCreated starts location, loads the country list for the mode and shows cached history or
 * recent stores. RefreshAction sends the typed Search to LoadStores, LoadPeopleP2P or LoadPeople,
 * which fill Elements. A single result or a tapped item goes through NavigateAction, which checks
 * or completes it and then closes the view with it as the result. Search, CountryId/CountryCode,
 * _phoneNumberSelected, _next and Total are shared state across these steps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Models;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.Services.Location;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Contacts;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Vm;
using ZentaTo.Resources;
using PhoneNumbers;
using Plugin.Permissions;
using static ZentaTo.Customer.Core.Helpers.ExtensionsDb;
using CardDb = ZentaTo.Customer.Core.Model.Database.CardDb;
using CatCustomerV3 = ZentaTo.Resources.CatCustomerV3;

namespace ZentaTo.Customer.Core.ViewModel.Stores
{
    /// <summary>
    /// Receives an ItemModel whose Id selects the search type, and returns the chosen
    /// StorePersonSearchModel when it closes through NavigationService.Close with a selection.
    /// </summary>
    public class StoresMembersListViewModel : RefreshBaseViewModel<StorePersonSearchModel>, IMvxViewModel<ItemModel, StorePersonSearchModel>
    {
        private RealmDatabaseServices _database;
        private PhoneNumberUtil _phoneNumberUtil;
        /// <summary>
        /// Raised with HaveDataVisibility after the last-transfer history or the latest stores
        /// finish loading, so the view can show or hide its list.
        /// </summary>
        private readonly MvxInteraction<bool> _interactionShowLineTalbe = new MvxInteraction<bool>();
        public int _countryId;

        public int _searchType;
        /// <summary>
        /// Total count reported by the server for the current store search. Starting at -1 keeps
        /// LoadMoreItemsAction's Total &gt; Elements.Count test false before the first load,
        /// because Count is never negative.
        /// </summary>
        public int Total = -1;

        public string NoCommonCardsString =>
            Utilities.GetStringResource(CatCustomerV3.Strings.NoCommonCards);

        public string NumbersOnlyString =>
                Utilities.GetStringResource(CatCustomerV3.Strings.NumbersOnly);

        public string NoAutopayStoreString => Utilities.GetStringResource(CatCustomerV3.Strings.NoAutopayStore);

        public IMvxInteraction<bool> InteractionShowLineTalbe => _interactionShowLineTalbe;

        #region Properties

        public string SearchStorePeopleString
        {
            get => _searchStorePeopleString;
            set => SetProperty(ref _searchStorePeopleString, value);
        }

        private string _search;

        public string Search
        {
            get => _search;
            set => SetProperty(ref _search, value);
        }

        /// <summary>
        /// Setting the id also recomputes CountryCode from the matching entry in Countries.
        /// </summary>
        public int CountryId
        {
            get => _countryId;
            set
            {
                SetProperty(ref _countryId, value);

                // For non-store modes CountryCode is "+ " and the region's numeric Prefix, so
                // Prefix 52 gives "+ 52". For store search it is PlusPrefix, which the country
                // loaders fill with the ISO code. With no matching region the first branch yields
                // "+ " and the second yields null.
                CountryCode = SearchType != (int) API.Models.PersonSearchType.AutopayStore
                    ? "+ " + Countries.FirstOrDefault(item => item.Id == CountryId)?.Prefix
                    : Countries.FirstOrDefault(item => item.Id == CountryId)?.PlusPrefix;
            }
        }

        private string _countryCode;

        private string _searchStorePeopleString;
        private string _phoneNumberSelected;

        private string _imageSecondOption;

        public string ImageSecondOption
        {
            get => _imageSecondOption;
            set => SetProperty(ref _imageSecondOption, value);
        }

        private ObservableCollection<RegionDb> _countries;

        /// <summary>
        /// The value must not be null, because its Id is read at once. Setting CountryId in turn
        /// refreshes CountryCode.
        /// </summary>
        public RegionDb SelectedCountryItem
        {
            get => _selectedCountryItem;
            set
            {
                SetProperty(ref _selectedCountryItem, value);
                CountryId = value.Id;
            }
        }

        public ObservableCollection<RegionDb> Countries
        {
            get => _countries;
            set => SetProperty(ref _countries, value);
        }

        private RegionDb _selectedCountryItem;

        public string CountryCode
        {
            get => _countryCode;
            set => SetProperty(ref _countryCode, value);
        }

        public int SearchType
        {
            get => _searchType;
            set => SetProperty(ref _searchType, value);
        }

        /// <summary>
        /// Hint text for the search box: a phone number label in the transfer modes, a plain search
        /// label for stores.
        /// </summary>
        public override string SearchText =>
            SearchType != (int) API.Models.PersonSearchType.AutopayStore
                ? Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.PhoneNumber)
                : Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Search);

        public string
            ContactText =>
            SearchType != (int) API.Models.PersonSearchType.AutopayStore
                ? Utilities.GetStringResource(CatCustomerV3.Strings.Contacts).ToUpper()
                : Utilities.GetStringResource(CatCustomerV3.Strings.NearStores).ToUpper();

        public string HeaderText => SearchType != (int) API.Models.PersonSearchType.AutopayStore
            ? Utilities.GetStringResource(CatCustomerV3.Strings.LastTransfer).ToUpper()
            : Utilities.GetStringResource(CatCustomerV3.Strings.LastStores).ToUpper();

        private bool _headerVisibility;

        public bool HeaderVisibility
        {
            get => _headerVisibility;
            set => SetProperty(ref _headerVisibility, value);
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Search starts as an empty string, not null, so the length and emptiness reads in
        /// RefreshAction and LoadPeople have a string before the user types.
        /// </summary>
        public StoresMembersListViewModel()
        {
            Elements = new MvxObservableCollection<StorePersonSearchModel>();
            _database = RealmDatabaseServices.Instance;
            _phoneNumberUtil = PhoneNumberUtil.GetInstance();
            Search = "";
        }

        /// <summary>
        /// An Id of 0 selects store search. The three computed texts depend on SearchType and have
        /// no setters of their own, so change notifications are raised for them here.
        /// </summary>
        public void Prepare(ItemModel parameter)
        {
            SearchType = parameter.Id != 0 ? parameter.Id : (int) API.Models.PersonSearchType.AutopayStore;

            RaisePropertyChanged(() => SearchText);
            RaisePropertyChanged(() => ContactText);
            RaisePropertyChanged(() => HeaderText);

            // The header is hidden only in the card-holder mode.
            HeaderVisibility = SearchType != (int) API.Models.PersonSearchType.TransferStoreEnt;
            ChangeStrings();
        }

        #endregion

        /// <summary>
        /// Runs after Prepare, so SearchType is already set. The location and country commands are
        /// executed without awaiting, so the steps below do not wait for them.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();
            StartLocationCommand.Execute();
            LoadCountriesCommand.Execute(null);
            // In the card-holder mode, the LoadCountriesAsync override here loads nothing. The
            // stored region matching Settings.Country is therefore written straight into the
            // backing fields, which LoadPeopleP2P reads. This bypasses the CountryId and
            // CountryCode setters and their notifications, and _countryCode holds only the prefix
            // digits, without "+ ". If no region matches, both fields keep their previous values.
            if (SearchType == (int) API.Models.PersonSearchType.TransferStoreEnt)
                _database.Execute(realm =>
                {
                    var country = realm.All<RegionDbRealm>().Where(x => x.Id == Settings.Country).FirstOrDefault();
                    if (country == null)
                        return;
                    _countryCode = country.Prefix.ToString();
                    _selectedCountryItem = new RegionDb()
                    {
                        Id = country.Id,
                        Iso = country.Iso,
                        Name = country.Name,
                        Prefix = country.Prefix
                    };
                });

            if (SearchType == (int) API.Models.PersonSearchType.TransferLastest)
                LastTransferCommand.Execute();
            SenFirebaseEvent();
        }

        /// <summary>
        /// Sends one analytics event per screen opening, and only for the store and latest-transfer
        /// modes.
        /// </summary>
        private void SenFirebaseEvent()
        {
            if (SearchType == (int) API.Models.PersonSearchType.AutopayStore)
                Utilities.SendFirebaseEvent("navigate_search_stores");
            if (SearchType == (int) API.Models.PersonSearchType.TransferLastest)
                Utilities.SendFirebaseEvent("navigate_search_people");
        }

        /// <summary>
        /// Stops the location service started in ViewCreated. A still-pending CloseCompletionSource
        /// is cancelled only when the view is finishing, so code awaiting it sees a cancellation.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            Mvx.IoCProvider.Resolve<ILocationServices>().Stop();
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted &&
                !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }

        #region Commands

        /// <summary>
        /// Each of these properties builds a new command object on every read.
        /// </summary>
        public IMvxCommand SearchCommand => new MvxCommand(SearchAction);

        public IMvxAsyncCommand LastTransferCommand => new MvxAsyncCommand(LastTransferAction);

        public IMvxAsyncCommand CloseViewCommand => new MvxAsyncCommand(CloseViewAction);

        /// <summary>
        /// On iOS the picked region is applied directly. The Android command instead opens the
        /// country picker page and maps the result back.
        /// </summary>
        public IMvxCommand<RegionDb> SelectedCountryiOSCommand =>
            new MvxCommand<RegionDb>(x => { SelectedCountryItem = x; });

        public IMvxAsyncCommand SelectedCountryDroidCommand => new MvxAsyncCommand(SelectCountryActionAsync);

        public IMvxAsyncCommand ContactsCommand => new MvxAsyncCommand(ContactsAction);

        public IMvxAsyncCommand StartLocationCommand => new MvxAsyncCommand(StartLocationAction);

        private async Task StartLocationAction()
        {
            await Mvx.IoCProvider.Resolve<ILocationServices>().Start(true);
        }

        /// <summary>
        /// The transfer modes let the user pick a phone contact and then search for that number.
        /// Store mode instead uses the device location to reload the list.
        /// </summary>
        private async Task ContactsAction()
        {

            if (SearchType == (int) API.Models.PersonSearchType.TransferLastest ||
                SearchType == (int) API.Models.PersonSearchType.TransferStoreEnt)
            {
                var permissionStatus = await GeneralHelper.CheckPermissionAsync(new ContactsPermission());
                if (!permissionStatus) return;
                IEnumerable<PhoneContactModel> contacts = null;
                // After this runs, contacts is read without its own null check, so the emptiness
                // test below is what protects the ToList call.
                await ExecuteCommandAsync(() =>
                    contacts = Mvx.IoCProvider.Resolve<IContactsService>().GetAllContacts());
                // A null or empty contact list is treated as having no access to contacts.
                if (!contacts.IsNotNullOrEmpty())
                    await UserDialogs.AlertAsync(Utilities.GetStringResource(CatCustomerV3.Strings.NotAccessContacts));
                else
                {
                    Utilities.SendFirebaseEvent("navigate_contact_list");
                    var number = await
                        NavigationService
                            .Navigate<ContactListViewModel, List<PhoneContactModel>, ItemModel>(contacts.ToList());
                    // A null result from the contact list ends the flow without searching.
                    if (number != null)
                    {
                        // Stays true unless a prefix is found that matches no loaded country.
                        // Numbers without a prefix and the card-holder mode therefore always go on
                        // to search.
                        var canSearch = true;
                        await ExecuteCommandAsync(() =>
                        {
                            // Spaces and the listed characters are stripped before the number is
                            // split into a country prefix and a national part.
                            var phoneNumber = GeneralHelper.ValidateAndGetRegionCode(number.Name.Replace(" ", "").Remove("(/)N,.*;#-"));
                            if (SearchType != (int) API.Models.PersonSearchType.TransferStoreEnt)
                            {
                                if (phoneNumber.Prefix != 0)
                                {
                                    // Prefix and number are joined, so prefix 52 and number
                                    // 5512345678 give "525512345678". This string goes into both
                                    // Search and _phoneNumberSelected, so LoadPeople uses it as
                                    // is.
                                    canSearch = SelectCountryFromPrefix(phoneNumber.Prefix);
                                    if (canSearch)
                                    {
                                        Search = $"{phoneNumber.Prefix}{phoneNumber.PhoneNumber}";
                                        _phoneNumberSelected = $"{phoneNumber.Prefix}{phoneNumber.PhoneNumber}";
                                    }
                                }
                                else
                                {
                                    // With no prefix, _phoneNumberSelected is cleared so
                                    // LoadPeople builds the full number from CountryCode and
                                    // Search.
                                    _phoneNumberSelected = string.Empty;
                                    Search = phoneNumber.PhoneNumber;
                                }
                            }
                            else
                            {
                                // The card-holder mode only needs the national part; LoadPeopleP2P
                                // adds _countryCode itself.
                                Search = phoneNumber.PhoneNumber;
                            }
                        });
                        if (!canSearch)
                        {
                            await UserDialogs.AlertAsync(
                                Utilities.GetStringResource(CatCustomerV3.Strings.CountryNotSupported));
                            return;
                        }

                        Utilities.SendFirebaseEvent("selec_contact",
                            new Dictionary<string, Object>
                            {
                                {"contact_number", Search}
                            });
                        SearchCommand.Execute();
                    }
                }
            }
            else
            {
                // The location service is not awaited, so the check below uses whatever
                // coordinates are already stored. Both being 0 is treated as no location
                // available.
                Mvx.IoCProvider.Resolve<ILocationServices>().GetCurrentLocation();
                if (Settings.MobileLatitude == 0 && Settings.MobileLongitude == 0)
                {
                    await UserDialogs.AlertAsync(
                        Utilities.GetStringResource(CatCustomerV3.Strings.CannotAccessLocationActivate),
                        okText: Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Yes));
                    return;
                }
                Utilities.SendFirebaseEvent("order_by_location");
                RefreshCommand.Execute(true);
            }
        }

        /// <summary>
        /// Returns true only when Countries holds at least two entries and one has this prefix. The
        /// match is applied through SelectedCountryItem, which also updates CountryId and
        /// CountryCode. With zero or one country it always returns false.
        /// </summary>
        private bool SelectCountryFromPrefix(int prefix)
        {
            if (Countries.IsNotNullOrEmpty() && Countries.Count > 1)
            {
                var region = Countries.FirstOrDefault(x => x.Prefix == prefix);
                if (region != null)
                {
                    SelectedCountryItem = region;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With an empty search in the latest-transfer mode, the cached history is shown instead of
        /// calling the server. Store and card-holder loads return a success flag that is handled
        /// below. LoadPeople is awaited inline and does its own navigation.
        /// </summary>
        protected override async Task RefreshAction(bool sync)
        {
            if (string.IsNullOrEmpty(Search) && SearchType == (int) API.Models.PersonSearchType.TransferLastest)
            {
                LastTransferCommand.Execute();
                return;
            }

            Task<bool> loadingTask = null;

            if (SearchType == (int) API.Models.PersonSearchType.AutopayStore)
                loadingTask = LoadStores();

            // Non-digit input only shows an alert. loadingTask stays null, so nothing below runs.
            if (SearchType == (int) API.Models.PersonSearchType.TransferStoreEnt)
                if (Search.IsAllDigits())
                    loadingTask = LoadPeopleP2P();
                else
                    UserDialogs.Alert(NumbersOnlyString, okText: OkText);

            if (SearchType == (int) API.Models.PersonSearchType.TransferLastest)
                if (Search.IsAllDigits(false))
                    await LoadPeople();
                else
                    UserDialogs.Alert(NumbersOnlyString, okText: OkText);

            if (loadingTask != null)
            {
                var finished = false;
                // ContinueWith returns the async lambda's Task, which is unwrapped so this await
                // finishes only after the lambda has set the finished flag read below.
                await loadingTask.ContinueWith(async t =>
                {
                    await RaisePropertyChanged(() => HaveDataVisibility);
                    IsRefreshing = false;
                    await RaisePropertyChanged(() => EmptyVisibility);
                    finished = t.Result;
                }).Unwrap();
                // A failed store load stops here. A card-holder load continues to the
                // single-result check even when it returned false.
                if (!finished && SearchType == (int) API.Models.PersonSearchType.AutopayStore)
                    return;
                // Exactly one result is opened directly. A successful LoadPeopleP2P always leaves
                // one element, because ValidResult clears the list on the first page.
                if (Elements.Count() == 1)
                {
                    var sel = Elements.FirstOrDefault();
                    // An entry whose Image is CoreConstants.EmptyImage must be confirmed first.
                    // Its Name is shown as a number with "+" prepended.
                    if (sel.Image == CoreConstants.EmptyImage)
                    {
                        var phoneNumber = "+" + sel.Name;
                        try
                        {
                            // With an empty region, libphonenumber only accepts numbers in
                            // international form, hence the leading "+". If parsing fails, the
                            // unformatted "+" and Name string is shown.
                            var formatNumber = _phoneNumberUtil.Parse(phoneNumber, "");
                            phoneNumber = _phoneNumberUtil.Format(formatNumber, PhoneNumberFormat.INTERNATIONAL);
                        }
                        catch (Exception e)
                        {
                        }
                        if (!await UserDialogs.ConfirmAsync(Utilities.GetStringResource(CatCustomerV3.Strings.UserNotRegisteredTransfer), phoneNumber,
                            Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Yes), "No"))
                        {
                            // Declining clears the list and opens nothing.
                            Elements.Clear();
                            return;
                        }
                    }
                    NavigateCommand.Execute(sel);
                }
                    
            }
        }

        /// <summary>
        /// Returns false for a null result without touching Elements. Server errors are shown and
        /// clear the list. Offset 0 starts a new search: the list is cleared and _next is set to 1.
        /// Otherwise _next is increased by one. With pages of 10 in LoadMoreItemsAction, the next
        /// requests use offsets 10, then 20, and so on.
        /// </summary>
        private bool ValidResult<T>(ServiceResult<T> result, int offset)
        {
            if (result == null)
                return false;
            if (result.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry);
                Elements.Clear();
                return false;
            }

            if (offset == 0)
            {
                _next = 1;
                Elements.Clear();
            }
            else
            {
                _next++;
            }

            return true;
        }

        /// <summary>
        /// A search needs either text or a location. Both coordinates being 0 together with an
        /// empty Search shows an error and returns false.
        /// </summary>
        private async Task<bool> LoadStores(int offset = 0)
        {
            if (Settings.MobileLatitude == 0 && Settings.MobileLongitude == 0 && Search.IsNullOrEmpty())
            {
                ValidationHandler.Instance.ShowErrors(new List<string> {Utilities.GetStringResource(CatCustomerV3.Strings.EnterDataSearch)},
                    (int) API.Enumerations.Severity.Error);
                return false;
            }

            ServiceResult<AutopayStoreList> result = null;
            await ExecuteCommand(() =>
            {
                result = StoreData.ListAutoPayStores(offset, CountryId, Search, Convert.ToDouble(Settings.MobileLatitude),
                    Convert.ToDouble(Settings.MobileLongitude));
            });
            // Hides the recent-stores header as soon as any search has run.
            HeaderVisibility = false;
            if (!ValidResult(result, offset))
                return false;
            var res = result.Result;
            Total = res.Total;
            var stores = new List<StoreSearchModel>();
            // Server stores are mapped into list models. Distance is formatted by CalcDistance,
            // and an image URL is built only when the store has an image.
            res.Stores.ForEach(x =>
            {
                var store = new StoreSearchModel
                {
                    Id = x.Id,
                    Name = x.Name,
                    Address = x.Address,
                    Distance = CalcDistance(x.Distance)
                };
                if (!string.IsNullOrEmpty(x.Image))
                    store.Image = x.Image.UrlForImage(150);
                stores.Add(store);
            });
            Elements.AddRange(stores);
            return true;
        }

        /// <summary>
        /// Builds the number from the region prefix set in ViewCreated and Search after
        /// TrimInitalZero, and validates it against the selected region. _selectedCountryItem must
        /// therefore be set before this runs.
        /// </summary>
        private async Task<bool> LoadPeopleP2P(int offset = 0)
        {
            var search = _countryCode + Search.TrimInitalZero();
            if (!this.ValidateAndGetRegionCode(search, _selectedCountryItem.Prefix, _selectedCountryItem.Iso).Valid)
                return false;
            ServiceResult<CustomersP2PResultVm> result = null;
            // Only one member is requested, and the first customer is read when any were returned.
            await ExecuteCommand(() => { result = ClientData.ListMembers(search, offset, 1); });
            if (!ValidResult(result, offset))
                return false;
            var res = result.Result;
            Total = res.Total;
            // With no customers, false is returned. Because ValidResult already cleared a first
            // page, the list stays empty.
            if (res.Customers == null || !res.Customers.Any())
                return false;
            var cus = res.Customers[0];
            var person = new PersonSearchModel(false)
            {
                IdMember = cus.Id,
                Name = cus.Name,
                Cards = cus.Cards,
                PhoneNumber = cus.PhoneNumber
            };
            if (!string.IsNullOrEmpty(cus.Image))
                person.Image = string.Format("https://media-store.example/image-original-w{1}/{0}",
                    cus.Image, 150, 150);
            Elements.Add(person);
            return true;
        }

        /// <summary>
        /// Looks up one wallet customer by phone number, confirms unregistered numbers, and then
        /// opens or returns the person.
        /// </summary>
        private async Task LoadPeople()
        {
            string search = string.Empty;
            // Without a preselected number, the country code is taken from CountryCode with "+"
            // and spaces removed, so "+ 52" becomes "52".
            if (string.IsNullOrEmpty(_phoneNumberSelected))
            {
                if (CountryCode.IsNullOrEmpty())
                    return;
                var countryCode = CountryCode.Replace("+", "").Trim();
                // If Search is longer than 3 characters, its first countryCode.Length characters
                // are compared with the code; otherwise the whole of Search is compared. With code
                // "52", "5512345678" starts with "55", so the code is prepended to give
                // "525512345678". "525512345678" already starts with "52" and is used as it is. An
                // empty Search leaves search empty.
                if (Search.IsNotNullOrEmpty())
                    search = !Search.Substring(0, Search.Length > 3 ? countryCode.Length : Search.Length).Equals(countryCode)
                            ? $"{countryCode}{Search.TrimInitalZero()}"
                            : Search.TrimInitalZero();
            }
            else
            {
                // A number chosen from contacts or from history is sent exactly as it was stored.
                search = _phoneNumberSelected;
            }

            ServiceResult<CustomerWalletSearchModel> result = null;
            await ExecuteCommand(() => { result = WalletData.SearchPerson(search); });
            if (result == null)
                return;
            HeaderVisibility = false;
            // On an error, _phoneNumberSelected is cleared so the next search rebuilds the number
            // from the typed input.
            if (result.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry);
                _phoneNumberSelected = string.Empty;
                Elements.Clear();
                return;
            }

            if (result.Result == null)
                return;

            // RegionId comes from SelectedCountryItem, which must be set by this point. Entries
            // created here therefore have a non-zero RegionId when a region is selected. This lets
            // NavigateAction tell them apart from history entries.
            var person = new PersonSearchModel(true)
            {
                IdMember = result.Result.CustomerId,
                Name = result.Result.Name,
                LastNames = result.Result.LastName,
                PhoneNumber = result.Result.PhoneNumber,
                RegionId = SelectedCountryItem.Id,
                Image = result.Result.Image.UrlForImage(150, CoreConstants.EmptyImage),
                StoreId = result.Result.StoreId
            };
            person.CardsStores = result.Result.Cards.Select(x => new DeferredToSelect
            {
                CardId = x.CardId,
                Deferred = x.Deferred

            }).ToList();

            if (result.Result.Currencies!=null && result.Result.Currencies.Any())
                person.Currencies = result.Result.Currencies.Select(x => new CurrencyDb
                {
                    Default = x.Default,
                    Id = x.Id,
                    Min = x.Min,
                    Name = x.IsoCodeA,
                    Symbol = x.Symbol

                }).ToList();
            // The same confirmation as in RefreshAction applies to numbers with no registered
            // image. Declining clears Search and returns before the reset at the end, so
            // _phoneNumberSelected keeps its value.
            if (person.Image == CoreConstants.EmptyImage)
            {
                var phoneNumber = "+" + person.Name;
                try
                {
                    var util = PhoneNumberUtil.GetInstance();
                    var formatNumber = util.Parse(phoneNumber, "");

                    phoneNumber = util.Format(formatNumber, PhoneNumberFormat.INTERNATIONAL);
                }
                catch (Exception e)
                {
                }
                if (!await UserDialogs.ConfirmAsync(
                    Utilities.GetStringResource(CatCustomerV3.Strings.UserNotRegisteredTransfer), phoneNumber,
                    Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Yes), "No"))
                {
                    Search = string.Empty;
                    return;
                }
            }

            // A typed search goes through NavigateCommand and so through NavigateAction's checks.
            // A preselected number closes the view directly with the person as the result.
            if (string.IsNullOrEmpty(_phoneNumberSelected))
            {
                NavigateCommand.Execute(person);
            }
            else
            {
                SendFirebaseSelectedEvent(person);
                await NavigationService.Close(this, person);
            }

            _phoneNumberSelected = string.Empty;
        }

        /// <summary>
        /// Only store search pages. A new page is loaded while no refresh is running and the server
        /// total exceeds the loaded count, at offset _next * 10.
        /// </summary>
        public override async Task LoadMoreItemsAction()
        {
            if (!IsRefreshing && Total > Elements.Count)
            {
                IsRefreshing = true;
                Task<bool> loadTask = null;
                if (SearchType == (int) API.Models.PersonSearchType.AutopayStore)
                    loadTask = LoadStores(_next * 10);
                // The continuation's Task is not unwrapped here. The await therefore ends once the
                // async lambda reaches its first await, after IsRefreshing has already been reset.
                if (loadTask != null)
                    await loadTask.ContinueWith(async t =>
                    {
                        IsRefreshing = false;
                        await RaisePropertyChanged(() => HaveDataVisibility);
                        await RaisePropertyChanged(() => EmptyVisibility);
                    });
            }
        }

        private void SearchAction()
        {
            RefreshCommand.Execute(true);
        }

        /// <summary>
        /// Completes or checks the tapped item according to the mode, then closes the view with it
        /// as the result, unless a check fails or a new search is started.
        /// </summary>
        protected override async Task NavigateAction(StorePersonSearchModel selected)
        {
            if (SearchType == (int) API.Models.PersonSearchType.AutopayStore)
            {
                var sel = selected as StoreSearchModel;
                ServiceResult<AutopayStore> result = null;
                // Store details are fetched by Id. Currencies, distance, autopay and category
                // image are filled only when the model lacks currencies or a category image. Cards
                // and the remaining flags are overwritten on every tap.
                await ExecuteCommandAsync(() => { result = StoreData.AutoPayData(sel.Id); });
                if (result == null)
                    return;
                if (result.HasErrors)
                {
                    ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry);
                    return;
                }
                if (selected.Currencies.IsNullOrEmpty() || sel.CatImage.IsNullOrEmpty())
                {
                    sel.Currencies = result.Result.Currencies.Select(c => c.ToCurrencyDb()).ToList();
                    sel.Distance = CalcDistance(result.Result.Distance);
                    sel.Autopay = result.Result.Autopay;
                    sel.CatImage = result.Result.CategoryImage.UrlForImage(300);
				}
					
				
                sel.CardsStores = result.Result.Cards.Select(x => new DeferredToSelect
                {
                    CardId = x.CardId,
                    Deferred = x.Deferred

                }).ToList();
                sel.TipEnabled = result.Result.Tip;
                sel.ManualTax = result.Result.ManualTax;
                sel.ServiceUrl = result.Result.ServiceUrl;
                sel.ShowWebView = result.Result.ShowWebView;
                sel.StoreGuid = result.Result.StoreGuid;

            }

            // A card holder can be chosen only if at least one of their card ids matches a card in
            // the local Realm database. Otherwise an alert is shown and nothing is returned.
            if (SearchType == (int) API.Models.PersonSearchType.TransferStoreEnt)
            {
                bool error = false;
                if (selected.Cards == null)
                    error = true;
                else
                {
                    var cards = _database.Execute(realm => realm.All<CardDbRealm>().ToCardList());
                    cards = cards.Where(x => selected.Cards.Contains(x.Id)).ToList();
                    if (cards == null || !cards.Any())
                        error = true;
                }
                if (error)
                {
                    UserDialogs.Alert(NoCommonCardsString, okText: OkText);
                    return;
                }
            }

            if (SearchType == (int) API.Models.PersonSearchType.TransferLastest)
            {
                // For an unregistered entry, the Name holds the number, so it is copied into
                // PhoneNumber before use.
                var person = selected as PersonSearchModel;
                if (selected.Image == CoreConstants.EmptyImage)
                {
                    person.PhoneNumber = person.Name;
                }
                _phoneNumberSelected = person.PhoneNumber.Remove("+ ");
                // History entries from LastTransferAction never set RegionId, so they take this
                // path. The region is resolved from the number's prefix and a fresh refresh is
                // run. LoadPeople then finds _phoneNumberSelected set and closes with the
                // looked-up person.
                if (person.RegionId == 0)
                {
                    var phoneNumber = GeneralHelper.ValidateAndGetRegionCode(person.PhoneNumber.Replace(" ", "").Remove("(/)N,.*;#-"));
                    if (phoneNumber.Prefix != 0)
                    {
                        if (!SelectCountryFromPrefix(phoneNumber.Prefix))
                        {
                            await UserDialogs.AlertAsync(
                                Utilities.GetStringResource(CatCustomerV3.Strings.CountryNotSupported));
                            return;
                        }
                        Search = $"{phoneNumber.Prefix}{phoneNumber.PhoneNumber}";
                        _phoneNumberSelected = $"{phoneNumber.Prefix}{phoneNumber.PhoneNumber}";
                    }
                    else
                    {
                        _phoneNumberSelected = string.Empty;
                        Search = phoneNumber.PhoneNumber;
                    }

                    RefreshCommand.Execute(true);
                    return;
                }
            }

            SendFirebaseSelectedEvent(selected);
            await NavigationService.Close(this, selected);
        }

        /// <summary>
        /// Analytics for a chosen result carry the search text and the name. The card-holder mode
        /// sends no event.
        /// </summary>
        private void SendFirebaseSelectedEvent(StorePersonSearchModel selected)
        {
            var bundle = new Dictionary<string, Object>
            {
                {"search_term", Search},
                {"name", selected.Name }
            };
            if (SearchType == (int) API.Models.PersonSearchType.TransferLastest)
                Utilities.SendFirebaseEvent("select_person", bundle);
            if (SearchType == (int) API.Models.PersonSearchType.AutopayStore)
                Utilities.SendFirebaseEvent("select_store", bundle);
        }

        /// <summary>
        /// Store mode loads its countries and then the recent stores. The latest-transfer mode
        /// loads only the transfer regions. The card-holder mode loads nothing here.
        /// </summary>
        protected override async Task LoadCountriesAsync(Action<ObservableCollection<RegionDb>> action = null)
        {
            if (SearchType == (int) API.Models.PersonSearchType.AutopayStore)
            {
                await LoadCountriesAutoPayAsync();
                await LoadLastestStores();
            }

            if (SearchType == (int) API.Models.PersonSearchType.TransferLastest)
            {
                await LoadCountriesTransferAsync();
            }
        }

        /// <summary>
        /// Builds the list from the locally stored transfer history, newest Order first. When
        /// nothing is stored, an update is run on a background thread; if it fails, the empty state
        /// is published at once, but the list is still built from the query.
        /// </summary>
        private async Task LastTransferAction()
        {
            IsRefreshing = true;
            var realm = _database.GetRealm();
            var histories = realm.All<LastTransferDbRealm>();
            if (histories == null || !histories.Any())
            {
                bool result = await Task.Run(() => LatestTransfersHelper.UpdateLastTransfers());
                if (!result)
                {
                    IsRefreshing = false;
                    await RaisePropertyChanged(() => HaveDataVisibility);
                    await RaisePropertyChanged(() => EmptyVisibility);
                    _interactionShowLineTalbe.Raise(HaveDataVisibility);
                }
            }

            var list = histories.OrderByDescending(x => x.Order).ToList();
            Elements.Clear();
            var people = new List<PersonSearchModel>();
            foreach (var history in list)
            {
                // Only entries whose number is all digits are shown, because they are parsed as
                // "+" followed by the digits. An entry whose number does not parse is skipped.
                if (history.PhoneNumber.All(c => char.IsDigit(c)))
                {
                    string format;
                    try
                    {
                        var phoneNumber = _phoneNumberUtil.Parse("+" + history.PhoneNumber, "");
                        format = _phoneNumberUtil.Format(phoneNumber, PhoneNumberFormat.INTERNATIONAL);
                    }
                    catch (NumberParseException)
                    {
                        continue;
                    }
                    // The image falls back to CoreConstants.EmptyImage, which is replaced with a
                    // real URL when the history entry has one. The empty image is what marks an
                    // entry as unregistered in NavigateAction.
                    var customer = new PersonSearchModel(true)
                    {
                        IdMember = history.CustomerId,
                        Name = history.Name,
                        LastNames = history.LastName,
                        PhoneNumber = format,
                        Image = history.Image.UrlForImage(150, CoreConstants.EmptyImage)
                    };
                    if (!string.IsNullOrEmpty(history.Image))
                        customer.Image = history.Image.UrlForImage(150);
                    people.Add(customer);
                }
            }

            Elements.AddRange(people);
            IsRefreshing = false;
            // The Realm instance is disposed only after every entry has been copied into plain
            // models, because the query results are read from it.
            realm?.Dispose();
            await RaisePropertyChanged(() => HaveDataVisibility);
            await RaisePropertyChanged(() => EmptyVisibility);
            _interactionShowLineTalbe.Raise(HaveDataVisibility);
        }

        /// <summary>
        /// Adds up to the 10 most recent transacted stores, without distance, to the list. Refresh
        /// flags and the list interaction are updated whether or not the request succeeded.
        /// </summary>
        private async Task LoadLastestStores()
        {
            ServiceResult<LatestAutopayStoreList> result = null;
            IsRefreshing = true;
            await ExecuteCommand(() => { result = TransactionData.LastestTransactions(10); });
            if (result != null)
            {
                if (result.HasErrors)
                {
                    ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry);
                }
                else
                {
                    var stores = new List<StoreSearchModel>();
                    result.Result.Stores.ForEach(x =>
                    {
                        var store = new StoreSearchModel
                        {
                            Id = x.Id,
                            Name = x.Name,
                            Address = x.Address
                        };
                        if (!string.IsNullOrEmpty(x.Image))
                            store.Image = x.Image.UrlForImage(150);
                        stores.Add(store);
                    });
                    Elements.AddRange(stores);
                }
            }
            IsRefreshing = false;
            await RaisePropertyChanged(() => HaveDataVisibility);
            await RaisePropertyChanged(() => EmptyVisibility);
            _interactionShowLineTalbe.Raise(HaveDataVisibility);
        }

        /// <summary>
        /// Countries come from the local Realm database first. Only when none are stored are they
        /// fetched from the server and saved for later.
        /// </summary>
        private async Task LoadCountriesAutoPayAsync()
        {
            await ExecuteCommandAsync(() =>
            {
                var countries = _database.Execute(realm => realm.All<RegionDbRealm>().ToRegionList());
                if (countries == null || !countries.Any())
                {
                    var countriesResult = CatalogData.GetRegions(0);
                    if (countriesResult == null)
                        return;
                    if (countriesResult.HasErrors)
                    {
                        ValidationHandler.Instance.ShowErrors(countriesResult.Errors);
                        return;
                    }

                    countries = countriesResult.Result;
                    _database.Add(countries.Select(item => item.ToRealm()).ToList());
                }

                var list = new ObservableCollection<RegionDb>();
                Countries = new ObservableCollection<RegionDb>();

                // Sorted by name. The display name adds the prefix, so Name "Mexico" with Prefix
                // 52 becomes "Mexico (+52)". PlusPrefix holds the ISO code, which the CountryId
                // setter uses as CountryCode in store mode.
                countries.OrderBy(x => x.Name).ToList().ForEach(c =>
                {
                    list.Add(new RegionDb()
                    {
                        Id = c.Id,
                        Name = $"{c.Name} (+{c.Prefix})",
                        PlusPrefix = c.Iso,
                        Prefix = c.Prefix
                    });
                });

                Countries = list;

                // The country from settings is preferred; otherwise the first one in the sorted
                // list is used.
                SelectedCountryItem = Countries.FirstOrDefault(x => x.Id == Settings.Country) ?? Countries.FirstOrDefault();
            });
        }

        /// <summary>
        /// Transfer regions always come from the server and are not cached. An error, a null result
        /// or an empty result returns early and keeps the previous Countries.
        /// </summary>
        private async Task LoadCountriesTransferAsync()
        {
            ServiceResult<List<RegionDb>> regions = null;
            await ExecuteCommandAsync(() => { regions = CatalogData.RegionsForTransfer(); });

            if (regions == null)
                return;
            if (regions.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(regions.Errors);
                return;
            }

            if (regions.Result == null || !regions.Result.Any())
                return;

            var list = new ObservableCollection<RegionDb>();
            Countries = new ObservableCollection<RegionDb>();

            regions.Result.OrderBy(x => x.Name).ToList().ForEach(c =>
            {
                list.Add(new RegionDb()
                {
                    Id = c.Id,
                    Name = $"{c.Name} (+{c.Prefix})",
                    PlusPrefix = c.Iso,
                    Prefix = c.Prefix
                });
            });

            Countries = list;

            SelectedCountryItem = Countries.FirstOrDefault(x => x.Id == Settings.Country) ?? Countries.FirstOrDefault();
        }

        /// <summary>
        /// Loads the countries first if the list is empty. The picker's result is mapped back by Id
        /// to the instance held in Countries, falling back to the first entry when no id matches.
        /// </summary>
        private async Task SelectCountryActionAsync()
        {
            if (Countries.IsNullOrEmpty()) await LoadCountriesAsync();
            var result = await NavigationService
                .Navigate<SelectCountryViewModel, List<RegionDb>, RegionDb>(Countries?.ToList());
            if (result != null)
                SelectedCountryItem =
                    Countries.FirstOrDefault(x => x.Id == result.Id) ?? Countries.FirstOrDefault();
        }

        /// <summary>
        /// Cancelled in ViewDestroy if it is still pending when the view finishes.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        private async Task CloseViewAction()
        {
            await NavigationService.Close(this);
        }

        /// <summary>
        /// Sets the search prompt and the empty-state image for the mode. Only store search sets
        /// the second-option image.
        /// </summary>
        private void ChangeStrings()
        {
            if (SearchType == (int) API.Models.PersonSearchType.AutopayStore)
            {
                SearchStorePeopleString = Utilities.GetStringResource(CatCustomerV3.Strings.SearchStore);
                ImageEmpty = "res:store_off.png";
                ImageSecondOption = "res:ic_gps.png";
            }
            else
            {
                if (SearchType == (int) API.Models.PersonSearchType.TransferStoreEnt)
                {
                    SearchStorePeopleString = Utilities.GetStringResource(CatCustomerV3.Strings.SearchCardHolder);
                    ImageEmpty = "res:ic_c2c.png";
                }
                else
                {
                    SearchStorePeopleString = Utilities.GetStringResource(CatCustomerV3.Strings.SearchPerson);
                    ImageEmpty = "res:p2p_off.png";
                }
            }
        }

        /// <summary>
        /// Values below 1000 are shown in metres, and a comma decimal separator from the current
        /// culture is turned into a dot, so 850,5 becomes "850.5 m". From 1000 up the value is
        /// divided by 1000, so 2500 becomes 2.5 and is shown with " km" after FormatForDecimal.
        /// </summary>
        private string CalcDistance(decimal distance)
        {
            if (distance < 1000)
                return ((distance.ToString() + " m")).Replace(",", ".");
            return (distance / 1000).ToString().FormatForDecimal()+" km";
        }

        #endregion
    }
}
