/*
 * Drives a wallet recharge screen. RealPrepare takes the PurchaseStoreModel, may preselect a card
 * and keeps its currency, which ViewCreated then loads. Card choices made later arrive through a
 * CardChangeMessenger subscription held from Prepare until ViewDestroy. On accept, the card is
 * re-read from Realm and checked, the amount is validated and the user authenticated before
 * WalletData.Recharge runs. On success a notice is shown, an AmountMessenger is published and the
 * screen closes. Currency changes load wallets lazily and set StoreName to the matching wallet's
 * label.
 */
using Xamarin.Essentials;
using Acr.UserDialogs;
using FFImageLoading.Transformations;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Vm;
using Realms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FluentValidation.Attributes;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Resources.Customer;
using ZentaTo.Resources.Common;
using ZentaTo.Resources.CatCustomerV3;

namespace ZentaTo.Customer.Core.ViewModel.MainMenu
{
    /// <summary>
    /// Ties the class to RechargeWalletViewModelValidator through FluentValidation's validator
    /// attribute.
    /// </summary>
    [Validator(typeof(RechargeWalletViewModelValidator))]
    public class RechargeWalletViewModel : BasePaymentViewModel<PurchaseStoreModel>
    {
        private string _storeImage;
        private string _storeName;
        private bool _giftVisibility;
        private CardModel _selectedCard;
        private List<FFImageLoading.Work.ITransformation> _transformations;
        /// <summary>
        /// Stays -1 until ChangePayFunction first runs, after which it holds 1 or 0 from the
        /// useCard flag.
        /// </summary>
        private int _useCard = -1;
        /// <summary>
        /// Kept so ViewDestroy can dispose it, which ends the CardChangeMessenger subscription.
        /// </summary>
        private MvxSubscriptionToken _token;

        /// <summary>
        /// Filled from Realm on the first currency change that finds it null or empty, then reused
        /// on later changes.
        /// </summary>
        private IEnumerable<WalletDb> _wallets;
        private WalletDb _selectedWallet;

        public override string RejectString => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Cancel).ToUpper();

