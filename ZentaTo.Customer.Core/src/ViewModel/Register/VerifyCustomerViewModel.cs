/*
 * Handles the registration step where the user picks a country, enters a phone number and accepts
 * the terms before the server starts a registration. RealPrepare keeps the incoming phone and
 * region id; once the view is created, the country list loads and InitCountries selects the
 * prepared region or the first country. Choosing a country updates CountryId, which derives
 * CountryCode from the country prefix, and starts a fetch of that prefix's terms URL into
 * _regionTerms. VerifyCustomerActionAsync validates and normalises the number, asks for terms
 * acceptance with the cached URL, and calls InitialRegistration. It then either offers login,
 * shows errors, or stores the auth token and routes by status.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using FluentValidation.Attributes;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.WebBrowser;
using MvvmCross.ViewModels;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Business;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services.Sync;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Auth;
using ZentaTo.Customer.Vm;
using PhoneNumbers;
using Resources_Common = ZentaTo.Resources.Common;
using Resources_CatCustV3 = ZentaTo.Resources.CatCustomerV3;

namespace ZentaTo.Customer.Core.ViewModel.Register
{
    [Validator(typeof(VerifyCustomerViewModelValidator))]
    public class VerifyCustomerViewModel : BaseViewModel<UserModel>
    {
        private string _phoneNumber;
        private string _countryCode;
        private int _countryId;
        /// <summary>
        /// Region id from the prepared UserModel; InitCountries selects it when it is non-zero.
        /// </summary>
        private int _initCountry;
        private ObservableCollection<RegionDb> _countries;
        private RegionDb _selectedCountryItem;

        public string CongratsString => Utilities.GetStringResource(Resources_CatCustV3.Strings.Congrats);
        public string PayUsingThisString => Utilities.GetStringResource(Resources_CatCustV3.Strings.PayUsingThisLogo);
        public string BeforeUserString => Utilities.GetStringResource(Resources_CatCustV3.Strings.BeforeCreateUser);
        public string InsertCodeString => Utilities.GetStringResource(Resources_CatCustV3.Strings.InsertCountryCode);
        public string CountryText => Utilities.GetStringResource(Resources_Common.Strings.SelectCountry);
        public string InsertPhoneString => Utilities.GetStringResource(Resources_CatCustV3.Strings.InsertPhoneNumber);
        public string PhoneText => Utilities.GetStringResource(Resources_Common.Strings.PhoneNumber);
        public string WeSendSmsString => Utilities.GetStringResource(Resources_CatCustV3.Strings.WeSendSmsCode);
        public string VerifyUserString => Utilities.GetStringResource(Resources_CatCustV3.Strings.VerifyUser);
        public string HaveYouPpString => Utilities.GetStringResource(Resources_CatCustV3.Strings.HaveYouZentaTo);
        public string IHaveAccountString => Utilities.GetStringResource(Resources_CatCustV3.Strings.IHaveAccount);
        public string CheckTermsString => Utilities.GetStringResource(Resources_CatCustV3.Strings.CheckTerms);
        public string TermsAndConditionString => Utilities.GetStringResource(Resources_Common.Strings.TermsAndCondition);

        /// <summary>
        /// Terms URLs keyed by country prefix. GetTermsUrlActionAsync fills it, and
        /// VerifyCustomerActionAsync and NavigateTermsUrlAction read it; each prefix is fetched
        /// once per view model.
        /// </summary>
        private ConcurrentDictionary<int, string> _regionTerms = new ConcurrentDictionary<int, string>();

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }


        public int CountryId
        {
            get => _countryId;
            set
            {
                // Looks up the country with this id and uses its prefix, so a prefix of 34 gives
                // "34"; with no list or no match, CountryCode becomes empty. Country is computed
                // from CountryId, so its change is raised here as well.
                SetProperty(ref _countryId, value);
                RaisePropertyChanged(()=>Country);
                CountryCode = Countries?.FirstOrDefault(item => item.Id == CountryId)?.Prefix.ToString() ?? string.Empty;
            }
        }


        public RegionDb SelectedCountryItem
        {
            get => _selectedCountryItem;

            set
            {
                // The value must not be null, because its Id and Prefix are read. The terms fetch
                // is started without waiting, so _regionTerms may not hold this prefix yet when
                // the setter returns. TermsVisibility is raised here because it depends on
                // CountryId.
                SetProperty(ref _selectedCountryItem, value);

                CountryId = value.Id;

                GetTermsUrlCommand.ExecuteAsync(value.Prefix);

                RaisePropertyChanged(() => TermsVisibility);
            }
        }

        public ObservableCollection<RegionDb> Countries
        {
            get => _countries;
            set => SetProperty(ref _countries, value);
        }

        /// <summary>
        /// Name of the country whose id equals CountryId, or empty when none matches.
        /// </summary>
        public string Country
        {
            get => Countries?.FirstOrDefault(item => item.Id == CountryId)?.Name ?? string.Empty;
        }
        public string CountryCode {
            get => _countryCode;
            set => SetProperty(ref _countryCode, value);
        }
        public bool TermsVisibility => CountryId != 0;

        protected override void RealPrepare(UserModel parameter)
        {
            PhoneNumber = parameter.PhoneNumber;
            _initCountry = parameter.RegionId;
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            try
            {
                var number = PhoneNumberUtil.GetInstance().Parse("070000000", "");
            }
            catch
            {

            }
            LoadCountriesCommand.Execute(null);
        }

        public IMvxAsyncCommand SelectedCountryCommand => new MvxAsyncCommand(SelectCountryActionAsync);

        public IMvxAsyncCommand VerifyCustomerCommand => new MvxAsyncCommand(VerifyCustomerActionAsync);

        public IMvxAsyncCommand HaveAccountCommand => new MvxAsyncCommand(HaveAccountActionAsync);

        public IMvxAsyncCommand<int> GetTermsUrlCommand => new MvxAsyncCommand<int>((x) => GetTermsUrlActionAsync(x));

        public IMvxCommand NavigateTermsUrlCommand => new MvxCommand(NavigateTermsUrlAction);

        private async Task SelectCountryActionAsync()
        {
            // Loads the countries first if none are held.
            if (Countries.IsNullOrEmpty())
            {
                await LoadCountriesAsync(InitCountries);
            }

            // Only Android opens the picker screen here. The returned country is matched by Id
            // against Countries so that the selection is an item of that list, falling back to the
            // first one.
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
            {
                var result = await NavigationService.Navigate<SelectCountryViewModel, List<RegionDb>, RegionDb>(Countries?.ToList());
                if (result != null)
                {
                    SelectedCountryItem = Countries?.FirstOrDefault(x => x.Id == result.Id) ?? Countries.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Receives the loaded list. With no prepared region, or a region not in the list, the
        /// first country is selected; through the SelectedCountryItem setter this also sets
        /// CountryId and CountryCode and starts the terms fetch.
        /// </summary>
        private void InitCountries(ObservableCollection<RegionDb> countries)
        {
            Countries = countries;
            if(_initCountry!=0)
                SelectedCountryItem = Countries?.FirstOrDefault(x => x.Id == _initCountry) ?? Countries.FirstOrDefault();
            else
                SelectedCountryItem = Countries?.FirstOrDefault();
        }

        /// <summary>
        /// Every country load ends in InitCountries, whatever callback the caller passes.
        /// </summary>
        protected override Task LoadCountriesAsync(Action<ObservableCollection<RegionDb>> action = null)
        {
            return base.LoadCountriesAsync(InitCountries);
        }

        private async Task HaveAccountActionAsync()
        {
            // The login screen is opened with NavigationMode set to ClearAllNew; phone and region
            // are carried over only when both are set.
            var bundle = new MvxBundle(new Dictionary<string, string>()
                {
                    { "NavigationMode", NavigationModeEnum.ClearAllNew.ToString() }
                });

            if (!string.IsNullOrEmpty(PhoneNumber) && CountryId != 0)
            {
                var model = new UserModel
                {
                    PhoneNumber = PhoneNumber,
                    RegionId = CountryId
                };
                await NavigationService.Navigate<LoginViewModel, UserModel>(model, bundle);
            }
            else
            {
                await NavigationService.Navigate<LoginViewModel>(bundle);
            }
        }
        private async Task VerifyCustomerActionAsync()
        {
            // ValidateAndGetRegionCode also rewrites PhoneNumber to the national number, which the
            // registration below prefixes with CountryCode. With prefix 34, input "0034612345678"
            // is parsed as "+34612345678"; if it is accepted, PhoneNumber becomes "612345678" and
            // the phone sent is "34612345678".
            if (IsValid() && ValidateAndGetRegionCode(PhoneNumber, SelectedCountryItem.Iso))
            {
                string terms = string.Empty;
                // url stays null if the terms fetch for this prefix has not stored a value yet,
                // which leaves the link address empty.
                _regionTerms.TryGetValue(SelectedCountryItem.Prefix, out string url);
                // The AcceptTerms text takes two line breaks and the opening and closing link tags
                // as format arguments; on iOS it is also wrapped in a styled paragraph.
                if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
                {
                    terms = "<p style='font-size:13px; text-align:center; color:#6F7179; font-family:Helvetica Neue;'>" +
                    string.Format(Utilities.GetStringResource(Resources_CatCustV3.Strings.AcceptTerms), "<br/>", "<br/>", $"<a href='{url}'>", "</a>") + "</p>";
                }
                else
                {
                    terms = string.Format(Utilities.GetStringResource(Resources_CatCustV3.Strings.AcceptTerms),
                       "<br/>", "<br/>", $"<a href='{url}'>", "</a>");
                }

                var accepted = await UserDialogs.ConfirmHtmlAsync(
                    terms,
                    null,
                    okText: Utilities.GetStringResource(Resources_Common.Strings.Continue),
                    cancelText: Utilities.GetStringResource(Resources_Common.Strings.Decline),
                    terms: url);

                // Declining ends the flow before anything is sent to the server.
                if (!accepted)
                {
                    return;
                }

                await ExecuteCommandAsync(async () =>
                {
                    var phone = CountryCode + PhoneNumber;
                    var phoneHash = Utilities.AppHash();

                    // The request carries a new unique token, the app hash and any stored referral
                    // code; the referral code is cleared only when the response reaches the
                    // success path.
                    ServiceResult<CustomerInitialRegistrationResultVm> result = ClientData.InitialRegistration(
                        new CustomerInitialRegistrationParamVm
                        {
                            Token = AuthenticationHelper.UniqueToken(),
                            PhoneNumber = phone,
                            RegionId = CountryId,
                            ReferrerGuid = Settings.ReferredCode,
                            PhoneHash = phoneHash,
                        });


                    // A null result ends the flow with no message.
                    if (result == null)
                    {
                        return;
                    }

                    if (result.HasErrors)
                    {
                        // Error 2016 offers to go to login with the trimmed number and the region;
                        // other errors go to the validation handler with their severity.
                        if (result.Exceptions.Contains(2016))
                        {
                            UserDialogs.Confirm(new Acr.UserDialogs.ConfirmConfig
                            {
                                Message = Utilities.GetStringResource(Resources.Customer.Strings.PhoneRegistered),
                                OkText = Utilities.GetStringResource(Resources_Common.Strings.Accept),
                                CancelText = Utilities.GetStringResource(Resources_Common.Strings.Cancel),
                                OnAction = async (x) =>
                                {
                                    if (x)
                                    {
                                        await NavigationService.Navigate<LoginViewModel, UserModel>(new UserModel() 
                                        { 
                                            PhoneNumber = PhoneNumber.TrimInitalZero(), 
                                            RegionId = CountryId 
                                        });
                                    }
                                }
                            });
                        }
                        else
                        {
                            ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, true);
                        }

                        return;
                    }

                    // Status 6 gets the same login offer as error 2016 and stops here.
                    if (result.Result.StatusId == 6)
                    {
                        UserDialogs.Confirm(new Acr.UserDialogs.ConfirmConfig
                        {
                            Message = Utilities.GetStringResource(Resources.Customer.Strings.PhoneRegistered),
                            OkText = Utilities.GetStringResource(Resources_Common.Strings.Accept),
                            CancelText = Utilities.GetStringResource(Resources_Common.Strings.Cancel),
                            OnAction = async (x) =>
                            {
                                if (x)
                                {
                                    await NavigationService.Navigate<LoginViewModel, UserModel>(new UserModel()
                                    {
                                        PhoneNumber = PhoneNumber.TrimInitalZero(),
                                        RegionId = CountryId
                                    });
                                }
                            }
                        });

                        return;
                    }

                    // The token is stored in settings and handed to the REST client, and
                    // Utilities.WaitForSMS is called before the status-based navigation.
                    Settings.AuthToken = result.Result.AuthToken;
                    ZentaToRest.UpdateAuthToken(result.Result.AuthToken);
                    Settings.ReferredCode = string.Empty;
                    Utilities.WaitForSMS();
                    await NavigateStatusUserAsync(result.Result.StatusId);
                });
            }
        }

        private async Task NavigateStatusUserAsync(int status)
        {
            UserModel customer = new UserModel
            {
                PhoneNumber = PhoneNumber.TrimInitalZero(),
                CountryCode = CountryCode,
                RegionId = CountryId,
            };

            // Status 1 opens ActivateClient and status 2 opens RegisterCustomer, both with the
            // trimmed number, code and region; any other status leaves the user on this screen.
            switch (status)
            {
                case 1:
                    await NavigationService.Navigate<ActivateClientViewModel, UserModel>(customer);
                    return;
                case 2:
                    await NavigationService.Navigate<RegisterCustomerViewModel, UserModel>(customer);
                    return;
            }
        }

        private bool ValidateAndGetRegionCode(string phoneNumber, string region = "EC")
        {
            // Returns true only when libphonenumber parses the number as valid for the given
            // region and its country code equals the selected prefix. A leading "00" is turned
            // into "+" first so that international input parses, and parse exceptions count as
            // failure. On failure the invalid-number error is shown; on success PhoneNumber is
            // replaced by the national number.
            bool res = false;
            if (phoneNumber.StartsWith("00"))
            {
                phoneNumber = phoneNumber.Remove(0, 2).Insert(0, "+");
            }
            try
            {
                PhoneNumberUtil phoneUtil = PhoneNumberUtil.GetInstance();
                PhoneNumber number = phoneUtil.Parse(phoneNumber, region);
                if (phoneUtil.IsValidNumber(number) && number.CountryCode == SelectedCountryItem.Prefix)
                {
                    PhoneNumber = number.NationalNumber.ToString();
                    res = true;
                }
            }
            catch
            {
            }

            if (!res)
            {
                ValidationHandler.Instance.ShowErrors(new List<string>
                {
                    Utilities.GetStringResource(Resources_Common.Strings.InvalidPhoneNumber)
                }, 0, true);
            }

            return res;
        }

        private async Task GetTermsUrlActionAsync(int region)
        {
            // Region 0 and prefixes already cached are skipped. An empty answer from the Firebase
            // terms lookup falls back to Settings.TermsUrl, and IsBusy is set only around the
            // fetch.
            if (region == 0)
            {
                return;
            }

            if (!_regionTerms.ContainsKey(region))
            {
                if(!IsBusy)
                    IsBusy = true;

                string data = await FirebaseDatabaseServices.Instance.GetTermsAsync(region.ToString());

                string url = data;

                if (string.IsNullOrEmpty(url))
                    url = Settings.TermsUrl;

                if(IsBusy)
                    IsBusy = false;
                _regionTerms.AddOrUpdate(region, url, (r, u) => url);
            }
        }

        private void NavigateTermsUrlAction()
        {
            if (_regionTerms.TryGetValue(SelectedCountryItem.Prefix, out string url))
            {
                try
                {
                    url = url.Contains("http") ? url : "http://" + url;
                    Mvx.IoCProvider.Resolve<IMvxWebBrowserTask>().ShowWebPage(url);
                }catch(System.Exception) { }
            }
        }
    }
}
