/*
 * Runs a two-step phone number change. First the user picks a country, enters the new number and a
 * password (or fills the password from stored fingerprint data), and ChangeActionAsync sends the
 * request with the app hash, keeping the returned token. Then a four-digit code, typed or
 * delivered through the SMS messenger subscription, is digested and checked against that token; on
 * success the new number is written to settings and the app goes to a fresh login screen. Resend
 * and call requests reuse the same token and lock their buttons for a countdown, reported through
 * EnableButtons, Counter and Interaction.
 */
using Acr.UserDialogs;
using FluentValidation.Attributes;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Auth;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Customer.Vm;
using ZentaTo.Resources;
using ZentaTo.Resources.Common;
using ZentaTo.Resources.Customer;
using ZentaTo.Resources.CatCustomerV3;
using Plugin.Fingerprint.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommonStrings = ZentaTo.Resources.Common.Strings;
using CustomerStrings = ZentaTo.Resources.Customer.Strings;
using CatStrings = ZentaTo.Resources.CatCustomerV3.Strings;

namespace ZentaTo.Customer.Core.ViewModel.Account
{
    [Validator(typeof(ChangePhoneNumberViewModelValidator))]
    public class ChangePhoneNumberViewModel : BaseViewModel
    {
        public string InsertCodeString => Utilities.GetStringResource(CatStrings.InsertCountryPhone);
        public string CountryText => Utilities.GetStringResource(CommonStrings.Country);
        public string PhoneText => Utilities.GetStringResource(CommonStrings.PhoneNumber);
        public string ChangeText => Utilities.GetStringResource(CatStrings.ChangePhone);
        public string ResendSmsString => Utilities.GetStringResource(CatStrings.ForwardSMS);
        public string RepeatCallString => Utilities.GetStringResource(CatStrings.ForwardCall);
        public string PasswordText { get; private set; }
        public string PutFingerPrintText { get; private set; }
        public string FaceIdText { get; private set; }
        public string InsertCodeToChangeString => Utilities.GetStringResource(CatStrings.InsertCodeToChange);
        public string ChangePhoneForString => Utilities.GetStringResource(CatStrings.ChangePhoneFor);
        public string ExceededAttempsString => Utilities.GetStringResource(CatStrings.ExceededAttemps);
        public string CloseSessionToAplyChangesString => Utilities.GetStringResource(CatStrings.CloseSessionToAplyChanges);

        /// <summary>
        /// Raised with EnableButtons at the start (false) and end (true) of each countdown so the
        /// view can enable or disable the resend and call controls.
        /// </summary>
        MvxInteraction<bool> _interaction = new MvxInteraction<bool>();
        public IMvxInteraction<bool> Interaction => _interaction;

        private bool _hiddenKeyboard;
        public bool HiddenKeyboard
        {
            get => _hiddenKeyboard;
            set => SetProperty(ref _hiddenKeyboard, value);
        }
        private string _phoneNumber;
        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }

        private int _counter;
        /// <summary>
        /// The setter also raises ProgressVisibility, because that value is derived from Counter
        /// and has no setter of its own; CountdownTimerAsync writes this from a background task.
        /// </summary>
        public int Counter
        {
            get => _counter;
            set
            {
                SetProperty(ref _counter, value);
                RaisePropertyChanged(() => ProgressVisibility);
            }
        }

        /// <summary>
        /// The countdown ends by setting Counter to 0, which hides the progress display again.
        /// </summary>
        public bool ProgressVisibility => Counter != 0;

        private string _password;
        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        private int _countryId;
        /// <summary>
        /// Changing the id also refreshes the Country name and derives CountryCode from the
        /// matching region's Prefix; if Countries is null or has no match, CountryCode becomes
        /// null.
        /// </summary>
        public int CountryId
        {
            get => _countryId;
            set
            {
                SetProperty(ref _countryId, value);
                RaisePropertyChanged(() => Country);
                CountryCode = Countries?.FirstOrDefault(item => item.Id == CountryId)?.Prefix.ToString();
            }
        }

        private bool _haveCode;
        public bool HaveCode
        {
            get => _haveCode;
            set => SetProperty(ref _haveCode, value);
        }

        private bool _enableButton;
        public bool EnableButtons
        {
            get => _enableButton;
            set => SetProperty(ref _enableButton, value);
        }

        private string _codeSms;
        /// <summary>
        /// Every assignment refreshes the four digit slots, including the reset to an empty string
        /// after a rejected code.
        /// </summary>
        public string CodeSms
        {
            get => _codeSms;
            set
            {
                SetProperty(ref _codeSms, value);
                UpdateDigits();
            }
        }
        public bool ErrorVisibility => !string.IsNullOrEmpty(ErrorText);

