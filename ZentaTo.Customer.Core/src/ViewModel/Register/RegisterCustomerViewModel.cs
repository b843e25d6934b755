/*
 * A view model for a customer sign-up form. It collects name, document, password, birthday, state
 * and city, photo, promo code and email, validates them and sends a registration request. On
 * success it clears locally stored card, wallet and transfer data and logs in with the same phone
 * and password. It then saves the user, may enrol a fingerprint, starts Firebase observers and
 * opens the main screen. RealPrepare must run first: it creates the collections and stores the
 * incoming UserModel, which later supplies the phone, country code and region. ViewCreated then
 * loads states, and choosing a state sets StateId, which reloads the cities.
 */
using Acr.UserDialogs;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using FluentValidation.Attributes;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.File;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Plugin.Fingerprint.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.Services.Sync;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Auth;
using CatCustomerV3Strings = ZentaTo.Resources.CatCustomerV3.Strings;
using CommonStrings = ZentaTo.Resources.Common.Strings;
using CustomerStrings = ZentaTo.Resources.Customer.Strings;
using ZentaTo.Customer.Vm;
using Realms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace ZentaTo.Customer.Core.ViewModel.Register
{
    /// <summary>
    /// The FluentValidation attribute names RegisterCustomerViewModelValidator as the validator
    /// type for this class.
    /// </summary>
    [Validator(typeof(RegisterCustomerViewModelValidator))]
    public class RegisterCustomerViewModel : BaseViewModel<UserModel>
    {
        #region Fields

        private string _userName;
        private string _lastName;
        private string _identification;
        private string _password;
        private string _verifyPassword;
        private string _imageUser;
        private string _email;
        private string _promoCode;
        private string _phoneNumber;
        /// <summary>
        /// True by default and false when the parameter came from LoginViewModel. It decides
        /// whether the passwords must match and whether the email is sent, and it is pushed to the
        /// view on every appearance.
        /// </summary>
        private bool _userWebVisibility;
        /// <summary>
        /// Resolved in RealPrepare. It is used to reapply the photo on iOS and to retry the camera
        /// permission request on Android.
        /// </summary>
        private DeviceTypeEnum platform;
        /// <summary>
        /// The parameter given to RealPrepare. Its phone number, country code and region id feed
        /// the state load, the login and the Firebase setup, so most of the flow needs it set.
        /// </summary>
        private UserModel _userRegister;
        /// <summary>
        /// Built in LoginAsync as "&lt;sha hash&gt;;&lt;digest&gt;" of the password and later
        /// stored as the fingerprint password.
        /// </summary>
        private string _encryptedPassword;
        /// <summary>
        /// Raw image bytes from the camera helper, sent with the registration. Being non-null also
        /// makes ViewAppeared reapply the photo on iOS.
        /// </summary>
        private byte[] _photo;
        /// <summary>
        /// Text in dd/MM/yyyy form, written by SelectBirthdayAction and parsed with the same
        /// pattern at registration.
        /// </summary>
        private string _birthday;
        private RegionDb _selectedState;
        /// <summary>
        /// Zero means nothing is chosen, because the placeholder entry at the head of each list has
        /// Id 0.
        /// </summary>
        private int _stateId;
        private int _cityId;
        private ObservableCollection<RegionDb> _cities;
        private ObservableCollection<RegionDb> _states;
        private RegionDb _selectedCity;

        #endregion

        #region Properties

        #region properties strings

        public string NowCreateUserString => Utilities.GetStringResource(CatCustomerV3Strings.NowCreateUser);

        public string NameString => Utilities.GetStringResource(CommonStrings.Name);

        public string LastNameString => Utilities.GetStringResource(CommonStrings.LastName);

        public string IdentificationString => Utilities.GetStringResource(CommonStrings.DocumentId);

        public string PasswordString => Utilities.GetStringResource(CommonStrings.Password);

        public string RepeatPasswordString => Utilities.GetStringResource(CatCustomerV3Strings.RepeatPassword);

        public string EmailString => Utilities.GetStringResource(CommonStrings.Email);

        public string PromoCodeString => Utilities.GetStringResource(CustomerStrings.PromoCodeOpt);

        public string CreateUserString => Utilities.GetStringResource(CatCustomerV3Strings.CreateUser);

        public string ProvinceText => Utilities.GetStringResource(CommonStrings.State);

        public string CityText => Utilities.GetStringResource(CommonStrings.City);

        public string BirthdayText => Utilities.GetStringResource(CatCustomerV3Strings.Birthdate);

        #endregion

        /// <summary>
        /// The view receives UserWebVisibility through this each time ViewAppeared runs.
        /// </summary>
        public IMvxInteraction<bool> Interaction => _interaction;

        /// <summary>
        /// Every read builds a new list holding a circular crop with a 4-unit white border. The iOS
        /// variant below uses a 20-unit border.
        /// </summary>
        public List<ITransformation> Transformations => new List<ITransformation>
        {
            new CircleTransformation(4, "#ffffff")
        };

        public List<ITransformation> TransformationsiOS => new List<ITransformation>
        {
            new CircleTransformation(20, "#ffffff")
        };

        public int DownsampleWidth => 150;

        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        public string LastName
        {
            get => _lastName;
            set => SetProperty(ref _lastName, value);
        }

        public string Birthday
        {
            get => _birthday;
            set => SetProperty(ref _birthday, value);
        }

        public string Identification
        {
            get => _identification;
            set => SetProperty(ref _identification, value);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public string VerifyPassword
        {
            get => _verifyPassword;
            set => SetProperty(ref _verifyPassword, value);
        }

        public string ImageUser
        {
            get => _imageUser;
            set => SetProperty(ref _imageUser, value);
        }

        public string PromoCode
        {
            get => _promoCode;
            set => SetProperty(ref _promoCode, value);
        }

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }

        public bool UserWebVisibility
        {
            get => _userWebVisibility;
            set => SetProperty(ref _userWebVisibility, value);
        }

        public ObservableCollection<RegionDb> States
        {
            get => _states;
            set => SetProperty(ref _states, value);
        }

        /// <summary>
        /// The new value is stored first, then its Id is copied into StateId, which may start the
        /// city reload.
        /// </summary>
        public RegionDb SelectedState
        {
            get => _selectedState;
            set
            {
                SetProperty(ref _selectedState, value);
                StateId = value.Id;
            }
        }

        /// <summary>
        /// Raising State keeps the bound state name in step with the id. A nonzero id reloads the
        /// cities; zero, the placeholder, leaves the current city list as it is.
        /// </summary>
        public int StateId
        {
            get => _stateId;
            set
            {
                SetProperty(ref _stateId, value);
                RaisePropertyChanged(() => State);

                if (value != default)
                    LoadCitiesCommand.Execute(null);
            }
        }

        /// <summary>
        /// Zero gives an empty string. Otherwise the name is looked up in States, which gives null
        /// when no entry has that id.
        /// </summary>
        public string State => _stateId == default
            ? string.Empty
            : States?.FirstOrDefault(item => item.Id == _stateId)?.Name;

        public ObservableCollection<RegionDb> Cities
        {
            get => _cities;
            set => SetProperty(ref _cities, value);
        }

        public RegionDb SelectedCity
        {
            get => _selectedCity;
            set
            {
                SetProperty(ref _selectedCity, value);
                CityId = value.Id;
            }
        }

        /// <summary>
        /// City and IsEnabledCities both depend on this id, so both are re-raised. LoadCitiesAsync
        /// reaches this setter through SelectedCity after each successful load.
        /// </summary>
        public int CityId
        {
            get => _cityId;
            set
            {
                SetProperty(ref _cityId, value);
                RaisePropertyChanged(() => City);
                RaisePropertyChanged(() => IsEnabledCities);
            }
        }

        public string City => _cityId == default
            ? string.Empty
            : Cities?.FirstOrDefault(item => item.Id == _cityId)?.Name;

        /// <summary>
        /// LoadCitiesAsync always inserts a placeholder, so after a load Count is at least 1. This
        /// is true once any nonzero state has been chosen and its cities have loaded.
        /// </summary>
        public bool IsEnabledCities => StateId != 0 && Cities.Count > 0;

        /// <summary>
        /// Each read of a command property creates a fresh MvxAsyncCommand around the private
        /// method.
        /// </summary>
        public IMvxAsyncCommand RegisterUserCommand
            => new MvxAsyncCommand(RegisterUserActionAsync);

        public IMvxAsyncCommand ActionSheetCommand
         => new MvxAsyncCommand(ActionSheetActionAsync);

        public override IMvxAsyncCommand BackCommand
          => new MvxAsyncCommand(BackAction);

        public IMvxAsyncCommand ScanPromoCodeCommand
          => new MvxAsyncCommand(ScanPromoCodeAsync);

        public IMvxAsyncCommand LoadCitiesCommand
         => new MvxAsyncCommand(LoadCitiesAsync);

        public IMvxAsyncCommand LoadStatesCommand
          => new MvxAsyncCommand(LoadStatesAsync);

        public IMvxAsyncCommand SelectStateCommand
         => new MvxAsyncCommand(SelectStateActionAsync);

        public IMvxAsyncCommand SelectCityCommand
         => new MvxAsyncCommand(SelectCityActionAsync);

        public IMvxAsyncCommand SelectBirthdayCommand
         => new MvxAsyncCommand(SelectBirthdayAction);

        #endregion

        #region Methods
        /// <summary>
        /// States are loaded once the view exists, after RealPrepare has created the collections
        /// and stored the region id used by the query.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();

            LoadStatesCommand.Execute(null);
        }

        /// <summary>
        /// On iOS, a photo chosen earlier is reapplied on every appearance. After that the
        /// web-visibility flag is pushed to the view again.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();

            if (platform == DeviceTypeEnum.iOS && _photo != null)
                ChangePhotoAction();

            _interaction.Raise(UserWebVisibility);
        }

        /// <summary>
        /// Empty collections are created up front because IsEnabledCities reads Cities.Count and
        /// State and City read the lists before any load has finished.
        /// </summary>
        protected override void RealPrepare(UserModel parameter)
        {
            States = new ObservableCollection<RegionDb>();
            Cities = new ObservableCollection<RegionDb>();
            UserWebVisibility = true;

            platform = Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform();

            if (parameter != null)
            {
                _userRegister = parameter;

                // Shown as "(code) number". For example, country code 58 and number 4121234567
                // give "(58) 4121234567".
                PhoneNumber = $"({parameter.CountryCode}) {parameter.PhoneNumber}";
                Password = parameter.Pass;

                // The parameter's Type is compared with the class name string "LoginViewModel".
                if (parameter.Type == typeof(LoginViewModel).Name)
                    UserWebVisibility = false;
            }
        }

        /// <summary>
        /// Registrar Usuario
        /// </summary>
        private async Task RegisterUserActionAsync()
        {
            // The validator check runs first. The password-match check only applies when the
            // web-visibility flag is on, and a mismatch returns without any message from this
            // method.
            if (!IsValid())
                return;

            if (UserWebVisibility && !Password.Equals(VerifyPassword))
                return;

            // The push token is fetched outside the busy wrapper and sent as NotificationToken.
            var fcmToken = await Mvx.IoCProvider.Resolve<IFcmServices>().FcmToken();

            // Set only after a successful registration and cleanup. Login then runs after
            // ExecuteCommandAsync has returned, outside the wrapper.
            var cont = false;

            await ExecuteCommandAsync(() =>
            {
                // The password is sent as its ICryptoServices digest, the birthday is parsed with
                // dd/MM/yyyy, the city is sent as CityId, and the email is blanked when the
                // web-visibility flag is off.
                var vm = new CustomerRegisterParamVm
                {
                    DocumentId = Identification,
                    LastName = LastName,
                    Name = UserName,
                    Password = Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(Password),
                    Photo = _photo,
                    PromoCode = PromoCode,
                    BirthDate = Birthday.ToDateTime("dd/MM/yyyy"),
                    City = CityId,
                    Email = UserWebVisibility ? Email : "",
                    NotificationToken = fcmToken
                };

                var r = ClientData.CustomerRegister(vm);

                // A null result ends the flow with cont still false, so no login happens.
                if (r == null)
                    return;

                if (r.HasErrors)
                {
                    // For exception codes 2028 or 2046, an alert shows the first error text, and
                    // pressing OK navigates to login with the stack cleared.
                    if (r.Exceptions.Any(x => x == 2028 || x == 2046))
                    {
                        UserDialogs.Alert(new AlertConfig
                        {
                            Title = Utilities.GetStringResource(CommonStrings.Information),
                            Message = r.Errors.FirstOrDefault(),
                            OkText = Utilities.GetStringResource(CommonStrings.Accept),
                            OnAction = async () =>
                            {
                                await NavigateToLoginAsync();
                            }
                        });
                    }
                    // This runs for every error result, including the two codes above, so those
                    // errors appear both in the alert and through the handler.
                    ValidationHandler.Instance.ShowErrors(r.Errors, r.Severiry);
                    return;
                }

                // Local data is cleared before cont is set, so login starts from emptied card,
                // wallet and transfer tables.
                DeleteOldData();

                cont = true;
            });

            if (cont)
                await LoginAsync();
        }

        /// <summary>
        /// ActionSheet
        /// </summary>
        private async Task ActionSheetActionAsync()
        {
            // The chosen button label is passed to CameraHelper.OnSelectAsync, which returns the
            // picked image.
            var buttons = new[] { Utilities.GetStringResource(CustomerStrings.TakePhoto), Utilities.GetStringResource(CustomerStrings.SelectFromGallery) };

            var action = await UserDialogs
               .ActionSheetAsync(Utilities.GetStringResource(CustomerStrings.SelectAnAction), Utilities.GetStringResource(CommonStrings.Cancel), null, buttons: buttons);

            var photo = await CameraHelper.OnSelectAsync(action, true);

            // A cancelled choice or a result without image bytes leaves the previous photo in
            // place.
            if (photo == null || photo.ImageFile == null)
                return;

            // The bytes go into the registration request, and ImageUser holds what the view
            // displays.
            _photo = photo.ImageFile;
            ImageUser = photo.ImageUser;
        }

        /// <summary>
        /// Leaving needs confirmation that the entered data will be lost. Confirming goes to login
        /// with the stack cleared; declining stays on the form.
        /// </summary>
        private async Task BackAction()
        {
            var result = await UserDialogs.ConfirmAsync(Utilities.GetStringResource(CustomerStrings.AllDataWillLose), Utilities.GetStringResource(CommonStrings.Information), OkText, CancelText);

            if (result)
            {
                await NavigateToLoginAsync();
            }
        }

        private async Task ScanPromoCodeAsync()
        {
            try
            {
                // Camera permission is requested before scanning. Any status other than Granted
                // ends the method before the scan starts.
                var results = await CrossPermissions.Current.RequestPermissionAsync<CameraPermission>();

                if (results != PermissionStatus.Granted)
                {
                    // On Android, when a rationale should be shown, the permission is requested
                    // one more time.
                    if (platform == DeviceTypeEnum.Droid)
                    {
                        if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Camera))
                            results = await CrossPermissions.Current.RequestPermissionAsync<CameraPermission>();
                    }

                    // A definite denial offers to open the system settings and then returns,
                    // whatever the user answers.
                    if (results != PermissionStatus.Granted && results != PermissionStatus.Unknown)
                    {
                        var message = Utilities.GetStringResource(CustomerStrings.PermissionDeniedFor);
                        message = string.Format(message, Utilities.GetStringResource(CommonStrings.Camera));

                        var message_result = await UserDialogs.ConfirmAsync(new ConfirmConfig
                        {
                            Title = Mvx.IoCProvider.Resolve<IUtilServices>().GetStringResource(CommonStrings.Information),
                            Message = message,
                            OkText = Mvx.IoCProvider.Resolve<IUtilServices>().GetStringResource(CommonStrings.Accept),
                            CancelText = Mvx.IoCProvider.Resolve<IUtilServices>().GetStringResource(CommonStrings.Cancel),
                        });

                        if (message_result)
                            Mvx.IoCProvider.Resolve<IDeviceServices>().OpenSettingsApp();

                        return;
                    }

                    // An Unknown status reaches this point and also returns, without the settings
                    // prompt.
                    if (results != PermissionStatus.Granted)
                        return;
                }

                var code = await Mvx.IoCProvider.Resolve<IScanServices>().ScanCode(Utilities.GetStringResource(CustomerStrings.WaitUntilReadCode), Utilities.GetStringResource(CustomerStrings.PutCodeOnCenterScreen));

                // Scanned codes are cut to 15 characters, so a 20-character code keeps its first
                // 15. Null or empty codes are stored as they are.
                PromoCode = !string.IsNullOrEmpty(code) && code.Length > 15
                    ? code.Substring(0, 15)
                    : code;
            }
            catch (Exception ex)
            {
                // Any failure in the permission or scan steps is logged as non-fatal, and
                // PromoCode keeps its old value.
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex, error: "No se pudo escanear el promo code");
            }
        }

        /// <summary>
        /// ClearAllNew is passed as the "NavigationMode" string in the bundle.
        /// </summary>
        private async Task NavigateToLoginAsync()
        {
            await NavigationService.Navigate<LoginViewModel>(new MvxBundle(new Dictionary<string, string>
                {
                    { "NavigationMode", NavigationModeEnum.ClearAllNew.ToString() }
                }));
        }

        /// <summary>
        /// The authentication setting is disabled, and all card, wallet and last-transfer Realm
        /// objects are removed. Both sync stamps then get the same value, one hour before now, so
        /// 14:30 gives 13:30.
        /// </summary>
        private void DeleteOldData()
        {
            Settings.DisableAuthentication(true);

            RealmDatabaseServices.Instance.Execute(realm =>
            {
                // The three removals share one write transaction. If an exception occurs before
                // Commit, disposing the transaction rolls them all back.
                using (var transaction = realm.BeginWrite())
                {
                    realm.RemoveAll<CardDbRealm>();
                    realm.RemoveAll<WalletDbRealm>();
                    realm.RemoveAll<LastTransferDbRealm>();
                    transaction.Commit();
                }
            });

            var lastDate = DateTime.Now.AddHours(-1);

            Settings.LastWalletSynced = lastDate;
            Settings.LastCardSynced = lastDate;
        }

        /// <summary>
        /// The new account is logged in with the prepared phone and the typed password. The busy
        /// flag is set here and cleared on every exit path, and in FinalizeRegister on the success
        /// path.
        /// </summary>
        private async Task LoginAsync()
        {
            IsBusy = true;

            var user = _userRegister?.PhoneNumber;
            // The phone number is passed through TrimInitalZero, and the result is used both for
            // the login id and for the saved user.
            var finalUser = user.TrimInitalZero();

            // The same password is hashed two ways and joined with a semicolon. This combined
            // value is the login credential and, later, the fingerprint password.
            _encryptedPassword = $"{Mvx.IoCProvider.Resolve<ICryptoServices>().GetShaHash(Password)};{Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(Password)}";

            // The country code and number are joined with no separator. For example, "58" and
            // "4121234567" give "584121234567".
            var phoneString = _userRegister?.CountryCode + finalUser;

            var fcmToken = await Mvx.IoCProvider.Resolve<IFcmServices>().FcmToken();

            var r = ClientData.UserAuthorization(phoneString, _encryptedPassword, 1, "password", AuthenticationHelper.UniqueToken(), fcmToken);

            // The registration has already succeeded at this point, so a login error leaves the
            // user on this form with the errors shown.
            if (r.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(r.Errors, r.Severiry);
                IsBusy = false;
                return;
            }

            UserHelper.SaveOrUpdateUser(r.Result, _userRegister.RegionId, _userRegister.CountryCode, finalUser);

            // If GenerateMutant returns false, an alert offers to go back to login and the rest of
            // the flow is skipped.
            var encryptGenerated = UserHelper.GenerateMutant(_encryptedPassword, phoneString, r.Result.Data);
            if (encryptGenerated == false)
            {
                UserDialogs.Alert(new AlertConfig
                {
                    Title = Utilities.GetStringResource(CommonStrings.Information),
                    Message = Utilities.GetStringResource(CustomerStrings.ImpossibleEncryptDataLoginAgain),
                    OkText = Utilities.GetStringResource(CommonStrings.Accept),
                    OnAction = () =>
                    {
                        NavigationService.Navigate<LoginViewModel>(new MvxBundle(new Dictionary<string, string>
                        {
                            { "NavigationMode", NavigationModeEnum.ClearAllNew.ToString() }
                        }));
                    }
                });
                IsBusy = false;
                return;
            }

            // A null result from LoadCustomer sends the user to login with the stack cleared.
            var initialData = LoadCustomer("");

            if (initialData == null)
            {
                IsBusy = false;
                await NavigateToLoginAsync();
                return;
            }

            // The last argument is true when no photo was picked.
            UserHelper.UpdateUserData(phoneString, initialData, ImageUser.IsNullOrEmpty());

            await GeneralHelper.SubscribeAndUpdateFcmAsync(_userRegister.CountryCode);

            await FinalizeRegister();
        }

        /// <summary>
        /// Busy is cleared before any fingerprint prompt. Enrolment is offered only when a
        /// fingerprint sensor is available and no fingerprint password is stored yet.
        /// SaveFingerPrint can call this method again on retry.
        /// </summary>
        private async Task FinalizeRegister()
        {
            IsBusy = false;

            var isFingerPrintAvailable = await AuthenticationHelper.IsFingerPrintAvailableAsync();

            if (isFingerPrintAvailable && string.IsNullOrEmpty(Settings.FingerPrintPassword))
                await SaveFingerPrint(_encryptedPassword);
            else
                await GoMain();
        }
        /// <summary>
        /// Firebase is configured and observed for the country only when it has not started yet,
        /// while the catalog observer starts on every call. After navigating to main, this view
        /// model closes itself.
        /// </summary>
        private async Task GoMain()
        {
            var initFirebase = FirebaseDatabaseServices.Instance.IsStarted(_userRegister?.CountryCode);

            if (!initFirebase)
            {
                FirebaseDatabaseServices.Instance.InitConfig(_userRegister?.CountryCode);

                FirebaseDatabaseServices.Instance.StartObserver(_userRegister?.CountryCode);
            }

            // A picked photo is saved to settings here, so it survives into the main screen.
            if (ImageUser.IsNotNullOrEmpty())
                Settings.Image = ImageUser;

            FirebaseDatabaseServices.Instance.StartCatalogObserver();

            Settings.SelectWallet = false;

            await NavigateToMain(nameof(RegisterCustomerViewModel));
            await NavigationService.Close(this);
        }

        private MvxInteraction<bool> _interaction = new MvxInteraction<bool>();

        /// <summary>
        /// ViewAppeared calls this only when _photo is set, so from there it always takes the image
        /// branch.
        /// </summary>
        private void ChangePhotoAction()
        {
            if (_photo != null)
                UpdateImageUser(ImageUser);
            else
                UserDialogs.Alert(Utilities.GetStringResource(CustomerStrings.CannotSaveCustomerPhoto), null, OkText);
        }

        /// <summary>
        /// The image path is turned into a native path through IMvxFileStore, and that path is
        /// stored both in ImageUser and in the Image setting.
        /// </summary>
        private void UpdateImageUser(string image)
        {
            var imagePath = Mvx.IoCProvider.Resolve<IMvxFileStore>().NativePath(image);

            ImageUser = imagePath;

            Settings.Image = imagePath;
        }

        /// <summary>
        /// The regions for the stored region id are loaded, or for 0 when no parameter was given. A
        /// placeholder with Id 0 is put first, then copies of the results are added sorted by name.
        /// </summary>
        private async Task LoadStatesAsync()
        {
            ServiceResult<List<RegionDb>> data = null;

            await ExecuteCommandAsync(() =>
            {
                data = CatalogData.GetRegions(_userRegister?.RegionId ?? 0);
            });

            States = new ObservableCollection<RegionDb>
            {
                new RegionDb
                {
                    Id = 0,
                    Name = Utilities.GetStringResource(CommonStrings.SelectTheProvince)
                }
            };

            // On failure only the placeholder remains and SelectedState is not assigned.
            if (data == null || data.HasErrors)
                return;

            data.Result.OrderBy(x => x.Name).ForEach(x =>
            {
                States.Add(new RegionDb()
                {
                    Id = x.Id,
                    Name = x.Name
                });
            });

            // The placeholder is selected, so StateId becomes 0 and no city load starts until the
            // user picks a state.
            SelectedState = States.FirstOrDefault();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
        }

        /// <summary>
        /// Cities for StateId are fetched, using ExecuteCommand when IsBusy is already set and
        /// ExecuteCommandAsync otherwise. The list is then rebuilt with a placeholder first and the
        /// results sorted by name.
        /// </summary>
        private async Task LoadCitiesAsync()
        {
            ServiceResult<List<RegionDb>> data = null;

            if (IsBusy)
            {
                await ExecuteCommand(() =>
                {
                    // The static lock lets only one GetRegions call for cities run at a time
                    // across all instances.
                    lock (block)
                    {
                        data = CatalogData.GetRegions(StateId);
                    }
                });
            }
            else
            {
                await ExecuteCommandAsync(() =>
                {
                    lock (block)
                    {
                        data = CatalogData.GetRegions(StateId);
                    }
                });
            }

            Cities = new ObservableCollection<RegionDb>
            {
                new RegionDb
                {
                    Id = 0,
                    Name = Utilities.GetStringResource(CommonStrings.SelectTheCity)
                }
            };

            // On failure only the placeholder remains and SelectedCity is not assigned, so CityId
            // keeps its value.
            if (data == null || data.HasErrors)
                return;

            data.Result.OrderBy(x => x.Name).ForEach(x =>
            {
                Cities.Add(new RegionDb()
                {
                    Id = x.Id,
                    Name = x.Name
                });
            });

            // Selecting the placeholder sets CityId to 0, which empties City and re-raises
            // IsEnabledCities.
            var instancia = Cities.FirstOrDefault();

            SelectedCity = instancia;
        }

        /// <summary>
        /// Static, so one lock object is shared by every instance of this view model.
        /// </summary>
        private static readonly object block = new object();

        /// <summary>
        /// A copy of Cities is passed to the picker, and the returned entry is matched by Id. If
        /// nothing matches, the placeholder is selected; a null result keeps the current choice.
        /// </summary>
        private async Task SelectCityActionAsync()
        {
            if (Cities.IsNotNullOrEmpty())
            {
                var result = await NavigationService.Navigate<SelectCountryViewModel, List<RegionDb>, RegionDb>(Cities?.ToList());

                if (result != null)
                    SelectedCity = Cities.FirstOrDefault(x => x.Id == result.Id) ?? Cities.FirstOrDefault();
            }
        }
        /// <summary>
        /// Works like the city picker. A state with a nonzero Id then triggers a city reload
        /// through StateId.
        /// </summary>
        private async Task SelectStateActionAsync()
        {
            if (States.IsNotNullOrEmpty())
            {
                var result = await NavigationService.Navigate<SelectCountryViewModel, List<RegionDb>, RegionDb>(States?.ToList());

                if (result != null)
                    SelectedState = States.FirstOrDefault(x => x.Id == result.Id) ?? States.FirstOrDefault();
            }
        }

        /// <summary>
        /// The picker starts at the stored birthday, or at 14 years ago. The range runs from 100
        /// years ago up to 14 years ago, so the youngest date that can be picked makes the user 14.
        /// </summary>
        private async Task SelectBirthdayAction()
        {
            var date = !string.IsNullOrEmpty(Birthday)
                ? Birthday.ToDateTime("dd/MM/yyyy")
                : DateTime.Now.AddYears(-14);

            var result = await UserDialogs.DatePromptAsync(new DatePromptConfig
            {
                SelectedDate = date,
                Title = Utilities.GetStringResource(CatCustomerV3Strings.Birthdate),
                MaximumDate = DateTime.Now.AddYears(-14),
                MinimumDate = DateTime.Now.AddYears(-100),
                CancelText = CancelText,
                OkText = OkText
            });

            // The date is written with the same dd/MM/yyyy pattern that registration parses.
            if (result.Ok)
                Birthday = result.Value.ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// Item1 of the fingerprint answer marks success, and then the combined password is stored
        /// before going to main. Any other answer clears the stored value and then handles Item2,
        /// the status.
        /// </summary>
        private async Task SaveFingerPrint(string pass)
        {
            var utils = Mvx.IoCProvider.Resolve<IUtilServices>();
            var dialogs = Mvx.IoCProvider.Resolve<IUserDialogs>();

            try
            {
                var answerFinger = await AuthenticationHelper.RequireFingerprintAsync();

                if (answerFinger.Item1)
                {
                    Settings.FingerPrintPassword = pass;

                    await GoMain();
                }
                else
                {
                    Settings.FingerPrintPassword = string.Empty;

                    var message = utils.GetStringResource(CustomerStrings.FingerprintNotRecognized);

                    // Too many attempts and a failed scan both continue to main. A cancel asks
                    // whether to retry, and retry re-enters FinalizeRegister. Other statuses
                    // continue to main too.
                    switch (answerFinger.Item2)
                    {
                        case FingerprintAuthenticationResultStatus.TooManyAttempts:

                            message = utils.GetStringResource(CustomerStrings.TooManyAttempts);

                            await GoMain();

                            break;

                        case FingerprintAuthenticationResultStatus.Failed:

                            message = utils.GetStringResource(CustomerStrings.UnrecognizedFingerprint);

                            await GoMain();

                            break;

                        case FingerprintAuthenticationResultStatus.Canceled:

                            // Confirm does not wait for the user, so the break runs at once and
                            // the flow continues in OnAction. Because FingerPrintPassword was just
                            // cleared, a retry passes FinalizeRegister's check and prompts again.
                            dialogs.Confirm(new ConfirmConfig
                            {
                                Message = utils.GetStringResource(CatCustomerV3Strings.UseFingerToPay),
                                OkText = utils.GetStringResource(CommonStrings.Retry),
                                CancelText = utils.GetStringResource(CommonStrings.Cancel),
                                OnAction = async x =>
                                {
                                    if (x)
                                        await FinalizeRegister();
                                    else
                                        await GoMain();
                                }
                            });

                            break;

                        default:

                            await GoMain();

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during enrolment shows an error, is logged as non-fatal and clears
                // the stored fingerprint password. The user still reaches the main screen.
                dialogs.Alert(utils.GetStringResource(CustomerStrings.FingerprintError), null, utils.GetStringResource(CommonStrings.Accept));
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex, error: "Error al establecer la huella");
                Settings.FingerPrintPassword = string.Empty;
                await GoMain();
            }
        }
        #endregion
    }
}
