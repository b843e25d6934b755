/*
 * Drives the forgot-password screen: it sends a code to the user's account, takes the code back as
 * SMS digits, and moves on to the reset screen. When the view is created the country list is
 * loaded. The country picked through SelectedCountryItem sets CountryId, which sets CountryCode
 * from its Prefix. ForgotPasswordActionAsync sends that prefix plus the phone number and keeps the
 * returned token in _authToken for the resend and validate calls. It also sets HaveCode and starts
 * a 60-second countdown, during which the buttons are disabled. Typing the fourth digit of CodeSms
 * starts validation. On success the returned string goes to ResetPasswordViewModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using FluentValidation.Attributes;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Customer.Vm;
using MvvmCross;
using Acr.UserDialogs;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Core.Mobile;
using ZentaTo.Resources.CatCustomerV3;
using ZentaTo.Customer.Core.Models;
using ZentaTo.Customer.Core.ViewModel.Auth;

namespace ZentaTo.Customer.Core.ViewModel.ForgotPassword
{
    [Validator(typeof(ForgotPasswordViewModelValidator))]
    public class ForgotPasswordViewModel : BaseViewModel<UserModel>
    {
        #region Variables

        private string _phoneNumber;
        private string _countryCode;
        private string _authToken;
        private string _codeSms;
        private string _errorText;
        private int _countryId;
        /// <summary>
        /// Region id taken from the incoming UserModel; when it is not 0, InitCountries preselects
        /// that country.
        /// </summary>
        private int _initCountry;

        private int _counter;

        // SMS
        bool _haveCode;
        /// <summary>
        /// Tells the view the new enabled state whenever CountAndWait disables or enables the
        /// buttons.
        /// </summary>
        private MvxInteraction<bool> _interaction = new MvxInteraction<bool>();
        bool _hiddenKeyboard;
        /// <summary>
        /// Four display slots for the SMS code; "-" marks a slot not yet typed.
        /// </summary>
        private readonly string[] _digits = new[] { "-", "-", "-", "-" };

        private ObservableCollection<RegionDb> _countries;
        private RegionDb _selectedCountryItem;

        #endregion

        #region Properties

        /// <summary>
        /// Prefills the phone number and remembers the user's region for the country list that
        /// loads later.
        /// </summary>
        protected override void RealPrepare(UserModel parameter)
        {
            PhoneNumber = parameter.PhoneNumber;
            _initCountry = parameter.RegionId;
        }

        public string HeaderString => Utilities.GetStringResource(Strings.CodeToEmail);
        public string InsertCodeString => Utilities.GetStringResource(Strings.InsertCodeHere);
        public string InsertCountryCodeString => Utilities.GetStringResource(Strings.InsertCountryCode);
        public string InsertPhoneString => Utilities.GetStringResource(Strings.InsertPhoneNumber);
        public string CountryText => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Country);
        public string PhoneText => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.PhoneNumber);
        public string VerifyText => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Verify);
        public string ResendEmailText => Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.ResendEmail);
        public IMvxInteraction<bool> Interaction => _interaction;

        public override void ViewCreated()
        {
            base.ViewCreated();
            LoadCountriesCommand.Execute(null);
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }

        public int CountryId
        {
            get => _countryId;
            // Setting the id also refreshes Country and copies that country's Prefix into
            // CountryCode.
            set
            {
                SetProperty(ref _countryId, value);
                RaisePropertyChanged(() => Country);
                CountryCode = Countries.FirstOrDefault(item => item.Id == CountryId).Prefix.ToString();
            }
        }

        public RegionDb SelectedCountryItem
        {
            get => _selectedCountryItem;
            set
            {
                SetProperty(ref _selectedCountryItem, value);
                // Choosing a country flows through CountryId, which updates Country and
                // CountryCode as well.
                CountryId = value.Id;
            }
        }

        public ObservableCollection<RegionDb> Countries
        {
            get => _countries;
            set => SetProperty(ref _countries, value);
        }

        public IMvxAsyncCommand SelectedCountryCommand => new MvxAsyncCommand(SelectCountryActionAsync);

        /// <summary>
        /// Empty string while the countries are not loaded or no country has this id.
        /// </summary>
        public string Country => Countries?.FirstOrDefault(item => item.Id == CountryId)?.Name ?? string.Empty;

        public string CountryCode
        {
            get => _countryCode;
            set => SetProperty(ref _countryCode, value);
        }

        public IMvxAsyncCommand ForgotPasswordCommand => new MvxAsyncCommand(ForgotPasswordActionAsync);

        public IMvxAsyncCommand ForgotPasswordValidateCodeCommand => new MvxAsyncCommand(ForgotPasswordValidateCodeActionAsync);

        public IMvxAsyncCommand CountAndWaitCommand { get => new MvxAsyncCommand(async () => await CountAndWait()); }

        public IMvxAsyncCommand ResendEmailCommand => new MvxAsyncCommand(() => ResendEmailAction());

        /// <summary>
        /// Once a code has been requested, the main button reads as resend instead of verify.
        /// </summary>
        public string ButtonText => HaveCode ? ResendEmailText : VerifyText;

        public bool HaveCode
        {
            get => _haveCode;
            set
            {
                SetProperty(ref _haveCode, value);
                // ButtonText depends on HaveCode, so its change is raised here.
                RaisePropertyChanged(() => ButtonText);
            }
        }

        public bool HiddenKeyboard
        {
            get => _hiddenKeyboard;
            set => SetProperty(ref _hiddenKeyboard, value);
        }

        public string CodeSms
        {
            get => _codeSms;
            set
            {
                // Each new value refreshes the four digit slots and may start validation.
                SetProperty(ref _codeSms, value);
                UpdateDigits();
            }
        }

        public bool ErrorVisibility => !string.IsNullOrEmpty(ErrorText);

        public string ErrorText
        {
            get { return _errorText; }
            // Raises ErrorVisibility too, since it is derived from this text.
            set { _errorText = value; RaisePropertyChanged(() => ErrorText); RaisePropertyChanged(() => ErrorVisibility); }
        }

        public string DigitOne => _digits[0];
        public string DigitTwo => _digits[1];
        public string DigitThree => _digits[2];
        public string DigitFour => _digits[3];

        private bool _enableButton = false;
        public bool EnableButtons
        {
            get => _enableButton;
            set
            {
                SetProperty(ref _enableButton, value);
            }
        }

        public int Counter
        {
            get => _counter; set
            {
                SetProperty(ref _counter, value);
                RaisePropertyChanged(() => ProgressVisibility);
            }
        }

        /// <summary>
        /// Hides the progress indicator once the countdown reaches 0.
        /// </summary>
        public bool ProgressVisibility => Counter != 0;

        #endregion

        #region Interactions and Commands

        /// <summary>
        /// Counts down on a background task, one step per second. For totalTime 60, Counter takes
        /// 61 values, from 60 down to 0, so the wait lasts about 61 seconds.
        /// </summary>
        private async Task CountdownTimerAsync(int totalTime)
        {
            await Task.Run(async () =>
            {
                for (int i = totalTime; i >= 0; i--)
                {
                    await Task.Delay(1000);
                    Counter = i;
                }
            });
        }

        /// <summary>
        /// Disables the buttons, runs the countdown from 60 and enables the buttons again, telling
        /// the view through _interaction each time.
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

        private async Task ResendEmailAction()
        {
            // Does nothing while the countdown is still running.
            if (!EnableButtons)
                return;

            await ExecuteCommandAsync(() =>
            {
                if (!IsValid()) return;

                // Resends using the token that the first ForgotPasswordMail call returned.
                var serviceResult = ClientData.ResendEmail(_authToken);

                if (serviceResult is null) return;
                if (serviceResult.HasErrors)
                {
                    ValidationHandler.Instance.ShowErrors(serviceResult.Errors, serviceResult.Severiry, ups: true);
                    return;
                }

                UserDialogs.AlertAsync($"{string.Format(Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.SuccessSendInformation), Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Email), OkText)}");
            });

            // Restarts the countdown after every resend that got past the EnableButtons check,
            // even when the service returned errors.
            await CountAndWait();
        }

        /// <summary>
        /// Loads the countries first if they are missing. Only on Android it opens
        /// SelectCountryViewModel and applies the returned region, matched by Id, falling back to
        /// the first country.
        /// </summary>
        private async Task SelectCountryActionAsync()
        {
            if (Countries.IsNullOrEmpty())
                await LoadCountriesAsync(InitCountries);

            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
            {
                var result = await NavigationService.Navigate<SelectCountryViewModel, List<RegionDb>, RegionDb>(Countries?.ToList());

                if (result is not null)
                    SelectedCountryItem = Countries.FirstOrDefault(x => x.Id == result.Id) ?? Countries.FirstOrDefault();
            }
        }

        /// <summary>
        /// Stores the loaded countries and, if an initial region was given, selects it or else the
        /// first entry.
        /// </summary>
        private void InitCountries(ObservableCollection<RegionDb> countries)
        {
            Countries = countries;
            if (_initCountry != 0)
                SelectedCountryItem = Countries.FirstOrDefault(x => x.Id == _initCountry) ?? Countries.FirstOrDefault();
        }

        /// <summary>
        /// Ignores the action passed in and always hands InitCountries to the base loader, so every
        /// load goes through the same preselection.
        /// </summary>
        protected override Task LoadCountriesAsync(Action<ObservableCollection<RegionDb>> action = null)
        {
            return base.LoadCountriesAsync(InitCountries);
        }

        private async Task ForgotPasswordActionAsync()
        {
            // After a code has been sent, the main button acts as resend.
            if (HaveCode)
            {
                await ResendEmailCommand.ExecuteAsync();
                return;
            }

            await ExecuteCommandAsync(() =>
           {
               if (!IsValid()) return;

               // Joins the country prefix with the phone number minus its leading zero.
               var phoneNumber = CountryCode + PhoneNumber.TrimInitalZero();

               var serviceResult = ClientData.ForgotPasswordMail(new ForgotCustomerPasswordParamVm { PhoneNumber = phoneNumber, Token = AuthenticationHelper.UniqueToken() });

               if (serviceResult is null) return;
               if (serviceResult.HasErrors)
               {
                   ValidationHandler.Instance.ShowErrors(serviceResult.Errors, serviceResult.Severiry, ups: true);
                   return;
               }

               // Keeps the returned token, switches the button to resend and starts the countdown.
               _authToken = serviceResult.Result;
               HaveCode = true;
               CountAndWaitCommand.Execute();
           });
        }

        /// <summary>
        /// Copies each typed character into its slot and resets the rest to "-". For example, "12"
        /// gives 1, 2, -, -. When all four characters are present, it starts validation
        /// automatically.
        /// </summary>
        private void UpdateDigits()
        {
            for (int i = 0; i < CodeSms.Length; i++)
            {
                _digits[i] = CodeSms[i].ToString();
            }

            for (int i = CodeSms.Length; i < 4; i++)
            {
                _digits[i] = "-";
            }

            RaisePropertyChanged(() => DigitOne);
            RaisePropertyChanged(() => DigitTwo);
            RaisePropertyChanged(() => DigitThree);
            RaisePropertyChanged(() => DigitFour);

            if (CodeSms.Length == 4)
                ForgotPasswordValidateCodeCommand.Execute();
        }

        private async Task ForgotPasswordValidateCodeActionAsync()
        {
            if (!IsValid()) return;

            // Asks the view to hide the keyboard before the code is checked.
            HiddenKeyboard = true;

            ServiceResult<string> serviceResult = new();
            await ExecuteCommandAsync(() => serviceResult = ClientData.ForgotPasswordValidateCode(CodeSms, _authToken));

            if (serviceResult is null) return;
            if (serviceResult.HasErrors)
            {
                // Shows the first error inline and clears the code, which resets all digit slots
                // to "-".
                ErrorText = serviceResult.Errors[0];
                CodeSms = string.Empty;
                return;
            }

            // Passes the string the service returned to the reset screen, which uses it as its
            // token.
            await NavigationService.Navigate<ResetPasswordViewModel, StringModel>(new StringModel { StringValue = serviceResult.Result });
        }

        #endregion
    }
}
