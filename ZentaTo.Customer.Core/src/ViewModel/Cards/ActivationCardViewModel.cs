/*
 * Drives entry of a four-digit SMS code that activates a card. Typing sets CodeSms, whose setter
 * copies each character into one of four display slots (a dash when empty), raises change notices
 * for them and submits the code automatically once four characters are present. Activation calls
 * CardData.ActivateCard. On success it marks the local Realm record active, logs an event and
 * closes with the card id. On failure it either alerts and removes the card or clears the code and
 * shows the last error.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Realms;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Resources.CatCustomerV3;

namespace ZentaTo.Customer.Core.ViewModel.Cards
{
    public class ActivationCardViewModel : BaseCardViewModel
    {
        public string PendingActivationString => Utilities.GetStringResource(Strings.PendingActivation).ToUpper();
        public string InfoSendedCodeString => Utilities.GetStringResource(Strings.InfoSendedCode);
        public string InfoCheckCodeString => Utilities.GetStringResource(Strings.InfoCheckCode);
        public string CodeResendedString => Utilities.GetStringResource(Strings.BanckCodeSended);
        public string RequestString => Utilities.GetStringResource(Strings.Request);
        public string ClientServiceText => Utilities.GetStringResource(Strings.ClientService);
        public string FindActivationCodeText => Utilities.GetStringResource(Strings.FindActivationCode);
        public string ActivationCodeMessageString => Utilities.GetStringResource(Strings.ActivationCodeMessage);

        /// <summary>
        /// Shared by UpdateDigits, which writes it, and DigitOne to DigitFour, which read it. A "-"
        /// marks a position not yet typed.
        /// </summary>
        private readonly string[] _digits = { "-", "-", "-", "-" };
        private string _errorText;

        public string ErrorText
        {
            get => _errorText;
            set
            {
                SetProperty(ref _errorText, value);
            }
        }

        private string _codeSms;

        public string CodeSms
        {
            get => _codeSms;
            set
            {
                SetProperty(ref _codeSms, value);

                // Because every assignment runs this, the reset to empty in the error path also
                // redraws all four slots as dashes.
                UpdateDigits();
            }
        }

        public string DigitOne => _digits[0];
        public string DigitTwo => _digits[1];
        public string DigitThree => _digits[2];
        public string DigitFour => _digits[3];
        /// <summary>
        /// The WhatsApp help option appears only when a contact phone is configured.
        /// </summary>
        public bool ShowContactWhatsApp => Settings.ContactPhone.IsNotNullOrEmpty();
        /// <summary>
        /// Each read builds a new command, and UpdateDigits executes activation through this
        /// property.
        /// </summary>
        public IMvxAsyncCommand ActivateCardCommand => new MvxAsyncCommand(ActivateCardActionAsync);
        public IMvxAsyncCommand QuestionCommand => new MvxAsyncCommand(QuestionAction);
        public IMvxCommand ChatWhatsappCommand => new MvxCommand(ChatWhatsappAction);

        public ActivationCardViewModel()
        {
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            Utilities.SendFirebaseEvent("navigate_activate_card_code", null);
            Settings.DoHaveAwaitTask = true;
        }

        private async Task ActivateCardActionAsync()
        {
            // Cleared first so an earlier failure's message is not shown during a new attempt.
            ErrorText = string.Empty;

            ServiceResult<bool> result = null;

            await ExecuteCommandAsync(() =>
            {
                result = CardData.ActivateCard(_cardId, CodeSms);
            }, true);

            // The result stays null if the delegate never assigned it, and that case ends here
            // with no message.
            if (result == null)
                return;

            if (result.HasErrors)
            {
                // Code 2042 takes priority over any other error. The entered code is kept, and on
                // accept the card is removed.
                if (result.Exceptions.Any(x => x == 2042))
                {
                    UserDialogs.Alert(new AlertConfig
                    {
                        Message = Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.TooManyAttempsDeleteCardForSecurity),
                        OkText = Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Accept),
                        OnAction = async () =>
                        {
                            await RemoveCardFromServiceAsync();
                        }
                    });
                }
                else
                {
                    CodeSms = string.Empty;
                    // Only the last reported error is shown.
                    ErrorText = result.Errors.LastOrDefault();
                }
            }
            else
            {
                // A call without errors whose Result is false leaves the screen as it is, with no
                // message.
                if (result.Result)
                {
                    // The Realm record changes inside Write because Realm objects can only be
                    // modified within a write transaction.
                    _database.Execute(realm =>
                    {
                        var card = realm.Find<CardDbRealm>(_cardId);

                        realm.Write(() =>
                        {
                            card.StatusId = (int)CardStatusEnum.Active;
                        });
                    });

                    Utilities.SendFirebaseEvent("activate_card", null);

                    // Returns the card id so the caller can tell which card was activated.
                    await CloseResultAsync(new ItemModel
                    {
                        Id = _cardId
                    });
                }
            }
        }

        private void UpdateDigits()
        {
            // For example, CodeSms "37" fills the slots "3", "7", then the second loop adds "-",
            // "-".
            for (var i = 0; i < CodeSms.Length; i++)
            {
                _digits[i] = CodeSms[i].ToString();
            }

            for (var i = CodeSms.Length; i < 4; i++)
            {
                _digits[i] = "-";
            }

            RaisePropertyChanged(() => DigitOne);
            RaisePropertyChanged(() => DigitTwo);
            RaisePropertyChanged(() => DigitThree);
            RaisePropertyChanged(() => DigitFour);

            // Reaching four characters submits the code by itself, so no separate confirm action
            // is needed.
            if (CodeSms.Length == 4)
            {
                ActivateCardCommand.Execute();
            }
        }

        private async Task QuestionAction()
        {
            await NavigationService.Navigate<InfoActivationCardViewModel>();
        }

        private void ChatWhatsappAction()
        {
            Utilities.SendFirebaseEvent("need_help_card", null);
            // Opens WhatsApp to the configured contact with the localized activation-code message
            // prefilled.
            Mvx.IoCProvider.Resolve<IDeviceServices>().SendToWhatsApp(Settings.ContactPhone, ActivationCodeMessageString);
        }
    }
}
