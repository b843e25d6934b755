/*
 * Backs the screen where a customer edits their profile: name, surnames, id number, email,
 * birthday, province, city and profile photo. When the view is created, the stored customer is
 * fetched. If it has a city, that city's parent chain is fetched too, so LoadStates and
 * LoadCitiesAsync can preselect the saved province and city. Choosing a province sets StateId,
 * which loads that province's cities. Saving validates the fields, asks the user to authenticate
 * and sends the edits. A picked photo is uploaded at once on Android and on the next ViewAppeared
 * on iOS, and closing returns the name, phone and image to the caller.
 */
using Acr.UserDialogs;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Vm;
using ZentaTo.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using FluentValidation.Attributes;
using ZentaTo.Shared.Vm;
using CommonStrings = ZentaTo.Resources.Common.Strings;
using CustomerStrings = ZentaTo.Resources.Customer.Strings;
using CatCustomerStrings = ZentaTo.Resources.CatCustomerV3.Strings;

namespace ZentaTo.Customer.Core.ViewModel.Account
{
    /// <summary>
    /// FluentValidation attribute that links this type to EditCustomerViewModelValidator, which
    /// IsValid in EditActionAsync relies on.
    /// </summary>
    [Validator(typeof(EditCustomerViewModelValidator))]
    public class EditCustomerViewModel : BaseViewModel<ConfigurateModel, ConfigurateModel>
    {
        /// <summary>
        /// Static, so the lock in LoadCitiesAsync lets only one region query run at a time across
        /// every instance of this view model.
        /// </summary>
        private static readonly object block = new object();
        /// <summary>
        /// Read again in Prepare. ViewAppeared and ActionSheetActionAsync use it to decide when a
        /// newly picked photo is uploaded.
        /// </summary>
        private DeviceTypeEnum _platform = Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform();

        /// <summary>
        /// Held from ViewCreated to ViewDestroy. The null check in ViewCreated keeps a repeated
        /// call from subscribing twice.
        /// </summary>
        private MvxSubscriptionToken _tokenCloseSubView;

        /// <summary>
        /// Each label is looked up in the resource strings on every read; none is cached.
        /// </summary>
        public string NameText { get => CommonStrings.Name.GetStringResource(); }
        public string LastNameText { get => CommonStrings.Surnames.GetStringResource(); }
        public string DocumentText { get => CatCustomerStrings.IdNumber.GetStringResource(); }
        public string EmailText { get => CommonStrings.Email.GetStringResource(); }
        public string SaveChangesText { get => CustomerStrings.SaveChanges.GetStringResource(); }
        public string ProvinceText { get => CommonStrings.State.GetStringResource(); }
        public string CityText { get => CommonStrings.City.GetStringResource(); }
        public string BirthdayText { get => CatCustomerStrings.Birthdate.GetStringResource(); }
        public string LogoutText { get => CommonStrings.Logout.GetStringResource(); }
        /// <summary>
        /// The only label that is upper-cased.
        /// </summary>
        public string ChangeText { get => CommonStrings.Change.GetStringResource().ToUpper(); }

        public int DownsampleWidth => 300;

        /// <summary>
        /// FFImageLoading circular crop with a border of 15 in this color. Each read builds a new
        /// list.
        /// </summary>
        public List<ITransformation> Transformations =>
            new List<ITransformation> {new CircleTransformation(15, "#ff9103")};

        /// <summary>
        /// Same crop and color, with a border of 40.
        /// </summary>
        public List<ITransformation> TransformationsiOS =>
            new List<ITransformation> {new CircleTransformation(40, "#ff9103")};

        private string _userName;

        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        private string _imageUser;

        public string ImageUser
        {
            get => _imageUser;
            set => SetProperty(ref _imageUser, value);
        }

        private string _lastName;

        public string LastName
        {
            get => _lastName;
            set => SetProperty(ref _lastName, value);
        }

        private string _identification;

        public string Identification
        {
            get => _identification;
            set => SetProperty(ref _identification, value);
        }

        private string _email;

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        /// <summary>
        /// Photo URL read from settings in Prepare. ChangePhotoAction restores ImageUser to it when
        /// an upload fails or there is no photo to send.
        /// </summary>
        private string _oldImage;

        /// <summary>
        /// Backs EnableCity. It is set true whenever a nonzero StateId is applied, and by
        /// ActivateEditAction only when the saved city chain was loaded.
        /// </summary>
        private bool _enableCity;

        private ObservableCollection<RegionDb> _cities;