        public string MustRechargeWithActiveCardString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.MustRechargeActiveCard);

        public string BalanceString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.Wallet);

        public string StoreImage
        {
            get => _storeImage;
            set => SetProperty(ref _storeImage, value);
        }

        public string StoreName
        {
            get => _storeName;
            set => SetProperty(ref _storeName, value);
        }

        public bool GiftVisibility
        {
            get => _giftVisibility;
            set => SetProperty(ref _giftVisibility, value);
        }

        public List<FFImageLoading.Work.ITransformation> Transformations
        {
            get => _transformations;
            set => SetProperty(ref _transformations, value);
        }

        public RechargeWalletViewModel()
        {
            // Set here because AcceptTransactionAction and OnCurrencyChange both query it.
            _database = RealmDatabaseServices.Instance;
        }

        public override void Prepare()
        {
            base.Prepare();
            BackgroundColor = CoreConstants.OrangeLight;
            // Subscribing in Prepare lets card choices made before the view appears still reach
            // OnCardChange.
            _token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<CardChangeMessenger>(OnCardChange);
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            // Depends on RealPrepare having stored _strCurrency earlier in the lifecycle.
            LoadCurrencyCommand.Execute(_strCurrency);
        }

        protected override void RealPrepare(PurchaseStoreModel parameter)
        {
            GiftVisibility = false;
            // Both platforms get a white-bordered circle crop; only the first CircleTransformation
            // argument differs, 40 outside Android and 10 on Android.
            Transformations = Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() != DeviceTypeEnum.Droid ? new List<FFImageLoading.Work.ITransformation> { new CircleTransformation(40d, "#ffffff") } : new List<FFImageLoading.Work.ITransformation> { new CircleTransformation(10d, "#ffffff") };
            TransactionDate = DateTime.Now.ToUniversalTime().ToLocalStringDateFormat(string.Empty, Culture);
            AcceptText = Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.Recharge).ToUpper();
            StoreImage = "res:circular_wallet";
            if (parameter.SelectedCard != null)
            {
                ChangePayFunction(parameter.SelectedCard, true);
            }
            // Only stored here and used later, when ViewCreated triggers LoadCurrencyCommand.
            _strCurrency = parameter.Currency;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Disposing before base teardown stops further card messages from reaching a view
            // model that is being destroyed.
            _token?.Dispose();
            _token = null;
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Each read of this property builds a new command around AcceptTransactionAction.
        /// </summary>
        public IMvxAsyncCommand AcceptTransactionCommand => new MvxAsyncCommand(AcceptTransactionAction);

        public IMvxAsyncCommand CancelTransactionCommand => new MvxAsyncCommand(CancelTransactionAction);

        /// <summary>
        /// Recomputed on every accept from Amount, sanitized for the current Currency, and sent as
        /// the recharge amount.
        /// </summary>
        public decimal _amountDec;

        private async Task AcceptTransactionAction()
        {
            // The card is re-read from the local database by the selected card's id rather than
            // trusting the in-memory model, so status and type checks use the stored values; with
            // no card chosen by Prepare or a CardChangeMessenger, card stays null.
            var card = _selectedCard == null ? null : _database.Execute(realm => realm.Find<CardDbRealm>(Convert.ToInt64(_selectedCard.Id)).ToCardDb());
            // CanPayWithCard shows its own alert on failure, so returning here just stops the
            // flow.
            if (!CanPayWithCard(card)) return;
            _amountDec = GeneralHelper.FormatAmountDecimal(GeneralHelper.Sanitize(Amount, Currency));
            // On iOS an empty amount gets a minimum-amount alert quoting Currency plus " 0.10" and
            // refocuses the field only after OK. On other platforms any failed validation
            // refocuses the field at once, without an alert.
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
            {
                if (string.IsNullOrEmpty(Amount))
                {
                    UserDialogs.Alert(new AlertConfig
                    {
                        Message = string.Format(Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.MinimumAmountLimit), Currency + " 0.10"),
                        OkText = Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Accept),
                        OnAction = () => Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new FocusFieldMessenger(this, false))
                    });
                    return;
                }
                if (!IsValid())
                    return;
            }
            else
            {
                if (!IsValid())
                {
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new FocusFieldMessenger(this, false));
                    return;
                }
            }
            // Item2 carries the credential and is required. When Item1 is true it is sent as-is;
            // otherwise its ICryptoServices digest is sent.
            var auth = await AuthenticationHelper.RequestAuthenticationAsync(GetType());
            if (auth == null || string.IsNullOrEmpty(auth.Item2)) return;
            if (card == null)
            {
                UserDialogs.Alert(Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.Invalid_Card), null, OkText);
                return;
            }
            // Written from inside the closure below and stays false when the service returns null
            // or a false Result.
            var serviceResult = false;
            await ExecuteCommandAsync(() =>
            {
                var result = WalletData.Recharge(new RechargeWalletParamVm
                {
                    Amount = _amountDec,
                    CardId = _selectedCard.Id,
                    CurrencyId = SelectedCurrencyItem.Id,
                    Cvv = Convert.FromBase64String(card.Cvv ?? string.Empty),
                    Lat = Settings.MobileLatitude,
                    Lng = Settings.MobileLongitude,
                    Password = auth.Item1 ? auth.Item2 : Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(auth.Item2)
                });
                if (result == null)
                    return;
                if (result.HasErrors)
                    ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, true);
                serviceResult = result.Result;
            }, true);
            if (serviceResult)
            {
                await UserDialogs.AlertAsync(Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.SuccessfulRecharge), Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.Reload), OkText);
                // Published before closing, so listeners receive the IsWallet and Reload flags
                // while this view model is still open.
                Messenger.Publish(new AmountMessenger(this)
                {
                    IsWallet = true,
                    Reload = true
                });
                // Logs the raw Amount text, not the parsed _amountDec.
                Utilities.SendFirebaseEvent("confirm_recharge", new Dictionary<string, object> { { "amount", Amount }, { "currency", SelectedCurrencyItem?.Symbol } });
                await NavigationService.Close(this);
            }
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure decides which alert is shown. A null
        /// card gets the no-registered-cards message. Card type ids 3 and 4 get
        /// PayWithValidCardString. Any status other than 3 gets the activate-cards message. The
        /// method returns true only when all three checks pass.
        /// </summary>
        private bool CanPayWithCard(CardDb card)
        {
            if (card == null)
            {
                UserDialogs.Alert(Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.NoRegisteredCards), null, OkText);
                return false;
            }
            if (card.CardTypeId == 3 || card.CardTypeId == 4)
            {
                UserDialogs.Alert(PayWithValidCardString, null, OkText);
                return false;
            }
            if (card.StatusId != 3)
            {
                UserDialogs.Alert(MustRechargeWithActiveCardString, Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.ActivateCards), OkText);
                return false;
            }
            return true;
        }

        private async Task CancelTransactionAction()
        {
            await NavigationService.Close(this);
        }

        private void ChangePayFunction(CardModel cardM, bool useCard)
        {
            // Stores the model itself; AcceptTransactionAction later uses only its Id to look the
            // card up again.
            _selectedCard = cardM;
            _useCard = useCard ? 1 : 0;
        }

        private void OnCardChange(CardChangeMessenger obj)
        {
            // Messages without a card are ignored, so the previous selection stays in place.
            if (obj.Card == null) return;
            ChangePayFunction(obj.Card, obj.UseCard);
        }

        private void SelectWallet()
        {
            // Wallets are matched by CurrencyName against the selected currency's Name. When no
            // wallet matches, StoreName keeps its earlier value.
            if (_wallets.IsNotNullOrEmpty())
            {
                _selectedWallet = _wallets.FirstOrDefault(x => x.CurrencyName == SelectedCurrencyItem.Name);
                if (_selectedWallet != null)
                {
                    StoreName = $"{Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.Wallet)} {_selectedWallet.CurrencyName}";
                }
            }
            else
            {
                // Without wallets, the currency whose Id equals Settings.Currency is used, falling
                // back to the first one. If Currencies is empty the label ends with an empty name.
                var currency = Currencies.FirstOrDefault(x => x.Id == Settings.Currency) ?? Currencies.FirstOrDefault();
                StoreName = $"{Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.Wallet)} {currency?.Name}";
            }
        }

        protected override void OnCurrencyChange(int value)
        {
            // Runs before SelectWallet, which reads SelectedCurrencyItem.
            base.OnCurrencyChange(value);
            // An empty wallet table leaves _wallets empty, so the query repeats on every currency
            // change.
            if (!_wallets.IsNotNullOrEmpty())
                _wallets = _database.Execute(realm => realm.All<WalletDbRealm>().ToWalletList());
            SelectWallet();
        }

        /// <summary>
        /// The empty body makes calls to ShowCurrencies do nothing on this screen.
        /// </summary>
        protected override void ShowCurrencies() { }

        /// <summary>
        /// Holds the currency from the navigation parameter between RealPrepare and ViewCreated.
        /// </summary>
        private string _strCurrency;
    }
}
