/*
 * Drives the sign-in screen, where a customer logs in with a country, a phone number and either a
 * password or a stored fingerprint credential. Lifecycle hooks restore a saved phone and region,
 * and InitializationAction loads the country list from the local Realm store or the catalog
 * service, then may start fingerprint login on its own. LoginActionAsync and the fingerprint path
 * both fill _encryptPassword and call LoginExecuteAsync. Depending on the server's reply,
 * LoginExecuteAsync branches to an error dialog, device unlinking, web-registration completion, or
 * ProcessLoginAsync. After ProcessLoginAsync succeeds, RegisterFingerPrintAsync can offer to save
 * a fingerprint credential, and then NavigateToMainAsync leaves the screen.
 */
using FluentValidation.Attributes;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Business;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services.Location;
using ZentaTo.Customer.Core.Services.Sync;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using ZentaTo.Customer.Core.ViewModel.ForgotPassword;
using ZentaTo.Customer.Core.ViewModel.Register;
using ZentaTo.Customer.Vm;
using ZentaTo.Resources.Common;
using ZentaTo.Resources.CatCustomerV3;
using ZentaTo.Resources.Customer;
using Plugin.Fingerprint.Abstractions;
using Realms;
using Strings = ZentaTo.Resources.CatCustomerV3.Strings;
using Common = ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.ViewModel.Auth
{
    /// <summary>
    /// The FluentValidation attribute ties this view model to LoginViewModelValidator for its input
    /// rules.
    /// </summary>
    [Validator(typeof(LoginViewModelValidator))]
    public class LoginViewModel : BaseViewModel<UserModel>
    {
        #region "Attributes"

        /// <summary>
        /// _encryptPassword holds the credential actually sent to the server, in the form "&lt;sha
        /// hash&gt;;&lt;digest&gt;", whether it comes from the typed password or from
        /// Settings.FingerPrintPassword. _message is an optional text shown once as a toast after
        /// initialization.
        /// </summary>
        string _phoneNumber, _password, _countryCode, _encryptPassword, _message, _fcmtoken;
        /// <summary>
        /// _countryInit is a region id waiting to be selected once Countries is loaded, with 0
        /// meaning none. _screen is a follow-up target used after reaching the main screen, where 1
        /// opens the referrer screen.
        /// </summary>
        int _countryId, _countryInit, _screen;
        ObservableCollection<RegionDb> _countries;
        RegionDb _selectedCountryItem;
        /// <summary>
        /// _invokeFingerprint starts true in Prepare and is cleared by RealPrepare when the
        /// navigation parameter carries a Type, which stops automatic fingerprint login.
        /// </summary>
        bool _fingerPrintVisibility, _invokeFingerprint;
        /// <summary>
        /// Assigned in ViewCreated with a platform-specific command, so it is null before the view
        /// is created.
        /// </summary>
        public IMvxCommand SelectedCountryCommand;
        #endregion

        #region "Text's"

        public string InsertDataText => Utilities.GetStringResource(Strings.PleaseEnterData);
        public string InsertCodeString => Utilities.GetStringResource(Strings.InsertCountryPhone);
        public string CountryText { get; private set; }
        public string SelectCountryText { get; private set; }
        public string PhoneText { get; private set; }
        public string InsertPasswordString => Utilities.GetStringResource(Strings.InsertPassword);
        public string PasswordText { get; private set; }
        public string ForgotPassText { get; private set; }
        public string PutFingerPrintText { get; private set; }
        public string FaceIdText { get; private set; }
        public string LoginText { get; private set; }
        public string CreateUserText { get; private set; }
        public string PayUsingThisString => Utilities.GetStringResource(Strings.PayUsingThisLogo);
        public string CongratsString => Utilities.GetStringResource(Strings.Congrats);
        public string UseFingerString => Utilities.GetStringResource(Strings.UseFingerToPay);
        public string RetryString => Utilities.GetStringResource(Common.Strings.Retry);
        public string TouchToUseString => Utilities.GetStringResource(Strings.TouchToUse);
        public string TouchToUseFaceIdString => Utilities.GetStringResource(Strings.TouchToUseFaceId);
        public string TouchToUseFingerPrintString => Utilities.GetStringResource(Strings.TouchToUseFingerPrint);

        #endregion

        #region "Properties"

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }

        /// <summary>
        /// Setting the id also raises Country and recomputes CountryCode from the matching region's
        /// Prefix. For example, region 7 with Prefix 51 gives CountryCode "51", and the placeholder
        /// entry with Id 0 and Prefix 0 gives "0". Countries must already be assigned when this
        /// runs.
        /// </summary>
        public int CountryId
        {
            get => _countryId;
            set
            {
                SetProperty(ref _countryId, value);
                RaisePropertyChanged(() => Country);
                CountryCode = Countries.FirstOrDefault(item => item.Id == CountryId)?.Prefix.ToString();
            }
        }

        /// <summary>
        /// Selecting an item pushes its Id into CountryId, which in turn updates Country and
        /// CountryCode.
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

        /// <summary>
        /// Derived from CountryId on every read, so it changes only when CountryId raises its
        /// change notification.
        /// </summary>
        public string Country => Countries.FirstOrDefault(item => item.Id == CountryId)?.Name;

        public string CountryCode
        {
            get => _countryCode;
            set => SetProperty(ref _countryCode, value);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public bool FingerPrintVisibility
        {
            get => _fingerPrintVisibility;
            set => SetProperty(ref _fingerPrintVisibility, value);
        }

        #endregion

        #region "Life Cycle"

        /// <summary>
        /// Builds the display strings once. _invokeFingerprint is set to true here, and RealPrepare
        /// may turn it off.
        /// </summary>
        public override void Prepare()
        {
            CountryText = Utilities.GetStringResource(Common.Strings.SelectCountry);
            PhoneText = Utilities.GetStringResource(Common.Strings.PhoneNumber);
            PasswordText = Utilities.GetStringResource(Common.Strings.Password);
            ForgotPassText = Utilities.GetStringResource(Common.Strings.ForgotPassword);
            // Joins two resources with a space, lower-casing the second, e.g. "Or" + " " + "put
            // your fingerprint".
            PutFingerPrintText = Utilities.GetStringResource(Strings.Or) + " " +
                                 Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.PutFingerPrint).ToLower();
            CreateUserText = Utilities.GetStringResource(Strings.RegisterMe);
            LoginText = Utilities.GetStringResource(Strings.LoginZentaTo);
            FaceIdText = Utilities.GetStringResource(Strings.Or) + " " +
                         Utilities.GetStringResource(Strings.EnterWith).ToLower() + "  " +
                         Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.FacialRecognition).ToLower();
            SelectCountryText = Utilities.GetStringResource(Common.Strings.SelectCountry);
            _invokeFingerprint = true;
        }

        /// <summary>
        /// A non-empty phone restores PhoneNumber immediately. The region is only stored in
        /// _countryInit, because the country list is not loaded yet. A non-empty Type disables
        /// automatic fingerprint login and is shown as a toast unless it equals the Logout string.
        /// </summary>
        protected override void RealPrepare(UserModel parameter)
        {
            if (parameter == null)
                return;

            if (!string.IsNullOrEmpty(parameter.PhoneNumber))
            {
                PhoneNumber = parameter.PhoneNumber;
                _countryInit = parameter.RegionId;
            }

            if (parameter.Type.IsNotNullOrEmpty())
            {
                _invokeFingerprint = false;
                if (parameter.Type != Common.Strings.Logout)
                    _message = parameter.Type;
            }

            if (parameter.Screen != 0)
            {
                _screen = parameter.Screen;
            }
        }

        /// <summary>
        /// Saves the phone and region as JSON under the "parameter" key, only when both are set. A
        /// CountryId of 0 is the "select country" placeholder, so nothing is saved for it.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            if (!string.IsNullOrEmpty(PhoneNumber) && CountryId != 0)
            {
                UserModel userModel = new UserModel
                {
                    PhoneNumber = PhoneNumber,
                    RegionId = CountryId
                };
                bundle.Data["parameter"] = Mvx.IoCProvider.Resolve<IMvxJsonConverter>().SerializeObject(userModel);
            }

            base.SaveStateToBundle(bundle);
        }

        /// <summary>
        /// Reads the same "parameter" key written by SaveStateToBundle. The region goes to
        /// _countryInit instead of CountryId, because the CountryId setter reads Countries, which
        /// LoadCountriesAsync fills later.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            if (!state.Data.TryGetValue("parameter", out var data) || string.IsNullOrEmpty(data))
                return;
            var parameter = Mvx.IoCProvider.Resolve<IMvxJsonConverter>().DeserializeObject<UserModel>(data);
            PhoneNumber = parameter.PhoneNumber;
            _countryInit = parameter.RegionId;
        }

        /// <summary>
        /// Marks the app as being on the login screen and wires the country command. On iOS the
        /// view passes the chosen RegionDb straight in. Elsewhere the command opens the selection
        /// screen. Initialization is started here, so it runs once per created view.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();
            Settings.InLogin = true;
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
                SelectedCountryCommand = new MvxCommand<RegionDb>(x => SelectedCountryItem = x);
            else
                SelectedCountryCommand = new MvxCommand(async () => await SelectCountryActionAsync());
            InitializationCommand.Execute();
        }

        /// <summary>
        /// Settings.InLogin is cleared whenever the view goes away and set again in ViewAppeared
        /// and ViewCreated.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            Settings.InLogin = false;
            base.ViewDestroy(viewFinishing);
        }

        public override void ViewDisappeared()
        {
            Settings.InLogin = false;
            base.ViewDisappeared();
        }

        /// <summary>
        /// Each time the view reappears, InLogin is set again, pending push messages are checked,
        /// and a navigation event is logged.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            Settings.InLogin = true;
            CheckPushMessage();
            Utilities.SendFirebaseEvent("navigate_login", null);
        }
        #endregion

        #region "Command's"

        /// <summary>
        /// Each command property builds a new command instance on every read. The bool argument
        /// selects the mode: true saves a fingerprint credential after a password login, false logs
        /// in with the saved one.
        /// </summary>
        public IMvxAsyncCommand<bool> FingerPrintCommand =>
            new MvxAsyncCommand<bool>(ShowFingerPrintActionAsync);

        public IMvxAsyncCommand LoginCommand => new MvxAsyncCommand(LoginActionAsync);

        public IMvxAsyncCommand ForgotPasswordCommand => new MvxAsyncCommand(ForgotPasswordActionAsync);

        public IMvxAsyncCommand RegisterCommand => new MvxAsyncCommand(NavigateRegisterAction);

        public IMvxAsyncCommand InitializationCommand => new MvxAsyncCommand(InitializationAction);

        public IMvxAsyncCommand EnvironmentCommand => new MvxAsyncCommand(() => GeneralHelper.EnvironmmentUrl());

        /// <summary>
        /// Runs when the user accepts unlinking after a login reply flagged Decoupling. A null
        /// reply does nothing, and errors are shown. On success, locally stored cards, wallets and
        /// last transfers are removed in one Realm write transaction. The login is then repeated
        /// with the same _encryptPassword.
        /// </summary>
        async Task LinkNewDeviceAction() =>
            await ExecuteCommandAsync(async () =>
            {
                var response = ClientData.DecouplingDevice(new CustomerDecouplingParamVm
                {
                    Token = AuthenticationHelper.UniqueToken(),
                    NotificationToken = _fcmtoken
                });

                if (response == null)
                    return;

                if (response.HasErrors)
                    ValidationHandler.Instance.ShowErrors(response.Errors, response.Severiry);
                else
                {
                    // Limpiando tarjetas o billeteras guardadas en caso de existir
                    RealmDatabaseServices.Instance.Execute(realm =>
                    {
                        using (var transaction = realm.BeginWrite())
                        {
                            realm.RemoveAll<CardDbRealm>();
                            realm.RemoveAll<WalletDbRealm>();
                            realm.RemoveAll<LastTransferDbRealm>();

                            transaction.Commit();
                        }
                    });

                    // Reiniciando las sincronizaciones
                    var time = DateTime.Now.AddHours(-1);
                    Settings.LastWalletSynced = time;
                    Settings.LastCardSynced = time;

                    await LoginExecuteAsync();
                }
            });

        /// <summary>
        /// Loads the countries first if the list is empty, then opens the selection screen with a
        /// copy of the list. The returned region is matched by Id back to an instance in Countries,
        /// falling back to the first entry, which is the placeholder. If the screen returns null,
        /// the selection is left unchanged.
        /// </summary>
        async Task SelectCountryActionAsync()
        {
            if (Countries.IsNullOrEmpty())
                await LoadCountriesAsync();

            var response = await NavigationService.Navigate<SelectCountryViewModel, List<RegionDb>, RegionDb>(Countries?.ToList());
            if (response != null)
                SelectedCountryItem = Countries.FirstOrDefault(x => x.Id == response.Id) ?? Countries.FirstOrDefault();
        }

        /// <summary>
        /// The ClearAllNew navigation-mode bundle is always sent. The phone and region go along
        /// only when both are set, so the placeholder region (Id 0) opens the verification screen
        /// empty.
        /// </summary>
        async Task NavigateRegisterAction()
        {
            #region "Bundle de tipo de Navegación"

            var bundle = new MvxBundle(new Dictionary<string, string>
            {
                {"NavigationMode", NavigationModeEnum.ClearAllNew.ToString()}
            });

            #endregion

            if (!string.IsNullOrEmpty(PhoneNumber) && CountryId != 0)
            {
                UserModel user = new UserModel
                {
                    PhoneNumber = PhoneNumber,
                    RegionId = CountryId,
                };
                await NavigationService.Navigate<VerifyCustomerViewModel, UserModel>(user, bundle);
            }
            else
            {
                await NavigationService.Navigate<VerifyCustomerViewModel>(bundle);
            }
        }

        /// <summary>
        /// The typed password is hashed and digested into "&lt;hash&gt;;&lt;digest&gt;" before the
        /// request. Nothing is sent if validation fails.
        /// </summary>
        async Task LoginActionAsync() =>
            await ExecuteCommandAsync(async () =>
            {
                if (!IsValid())
                    return;
                _encryptPassword = Mvx.IoCProvider.Resolve<ICryptoServices>().GetShaHash(Password) + ";" +
                                   Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(Password);

                await LoginExecuteAsync();
            });

        /// <summary>
        /// Same rule as registration: the phone and region are passed only when both are filled and
        /// the region is not the placeholder.
        /// </summary>
        async Task ForgotPasswordActionAsync()
        {
            if (!string.IsNullOrEmpty(PhoneNumber) && CountryId != 0)
            {
                UserModel user = new UserModel
                {
                    PhoneNumber = PhoneNumber,
                    RegionId = CountryId
                };
                await NavigationService.Navigate<ForgotPasswordViewModel, UserModel>(user);
            }
            else
            {
                await NavigationService.Navigate<ForgotPasswordViewModel>();
            }
        }

        #endregion

        #region "Helpers"

        /// <summary>
        /// Returns false only when the local store has no regions and the catalog call fails or
        /// reports errors. In that case this screen is closed as well.
        /// </summary>
        async Task<bool> LoadCountriesAsync()
        {
            var loaded = true;
            await ExecuteCommand(async () =>
            {
                // The local Realm copy takes priority. The catalog service is called only when it
                // is null or empty.
                var regions = RealmDatabaseServices.Instance.Execute(realm => realm.All<RegionDbRealm>().ToRegionList());
                if (regions == null || !regions.Any())
                {
                    var response = CatalogData.GetRegions(0);
                    if (response == null || response.HasErrors)
                    {
                        await NavigationService.Close(this);
                        loaded = false;
                        return;
                    }

                    regions = response.Result.OrderBy(x => x.Name).ToList();

                    #region "insert data to Db"

                    // The fetched regions replace the stored ones (delete: true), so the next load
                    // is served locally.
                    RealmDatabaseServices.Instance.Add(response.Result.Select(x => x.ToRealm()).ToList(), delete: true);

                    #endregion
                }

                var items = regions.OrderBy(x => x.Name);
                // Countries is first reset to an empty collection, then replaced by the full list
                // built below.
                Countries = new MvxObservableCollection<RegionDb>();

                // The list always starts with a placeholder whose Id is 0 and whose name is the
                // "select country" text. Every "CountryId != 0" check in this class treats that
                // entry as no choice.
                var newItems = new ObservableCollection<RegionDb>
                {
                    new RegionDb
                    {
                        Id = 0,
                        Name = SelectCountryText,
                        Prefix = 0,
                        PlusPrefix = ""
                    }
                };

                foreach (var item in items)
                {
                    // Each region is shown with its prefix. For example, Id 7, Name "Peru", Prefix
                    // 51 becomes Name "Peru (51)" and PlusPrefix "+51", with the same Id and
                    // Prefix.
                    newItems.Add(new RegionDb
                    {
                        Id = item.Id,
                        Name = item.Name + " " + $"({item.Prefix})",
                        Prefix = item.Prefix,
                        PlusPrefix = $"+{item.Prefix}"
                    });
                }

                Countries = newItems;

                // A region handed in through navigation or restored state wins. Without one,
                // LoadUserData falls back to the stored user.
                if (_countryInit != 0)
                    SelectedCountryItem = Countries.FirstOrDefault(x => x.Id == _countryInit) ?? Countries.FirstOrDefault();
                else LoadUserData();
            });

            return loaded;
        }

        /// <summary>
        /// Prefills the phone and region from settings when a short phone number is stored. An
        /// unknown region id falls back to the placeholder.
        /// </summary>
        void LoadUserData()
        {
            if (string.IsNullOrEmpty(Settings.PhoneNumberShort)) return;

            PhoneNumber = Settings.PhoneNumberShort;
            SelectedCountryItem = Countries.FirstOrDefault(x => x.Id == Settings.Country) ?? Countries.FirstOrDefault();
        }

        /// <summary>
        /// IsSavedPhoneNumberAsync runs in both modes and may show its alert in either, but a
        /// mismatch stops the method only when save is false. On success, login mode reuses the
        /// saved credential and clears Password, while save mode stores a fresh
        /// "&lt;hash&gt;;&lt;digest&gt;" of the typed password and goes to the main screen.
        /// </summary>
        async Task ShowFingerPrintActionAsync(bool save)
        {
            var saved = await IsSavedPhoneNumberAsync();
            if (!save)
                if (!saved)
                    return;

            try
            {
                var response = await AuthenticationHelper.RequireFingerprintAsync();
                if (response.Item1)
                {
                    if (!save)
                    {
                        // Because Password is emptied here, RegisterFingerPrintAsync skips the
                        // save prompt after a fingerprint login and goes straight to the main
                        // screen.
                        _encryptPassword = Settings.FingerPrintPassword;
                        Password = string.Empty;
                        await ExecuteCommandAsync(async () => await LoginExecuteAsync());
                    }
                    else
                    {
                        Settings.FingerPrintPassword = Mvx.IoCProvider.Resolve<ICryptoServices>().GetShaHash(Password) +
                                                       ";" + Mvx.IoCProvider.Resolve<ICryptoServices>()
                                                           .GetDigest(Password);
                        await NavigateToMainAsync();
                    }
                }
                else
                {
                    var message = string.Empty;
                    var error = false;

                    // In save mode any failure wipes the stored credential, so no half-registered
                    // fingerprint remains.
                    if (save)
                        Settings.FingerPrintPassword = string.Empty;

                    switch (response.Item2)
                    {
                        // Too many attempts also hides the fingerprint button for the rest of this
                        // screen's life.
                        case FingerprintAuthenticationResultStatus.TooManyAttempts:
                            message = Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.TooManyAttempts) ?? "";
                            error = true;
                            FingerPrintVisibility = false;
                            break;
                        // Failure or cancel shows nothing in login mode. In save mode the user may
                        // retry, which calls this method again with save true, or skip to the main
                        // screen.
                        case FingerprintAuthenticationResultStatus.Failed:
                        case FingerprintAuthenticationResultStatus.Canceled:
                            if (save)
                                UserDialogs.Confirm(new ConfirmConfig
                                {
                                    Message = UseFingerString,
                                    OkText = RetryString,
                                    CancelText = CancelText,
                                    OnAction = async x =>
                                    {
                                        if (x)
                                            await ShowFingerPrintActionAsync(save);
                                        else await NavigateToMainAsync();
                                    }
                                });
                            break;
                        case FingerprintAuthenticationResultStatus.NotAvailable:
                            // NotAvailable writes the Unavailable status, so
                            // RegisterFingerPrintAsync and InitializationAction skip fingerprint
                            // steps afterwards.
                            Settings.FingerPrintAvailable = (int) FingerprintAvailabilityPreference.Unavailable;
                            if (save) await NavigateToMainAsync();
                            break;
                        // In save mode every non-error outcome still ends on the main screen,
                        // since the password login has already succeeded.
                        case FingerprintAuthenticationResultStatus.FallbackRequested:
                            if (save) await NavigateToMainAsync();
                            break;
                        default:
                            message = Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.FingerprintNotRecognized) ?? "";
                            error = true;
                            break;
                    }

                    // An error shows the message in both modes. Save mode then continues to the
                    // main screen, while login mode stays here.
                    if (error)
                    {
                        if (save)
                        {
                            await UserDialogs.AlertAsync(message, okText: OkText);
                            await NavigateToMainAsync();
                        }
                        else await UserDialogs.AlertAsync(message, okText: OkText);
                    }
                }
            }
            catch (Exception e)
            {
                await UserDialogs.AlertAsync(Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.FingerprintError), okText: OkText);
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(e, "Error al establecer la huella");
            }
        }

        /// <summary>
        /// The user name sent is CountryCode followed by the phone as returned by TrimInitalZero,
        /// e.g. "51" plus the phone digits. Error code 2024 offers to go to customer verification
        /// for registration. Code 2046 clears the saved fingerprint credential and hides the
        /// button, then falls through to the generic error display. Code 2076 hands off to
        /// ClientInWebRegistration.
        /// </summary>
        async Task LoginExecuteAsync()
        {
            var response = ClientData.UserAuthorization(CountryCode + GeneralHelper.TrimInitalZero(PhoneNumber),
                _encryptPassword,
                1, "password", AuthenticationHelper.UniqueToken(), _fcmtoken);

            if (response.HasErrors)
            {
                if (response.Exceptions.Any(x => x == 2024))
                {
                    UserDialogs.Confirm(new ConfirmConfig
                    {
                        Message = Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.PhoneNotRegistered),
                        OkText = OkText,
                        CancelText = CancelText,
                        OnAction = x =>
                        {
                            if (x)
                                NavigationService.Navigate<VerifyCustomerViewModel, UserModel>(
                                    new UserModel
                                    {
                                        Type = typeof(RegisterCustomerViewModel).Name,
                                        RegionId = CountryId,
                                        PhoneNumber = GeneralHelper.TrimInitalZero(PhoneNumber)
                                    });
                        }
                    });
                    return;
                }

                if (response.Exceptions.Any(x => x == 2046))
                {
                    Settings.FingerPrintPassword = string.Empty;
                    FingerPrintVisibility = false;
                }

                if (response.Exceptions.Any(x => x == 2076)) // ClientInWebRegistrationPhase
                {
                    ClientInWebRegistration();
                    return;
                }

                ValidationHandler.Instance.ShowErrors(response.Errors, response.Severiry);
                return;
            }

            // The crash reporter user is set here to the composed number and set again at the end
            // of ProcessLoginAsync from Settings.PhoneNumber.
            Mvx.IoCProvider.Resolve<ICrashServices>().SetUserData(CountryCode + GeneralHelper.TrimInitalZero(PhoneNumber));
            // When Decoupling is set, the tokens are stored and the REST client's token is updated
            // before asking to unlink. Declining leaves the user on this screen with those tokens
            // stored.
            if (response.Result.Decoupling)
            {
                Settings.AuthToken = response.Result.Access_token;
                ZentaToRest.UpdateAuthToken(response.Result.Access_token);
                Settings.RefreshToken = response.Result.Refresh_token;

                UserDialogs.Confirm(new ConfirmConfig
                {
                    CancelText = Utilities.GetStringResource(Common.Strings.Cancel),
                    Message = Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.UnlinkPhoneMessage),
                    Title = Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.UnlinkDeveloper),
                    OkText = Utilities.GetStringResource(Common.Strings.Yes),
                    OnAction = async x =>
                    {
                        if (x) await LinkNewDeviceAction();
                    }
                });
            }
            else
            {
                // The fingerprint step runs only after ProcessLoginAsync returns true. If it
                // returns false, the user stays on this screen.
                var success = await ProcessLoginAsync(response.Result);
                if (success)
                    await RegisterFingerPrintAsync();
            }
        }

        /// <summary>
        /// Offers fingerprint saving only when the device preference is Available and a typed
        /// password exists. The old credential is cleared before prompting. Every other case goes
        /// directly to the main screen.
        /// </summary>
        async Task RegisterFingerPrintAsync()
        {
            if (Settings.FingerPrintAvailable == (int) FingerprintAvailabilityPreference.Available &&
                !string.IsNullOrEmpty(Password))
            {
                Settings.FingerPrintPassword = string.Empty;
                await ShowFingerPrintActionAsync(true);
            }
            else
                await NavigateToMainAsync();
        }

        /// <summary>
        /// The main screen is opened first and this view is closed, then _screen may push a further
        /// screen. Only the value 1 has an action.
        /// </summary>
        async Task NavigateToMainAsync()
        {
            await NavigateToMain(nameof(LoginViewModel));
            await NavigationService.Close(this);
            if (_screen != 0)
            {
                switch (_screen)
                {
                    case 1:
                        await NavigationHelper.NavigateToReferrerAsync();
                        break;
                }
            }
        }

        /// <summary>
        /// Starts the database observer for this country code if it is not running, then saves the
        /// user. GenerateMutant must succeed before the customer data is loaded. Either failure
        /// returns false, and the caller then skips fingerprint registration and navigation. After
        /// loading, the user data is updated, the FCM token is sent, and the catalog observer is
        /// started.
        /// </summary>
        async Task<bool> ProcessLoginAsync(CustomerAuthTokenVm result)
        {
            //Iniciar sincronización de base de datos
            if(!FirebaseDatabaseServices.Instance.IsStarted(CountryCode))
            {
                FirebaseDatabaseServices.Instance.InitConfig(CountryCode);
                FirebaseDatabaseServices.Instance.StartObserver(CountryCode);
            }
            

            var phoneTrim = GeneralHelper.TrimInitalZero(PhoneNumber);
            UserHelper.SaveOrUpdateUser(result, CountryId, CountryCode, phoneTrim);
            //Encriptar datos
            if (!UserHelper.GenerateMutant(_encryptPassword, CountryCode + phoneTrim, result.Data))
            {
                UserDialogs.Alert(Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.ImpossibleEncryptDataLoginAgain),
                    okText: OkText);
                return false;
            }

            var initialData = LoadCustomer(Password);
            if (initialData == null)
                return false;

            UserHelper.UpdateUserData(CountryCode + phoneTrim, initialData);

            GeneralHelper.SendFcmTokenAsync(CountryCode);

            // Iniciando stream de rubros
            FirebaseDatabaseServices.Instance.StartCatalogObserver();
            
            Mvx.IoCProvider.Resolve<ICrashServices>().SetUserData(Settings.PhoneNumber);
            return true;
        }

        /// <summary>
        /// Starts web registration for the composed phone number. Error code 2016 shows an alert
        /// whose action opens a new login screen prefilled with this phone and region. Other errors
        /// are shown as they are, and a null reply does nothing.
        /// </summary>
        void ClientInWebRegistration()
        {
            //Hacer el proceso de registro web
            var phone = CountryCode + GeneralHelper.TrimInitalZero(PhoneNumber);
            var response = ClientData.InitialRegistration(
                new CustomerInitialRegistrationParamVm
                {
                    Token = AuthenticationHelper.UniqueToken(),
                    PhoneNumber = phone,
                    RegionId = CountryId
                });
            if (response == null)
                return;

            if (response.HasErrors)
            {
                if (response.Exceptions.Contains(2016)) //Phones number  error in this case
                {
                    UserDialogs.Alert(
                        new AlertConfig
                        {
                            Message = Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.PhoneRegistered),
                            OkText = Utilities.GetStringResource(Common.Strings.Accept),
                            OnAction = async () => await NavigationService.Navigate<LoginViewModel, UserModel>(new UserModel
                            {
                                PhoneNumber = GeneralHelper.TrimInitalZero(PhoneNumber),
                                RegionId = CountryId
                            })
                        });
                }
                else
                    ValidationHandler.Instance.ShowErrors(response.Errors, response.Severiry);

                return;
            }

            // On success the returned token is stored before the alert. Accepting it opens
            // customer registration, carrying the phone, code, region, typed password, and this
            // class's name as Type.
            Settings.AuthToken = response.Result.AuthToken;
            ZentaToRest.UpdateAuthToken(response.Result.AuthToken);
            UserDialogs.Alert(
                new AlertConfig
                {
                    Message = Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.PhoneRegisteredWeb),
                    OkText = Utilities.GetStringResource(Common.Strings.Accept),
                    OnAction = async () => await NavigationService.Navigate<RegisterCustomerViewModel, UserModel>(new UserModel
                    {
                        Type = typeof(LoginViewModel).Name,
                        PhoneNumber = GeneralHelper.TrimInitalZero(PhoneNumber),
                        CountryCode = CountryCode,
                        RegionId = CountryId,
                        Pass = Password
                    })
                });
        }

        /// <summary>
        /// A fingerprint login is allowed only for the number stored in settings. For example,
        /// Settings.PhoneNumber "51987654321" matches CountryCode "51" plus the trimmed phone
        /// "987654321". A mismatch shows an alert and publishes a message asking the view to focus
        /// a field.
        /// </summary>
        async Task<bool> IsSavedPhoneNumberAsync()
        {
            if (Settings.PhoneNumber == CountryCode + GeneralHelper.TrimInitalZero(PhoneNumber))
                return true;
            await UserDialogs.AlertAsync(
                Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.InvalidFingerPrintForSavedUser), okText: Utilities.GetStringResource(Common.Strings.Accept));
            Messenger.Publish(new FocusFieldMessenger(this));
            return false;
        }

        /// <summary>
        /// The FCM token is fetched first, since both login and device unlinking send it. The
        /// fingerprint button shows only when the device supports it and a credential is stored.
        /// </summary>
        async Task InitializationAction()
        {
            _fcmtoken = await Mvx.IoCProvider.Resolve<IFcmServices>().FcmToken();
            var fingerPrint = await AuthenticationHelper.IsFingerPrintAvailableAsync();
            FingerPrintVisibility = fingerPrint && !string.IsNullOrEmpty(Settings.FingerPrintPassword);
            //To catch the request for the permissions on the Login. Check the initial comment on SplashViewModel.cs
            try
            {
                // Starting location here makes the permission request appear on the login screen.
                // The catch only covers exceptions thrown while starting the call.
                Mvx.IoCProvider.Resolve<ILocationServices>().Start().ConfigureAwait(false);
            }
            catch (Exception)
            {
                // ignored
            }

            // Runs only when the countries loaded. Automatic fingerprint login needs every
            // condition together: the preference is Available, a stored credential exists,
            // _invokeFingerprint is set, a real country and a phone are present, the phone matches
            // the saved number, and there is no auth or refresh token.
            if (await LoadCountriesAsync())
            {
                if (Settings.FingerPrintAvailable == (int) FingerprintAvailabilityPreference.Available &&
                    Settings.FingerPrintPassword != string.Empty && _invokeFingerprint && CountryId != 0 &&
                    !string.IsNullOrEmpty(PhoneNumber) &&
                    Settings.PhoneNumber ==
                    CountryCode + GeneralHelper.TrimInitalZero(PhoneNumber) &&
                    string.IsNullOrEmpty(Settings.AuthToken) && string.IsNullOrEmpty(Settings.RefreshToken))
                {
                    FingerPrintCommand.Execute(false);
                }
                // The pending message from RealPrepare is shown once as a top toast and then
                // cleared.
                if (_message.IsNotNullOrEmpty())
                {
                    UserDialogs.Toast(new ToastConfig(_message) {Position = ToastPosition.Top });
                    _message = null;
                }
            }
        }

        #endregion
    }
}