        public ObservableCollection<RegionDb> States
        {
            get => _states;
            set => SetProperty(ref _states, value);
        }

        private ObservableCollection<RegionDb> _states;
        private RegionDb _selectedState;

        public RegionDb SelectedState
        {
            get => _selectedState;
            // value must not be null, since its Id is copied into StateId, and that copy is what
            // triggers the city load.
            set
            {
                SetProperty(ref _selectedState, value);
                StateId = value.Id;
            }
        }

        private int _stateId;

        public int StateId
        {
            get => _stateId;
            // The placeholder entry has Id 0, so picking it updates the State label but leaves
            // Cities and EnableCity as they are. Any other id enables the city picker and starts
            // LoadCitiesAsync through LoadCitiesCommand.
            set
            {
                SetProperty(ref _stateId, value);
                RaisePropertyChanged(() => State);

                if (value == 0) return;

                EnableCity = true;
                LoadCitiesCommand.Execute(_stateId);
            }
        }

        /// <summary>
        /// Null rather than empty when the id is nonzero but absent from States.
        /// </summary>
        public string State => _stateId == 0 ? string.Empty : States.FirstOrDefault(item => item.Id == _stateId)?.Name;

        public ObservableCollection<RegionDb> Cities
        {
            get => _cities;
            set => SetProperty(ref _cities, value);
        }

        private int _cityId;

        public RegionDb SelectedCity
        {
            get => _selectedCity;
            // value must not be null, since its Id is copied into CityId.
            set
            {
                SetProperty(ref _selectedCity, value);
                CityId = value.Id;
            }
        }

        public int CityId
        {
            get => _cityId;
            // LoadCitiesAsync ends by setting SelectedCity, so raising IsEnabledCities here lets
            // the view see the new Cities count after each load.
            set
            {
                SetProperty(ref _cityId, value);
                RaisePropertyChanged(() => City);
                RaisePropertyChanged(() => IsEnabledCities);
            }
        }

        public string City => _cityId == 0 ? string.Empty : Cities.FirstOrDefault(item => item.Id == _cityId)?.Name;

        /// <summary>
        /// True only once a real province is chosen and its city list has entries. After a
        /// successful load the list always holds the Id 0 placeholder, so the count is at least 1.
        /// </summary>
        public bool IsEnabledCities => StateId != 0 && Cities.Count > 0;

        private RegionDb _selectedCity;
        private string _birthday;

        public string Birthday
        {
            get => _birthday;
            set => SetProperty(ref _birthday, value);
        }

        public bool EnableCity
        {
            get => _enableCity;
            set => SetProperty(ref _enableCity, value);
        }

        /// <summary>
        /// Parent chain of the saved city. Index 0 is matched against Cities, 1 against States and
        /// 2 against the configured country. It stays null when the customer has no city or the
        /// chain is incomplete.
        /// </summary>
        private ServiceResult<List<CatalogResultVm>> CityParents;

        public string PhoneNumberWithCode => UserHelper.FormatPhoneNumber();

