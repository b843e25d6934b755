/*
 * Provides a shared base for the app's view models: localized text lookups, service access through
 * the MvvmCross IoC container, navigation helpers, and runners that execute work on a background
 * task while a busy flag drives a loading dialog. Lifecycle overrides subscribe to messenger
 * events when a view is created, check for a pending push message when it appears, and dispose
 * those subscriptions when it is destroyed. The command runners go through StartExclusiveCommand
 * and EndCommand, which share the IsBusy state under a lock, so an exclusive command is skipped
 * while another one is running. A generic subclass deserializes a JSON navigation parameter and
 * passes it to a derived class's RealPrepare.
 */
using System;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Exceptions;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using Extensions = ZentaTo.Customer.Core.Helpers.Extensions;
using Settings = ZentaTo.Customer.Core.Helpers.Settings;
using Task = System.Threading.Tasks.Task;
using System.Net.Http;
using ZentaTo.Customer.Core.ViewModel.Contacts;
using System.Collections.Generic;
using Realms;
using ZentaTo.Customer.Core.Services.Database;
using System.Linq;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.ViewModel.Auth;
using ZentaTo.Customer.Core.ViewModel.Balance;
using ZentaTo.Customer.Core.ViewModel.Cards;
using ZentaTo.Customer.Core.ViewModel.MainMenu;
using ZentaTo.Customer.iOS.Models;
using ZentaTo.Customer.Core.ViewModel.Abstract.MainMenu;
using ZentaTo.Customer.Core.ViewModel.Account;
using ZentaTo.Customer.Core.ViewModel.Voucher;
using ZentaTo.Customer.Core.ViewModel.BankAccount;
using ZentaTo.Customer.Core.ViewModel.Stores;
using ZentaTo.Customer.Core.ViewModel.Transactions;
using System.Collections.ObjectModel;

namespace ZentaTo.Customer.Core.ViewModel.Abstract
{
    /// <summary>
    /// Services and dialogs are resolved from the IoC container on every property read rather than
    /// cached, so the container must be set up before any member here is used.
    /// </summary>
    public abstract class BaseViewModel : MvxViewModel
    {
        /// <summary>
        /// Guards the check-and-set of IsBusy in StartExclusiveCommand so that two callers cannot
        /// both see it as false and both start.
        /// </summary>
        private readonly object _syncRoot = new object();
        /// <summary>
        /// Backing interactions that derived view models raise for the view; the public properties
        /// below expose them only through the read-only interface.
        /// </summary>
        protected MvxInteraction<ExternalDataModel> _interactionExternal = new MvxInteraction<ExternalDataModel>();
        protected MvxInteraction<string> _interactionIosExternal = new MvxInteraction<string>();

        protected BaseViewModel()
        {
        }

