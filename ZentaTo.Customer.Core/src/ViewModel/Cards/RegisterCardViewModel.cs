/*
 * Registers a new card or completes the missing number and CVV of a card already stored, switching
 * on whether a card id was supplied (Register). Prepare decides whether a new card becomes the
 * default. RealPrepare switches to edit mode and loads the stored card when an id is present.
 * Saving validates, asks for authentication and then takes one of two paths. Registration encrypts
 * the CVV, calls the service, stores the card locally and optionally runs 3DS authentication
 * followed by a status check. Edit mode sends the missing data and updates the stored CVV.
 * Scanning and the expiration picker only fill the form fields.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FluentValidation.Attributes;
using MvvmCross;
using MvvmCross.Commands;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.iOS.Models;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Account;
using ZentaTo.Customer.Vm;
using Realms;
using ZentaTo.Resources.CatCustomerV3;
using ZentaTo.Customer.Core.Model;
using System.Collections.Generic;
using CommonStrings = ZentaTo.Resources.Common.Strings;
using CustomerStrings = ZentaTo.Resources.Customer.Strings;

namespace ZentaTo.Customer.Core.ViewModel.Cards
{
    [Validator(typeof(RegisterCardViewModelValidator))]
    public class RegisterCardViewModel : BaseCardViewModel
    {
        private string _alias;
        public string Alias
        {
            get => _alias;
            set => SetProperty(ref _alias, value);
        }
        private string _cardHolder;
        public string CardHolder
        {
            get => _cardHolder;
            set => SetProperty(ref _cardHolder, value);
        }
        private string _buttonText;
        public string ButtonText
        {
            get => _buttonText;
            set => SetProperty(ref _buttonText, value);
        }
        /// <summary>
        /// Computed from _cardId, so RealPrepare raises its change notification by hand after the
        /// id is set.
        /// </summary>
        public bool Register => _cardId == 0;
        private string _pan;
        public string Pan
        {
            get => _pan;
            set => SetProperty(ref _pan, value);
        }

        public string SaveChangesString => Utilities.GetStringResource(CustomerStrings.SaveChanges);
        public string MissingDataString => Utilities.GetStringResource(CustomerStrings.MissingData).ToUpper();
        
        /// <summary>
        /// A plain auto-property that raises no change notification when it is assigned.
        /// </summary>
        public string EnterNumberString { get; set; }

        /// <summary>
        /// Whether the saved card is sent as default. Prepare sets it to true only when no stored
        /// card is default, and LoadCardData overwrites it with the stored card's own flag.
        /// </summary>
        private bool _isDefault;

        /// <summary>
        /// Pan starts as the card-number placeholder text; LoadCardData clears it in edit mode.
        /// </summary>
        public override void Prepare()
        {
            ButtonText = AddCardString;
            _database.Execute((realm) => {
                var anyDefault = realm.All<CardDbRealm>().Any(x => x.IsDefault);
                _isDefault = !anyDefault;
            });            
            Pan = CardNumberString;
        }

        protected override void RealPrepare(ScanCardModel parameter)
        {
            base.RealPrepare(parameter);
            // ButtonText is reset here and replaced below only when an existing card id is
            // present.
            ButtonText = AddCardString;

            if (_cardId != 0)
            {
                ButtonText = SaveChangesString;
                EnterNumberString = string.Format(Utilities.GetStringResource(Strings.EnterNumberAndCvv), CardHelper.CutPan(_cardPan));
                LoadCardData();
                DeleteVisibility = true;
            }
            RaisePropertyChanged(() => Register);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // The analytics event records whether the screen is in register or edit mode.
            Utilities.SendFirebaseEvent("navigate_add_card", new Dictionary<string, object>() { { "is_register", Register } });
        }

        private bool _deleteVisibility;
		public bool DeleteVisibility
		{
			get
			{
				return _deleteVisibility;
			}
			set
			{
				SetProperty(ref _deleteVisibility, value);
			}
		}


        #region Commands

        public IMvxAsyncCommand AddCardCommand => new MvxAsyncCommand(AddCardAction);
        public IMvxAsyncCommand ScanCardCommand => new MvxAsyncCommand(ScanCardActionAsync);
        public IMvxCommand<ScanCardModel> ScanCardResultCommand => new MvxCommand<ScanCardModel>(ScanCardResultAction);
        public IMvxAsyncCommand SelectExpirationDateCommand => new MvxAsyncCommand(SelectExpirationDateActionAsync);


        #endregion

        #region Actions 

        /// <summary>
        /// Authentication must return a non-null tuple with a non-empty second item, or the action
        /// stops silently.
        /// </summary>
        private async Task AddCardAction()
        {
            if (!IsValid())
                return;

            Settings.DoHaveAwaitTask = true;
            var auth = await AuthenticationHelper.RequestAuthenticationAsync(GetType());
            if (auth == null || string.IsNullOrEmpty(auth.Item2))
            {
                return;
            }

            if (Register)
            {
                ServiceResult<Tuple<SaveCardVm, byte[]>> result = null;
                var crypt = Mvx.IoCProvider.Resolve<ICryptoServices>();
                // When Item1 is true, Item2 is used as-is; otherwise it is first passed through
                // GetDigest. The derived client key uses that value plus the Base64-decoded Mutant
                // setting.
                var shaPassword = auth.Item1 ? auth.Item2 : crypt.GetDigest(auth.Item2);
                var clientKey = crypt.GetClientCredential(shaPassword, Convert.FromBase64String(Settings.Mutant));
                // Both parts of the client key encrypt the CVV, and the whole key is also passed
                // to RegisterCard.
                byte[] encCvv = crypt.SimpleEncryptWithPassword(Cvv, clientKey.Item1, clientKey.Item2);

                await ExecuteCommandAsync(() =>
                {
                    // Spaces are removed from the number, so "1234 5678" is sent as "12345678".
                    result = CardData.RegisterCard(Alias, CardNumber.Replace(" ", ""), ExpirationDate, CardHolder,
                        encCvv, _isDefault, shaPassword, crypt, clientKey);

                });
                if (result == null)
                    return;

                if (result.HasErrors)
                {
                    // For code 2032 the user is told the card already exists, is sent to the card
                    // list and this view closes.
                    if (result.Exceptions.Any(x => x == 2032))
                    {
                        await UserDialogs.AlertAsync(Utilities.GetStringResource(Strings.ErrorCardExist), null, Utilities.GetStringResource(CommonStrings.Accept));
                        await NavigateCards();
                        await NavigationService.Close(this);
                        return;
                    }
                    ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, true);
                    return;
                }
               
                // The local record takes its CVV from the bytes the service returned (Item2), not
                // from encCvv. The remaining fields come from the form, with the PAN formatted by
                // FormatPan.
                var card = new CardDbRealm
                {
                    Id = result.Result.Item1.Id,
                    StatusId = result.Result.Item1.StatusId,
                    Color = result.Result.Item1.Color,
                    Cvv = Convert.ToBase64String(result.Result.Item2),
                    Bank = result.Result.Item1.Bank,
                    ImageName = result.Result.Item1.CardImg
                };
                var cardId = card.Id;
				// statusId may be replaced after the 3DS check and is returned to the caller in
				// the close result.
				var statusId = card.StatusId;
                card.Alias = Alias;
                card.Pan = CardHelper.FormatPan(CardNumber.Replace(" ", ""));
                card.ExpirationDate = ExpirationDate;
                card.Holder = CardHolder;
                _database.Add(card);

                if (result.Result.Item1.ThreeDsEnabled)
                {
                    // The date is split on '/' into month then year, so "07/27" gives month "07"
                    // and year "27".
                    var expYearMonth = ExpirationDate.Split('/');

                    CardAuthorizationModel authentication = await Mvx.IoCProvider.Resolve<IAuth3DSService>().Authenticate3DS(new TresDSModel
                    {
                        Password = shaPassword,
                        VerificationCode = Convert.ToBase64String(encCvv),
                        ExpirationMonth = expYearMonth[0],
                        ExpirationYear = expYearMonth[1],
                        CardId = cardId,
                        Url = result.Result.Item1.ThreeDsUri,
                        Auth = result.Result.Item1.JwtAuth,
                        CardNumber = CardNumber.Replace(" ", ""),
                    });

                    await Task.Delay(300);
                    if (authentication != null)
                    {
                        if (authentication.ErrorMessage.IsNullOrEmpty())
                        {
                            // The status is refreshed only when the 3DS result refers to the card
                            // just registered. A CheckCard result with data then overwrites both
                            // statusId and the stored record.
                            if (cardId == authentication.Id)
                            {
                                ServiceResult<SaveCardVm> data = null;

                                if (!IsBusy)
                                    IsBusy = true;
                                await ExecuteCommand(() =>
                                {
                                    data = CardData.CheckCard(authentication.Id);
                                });
                                if (IsBusy)
                                    IsBusy = false;

                                if (data != null && data.Result != null)
                                {
                                    statusId = data.Result.StatusId;
                                    _database.Execute((realm) =>
                                    {
                                        card = realm.Find<CardDbRealm>(cardId);
                                        if (card != null)
                                        {
                                            using (var trans = realm.BeginWrite())
                                            {
                                                card.StatusId = statusId;
                                                trans.Commit();
                                            }
                                        }
                                    });
                                }
                            }
                        }
                        else
                        {
                            // An error message from 3DS is only logged as non-fatal, and the
                            // registration status is kept.
                            Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(new Exception("3DSAuthenticationError"), authentication.ErrorMessage);
                        }
                    }
                }
                Utilities.SendFirebaseEvent("save_card", null);

                // The status travels as text in Name, so status 1 becomes "1".
                await NavigationService.Close(this, new ItemModel { Id = cardId,Name = statusId.ToString() });
            }
            else
            {
                ServiceResult<Tuple<bool, byte[]>> result = null;
                await ExecuteCommandAsync(() =>
                {
                    // In edit mode the CVV is passed as entered, together with the whole
                    // authentication tuple.
                    result = CardData.MissingData(_cardId, CardNumber.Replace(" ", ""), Cvv, _isDefault, auth);
                });

                if (result == null)
                    return;
                if (result.HasErrors)
                {
                    // Code 2042 is handled as in the missing-CVV flow: the card is removed once
                    // the alert is accepted.
                    if (result.Exceptions.Any(x => x == 2042))
                    {
                        UserDialogs.Alert(new AlertConfig()
                        {
                            Message = Utilities.GetStringResource(CustomerStrings.TooManyAttempsDeleteCardForSecurity),
                            OkText = OkText,
                            OnAction = async () =>
                            {
                                await RemoveCardFromServiceAsync();
                            }
                        });
                        return;
                    }
                    ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, true);
                    return;
                }
                // The stored CVV is replaced only when the service returns true and a CVV was
                // entered. The view closes either way once there are no errors.
                if (result.Result.Item1 && !string.IsNullOrEmpty(Cvv))
                {
                    _database.Execute((realm) =>
                    {
                        var card = realm.Find<CardDbRealm>(_cardId);
                        realm.Write(() => {
                            card.Cvv = Convert.ToBase64String(result.Result.Item2);

                        });
                    });
                }
                await CloseResultAsync(new ItemModel { Id = _cardId });
            }
        }

        private async Task NavigateCards()
        {
            // On Android the app navigates straight to My Account, opening the cards tab when
            // Wallet is on and Favorites otherwise. Other platforms publish two messages instead.
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
            {
                await NavigationService.Navigate<MyAccountViewModel, ItemModel>(new ItemModel { Id = Settings.Wallet ? (int)MyAccountViewEnum.Cards : (int)MyAccountViewEnum.Favorites });
            }
            else
            {
                // The first message selects the Wallet screen only when both Wallet and
                // SearchPeople are on; the second selects the cards tab when Wallet is on.
                var message = new NavigateMessenger(this)
                {
                    navigateScreen = Settings.Wallet && Settings.SearchPeople ?
    (int)NavigateMyAccountScreenEnum.Wallet : (int)NavigateMyAccountScreenEnum.Favorites
                };
                Messenger.Publish(message);
                //navegar a wallet tab
                var mes = new NavigateCardMessanger(this)
                {
                    navigateScreen = Settings.Wallet ? (int)MyAccountViewEnum.Cards : (int)MyAccountViewEnum.Favorites
                };

                Messenger.Publish(mes);
            }
        }

        private async Task ScanCardActionAsync()
        {
            var result = await CardHelper.ScanCardAsync();
            // The scan result goes through the result command, so a null scan changes nothing.
            ScanCardResultCommand.Execute(result);
        }

        /// <summary>
        /// Fields are filled only when a card number was read. Each other field is overwritten only
        /// when the scan produced a non-empty value, so earlier input is kept.
        /// </summary>
        private void ScanCardResultAction(ScanCardModel scan)
		{
			if(scan != null && !string.IsNullOrEmpty(scan.CardNumber))
			{
                CardNumber = scan.CardNumber;
                if (!string.IsNullOrEmpty(scan.CardExpire))
                {
                    ExpirationDate = scan.CardExpire;
                }
                if(!string.IsNullOrEmpty(scan.CardHolder))
                {
                    CardHolder = scan.CardHolder;
                }
                if (!string.IsNullOrEmpty(scan.Cvv))
                {
                    Cvv = scan.Cvv;
                }
			}
		}

        private async Task SelectExpirationDateActionAsync()
        {
            var result = await GetExpirationDateActionAsync(ExpirationDate);
            // A null or empty picker result keeps the current date.
            if (!string.IsNullOrEmpty(result))
            {
                ExpirationDate = result;
            }
        }
        #endregion

        #region functions

        /// <summary>
        /// Pan and CardNumber are cleared so the number has to be entered again. The other fields
        /// come from the stored Realm card, with the expiration date reformatted by
        /// FormatExpirationdate.
        /// </summary>
        private void LoadCardData()
        { 
            Pan = string.Empty;
            var card = _database.Execute((arg) => { return arg.Find<CardDbRealm>(_cardId).ToCardDb(); });
            ExpirationDate = CardHelper.FormatExpirationdate(card.ExpirationDate);
            CardHolder = card.Holder;
            Alias = card.Alias;
            _isDefault = card.IsDefault;
            CardNumber = string.Empty;
		}

        #endregion
    }
}