        public override void Prepare()
        {
            _platform = Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform();

            // _oldImage keeps this URL so a failed upload can restore the preview.
            ImageUser = _oldImage = Helpers.Settings.Image.UrlForImage();

            // On iOS the view passes the chosen region straight to the command. Elsewhere the
            // command opens the SelectCountryViewModel picker and applies what it returns. Both
            // fields are assigned only here, so they are null before Prepare runs.
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
            {
                SelectedStateCommand = new MvxCommand<RegionDb>(x => { SelectedState = x; });
                
                SelectedCityCommand = new MvxCommand<RegionDb>(x => { SelectedCity = x; });
            }
            else
            {
                SelectedStateCommand = new MvxCommand(async () => await SelectStateActionAsync());
                
                SelectedCityCommand = new MvxCommand(async () => await SelectCityActionAsync());
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // On iOS a picked photo is not uploaded in ActionSheetActionAsync; it is uploaded here
            // instead. ChangePhotoAction clears _photo on success, so later appearances do not
            // upload it again.
            if (_platform == DeviceTypeEnum.iOS && _photo != null)
            {
                ChangePhotoCommand.Execute();
            }
        }

        public override void ViewCreated()
        {
            LoadDataCommand.Execute();

            if (_tokenCloseSubView == null)
                _tokenCloseSubView = Messenger.Subscribe<CloseSubViewMessenger>(OnCloseView);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            // Disposing the token ends the subscription, and nulling it lets a later ViewCreated
            // subscribe again.
            _tokenCloseSubView?.Dispose();
            _tokenCloseSubView = null;
        }

        private void OnCloseView(CloseSubViewMessenger w)
        {
            // Goes through CloseAction, so the caller still receives the result model.
            CloseViewCommand.Execute();
        }

        /// <summary>
        /// Each command property builds a new command on every read, so no command state is kept
        /// between reads.
        /// </summary>
        public IMvxAsyncCommand LoadDataCommand =>
            new MvxAsyncCommand(LoadCustomerData);

        public IMvxAsyncCommand EditUserCommand =>
            new MvxAsyncCommand(EditActionAsync);

        public IMvxCommand ActivateEditCommand =>
            new MvxCommand(ActivateEditAction);

        public IMvxAsyncCommand<int> LoadCitiesCommand =>
            new MvxAsyncCommand<int>(LoadCitiesAsync);

        public IMvxAsyncCommand SelectBirthdayCommand =>
            new MvxAsyncCommand(SelectBirthdayAction);

        /// <summary>
        /// Fields rather than properties, filled by Prepare with a platform-specific command.
        /// </summary>
        public IMvxCommand SelectedStateCommand;

        public IMvxCommand SelectedCityCommand;

        public IMvxAsyncCommand ActionSheetCommand =>
            new MvxAsyncCommand(ActionSheetActionAsync);

        public IMvxAsyncCommand ChangePhotoCommand =>
            new MvxAsyncCommand(ChangePhotoAction);

        public IMvxAsyncCommand ChangePhoneCommand =>
            new MvxAsyncCommand(ChangePhoneAction);

        public IMvxAsyncCommand CloseViewCommand =>
            new MvxAsyncCommand(CloseAction);

        /// <summary>
        /// Bytes of a picked photo awaiting upload. Only a successful ChangePhotoAction clears
        /// them.
        /// </summary>
        private byte[] _photo;

        private PhotoModel cameraModel;

        private async Task LoadCustomerData()
        {
            await ExecuteCommandAsync(() =>
            {
                var data = ClientData.GetCustomer();
                
                // A result with errors shows them and stops before any field is touched. A null
                // result also stops.
                if (data != null && data.HasErrors)
                {
                    ValidationHandler.Instance.ShowErrors(data.Errors, data.Severiry);
                    return;
                }
                
                if(data == null) return;

                var initialdData = data.Result;

                UserName = initialdData.Name;
                LastName = initialdData.LastName;
                Identification = initialdData.DocumetId;
                Email = initialdData.Email;

                // Formatted as dd/MM/yyyy, the same format EditActionAsync and
                // SelectBirthdayAction parse back.
                if (initialdData.BirthDate != null)
                    Birthday = initialdData.BirthDate.Value.ToString("dd/MM/yyyy");

                if (initialdData.City != null)
                {
                    CityParents = CatalogData.GetParents(initialdData.City.Value);

                    // A city id whose parents cannot be fetched as a full chain is treated as no
                    // saved city, so provinces are loaded from the configured country.
                    if (CityParents == null || CityParents.HasErrors || CityParents.Result == null ||
                        CityParents.Result.Count < 3)
                        CityParents = null;
                }

                // Both branches load the provinces of Helpers.Settings.Country, since the first
                // runs only when the chain's top id equals it. If the saved city belongs to
                // another country, CityParents stays set, but its province is not found in States,
                // so LoadStates falls back to the placeholder.
                if (CityParents != null)
                {
                    var data1 = CityParents?.Result[2]?.Id;
                    var country = Helpers.Settings.Country;
                    if (data1 == country)
                    {
                        LoadStates(CityParents.Result[2].Id);
                    }
                    else
                    {
                        LoadStates(Helpers.Settings.Country);
                    }
                }
                else
                {
                    LoadStates(Helpers.Settings.Country);
                }
            });
        }

        private async Task EditActionAsync()
        {
            // Stops before asking for authentication when the validator rejects the fields.
            var isvalid = IsValid();

            if (!isvalid) return;

            var authentication = await AuthenticationHelper.RequestAuthenticationAsync(GetType());

            // A null tuple or an empty Item2 ends the save without sending anything.
            if (authentication == null || string.IsNullOrEmpty(authentication.Item2)) return;

            await ExecuteCommandAsync(async () =>
            {
                // Password is Item2 as is when Item1 is true, and otherwise its ICryptoServices
                // digest. City is 0 when the placeholder is selected, and BirthDate is parsed with
                // the format LoadCustomerData wrote.
                var result = ClientData.CustomerEdit(
                    new EditCustomerParamVm
                    {
                        Name = UserName,
                        LastName = LastName,
                        DocumentId = Identification,
                        Email = Email,
                        Password = authentication.Item1
                            ? authentication.Item2
                            : Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(authentication.Item2),
                        City = CityId,
                        BirthDate = Birthday.ToDateTime("dd/MM/yyyy")
                    });

                if (result == null) return;

                if (result.HasErrors)
                {
                    ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry);
                }
                else if (result.Result)
                {
                    await UserDialogs.AlertAsync(CustomerStrings.UserSuccessfullEdited.GetStringResource(),
                        null,
                        OkText);

                    // Stored so that CloseAction returns the edited name to the caller.
                    Helpers.Settings.ClientName = UserName;
                    Helpers.Settings.ClientLastName = LastName;
                }
            });
        }