        private string _errorText;
        /// <summary>
        /// Sets the field and raises both notifications by hand, since ErrorVisibility depends only
        /// on this text.
        /// </summary>
        public string ErrorText
        {
            get => _errorText;
            set
            {
                _errorText = value;
                RaisePropertyChanged(() => ErrorText);
                RaisePropertyChanged(() => ErrorVisibility);

            }
        }

        private bool _passwordVisibility;
        public bool PasswordVisibility
        {
            get => _passwordVisibility;
            set
            {
                SetProperty(ref _passwordVisibility, value);
                RaisePropertyChanged(() => FingerPrintVisibility);
            }
        }

        /// <summary>
        /// Requires the fingerprint flag to equal 1, a non-empty stored fingerprint password, and
        /// the password field still shown; once a fingerprint fills Password, PasswordVisibility
        /// goes false and this hides too.
        /// </summary>
        public bool FingerPrintVisibility => Helpers.Settings.FingerPrintAvailable == 1 &&
                                             Helpers.Settings.FingerPrintPassword != string.Empty &&
                                             PasswordVisibility;

        private RegionDb _selectedCountryItem;

        /// <summary>
        /// The assigned item must be non-null, as its Id is read to set CountryId, which in turn
        /// updates CountryCode.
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

        /// <summary>
        /// A public field rather than a property, assigned in Prepare with a shape that depends on
        /// the platform.
        /// </summary>
        public IMvxCommand SelectedCountryCommand;
        private ObservableCollection<RegionDb> _countries;

        public ObservableCollection<RegionDb> Countries
        {
            get => _countries;
            set => SetProperty(ref _countries, value);
        }

        public string Country => Countries?.FirstOrDefault(item => item.Id == CountryId)?.Name;

        private string _countryCode;

        public string CountryCode
        {
            get => _countryCode;
            set => SetProperty(ref _countryCode, value);
        }

        /// <summary>
        /// Four display slots for the verification code; a slot shows "-" until its digit arrives.
        /// </summary>
        private readonly string[] _digits = { "-", "-", "-", "-" };
        public string DigitOne => _digits[0];
        public string DigitTwo => _digits[1];
        public string DigitThree => _digits[2];
        public string DigitFour => _digits[3];

        private string _headerString;
        public string HeaderString
        {
            get => _headerString;
            set => SetProperty(ref _headerString, value);
        }

        /// <summary>
        /// On iOS the command receives the chosen region directly from the view; elsewhere it opens
        /// a separate selection screen. The app hash read here is later sent with the change and
        /// SMS resend requests.
        /// </summary>
        public override void Prepare()
        {
            PasswordVisibility = true;

            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
            {
                SelectedCountryCommand = new MvxCommand<RegionDb>((x) =>
                {
                    SelectedCountryItem = x;
                });
            }
            else
            {
                SelectedCountryCommand = new MvxCommand(async () =>
                {
                    await SelectCountryActionAsync();
                });
            }

            HaveCode = false;

            HeaderString = string.Format(ChangePhoneForString, UserHelper.FormatPhoneNumber());

            PasswordText = Utilities.GetStringResource(CommonStrings.Password);
            PutFingerPrintText = Utilities.GetStringResource(CustomerStrings.PutFingerPrint);
            FaceIdText = Utilities.GetStringResource(CustomerStrings.FacialRecognition);

            _hash = Utilities.AppHash();
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            // The subscription token is kept so ViewDestroy can dispose it and stop SMS delivery
            // to this instance.
            _token = Messenger.Subscribe<SmsMessenger>(OnSmsReceived);

            // Countries load off the UI thread; the continuation then starts the fingerprint
            // prompt automatically when fingerprint login is configured, and it runs whether or
            // not loading succeeded.
            Task.Run(async () =>
            {
                await LoadCountriesAsync(InitCountries);

            }).ContinueWith(x =>
            {
                if (Helpers.Settings.FingerPrintAvailable == 1 &&
                    Helpers.Settings.FingerPrintPassword != string.Empty)
                {
                    FingerPrintCommand.Execute(false);
                }
            });
        }

