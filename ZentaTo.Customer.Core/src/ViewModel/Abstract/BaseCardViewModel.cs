/*
 * Base view model for card screens. RealPrepare takes a ScanCardModel, fills the card number,
 * expiry and CVV fields, and reads the stored PAN from the local Realm database by card id. When
 * the view is created it loads the bank configuration from the card service to set header colors,
 * bank image and call-center number. Commands let the user pick an expiry date in a dialog, delete
 * the card (on the server first, then in Realm) and close with an ItemModel result. _cardId is set
 * in RealPrepare and used by the bank load, deletion and close result; an id of 0 skips the bank
 * load.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.iOS.Models;
using ZentaTo.Customer.Vm;
using ZentaTo.Resources;
using Realms;

namespace ZentaTo.Customer.Core.ViewModel.Abstract
{
    public abstract class BaseCardViewModel : BaseViewModel<ScanCardModel, ItemModel>
    {
        public string AliasString => Utilities.GetStringResource(Resources.Customer.Strings.Alias);
        public string HolderString => Utilities.GetStringResource(Resources.Customer.Strings.CardHolder);
        public string CardNumberString => Utilities.GetStringResource(Resources.Customer.Strings.CardNumber);
        public string ExpirationDateString => Utilities.GetStringResource(Resources.Customer.Strings.ExpirationDate);
        public string CVVString => "Cvv";
        public string AddCardString => Utilities.GetStringResource(Resources.Customer.Strings.AddCard);
        public string MonthString => Utilities.GetStringResource(Resources.Common.Strings.Month);
        public string YearString => Utilities.GetStringResource(Resources.Common.Strings.Year);
        public string SelectString => Utilities.GetStringResource(Resources.Common.Strings.Select);
        public string BankString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.BankNeeds);

        public string DeleteCardString => Utilities.GetStringResource(Resources.CatCustomerV3.Strings.DeleteCard);
        public string MyBalanceString => Utilities.GetStringResource(Resources.Customer.Strings.MyBalance);

        private string _cardNumber;
        public string CardNumber
        {
            get => _cardNumber;
            set => SetProperty(ref _cardNumber, value);
        }

        private string _expirationDate;
        public string ExpirationDate
        {
            get => _expirationDate;
            set => SetProperty(ref _expirationDate, value);
        }

        private string _cvv;
        public string Cvv
        {
            get => _cvv;
            set => SetProperty(ref _cvv, value);
        }

        private bool _visibleBank;
        public bool VisibleBank
        {
            get => _visibleBank;
            set => SetProperty(ref _visibleBank, value);
        }

        /// <summary>
        /// Stays 0 when no id was passed, and 0 means "no saved card": LoadBankConfigAction does
        /// nothing for it.
        /// </summary>
        protected int _cardId;
        /// <summary>
        /// Read from Realm in RealPrepare; it stays null if no row matches _cardId.
        /// </summary>
        protected string _cardPan;

        protected RealmDatabaseServices _database;

        private Color _textColor;
        public Color TextColor
        {
            get => _textColor;
            set => SetProperty(ref _textColor, value);
        }

        private Color _headerColor;
        public Color HeaderColor
        {
            get => _headerColor;
            set => SetProperty(ref _headerColor, value);
        }

        private string _stHeaderColor;
        public string StringHeaderColor
        {
            get => _stHeaderColor;
            set => SetProperty(ref _stHeaderColor, value);
        }
        private string _bankImage;
        public string BankImage
        {
            get => _bankImage;
            set => SetProperty(ref _bankImage, value);
        }

        private string _phoneNumber;
        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }

        public bool CallBank => !string.IsNullOrEmpty(PhoneNumber);

        private MvxSubscriptionToken _tokenClose;
        public BaseCardViewModel()
        {
            _database = RealmDatabaseServices.Instance;
            // The field is always null inside the constructor, so this subscribes once. Keeping
            // the token keeps the subscription alive, and ViewDestroy disposes it to unsubscribe.
            // Any NavigateMessenger message closes this view, whatever it contains.
            _tokenClose = _tokenClose ?? Messenger.Subscribe<NavigateMessenger>(OnCloseView);
        }

        private void OnCloseView(NavigateMessenger w)
        {
            NavigationService.Close(this);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            _tokenClose?.Dispose();
            _tokenClose = null;
            base.ViewDestroy(viewFinishing);
        }

        protected override void RealPrepare(ScanCardModel parameter)
        {
            // With a null parameter no field is set, and _cardId stays 0.
            if (parameter == null)
            {
                return;
            }
            if (parameter.Id != 0)
            {
                _cardId = parameter.Id;
                // Only Pan is read inside the callback. A missing row leaves _cardPan null, and
                // the delete prompt then shows an empty string.
                _database.Execute((realm) =>
                {
                    var card = realm.Find<CardDbRealm>(_cardId);
                    if (card != null)
                    {
                        _cardPan = card.Pan;
                    }
                });
            }
            if (parameter.Name.IsNotNullOrEmpty())
            {
                // Spaces are removed before formatting, so an already grouped number such as "4111
                // 1111" is not grouped twice.
                CardNumber = parameter.Name.Replace(" ", "").FormatCardNumber();
            }
            if (parameter.CardExpire.IsNotNullOrEmpty())
            {
                ExpirationDate = parameter.CardExpire.FormatExpirationdate();
            }

            if (parameter.Cvv.IsNotNullOrEmpty())
            {
                // The CVV is kept as given.
                Cvv = parameter.Cvv;
            }
        }

        public override void ViewCreated()
        {
            // These are the defaults. A successful bank load replaces them and an error response
            // turns the header gray, so for card id 0 they are what the user sees.
            HeaderColor = CoreConstants.OrangeDark;
            StringHeaderColor = CoreConstants.StringOrangeColor;
            TextColor = Color.FromArgb(255, 255, 255);
            LoadBankConfigCommand.Execute();
        }

        /// <summary>
        /// Each read builds a new command instance.
        /// </summary>
        public IMvxAsyncCommand LoadBankConfigCommand => new MvxAsyncCommand(LoadBankConfigAction);

        async Task LoadBankConfigAction()
        {
            if (_cardId != 0)
            {
                ServiceResult<BankConfigResultVm> result = null;
                await ExecuteCommandAsync(() =>
                {
                    result = CardData.BankConfiguration(_cardId);
                });
                // If the service call produced no result, the current colors and bank fields stay
                // as they are.
                if (result == null)
                {
                    return;
                }
                if (!result.HasErrors)
                {
                    BankConfigResultVm card = result.Result;
                    HeaderColor = GeneralHelper.ParseStringColor(card.Color);
                    StringHeaderColor = card.Color;
                    // When the bank gives no text color, the text falls back to black.
                    TextColor = GeneralHelper.ParseStringColor(card.TextColor ?? "#000000");
                    BankImage = card.Image.UrlForImage(300);
                    VisibleBank = true;
                    PhoneNumber = result.Result.CallCenter;
                    // CallBank is derived from PhoneNumber and has no setter, so its change must
                    // be raised explicitly.
                    await RaisePropertyChanged(() => CallBank);
                }
                else
                {
                    HeaderColor = CoreConstants.GrayColor;
                    StringHeaderColor = CoreConstants.StringGrayColor;
                    VisibleBank = false;
                }
            }
        }

        public IMvxAsyncCommand CloseViewCommand => new MvxAsyncCommand(CloseViewAction);

        protected async Task<string> GetExpirationDateActionAsync(string expirationDate)
        {
            // If no usable month and year can be read, the picker starts from today. For example,
            // "05/2027" gives 1 May 2027.
            var defaultSelectedDate = DateTime.Today;
            if (!string.IsNullOrEmpty(expirationDate))
            {
                // The month comes from the first two characters and the year from after '/'. A
                // failed parse gives 0, so an invalid month or year keeps today's date.
                int.TryParse(expirationDate.Substring(0, 2), out var month);
                int.TryParse(expirationDate.Substring(expirationDate.IndexOf('/') + 1), out var year);
                if (month > 0 && month <= 12 && year > 0)
                {
                    defaultSelectedDate = new DateTime(year, month, 1);
                }
            }
            // The selected, minimum and maximum dates are all moved back one month. For "05/2027"
            // the picker starts at April 2027, and its range runs from a month before today to 119
            // months after today.
            var datePromptResult = await UserDialogs.ExpirationDatePromptAsync(new ExpirationDatePromptConfig
            {
                SelectedDate = defaultSelectedDate.AddMonths(-1),
                Title = Utilities.GetStringResource(Resources.Customer.Strings.ExpirationDate),
                CancelText = Utilities.GetStringResource(Resources.Common.Strings.Cancel),
                OkText = Utilities.GetStringResource(Resources.Common.Strings.Accept),
                MinimumDate = DateTime.Today.AddMonths(-1),
                MaximumDate = DateTime.Today.AddMonths(120).AddMonths(-1)
            });
            if (datePromptResult.Ok)
            {
                return GetMonthAndYear(datePromptResult.Value);
            }
            // A cancelled picker returns an empty string, not the old value.
            return string.Empty;
        }

        /// <summary>
        /// Single-digit months are padded to two digits, so March 2027 becomes "03/2027" and
        /// December becomes "12/2027". The year keeps all its digits.
        /// </summary>
        string GetMonthAndYear(DateTime value)
        {
            if (value.Month.ToString().Length != 1)
            {
                return $"{value.Month}/{value.Year}";
            }
            else
            {
                return $"0{value.Month}/{value.Year}";
            }
        }

        public IMvxAsyncCommand<bool> DeleteCardCommand => new MvxAsyncCommand<bool>(DeleteCardAction);

        /// <summary>
        /// ZentaTo cards get a generic prompt; other cards name their PAN, with an empty string if
        /// none was found.
        /// </summary>
        async Task DeleteCardAction(bool isZentaToCard)
        {
            var confirm = await UserDialogs.ConfirmAsync(new ConfirmConfig
            {
                Title = Utilities.GetStringResource(Resources.CatCustomerV3.Strings.DeleteCard),
                Message = isZentaToCard ? Utilities.GetStringResource(Resources.Customer.Strings.SureToDeleteCard) : string.Format(Utilities.GetStringResource(Resources.Customer.Strings.DeleteCardConfirmation), _cardPan ?? string.Empty),
                OkText = Utilities.GetStringResource(Resources.Common.Strings.Remove),
                CancelText = Utilities.GetStringResource(Resources.Common.Strings.Cancel)
            });
            // Declining the prompt changes nothing.
            if (confirm)
            {
                await RemoveCardFromServiceAsync();
            }
        }

        /// <summary>
        /// The card is deleted on the server first. Errors are shown through ValidationHandler and
        /// the local row is kept. Only a true result deletes the Realm row and closes with the card
        /// id and the name "Deleted". A false result leaves the view open.
        /// </summary>
        protected async Task RemoveCardFromServiceAsync()
        {
            ServiceResult<bool> result = null;
            await ExecuteCommandAsync(() =>
            {
                result = CardData.DeleteCard(_cardId);
            });
            if (result == null)
            {
                return;
            }
            if (result.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, true);
                return;
            }
            if (result.Result)
            {
                _database.Delete<CardDbRealm>(_cardId);
                await CloseResultAsync(new ItemModel { Id = _cardId, Name = "Deleted" });
            }
        }

        /// <summary>
        /// Closes with Id 0 instead of the card id, which sets it apart from the deletion result.
        /// </summary>
        public virtual async Task CloseViewAction()
        {
            await CloseResultAsync(new ItemModel { Id = 0 });
        }

        public IMvxAsyncCommand ShowCvvHelpCommand => new MvxAsyncCommand(ShowCvvHelpCommandAsync);

        async Task ShowCvvHelpCommandAsync()
        {
            await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources.CatCustomerV3.Strings.CvvHelp));
        }
    }
}