        private void ActivateEditAction()
        {
            // Cities can be picked here only when the saved city chain was loaded. Otherwise the
            // picker stays disabled until a real province is chosen.
            EnableCity = CityParents != null;
        }

        private async Task SelectCityActionAsync()
        {
            if (Cities != null && Cities.Any())
            {
                // The picker gets a copy of the list, placeholder included. A null result keeps
                // the current selection, and an id not in Cities falls back to the first entry,
                // the placeholder.
                var result = await NavigationService.Navigate<SelectCountryViewModel, List<RegionDb>, RegionDb>(Cities.ToList());

                if (result == null) return;

                SelectedCity = Cities.FirstOrDefault(x => x.Id == result.Id) ?? Cities.FirstOrDefault();
            }
        }

        private async Task SelectStateActionAsync()
        {
            if (States != null && States.Any())
            {
                // Same flow as SelectCityActionAsync, applied to States. Setting SelectedState
                // goes on to reload the cities.
                var result = await NavigationService.Navigate<SelectCountryViewModel, List<RegionDb>, RegionDb>(States.ToList());

                if(result == null) return;

                SelectedState = States.FirstOrDefault(x => x.Id == result.Id) ?? States.FirstOrDefault();
            }
        }

        /// <summary>
        /// Replaces States with the child regions of regionId, sorted by name and headed by an Id 0
        /// placeholder. A null or failed query leaves States as it was.
        /// </summary>
        private void LoadStates(int regionId)
        {
            var result = CatalogData.GetRegions(regionId);

            if (result == null || result.HasErrors) return;

            States = new ObservableCollection<RegionDb>();

            var data = result.Result.OrderBy(x => x.Name);

            var states = new ObservableCollection<RegionDb>(new []
            {
                new RegionDb
                {
                    Id = 0,
                    Name = SelectProvinceText
                }
            });

            data.ForEach(x => { states.Add(new RegionDb {Id = x.Id, Name = x.Name}); });

            States = states;

            var first = States.FirstOrDefault();

            // Example: the chain [501 city, 40 province, 1 country] selects province 40. That sets
            // StateId to 40 and loads that province's cities, where LoadCitiesAsync then selects
            // 501.
            if (CityParents != null)
                first = States.FirstOrDefault(x => x.Id == CityParents.Result[1].Id);

            SelectedState = first ?? States.FirstOrDefault();
        }

        private async Task LoadCitiesAsync(int id)
        {
            ServiceResult<List<RegionDb>> data = null;

            // This runs both from LoadCustomerData, through LoadStates and StateId, and from the
            // user's own province choice. IsBusy picks which base helper wraps the query.
            if (!IsBusy)
            {
                await ExecuteCommandAsync(() =>
                {
                    lock (block)
                    {
                        data = CatalogData.GetRegions(id);
                    }
                });
            }
            else
            {
                await ExecuteCommand(() =>
                {
                    lock (block)
                    {
                        data = CatalogData.GetRegions(id);
                    }
                });
            }

            // A failed query keeps the previous Cities.
            if (data == null || data.HasErrors) return;

            Cities = new ObservableCollection<RegionDb>();

            var regionsResult = data.Result.OrderBy(x => x.Name);

            var cities = new ObservableCollection<RegionDb>(new []
            {
                new RegionDb
                {
                    Id = 0,
                    Name = SelectCityText
                }
            });

            regionsResult.ForEach(x => { cities.Add(new RegionDb {Id = x.Id, Name = x.Name}); });

            Cities = cities;

            var first = Cities.FirstOrDefault();

            // The saved city is preselected only when the loaded province is the saved one. With
            // any other province the placeholder is selected and CityId becomes 0.
            if (CityParents != null && CityParents.Result[1].Id == id)
                first = Cities.FirstOrDefault(x => x.Id == CityParents.Result[0].Id);

            SelectedCity = first ?? Cities.FirstOrDefault();
        }

