/*
 * Shows the details of one store passed in as a StoreSummaryVm. RealPrepare copies the store's
 * fields into bindable properties, builds combined display strings for the phones and for region
 * plus postal code, and requests an image URL downsampled to a fixed width. AutoPayCommand only
 * delegates to NavigateToMain. CheckPermissionCommand checks location-when-in-use permission on
 * Android and requests it if needed. When granted, it sets EnableLocation and raises the
 * interaction for the view; when denied, it offers to open the system settings. Other platforms
 * enable location directly, and exceptions from the permission flow go to the crash service
 * instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Plugin.Permissions;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Vm;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using MvvmCross;
using System.Threading.Tasks;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.Services.Data;
using Plugin.Permissions.Abstractions;
using FFImageLoading.Transformations;
using FFImageLoading.Work;

namespace ZentaTo.Customer.Core.ViewModel.Stores
{
    public class StoreSummaryViewModel : BaseViewModel<StoreSummaryVm>
    {
        /// <summary>
        /// Keeps the navigation parameter; only RealPrepare reads it.
        /// </summary>
        private StoreSummaryVm _store;
        #region Variables

        private string _storeName;
        private string _storeImage;
        private string _address;
        private string _companyName;
        private string _phoneNumber;
        private string _phoneNumber2;
        private string _phones;
        private string _postalCode;
        private string _email;
        private string _regionName;
        private string _regionPostal;
        private string _imgPromo;
        private int _regionId;
        private decimal _lat;
        private decimal _lng;
        private bool _autoPay;
        private bool _enableLocation;

        MvxInteraction<bool> _interaction = new MvxInteraction<bool>();
        #endregion

        #region ViewModel Properties
        /// <summary>
        /// Holds a single rounded-corner transformation with radius 24 for FFImageLoading.
        /// </summary>
        public IList<ITransformation> Transformations = new List<ITransformation>() { new FFImageLoading.Transformations.RoundedTransformation(24) };

        public string LocationText => Utilities.GetStringResource(Resources.Common.Strings.Location);

        /// <summary>
        /// Upper-cased after lookup, so the resource text itself may be in any case.
        /// </summary>
        public string PayText => Utilities.GetStringResource(Resources.Common.Strings.Pay).ToUpper();

        public List<int> CurrenciesList { get; set; }

        public IMvxInteraction<Boolean> Interaction => _interaction;

        public string Address
        {
            get => _address;
            set => SetProperty(ref _address, value);
        }

        public string StoreName
        {
            get => _storeName;
            set => SetProperty(ref _storeName, value);
        }

        public string StoreImage
        {
            get => _storeImage;
            set => SetProperty(ref _storeImage, value);
        }

        public string CompanyName
        {
            get => _companyName;
            set => SetProperty(ref _companyName, value);
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }
        public string PhoneNumber2
        {
            get => _phoneNumber2;
            set => SetProperty(ref _phoneNumber2, value);
        }

        public string Phones
        {
            get => _phones;
            set => SetProperty(ref _phones, value);
        }

        public string PostalCode
        {
            get => _postalCode;
            set => SetProperty(ref _postalCode, value);
        }
        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        public bool AutoPay
        {
            get => _autoPay;
            set => SetProperty(ref _autoPay, value);
        }

        public int RegionId
        {
            get => _regionId;
            set => SetProperty(ref _regionId, value);
        }

        public string RegionName
        {
            get => _regionName;
            set => SetProperty(ref _regionName, value);
        }

        public string RegionPostal
        {
            get => _regionPostal;
            set => SetProperty(ref _regionPostal, value);
        }

        public decimal Latitud
        {
            get => _lat;
            set => SetProperty(ref _lat, value);
        }

        public decimal Longitud
        {
            get => _lng;
            set => SetProperty(ref _lng, value);
        }

        /// <summary>
        /// Raises a notification on every assignment, even when the value is unchanged, unlike the
        /// SetProperty-based properties.
        /// </summary>
        public bool EnableLocation
        {
            get => _enableLocation;
            set
            {
                _enableLocation = value;
                RaisePropertyChanged(() => EnableLocation);
            }
        }

        public string ImgPromo
        {
            get => _imgPromo;
            set
            {
                _imgPromo = value;
                RaisePropertyChanged(() => ImgPromo);
            }
        }

        /// <summary>
        /// Passed to UrlForImage so the store image is requested at a width of 150.
        /// </summary>
        public int DownsampleWidth => 150;

        #endregion
        protected override void RealPrepare(StoreSummaryVm parameter)
        {
            _store = parameter;
            StoreName = _store.Name;
            // Missing coordinates become 0 through GetValueOrDefault.
            Latitud = _store.Latitude.GetValueOrDefault();
            Longitud = _store.Longitude.GetValueOrDefault();
            Address = _store.Address;
            CompanyName = _store.CompanyName;
            PhoneNumber = _store.PhoneNumber1;
            // Example: PhoneNumber1 "111" and PhoneNumber2 "222" give PhoneNumber2 "/  222" and
            // Phones "111 /  222". With no second number, Phones is "111 " with a trailing space.
            PhoneNumber2 = string.IsNullOrEmpty(_store.PhoneNumber2) ? "" : "/  " + _store.PhoneNumber2;
            Phones = PhoneNumber + " " + PhoneNumber2;
            PostalCode = _store.PostalCode;
            RegionId = _store.RegionId;
            RegionName = _store.RegionName;
            // Example: region "North" and postal code "100" give "North 100".
            RegionPostal = RegionName + " " + PostalCode;
            Email = _store.Email;
            AutoPay = _store.Autopay;
            StoreImage = _store.Image.UrlForImage(width: DownsampleWidth);
            // The new list is replaced at once by the store's own list, so CurrenciesList ends up
            // as that reference.
            CurrenciesList = new List<int> ();
            CurrenciesList = _store.Currencies;
        }

        /// <summary>
        /// Each read creates a new command instance.
        /// </summary>
        public IMvxAsyncCommand AutoPayCommand => new MvxAsyncCommand(AutoPayActionAsync);

        public IMvxAsyncCommand CheckPermissionCommand => new MvxAsyncCommand(CheckPermission);
          
        async Task AutoPayActionAsync()
        {
            // Passes null to NavigateToMain, so no store data goes with this navigation.
            await NavigateToMain(null);
            return;
        }

        async Task CheckPermission()
        {
            try
            {
                // Only Android goes through the check-and-request sequence; the else branch
                // enables location unconditionally.
                if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
                {
                    var status = await CrossPermissions.Current.CheckPermissionStatusAsync<LocationWhenInUsePermission>();
                    // A request is made only when the permission is not already granted, so no
                    // prompt appears for a granted permission.
                    if (status != PermissionStatus.Granted)
                    {
                        status = await CrossPermissions.Current.RequestPermissionAsync<LocationWhenInUsePermission>();
                    }

                    if (status == PermissionStatus.Granted)
                    {
                        EnableLocation = true;
                        _interaction.Raise(EnableLocation);
                    }
                    else if (status != PermissionStatus.Unknown)
                    {
                        EnableLocation = false;
                        var text = Utilities.GetStringResource(Resources.Customer.Strings.PermissionDeniedFor);
                        // The location label fills the placeholder in the denial message.
                        text = string.Format(text, Utilities.GetStringResource(Resources.Common.Strings.Location));

                        bool isOk = await UserDialogs.ConfirmAsync(new Acr.UserDialogs.ConfirmConfig
                        {
                            Message = text,
                            OkText = Utilities.GetStringResource(Resources.Common.Strings.Accept),
                            CancelText = Utilities.GetStringResource(Resources.Common.Strings.Cancel)
                        });
                        // Accepting opens the system settings app so the user can grant the
                        // permission there; cancelling leaves location disabled.
                        if (isOk)
                        {
                            Mvx.IoCProvider.Resolve<IDeviceServices>().OpenSettingsApp();
                        }

                    }
                }
                else
                {
                    EnableLocation = true;
                    _interaction.Raise(EnableLocation);
                }
            }
            catch (Exception ex)
            {
                {
                    // The variable holds the crash service, not a crypto service. The key is set
                    // before logging the non-fatal exception and cleared afterwards, so it is not
                    // attached to later reports.
                    var cryptoService = Mvx.IoCProvider.Resolve<ICrashServices>();
                    cryptoService.SetKey("Error", "Error al obtener los permisos");
                    cryptoService.LogNoFatalException(ex);
                    cryptoService.SetKey("Error", null);
                }
            }
        }
    }
}
