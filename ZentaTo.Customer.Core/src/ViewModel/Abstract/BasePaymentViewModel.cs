/*
 * Base view model for payment screens, holding the amount, display fields and a currency picker.
 * Currencies are read from the local Realm store by LoadCurrencyCommand, or fetched from
 * CatalogData when the store is empty; InitCurrencies then fills Currencies and picks a selection,
 * which flows through SelectedCurrencyItem into CurrencyId and OnCurrencyChange. Prepare must run
 * first, since it assigns _database and a SelectedCurrencyCommand whose shape depends on the
 * platform. ViewCreated subscribes to CloseMessenger and ViewDestroy disposes that subscription;
 * OnCloseMessage closes this view model when the message names its type.
 */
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
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.ViewModel.MainMenu;
using ZentaTo.Resources.CatCustomerV3;
using ZentaTo.Shared.Vm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Common = ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.ViewModel.Abstract
{
    public abstract class BasePaymentViewModel<TIn> : BaseViewModel<TIn>
        where TIn : class
    {
        private string _amount;
        private string _categoryImage;
        private string _acceptText;
        private string _transactionDate;
        private MvxSubscriptionToken _token;
        private bool _visibilityCurrency = false;
        private bool _isWallet = false;

        private Color _backgroundColor;

        protected RealmDatabaseServices _database;

        protected List<int> _filter;
        protected List<DeferredToSelect> _filterCardStores;

        public string NoCommonCardsString => Utilities.GetStringResource(Strings.NoCommonCards);

        public string CantAcceptWithThisCardString => Utilities.GetStringResource(Strings.CantAcceptWithThisCard);

        public string PayWithValidCardString => Utilities.GetStringResource(Strings.PayWithValidCard);

        public string PleaseAddCardString => Utilities.GetStringResource(Strings.PleaseAddCard);

        public virtual string RejectString => Utilities.GetStringResource(Common.Strings.Decline).ToUpper();

        public virtual string AmmountToPayString => Utilities.GetStringResource(Common.Strings.Amount);

        public string PayString => Utilities.GetStringResource(Common.Strings.Pay).ToUpper();

        public string NoCurrencyCardString => Utilities.GetStringResource(Strings.NoCurrencyCard);

        public string RechargeZentaToCardString => Utilities.GetStringResource(Strings.RechargeZentaToCard);

        public string ChangeCurrecyText => Utilities.GetStringResource(Common.Strings.Change);

        public string TransactionDate
        {
            get => _transactionDate;
            set => SetProperty(ref _transactionDate, value);
        }

        public string AcceptText
        {
            get => _acceptText;
            set => SetProperty(ref _acceptText, value);
        }

        public string Amount
        {
            get => _amount;
            // SetProperty's result is ignored, so OnAmountChange runs on every assignment, even
            // when the value is unchanged.
            set
            {
                SetProperty(ref _amount, value);
                OnAmountChange();
            }
        }

        public Color BackgroundColor
        {
            get => _backgroundColor;
            set => SetProperty(ref _backgroundColor, value);
        }

        public string CategoryImage
        {
            get => _categoryImage;
            set => SetProperty(ref _categoryImage, value);
        }

        public bool VisibilityCurrency
        {
            get => _visibilityCurrency;
            set => SetProperty(ref _visibilityCurrency, value);

        }

        private ObservableCollection<CurrencyDb> _currencies;

        public ObservableCollection<CurrencyDb> Currencies
        {
            get => _currencies;
            set => SetProperty(ref _currencies, value);
        }

        /// <summary>
        /// Backing field for CurrencyId, also read directly by Currency; 0 means no currency, so
        /// Currency returns an empty string.
        /// </summary>
        public int _currencyId;

        private CurrencyDb _selectedCurrencyItem;

        public CurrencyDb SelectedCurrencyItem
        {
            get => _selectedCurrencyItem;
            // The value must not be null, because its Id is copied into CurrencyId, which in turn
            // triggers OnCurrencyChange.
            set
            {
                SetProperty(ref _selectedCurrencyItem, value);
                CurrencyId = value.Id;
            }
        }

        public int CurrencyId
        {
            get => _currencyId;
            // OnCurrencyChange runs on every set, including when the id is unchanged, because
            // SetProperty's result is not checked.
            set
            {
                SetProperty(ref _currencyId, value);
                OnCurrencyChange(value);
            }
        }

        public bool IsWallet
        {
            get => _isWallet;
            set => SetProperty(ref _isWallet, value);
        }

        /// <summary>
        /// Looks up the name by id in Currencies, e.g. _currencyId 3 with an item {Id 3, Name
        /// "EUR"} gives "EUR"; an id not in the list gives null.
        /// </summary>
        public string Currency => (_currencyId != 0) ? Currencies?.FirstOrDefault(item => item.Id == _currencyId)?.Name : string.Empty;
      
        public int DownsampleWidth => 150;

        /// <summary>
        /// Null until Prepare runs; on iOS it expects a CurrencyDb parameter, elsewhere it takes
        /// none and opens the selection screen.
        /// </summary>
        public IMvxCommand SelectedCurrencyCommand;

        public override void Prepare()
        {
            base.Prepare();
            _database = RealmDatabaseServices.Instance;
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
            {
                SelectedCurrencyCommand = new MvxCommand<CurrencyDb>((x) =>
                {
                    SelectedCurrencyItem = x;
                });
            }
            else
            {
                SelectedCurrencyCommand = new MvxCommand(async () => await SelectCurrencyActionAsync());
            }
        }

        private async Task SelectCurrencyActionAsync()
        {
            // VisibilityCurrency is only set to true by InitCurrencies when more than one currency
            // exists, so with a single currency the picker never opens.
            if (!VisibilityCurrency)
            {
                return;
            }

            var result = await NavigationService.Navigate<SelectCurrencyViewModel, List<CurrencyDb>, CurrencyDb>(Currencies.ToList());
            if (result != null)
            {
                // The returned item is matched by Id so the selection is the instance held in
                // Currencies; if no id matches, the first currency is used instead.
                var selected = Currencies?.FirstOrDefault(x => x.Id == result.Id) ?? Currencies?.FirstOrDefault();
                if (selected != null)
                {
                    SelectedCurrencyItem = selected;
                }
            }
        }

        /// <summary>
        /// Rebuilds Currencies from data, or from the Settings currency when data is empty, then
        /// always ends by assigning SelectedCurrencyItem.
        /// </summary>
        protected void InitCurrencies(IEnumerable<CurrencyDb> data, bool useDefault = true, string isoCode = null)
        {
            Currencies = new ObservableCollection<CurrencyDb>();

            CurrencyDb selectedItem = null;
            if (data.IsNullOrEmpty())
            {
                Currencies.Add(new CurrencyDb
                {
                    Id = Settings.Currency,
                    Name = Settings.IsoCode,
                    Symbol = Settings.Symbol,
                    Min = 0
                });

                // With empty data this yields null, so the final fallback selects the
                // Settings-based entry added above.
                selectedItem = data.FirstOrDefault();
            }
            else
            {
                data.ForEach(x =>
                {
                    Currencies.Add(x);
                });

                // With exactly one currency no preferred item is sought and the picker stays
                // hidden; the final fallback selects that single entry.
                if (Currencies.Count() > 1)
                {
                    VisibilityCurrency = true;
                    // Order of choice: the Default-flagged item; otherwise a Name match on
                    // isoCode; otherwise the id in Settings.Currency. E.g. EUR(1), USD(2,
                    // Default), useDefault false, isoCode "EUR" gives EUR.
                    selectedItem = useDefault
                        ? data.FirstOrDefault(x => x.Default)
                        : isoCode.IsNotNullOrEmpty()
                        ? data.FirstOrDefault(x => x.Name == isoCode)
                        : data.FirstOrDefault(x => x.Id == Settings.Currency);
                }
            }

            // Falls back to the first currency when none of the rules above matched.
            SelectedCurrencyItem = selectedItem ?? Currencies.FirstOrDefault();
        }

        /// <summary>
        /// Raises the change for Currency so bound views refresh; an override that skips base loses
        /// that notification.
        /// </summary>
        protected virtual void OnCurrencyChange(int value)
        {
            RaisePropertyChanged(() => Currency);
        }

        protected virtual void ShowCurrencies()
        {
            // Opens the picker automatically only on Android with more than one currency, using
            // the parameterless command Prepare creates there.
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid
                && Currencies.IsNotNullOrEmpty() && Currencies.Count() > 1)
            {
                SelectedCurrencyCommand.Execute();
            }
        }

        /// <summary>
        /// Returns an empty list when the call yields no data or no currencies, otherwise a
        /// CurrencyDb list after storing Realm copies of the same currencies.
        /// </summary>
        private async Task<List<CurrencyDb>> SyncCurrencyDataAsync()
        {
            var response = new List<CurrencyDb>();
            ServiceResult<List<CompanyCurrency>> data = null;

            await base.ExecuteCommandAsync(() =>
            {
                data = CatalogData.GetCurrency();
            }, true);

            if (data != null && data.Result.Any())
            {
                // Min is cast to double for the Realm copy, while the returned CurrencyDb list
                // keeps the value as received.
                _database.Add(data.Result.Select(currency => new CurrencyDbRealm
                {
                    Id = currency.Id,
                    Name = currency.IsoCodeA,
                    Symbol = currency.Symbol,
                    Min = (double)currency.Min,
                    Default = currency.Default
                }).ToList(), true);

                response = data.Result.Select(currency => new CurrencyDb
                {
                    Id = currency.Id,
                    Name = currency.IsoCodeA,
                    Symbol = currency.Symbol,
                    Min = currency.Min,
                    Default = currency.Default
                }).ToList();
            }

            return response;
        }

        /// <summary>
        /// A new command instance is created on every read of this property.
        /// </summary>
        public IMvxAsyncCommand<string> LoadCurrencyCommand => new MvxAsyncCommand<string>(LoadCurrencyAction);

        /// <summary>
        /// Uses the local store first and calls the service only when it is empty, then selects by
        /// the given ISO code or the Settings id, never the Default flag.
        /// </summary>
        private async Task LoadCurrencyAction(string currency = null)
        {
            var list = _database.Execute(realm => realm.All<CurrencyDbRealm>().ToCurrencyList());
            if (list.IsNullOrEmpty())
            {
                list = await SyncCurrencyDataAsync();
            }

            InitCurrencies(list, false, currency);

            ShowCurrencies();
        }

        public virtual async Task OnCloseMessage(CloseMessenger close)
        {
            // On Android the view closes whenever the message names its own type.
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
            {
                if (close.ViewModelToClose == GetType())
                {
                    await NavigationService.Close(this);
                }
            }
            else
            {
                // On other platforms a message naming RechargeWalletViewModel never closes it,
                // while any other matching type still closes.
                if (close.ViewModelToClose != typeof(RechargeWalletViewModel) &&
                    close.ViewModelToClose == GetType())
                {
                    await NavigationService.Close(this);
                }
            }
        }

        protected virtual async Task CloseView()
        {
            await NavigationService.Close(this);
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            // The token is kept so ViewDestroy can end this subscription.
            _token = Messenger.Subscribe<CloseMessenger>(async (CloseMessenger x) => await OnCloseMessage(x));
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Clearing the token makes a repeated ViewDestroy harmless, and a later ViewCreated
            // subscribes afresh.
            _token?.Dispose();
            _token = null;
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Hook for subclasses, called on each Amount assignment; empty by default.
        /// </summary>
        protected virtual void OnAmountChange()
        {

        }
    }
}