        /// <summary>
        /// Callback for LoadCountriesAsync; choosing the first region sets CountryId and so fills
        /// CountryCode before the user touches the picker.
        /// </summary>
        private void InitCountries(ObservableCollection<RegionDb> countries)
        {
            Countries = new MvxObservableCollection<RegionDb>();
            Countries = countries;
            SelectedCountryItem = Countries.FirstOrDefault();

        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            _token?.Dispose();
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Each of these properties builds a new command object on every read.
        /// </summary>
        public IMvxAsyncCommand FingerPrintCommand => new MvxAsyncCommand(FingerPrintActionAsync);
        public IMvxAsyncCommand ChangeCommand => new MvxAsyncCommand(ChangeActionAsync);
        public IMvxAsyncCommand VerifyChangeCommand => new MvxAsyncCommand(VerifyChangeActionAsync);

        public IMvxAsyncCommand ResendSmsCommand => new MvxAsyncCommand(ResendSmsAction);
        public IMvxAsyncCommand CallCommand => new MvxAsyncCommand(CallAction);
        public IMvxAsyncCommand CountAndWaitCommand => new MvxAsyncCommand(CountAndWait);

        /// <summary>
        /// Loads the list first if it is empty, so the selection screen always receives the current
        /// regions; the returned item is matched by Id against Countries, falling back to the first
        /// entry.
        /// </summary>
        private async Task SelectCountryActionAsync()
        {
            if (Countries.IsNullOrEmpty())
            {
                await LoadCountriesAsync(InitCountries);
            }

            var country = await NavigationService.Navigate<SelectCountryViewModel, List<RegionDb>, RegionDb>(Countries?.ToList());
            if (country != null)
            {
                SelectedCountryItem = Countries?.FirstOrDefault(x => x.Id == country.Id) ??
                                      Countries.FirstOrDefault();
            }
        }

        /// <summary>
        /// Stops before any request if validation fails.
        /// </summary>
        private async Task ChangeActionAsync()
        {
            if (!IsValid()) return;

            await ExecuteCommandAsync(() =>
            {
                var text = "";

                // A typed password is sent as a digest; a password filled by fingerprint
                // (PasswordVisibility false) is sent exactly as stored.
                if (PasswordVisibility)
                {
                    text = Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(Password);
                }
                else
                {
                    text = Password;
                }

                // The number sent is the country prefix followed by the entered number passed
                // through TrimInitalZero, the same form saved to settings after verification.
                var phoneNumber = CountryCode + GeneralHelper.TrimInitalZero(PhoneNumber);
                var result = ClientData.ChangePhoneNumber(CountryId, phoneNumber, text, _hash);
                if (result == null) return;
                if (result.HasErrors)
                {
                    ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, true);
                    return;
                }

                HeaderString = $"{InsertCodeToChangeString} ( {CountryCode} ) {GeneralHelper.TrimInitalZero(PhoneNumber)}";
                // This token is required by PinChangePhone and both code resend requests; it stays
                // null until this request succeeds.
                _authToken = result.Result;

                // Switches the view to the code entry stage.
                HaveCode = true;

                Utilities.WaitForSMS();
                // Starts the lockout of the resend and call buttons; it is not awaited, so this
                // delegate returns while the countdown runs.
                CountAndWaitCommand.Execute();
            }, true);
        }

        private string _authToken;

        /// <summary>
        /// The typed code is digested before it is sent, and the result is captured from inside the
        /// delegate so it can be handled after the busy state ends.
        /// </summary>
        private async Task VerifyChangeActionAsync()
        {
            if (!IsValid()) return;
          
            ServiceResult<bool> result = null;
           
            HiddenKeyboard = true;

            var userCode = new StringVm
            {
                Value = Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(CodeSms),
            };

            await ExecuteCommandAsync(() =>
            {
                result = ClientData.PinChangePhone(userCode, _authToken);
            }, true);

            if (result == null) return;
            if (result.HasErrors)
            {
                // Any exception code other than 1006 shows the first error and clears the code for
                // another try. Only when every code is 1006, or the list is empty, does the
                // attempts-exceeded popup appear and close this screen.
                if (result.Exceptions.Any(x => x != 1006))
                {
                    ErrorText = result.Errors[0];
                    CodeSms = string.Empty;
                }
                else
                {
                    PopupConfirmation(ExceededAttempsString);
                }
            }
            else if (result.Result)
            {
                var presentationBundle = new MvxBundle(new Dictionary<string, string>()
                {
                    {"NavigationMode", NavigationModeEnum.ClearAllNew.ToString()}
                });

                // Settings keep the number both without and with the country prefix, plus the
                // country id.
                Helpers.Settings.PhoneNumberShort = GeneralHelper.TrimInitalZero(PhoneNumber);
                Helpers.Settings.Country = CountryId;
                Helpers.Settings.PhoneNumber = CountryCode + GeneralHelper.TrimInitalZero(PhoneNumber);

               
                await UserDialogs.AlertAsync(new AlertConfig()
                {
                    Title = Utilities.GetStringResource(Utilities.GetStringResource(CatStrings.Ready)),
                    Message = CloseSessionToAplyChangesString,
                    OkText = Utilities.GetStringResource(CommonStrings.Logout)
                });

                // Authentication is disabled before navigating, and the ClearAllNew bundle asks
                // for a navigation stack holding only the login screen; this view model is then
                // closed.
                Helpers.Settings.DisableAuthentication(false);
                await NavigationService.Navigate<LoginViewModel>(presentationBundle);
                await NavigationService.Close(this);

            }
        }