        /// <summary>
        /// Each text property looks up its resource again on every read, so it follows the current
        /// culture rather than the one active at construction.
        /// </summary>
        public string OkText => Utilities.GetStringResource(Resources.Common.Strings.Accept);
        public string CancelText => Utilities.GetStringResource(Resources.Common.Strings.Cancel);
        public string ReenterCardText => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.ReenterCard);
        public string ReadyString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.Ready);
        public string DemoShopperText => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.DemoShopper);
        public string EnterCharactersString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.InsertMinimunCharacters);
        public virtual string SearchText => Utilities.GetStringResource(Resources.Common.Strings.Search);
        public string PayHereText => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.PayHere);
        public string AmountText => Utilities.GetStringResource(Resources.Common.Strings.Amount);
        public string ContactsString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.Contacts).ToUpper();
        public string ReturnString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.Return).ToUpper();
        public string NumberPhoneText => Utilities.GetStringResource(Resources.Common.Strings.PhoneNumber);
        public string ScanAddCardText => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.ScanAddCard);
        public string CloseText => Utilities.GetStringResource(Resources.Common.Strings.Close);
        public string DeleteText => Utilities.GetStringResource(Resources.Common.Strings.Remove);
        public string SelectProvinceText => Utilities.GetStringResource(Resources.Common.Strings.SelectTheProvince);
        public string SelectCityText => Utilities.GetStringResource(Resources.Common.Strings.SelectTheCity);
        public string SelectCurrencyText => Utilities.GetStringResource(Resources.Common.Strings.SelectCurrency);

        /// <summary>
        /// Any Spanish UI culture is replaced by es-ES, so es-MX formats as es-ES, while every
        /// other culture is used unchanged.
        /// </summary>
        protected System.Globalization.CultureInfo Culture =>
            System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "es"
                ? new System.Globalization.CultureInfo("es-ES")
                : System.Globalization.CultureInfo.CurrentUICulture;

        protected IUserDialogs UserDialogs => Mvx.IoCProvider.Resolve<IUserDialogs>();

        public IUtilServices Utilities => Mvx.IoCProvider.Resolve<IUtilServices>();

        public IMvxInteraction<ExternalDataModel> InteractionExternal => this._interactionExternal;
        public IMvxInteraction<string> InteractionIosExternal => this._interactionIosExternal;
        public IMvxNavigationService NavigationService => Mvx.IoCProvider.Resolve<IMvxNavigationService>();
        public IMvxLog Log => Mvx.IoCProvider.Resolve<IMvxLog>();
        public IMvxLogProvider LogProvider => Mvx.IoCProvider.Resolve<IMvxLogProvider>();

        protected IMvxMessenger Messenger => Mvx.IoCProvider.Resolve<IMvxMessenger>();

        /// <summary>
        /// On iOS the main screen is AccountViewModel and on other platforms MainMenuViewModel; a
        /// non-empty name is passed to that screen as an ItemModel whose Name holds it.
        /// </summary>
        public async Task NavigateToMain(string viewModelName = null)
        {
            var type = Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS
                ? typeof(AccountViewModel)
                : typeof(MainMenuViewModel);

            if (string.IsNullOrEmpty(viewModelName))
            {
                await NavigationService
                    .Navigate(type);
            }
            else
            {
                await NavigationService
                    .Navigate<ItemModel>(type, new ItemModel {Name = viewModelName});
            }
        }

        private bool _isBusy;

        /// <summary>
        /// Setting the flag also shows or hides the loading dialog before the value is stored, so
        /// every change of busy state is visible to the user.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (value)
                    this.UserDialogs.ShowLoading();
                else
                    this.UserDialogs.HideLoading();

                this.SetProperty(ref this._isBusy, value);
            }
        }

        public string Version => $"Version {this.Utilities.GetVersion()} ({this.Utilities.GetVersionCode()})";

        private MvxSubscriptionToken _tokenClose;
        private MvxSubscriptionToken _tokenActiveApp;

        /// <summary>
        /// The ??= keeps a view model from subscribing to ActiveAppMessenger twice if its view is
        /// created again before being destroyed.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();

            this._tokenActiveApp ??= Messenger.Subscribe<ActiveAppMessenger>(OnActiveApp);

            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
            {
                // On iOS only, the screens in this list close themselves whenever any
                // NavigateMessenger message is published, since the handler ignores the message's
                // contents.
                var array = new List<string>
                {
                    nameof(ChangePasswordViewModel),
                    nameof(ChangePhoneNumberViewModel),
                    nameof(EditCustomerViewModel),
                    nameof(ActivationCardViewModel),
                    nameof(DeniedCardViewModel),
                    nameof(DetailGiftViewModel),
                    nameof(EditCardViewModel),
                    nameof(MissingCvvCardViewModel),
                    nameof(RegisterCardViewModel),
                    nameof(ContactListViewModel),
                    nameof(StoresMembersListViewModel),
                    nameof(StoreSummaryViewModel),
                    nameof(VoucherEcViewModel),
                    nameof(VoucherHnViewModel),
                    nameof(VoucherNiViewModel),
                    nameof(VoucherPaViewModel),
                    nameof(VoucherSaViewModel),
                    nameof(CreateBankAccountViewModel),
                };

                if (array.Contains(GetType().Name) && _tokenClose == null)
                {
                    _tokenClose = Messenger.Subscribe<NavigateMessenger>((w) =>
                    {
                        NavigationService.Close(this);
                    });
                }
            }
        }

        /// <summary>
        /// Screens in this list skip the pending push check when they appear; every other screen
        /// shows the stored push alert, if any, on appearance. The task is not awaited.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();

            var validationViews = new List<string>()
            {
                nameof(LoginViewModel),
                nameof(MainMenuViewModel),
                nameof(CustomerQrViewModel),
                nameof(InfoAccountViewModel),
                nameof(BalanceViewModel),
                nameof(CardsViewModel),
                nameof(RechargeWalletViewModel),
                nameof(SendPayViewModel),
                nameof(SendPayViewModel),
                nameof(TransferViewModel),
                nameof(SearchAutopayP2pViewModel),
            };

            if (!validationViews.Contains(GetType().Name))
                CheckPushMessage();
        }

        /// <summary>
        /// Tokens are disposed and set to null so that a later ViewCreated subscribes again instead
        /// of keeping a stale token.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            this._tokenClose?.Dispose();
            this._tokenClose = null;
            this._tokenActiveApp?.Dispose();
            this._tokenActiveApp = null;

            var viewName = GetType().Name;

            var views = new List<string>()
            {
                nameof(SendPayViewModel),
                nameof(RechargeWalletViewModel),
                nameof(SearchAutopayP2pViewModel),
                nameof(SendP2pViewModel),
                nameof(TransferViewModel)
            };

            // For the listed screens the loading dialog is left as it is when the view is
            // destroyed; for all others it is hidden.
            if (!views.Contains(viewName))
                UserDialogs.HideLoading();

            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// When the app returns to the foreground with a push message stored, the stored alert is
        /// shown at once instead of waiting for the next screen to appear.
        /// </summary>
        private void OnActiveApp(ActiveAppMessenger activeApp)
        {
            if (activeApp.IsActiveForeground && !string.IsNullOrEmpty(Settings.MessagePush))
            {
                CheckPushMessage();
            }
        }

        /// <summary>
        /// Each read of a command property creates a new command instance.
        /// </summary>
        public virtual IMvxAsyncCommand BackCommand => new MvxAsyncCommand(async () => await NavigationService.Close(this));

        public IMvxAsyncCommand NavigateTransactionsCommand => new MvxAsyncCommand(async () => await NavigationService.Navigate<TransactionsViewModel>());

        public IMvxAsyncCommand NavigateMyAccountCommand => new MvxAsyncCommand(async () => await NavigationService.Navigate<MyAccountViewModel>());

        public IMvxAsyncCommand NavigateSenTransferCommand => new MvxAsyncCommand(async () => await NavigationService.Navigate<SendTransferViewModel>());

        public IMvxAsyncCommand<Action<ObservableCollection<RegionDb>>> LoadCountriesCommand => new MvxAsyncCommand<Action<ObservableCollection<RegionDb>>>(LoadCountriesAsync);

        public IMvxAsyncCommand PrivacyCommand => new MvxAsyncCommand(PrivacyAction);

        /// <summary>
        /// Only a class carrying a FluentValidation ValidatorAttribute is validated; without one
        /// the view model always counts as valid.
        /// </summary>
        protected virtual bool IsValid()
        {
            var attributes = GetType().GetCustomAttributes(typeof(FluentValidation.Attributes.ValidatorAttribute),
                false);

            return attributes.Length <= 0 || ValidationHandler.Instance.Validate(this).IsValid;
        }

        /// <summary>
        /// Returns true only to the caller that moved IsBusy from false to true; the loading dialog
        /// is shown while the lock is held.
        /// </summary>
        protected bool StartExclusiveCommand()
        {
            lock (_syncRoot)
            {
                if (this.IsBusy)
                {
                    return false;
                }

                this.IsBusy = true;
                return true;
            }
        }

        protected void EndCommand()
        {
            lock (_syncRoot)
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Runs the action on the thread pool without touching IsBusy. Exceptions are swallowed
        /// here and handled by checking the task state afterwards, so the caller never sees them.
        /// </summary>
        public async Task ExecuteCommand(Action action)
        {
            var task = Task.Run(action);

            try
            {
                await task;
            }
            catch
            {
                // ignored
            }

            // A cancelled task gets the aborted-request alert and a faulted one the
            // incomplete-request alert; a failure while showing the alert is logged as non-fatal
            // instead of being rethrown.
            if (task.IsCanceled)
            {
                try
                {
                    UserDialogs.Alert(new AlertConfig
                    {
                        Message = Utilities.GetStringResource(Resources.Common.Strings.AbortedRequest),
                        OkText = Utilities.GetStringResource(Resources.Common.Strings.Accept),
                    });
                }
                catch (Exception exception)
                {
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(exception, "Error showing alert");
                }
            }
            else if (task.IsFaulted)
            {
                try
                {
                    UserDialogs.Alert(new AlertConfig
                    {
                        Message = Utilities.GetStringResource(Resources.Common.Strings.IncompleteRequest),
                        OkText = Utilities.GetStringResource(Resources.Common.Strings.Accept),
                    });
                }
                catch (Exception exception)
                {
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(exception, "Error showing alert");
                }
            }
        }

        /// <summary>
        /// With exclusive true, a call made while busy returns without running the action. With
        /// exclusive false it runs anyway and still clears IsBusy at the end, which also ends the
        /// busy state of the command already running.
        /// </summary>
        public async Task ExecuteCommandAsync(Action action, bool exclusive = true)
        {
            if (!StartExclusiveCommand())
            {
                if (exclusive)
                    return;
            }

            var task = Task.Run(action);

            try
            {
                await task;
            }
            catch (Exception)
            {
            }

            if (task.IsCanceled)
            {
                try
                {
                    UserDialogs.Alert(new AlertConfig
                    {
                        Message = Utilities.GetStringResource(Resources.Common.Strings.AbortedRequest),
                        OkText = Utilities.GetStringResource(Resources.Common.Strings.Accept),
                    });
                }
                catch (Exception exception)
                {
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(exception, "Error showing alert");
                }
            }
            else if (task.IsFaulted)
            {
                try
                {
                    UserDialogs.Alert(new AlertConfig
                    {
                        Message = Utilities.GetStringResource(Resources.Common.Strings.IncompleteRequest),
                        OkText = Utilities.GetStringResource(Resources.Common.Strings.Accept),
                    });
                }
                catch (Exception exception)
                {
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(exception, "Error showing alert");
                }
            }

            // Reached on success, cancel and fault alike, so the busy state and loading dialog are
            // always cleared once the action finishes.
            EndCommand();
        }

        /// <summary>
        /// Runs a service call in the background and sends its outcome to a callback: errors go to
        /// errorAction, or to the shared error display when none is given, and a non-null Result
        /// goes to successAction.
        /// </summary>
        public async Task ExecuteCommandAsyncShort<TItem>(Func<ServiceResult<TItem>> action, Action<TItem> successAction, Action<ServiceResult<TItem>> errorAction = null, bool exclusive = true)
        {
            if (!StartExclusiveCommand())
            {
                if (exclusive)
                    return;
            }

            var task = Task.Run(action);
            ServiceResult<TItem> result = null;

            try
            {
                result = await task;
            }
            catch (Exception)
            {
                // Clears the busy state as soon as the awaited call throws; the cancelled and
                // faulted branches below then choose the alert.
                EndCommand();
            }

            if (task.IsCanceled)
            {
                EndCommand();

                try
                {
                    UserDialogs.Alert(new AlertConfig
                    {
                        Message = Utilities.GetStringResource(Resources.Common.Strings.AbortedRequest),
                        OkText = Utilities.GetStringResource(Resources.Common.Strings.Accept),
                    });
                }
                catch (Exception exception)
                {
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(exception, "Error showing alert");
                }
            }
            else if (task.IsFaulted)
            {
                EndCommand();

                try
                {
                    UserDialogs.Alert(new AlertConfig
                    {
                        Message = Utilities.GetStringResource(Resources.Common.Strings.IncompleteRequest),
                        OkText = Utilities.GetStringResource(Resources.Common.Strings.Accept),
                    });
                }
                catch (Exception exception)
                {
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(exception, "Error showing alert");
                }
            }
            else if (task.IsCompleted)
            {
                EndCommand();

                // A null ServiceResult ends the command silently, with neither callback invoked
                // and no error shown.
                if (result == null)
                    return;

                if (result.HasErrors)
                {
                    if (errorAction != null)
                    {
                        errorAction.Invoke(result);
                    }
                    else
                        ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, ups: true);
                }
                else if (result.Result != null)
                    successAction.Invoke(result.Result);
            }
        }

        /// <summary>
        /// Returns null whenever the customer cannot be loaded; a null service result still reaches
        /// ShowErrors, with null errors and Info severity.
        /// </summary>
        protected ZentaTo.Customer.Vm.InitialData LoadCustomer(string password = "")
        {
            var customerResult = ClientData.GetCustomer();

            if (customerResult == null || customerResult.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(customerResult?.Errors, customerResult?.Severiry ?? (int)API.Enumerations.Severity.Info, ups: true);

                return null;
            }

            return customerResult.Result;
        }

        /// <summary>
        /// Produces a bundle holding one entry, key NavigationMode, set to the enum member's name,
        /// e.g. the text of mode.ToString().
        /// </summary>
        protected MvxBundle CreateNavigationBundle(NavigationModeEnum mode)
        {
            return new MvxBundle(new Dictionary<string, string>
            {
                {"NavigationMode", mode.ToString()},
            });
        }

        /// <summary>
        /// The stored push value is expected as title and message joined by '^'. Only a value that
        /// splits into exactly two parts is cleared and shown; any other non-empty value stays
        /// stored, and the method still returns true.
        /// </summary>
        protected async System.Threading.Tasks.Task<bool> CheckPushMessage()
        {
            if (Settings.MessagePush.IsNotNullOrEmpty())
            {
                var messages = Settings.MessagePush.Split('^');

                if (messages.Length == 2)
                {
                    // Cleared before the alert is awaited, so a second check while the alert is
                    // open finds nothing and does not show it twice.
                    Settings.MessagePush = string.Empty;
                    await UserDialogs.AlertAsync(
                        message: messages[1],
                        title: messages[0],
                        okText: OkText);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs inside ExecuteCommandAsync, so it is exclusive: if another command is busy nothing
        /// loads and the action is not called. The action is invoked from the background task, not
        /// the calling thread.
        /// </summary>
        protected virtual async Task LoadCountriesAsync(Action<ObservableCollection<RegionDb>> action = null)
        {
            await ExecuteCommandAsync(() =>
            {
                // Regions cached in Realm are used first; the catalog service is called only when
                // the cache is empty or null.
                var regions = RealmDatabaseServices.Instance.Execute(
                    (realm) => realm.All<RegionDbRealm>().ToRegionList());

                if (regions == null || !regions.Any())
                {
                    var serviceResult = CatalogData.GetRegions();

                    // On a failed service call the method returns without calling the action, so
                    // the caller gets no list at all.
                    if (serviceResult == null || serviceResult.HasErrors)
                        return;

                    regions = serviceResult.Result.OrderBy(x => x.Name).ToList();

                    // The fetched regions are written to Realm so the next load is served from the
                    // cache.
                    RealmDatabaseServices.Instance.Add(
                        serviceResult.Result.Select(
                                x => x.ToRealm())
                            .ToList());
                }

                var regionsOrderedByName = regions.OrderBy(x => x.Name);

                // The first entry is a placeholder with Id 0 and the localized select-country
                // prompt, so index 0 is never a real region.
                var regionDbs = new ObservableCollection<RegionDb>
                {
                    new RegionDb()
                    {
                        Id = 0,
                        Name = Utilities.GetStringResource(Resources.Common.Strings.SelectCountry),
                        Prefix = 0,
                        Iso = "",
                        PlusPrefix = ""
                    }
                };

                foreach (var region in regionsOrderedByName)
                {
                    // A region named "X" with prefix 34 becomes the entry "X (34)" with PlusPrefix
                    // "+34", keeping the raw prefix and ISO code.
                    regionDbs.Add(new RegionDb
                    {
                        Id = region.Id,
                        Name = $"{region.Name} ({region.Prefix})",
                        Prefix = region.Prefix,
                        PlusPrefix = $"+{region.Prefix}",
                        Iso = region.Iso,
                    });
                }

                action?.Invoke(regionDbs);
            });
        }

        /// <summary>
        /// Shows an alert and waits until it is dismissed; the title is passed as the resource
        /// value itself, not through GetStringResource.
        /// </summary>
        private async Task PrivacyAction()
        {
            await UserDialogs.AlertAsync(
                Utilities.GetStringResource(Resources.CatCustomerV3.Strings.RequiredVersion),
                Resources.CatCustomerV3.Strings.UseiOS,
                null, false, false, true);
        }
    }

    /// <summary>
    /// Adds a typed navigation parameter to the base view model and routes it through Prepare to
    /// the derived class's RealPrepare.
    /// </summary>
    public abstract class BaseViewModel<TParameter> : BaseViewModel, IMvxViewModel<TParameter>
        where TParameter : class
    {
        /// <summary>
        /// A null or empty parameter does nothing, so neither Prepare nor Initialize runs.
        /// Otherwise the JSON is deserialized, passed to Prepare, and Initialize is awaited after
        /// it.
        /// </summary>
        public async Task Init(string parameter)
        {
            if (!string.IsNullOrEmpty(parameter))
            {
                // Throws when no IMvxJsonConverter is registered, before any deserialization is
                // attempted.
                if (!Mvx.IoCProvider.TryResolve<IMvxJsonConverter>(out var jsonSerializer))
                {
                    throw new MvxIoCResolveException(
                        "There is no implementation of IMvxJsonConverter registered. You need to use the MvvmCross Json plugin or create your own implementation of IMvxJsonConverter.");
                }

                var parameterValue = jsonSerializer.DeserializeObject<TParameter>(parameter);
                Prepare(parameterValue);
                await Initialize();
            }
        }

        /// <summary>
        /// Every prepared parameter goes to RealPrepare, whichever of Init or MvvmCross navigation
        /// supplies it.
        /// </summary>
        public void Prepare(TParameter parameter)
        {
            RealPrepare(parameter);
        }

        protected abstract void RealPrepare(TParameter parameter);
    }
}