        private async Task SelectBirthdayAction()
        {
            // Without a birthday the picker opens at the latest allowed date, 14 years ago.
            var date = !string.IsNullOrEmpty(Birthday)
                ? Birthday.ToDateTime("dd/MM/yyyy")
                : DateTime.Now.AddYears(-14);

            var datePromptConfig = new DatePromptConfig
            {
                SelectedDate = date,
                Title = CatCustomerStrings.Birthdate.GetStringResource(),
                // Rule: Minimum and Maximum values for user between 14 and 100 years
                MaximumDate = DateTime.Now.AddYears(-14),
                MinimumDate = DateTime.Now.AddYears(-100),
                CancelText = CancelText,
                OkText = OkText
            };

            var result = await UserDialogs.DatePromptAsync(datePromptConfig);

            // Cancelling leaves Birthday unchanged.
            if (result.Ok)
                Birthday = result.Value.ToString("dd/MM/yyyy");
        }

        private async Task ActionSheetActionAsync()
        {
            try
            {
                var buttons = new[]
                {
                    CustomerStrings.TakePhoto.GetStringResource(),
                    CustomerStrings.SelectFromGallery.GetStringResource()
                };

                var option = await UserDialogs.ActionSheetAsync(
                    CustomerStrings.SelectAnAction.GetStringResource(),
                    CommonStrings.Cancel.GetStringResource(), null,
                    null, buttons);

                // The tapped button text goes to CameraHelper. A null model or missing image bytes
                // leaves the photo and preview unchanged.
                cameraModel = await CameraHelper.OnSelectAsync(option, false);

                if (cameraModel == null || cameraModel.ImageFile == null) return;

                _photo = cameraModel.ImageFile;
                ImageUser = cameraModel.ImageUser;

                // Android uploads at once. Other platforms keep the bytes in _photo, and on iOS
                // ViewAppeared uploads them.
                if (_platform == DeviceTypeEnum.Droid)
                {
                    ChangePhotoCommand.Execute();
                }
            }
            catch (Exception e)
            {
                // Failures are logged as non-fatal and not rethrown.
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(e);
            }
        }

        private async Task ChangePhotoAction()
        {
            await ExecuteCommandAsync(() =>
            {
                if (_photo != null)
                {
                    var data = ClientData.ChangePhoto(_photo);

                    if (data != null)
                    {
                        if (data.HasErrors)
                        {
                            // Dismissing this alert runs the upload again with the same _photo,
                            // while the preview goes back to the old image.
                            UserDialogs.Alert(new AlertConfig
                            {
                                Title = CommonStrings.Information.GetStringResource(),
                                Message = data.Errors.FirstOrDefault(),
                                OkText = CommonStrings.Accept.GetStringResource(),
                                OnAction = () => { ChangePhotoCommand.Execute(); }
                            });

                            ImageUser = _oldImage;
                        }
                        else
                        {
                            // Clearing _photo stops ViewAppeared from uploading it again. The
                            // settings image takes the returned URL. A null data result changes
                            // nothing.
                            _photo = null;
                            Helpers.Settings.Image = data.Result.UrlForImage();
                        }
                    }
                }
                else
                {
                    // Reached when ChangePhotoCommand runs with no pending photo.
                    UserDialogs.Alert(CustomerStrings.CannotSaveCustomerPhoto.GetStringResource(), null, OkText);
                    ImageUser = _oldImage;
                }
            });
        }

        private async Task ChangePhoneAction()
        {
            await NavigationService.Navigate<ChangePhoneNumberViewModel>();
        }
        
        private async Task CloseAction()
        {
            // The name comes from settings, which EditActionAsync updates only after a successful
            // save. Image is the current preview.
            await CloseResultAsync(new ConfigurateModel
            {
                Name = $"{Helpers.Settings.ClientName} {Helpers.Settings.ClientLastName}",
                PhoneNumber = Helpers.Settings.PhoneNumber,
                Image = ImageUser
            });
        }

        /// <summary>
        /// Nothing is taken from the navigation parameter. Every field comes from the customer
        /// lookup started in ViewCreated.
        /// </summary>
        protected override void RealPrepare(ConfigurateModel parameter)
        {

        }
    }
}