        /// <summary>
        /// The message is looked up through GetStringResource again, and accepting the alert closes
        /// this screen.
        /// </summary>
        private void PopupConfirmation(string message)
        {
            UserDialogs.Alert(new AlertConfig
            {
                Message = Utilities.GetStringResource(message),
                OkText = Utilities.GetStringResource(CommonStrings.Accept),
                OnAction = () =>
                {
                    NavigationService.Close(this);
                },
                Ups = true
            });
        }

        /// <summary>
        /// On success the stored fingerprint value is split on ';' and its second part becomes the
        /// password; a value without ';' throws inside the try and is ignored, leaving the state
        /// unchanged.
        /// </summary>
        private async Task FingerPrintActionAsync()
        {
            var result = await AuthenticationHelper.RequireFingerprintAsync();

            try
            {
                if (result.Item1)
                {
                    PasswordVisibility = false;
                    var fingerPassword = Helpers.Settings.FingerPrintPassword.Split(';');
                    Password = fingerPassword[1];
                }

                // If no password was obtained, the password field is shown again.
                if (string.IsNullOrEmpty(Password))
                {
                    PasswordVisibility = true;
                }
            }
            catch
            {
                // ignored
            }
        }


        /// <summary>
        /// Copies each character into a slot and resets the rest to "-"; for example CodeSms "37"
        /// gives "3", "7", "-", "-". It expects a non-null code of at most four characters, and
        /// reaching four starts verification automatically.
        /// </summary>
        private void UpdateDigits()
        {
            for (var index = 0; index < CodeSms.Length; index++)
            {
                _digits[index] = CodeSms[index].ToString();
            }

            for (var index = CodeSms.Length; index < 4; index++)
            {
                _digits[index] = "-";
            }

            RaisePropertyChanged(() => DigitOne);
            RaisePropertyChanged(() => DigitTwo);
            RaisePropertyChanged(() => DigitThree);
            RaisePropertyChanged(() => DigitFour);

            if (CodeSms.Length == 4)
            {
                VerifyChangeCommand.Execute();

            }
        }

        /// <summary>
        /// Does nothing while the countdown is running. The false argument asks for an SMS, so the
        /// app hash is sent; the flag is set inside the delegate so the countdown restarts only
        /// after a successful request.
        /// </summary>
        private async Task ResendSmsAction()
        {
            if (!EnableButtons) return;

            var execute = false;

            await ExecuteCommandAsync(() =>
            {
                var result = ClientData.RequestCodeChangePhone(false, _authToken, _hash);

                if (result != null)
                {
                    if (result.HasErrors)
                    {
                        ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, true);
                        return;
                    }

                    execute = true;

                    UserDialogs.Alert(Utilities.GetStringResource(CustomerStrings.SuccessSendSms), ReadyString, OkText);
                }
            }, true);

            if (execute)
            {
                await CountAndWait();
            }
        }

        private string _hash;

        /// <summary>
        /// Same flow as ResendSmsAction, but true asks for a voice call and no hash is sent.
        /// </summary>
        private async Task CallAction()
        {
            if (!EnableButtons) return;

            var execute = false;

            await ExecuteCommandAsync(() =>
            {

                var result = ClientData.RequestCodeChangePhone(true, _authToken, null);
                if (result == null) return;
                if (result.HasErrors)
                {
                    ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, true);
                    return;
                }

                execute = true;

                UserDialogs.Alert(Utilities.GetStringResource(CustomerStrings.SuccessCall), ReadyString, OkText);
            }, true);

            if (execute)
            {
                await CountAndWait();
            }
        }

        /// <summary>
        /// Disables both buttons, notifies the view, runs a 60-second countdown and then re-enables
        /// them.
        /// </summary>
        private async Task CountAndWait()
        {
            EnableButtons = false;
            _interaction.Raise(EnableButtons);
            Counter = 60;
            await CountdownTimerAsync(Counter);
            EnableButtons = true;
            _interaction.Raise(EnableButtons);
        }

        /// <summary>
        /// Waits one second before each step from totalTime down to 0, so a start of 60 takes 61
        /// delays, and the last value written is 0.
        /// </summary>
        private async Task CountdownTimerAsync(int totalTime)
        {
            await Task.Run(async () =>
            {
                for (var i = totalTime; i >= 0; i--)
                {
                    await Task.Delay(1000);
                    Counter = i;
                }
            });
        }

        private MvxSubscriptionToken _token;

        /// <summary>
        /// Setting CodeSms fills the digit slots, and a four-character code triggers verification
        /// without the user pressing anything.
        /// </summary>
        private void OnSmsReceived(SmsMessenger obj)
        {
            CodeSms = obj.Code;
        }
    }
}
