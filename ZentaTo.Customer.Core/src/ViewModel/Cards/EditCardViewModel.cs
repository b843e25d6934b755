/*
 * Lets the user edit a stored card's alias, holder, default flag, expiry date and CVV. It sends
 * the changes to the card service and then mirrors them into the local Realm record. RealPrepare
 * fills the bindable fields and keeps the loaded expiry, the encrypted CVV and the config id in
 * private fields. EditCardAction validates first and asks for authentication only when a CVV was
 * typed or the expiry differs from the loaded one. ShaPassword turns that authentication into a
 * password and an encrypted CVV for EditCard. On success the local record is updated and the view
 * closes with the card id as its result.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using FluentValidation.Attributes;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using Realms;
using System.Linq;
using MvvmCross.Commands;
using ZentaTo.Customer.Core.Services;
using MvvmCross;

#endregion

namespace ZentaTo.Customer.Core.ViewModel.Cards
{
    [Validator(typeof(EditCardViewModelValidator))]
    public class EditCardViewModel : BaseCardViewModel
    {
        private string _alias;
        private string _cardHolder;
        private string _pan;
        private string _image;
        private string _status;
        /// <summary>
        /// Base64 text of the stored encrypted CVV. It is decoded and sent again when only the
        /// expiry changes.
        /// </summary>
        private string _cardCvv;
        /// <summary>
        /// The expiry as loaded in RealPrepare. EditCardAction compares the current expiry against
        /// it to detect a changed date.
        /// </summary>
        private string _originalExpirationDate;

        private bool _isDefault;
        private bool _enabledEdit;
        private bool _defaultVisibility;
        private bool _isExpired;

        private int _statusId;
        /// <summary>
        /// Config id of the loaded card, passed unchanged to EditCard.
        /// </summary>
        private int _configId;

        public string SaveString => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Save);

        public string SetAsDefaultString => Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.SetAsDefault);

        public string Alias
        {
            get => _alias;
            set => SetProperty(ref _alias, value);
        }
        public string CardHolder
        {
            get => _cardHolder;
            set => SetProperty(ref _cardHolder, value);
        }
        public bool IsDefault
        {
            get => _isDefault;
            set => SetProperty(ref _isDefault, value);
        }
        public bool IsExpired
        {
            get => _isExpired;
            set => SetProperty(ref _isExpired, value);
        }
        public string Pan
        {
            get => _pan;
            set => SetProperty(ref _pan, value);
        }
        public string Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }
        public int StatusId
        {
            get => _statusId;
            set => SetProperty(ref _statusId, value);
        }
        public string Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }
        public bool EnabledEdit
        {
            get => _enabledEdit;
            set => SetProperty(ref _enabledEdit, value);
        }
        public int DownsampleWidthX => 300;
        public int DownsampleWidthY => 180;

        public List<ITransformation> Transformations => new List<ITransformation>{ new BlurredTransformation(0.5), new RoundedTransformation(20d, 300, 180) };
    
        public bool DefaultVisibility
        {
            get => _defaultVisibility;
            set => SetProperty(ref _defaultVisibility, value);
        }

        protected override void RealPrepare(ScanCardModel parameter)
        {
            base.RealPrepare(parameter);

            if (_cardId != 0)
            {
                var card = _database.Execute(realm =>
                {
                    var dbCard = realm.Find<CardDbRealm>(_cardId);

                    // Guards the mapping call, so a missing record leaves every field at its
                    // default.
                    if (dbCard == null)
                        return null;

                    return dbCard.ToCardDb();
                });

                if (card != null)
                {
                    Pan = card.Pan.FormatCardNumber();
                    Image = card.ImageName.UrlForImage(150);
                    TextColor = GeneralHelper.ParseStringColor(card.Color);
                    ExpirationDate = CardHelper.FormatExpirationdate(card.ExpirationDate);
                    CardHolder = card.Holder;
                    Alias = card.Alias;
                    IsDefault = card.IsDefault;
                    StatusId = card.StatusId;
                    // The status name depends on both StatusId and whether the formatted expiry
                    // has already passed.
                    Status = CardHelper.GetStatusNameByStatusId(card.StatusId, GeneralHelper.IsCardExpired(ExpirationDate));
                    EnabledEdit = (card.CardTypeId != 4 && card.CardTypeId !=3);
                    HeaderColor = CoreConstants.OrangeDark;
                    DefaultVisibility = card.StatusId == 3;
                    IsExpired = GeneralHelper.IsCardExpired(ExpirationDate);
                    _configId = card.ConfigId;
                    _cardCvv = card.Cvv;
                    _originalExpirationDate = ExpirationDate;
                }
            }
        }


        #region commands

        public IMvxAsyncCommand EditCardCommand => new MvxAsyncCommand(EditCardAction);
        public IMvxAsyncCommand SelectExpirationDateComand => new MvxAsyncCommand(SelectExpirationDateActionAsync);

        #endregion

        #region actions

        private async Task EditCardAction()
        {
            // Stops before any authentication or service call when validation fails.
            if (!IsValid())
                return;

            var navigate = false;

            byte[] encCvv = null;
            var password = string.Empty;

            // Stays null when no CVV was typed and the expiry is unchanged; ShaPassword does not
            // read it in that case.
            Tuple<bool, string> auth = null;
            // This is the expiry as loaded, so a new CVV or a changed expiry in the condition
            // below triggers authentication.
            var expirationDateWithZero = _originalExpirationDate ?? ExpirationDate;
            // Example: with loaded expiry A and no CVV typed, authentication is skipped. Picking a
            // different expiry B, or typing any CVV, triggers it. If no expiry was loaded, the
            // current one is used, so a date change is never detected.
            if (!string.IsNullOrEmpty(Cvv) || ExpirationDate != expirationDateWithZero)
            {
                var authentication = await AuthenticationHelper.RequestAuthenticationAsync(GetType());
                auth = authentication;
                // A cancelled or empty authentication ends the edit without any service call.
                if (auth == null || string.IsNullOrEmpty(auth.Item2))
                    return;
            }

            await ExecuteCommandAsync(() =>
             {
                 // A false return means the error has already been shown, so the edit stops here.
                 if (!ShaPassword(expirationDateWithZero, auth, out encCvv, out password))
                     return;

                 // Alias, holder and default flag are always sent. The password is empty and
                 // encCvv is null when no authentication was needed.
                 var result = CardData.EditCard(Alias, IsDefault, ExpirationDate, CardHolder, password, encCvv, _configId, _cardId);
                 if (result == null)
                     return;

                 if (result.HasErrors)
                 {
                     // To determine if the error is at exceeding the number of attempts, it is
                     // checked if the list of errors contains the error with the exception code = 2042
                     if (result.Exceptions.Any(x => x == 2042))
                     {
                         // The alert's action removes the card through the service once the user
                         // acknowledges the message.
                         UserDialogs.Alert(new Acr.UserDialogs.AlertConfig
                         {
                             Message = Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.TooManyAttempsDeleteCardForSecurity),
                             OkText = OkText,
                             OnAction = async () =>
                             {
                                 await RemoveCardFromServiceAsync();
                             }
                         });
                     }
                     else
                     {
                         ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, true);
                     }
                     return;
                 }
                 // Local changes are written only after the service confirms success, inside a
                 // single write transaction.
                 if (result.Result)
                 {
                     _database.Execute(realm =>
                     {
                         var card = realm.Find<CardDbRealm>(_cardId);
                         realm.Write(() =>
                         {
                             card.Alias = Alias;
                             card.ExpirationDate = ExpirationDate;
                             card.Holder = CardHolder;
                             // IsDefault is assigned only when it differs from the stored value.
                             if (card.IsDefault != IsDefault)
                                 card.IsDefault = IsDefault;

                             // The stored CVV is replaced only when a new one was typed; an
                             // expiry-only change keeps the existing value.
                             if (!string.IsNullOrEmpty(Cvv))
                             {
                                 card.Cvv = Convert.ToBase64String(encCvv);
                             }
                         });
                     });
                     navigate = true;
                 }
             });


            if (navigate)
            {
                // Callers such as the denied-card screen look for an ItemModel with a non-zero Id
                // to detect a successful edit.
                await CloseResultAsync(new ItemModel { Id = _cardId });
            }

        }

        private async Task SelectExpirationDateActionAsync()
        {
            var expDate = await GetExpirationDateActionAsync(ExpirationDate);

            // An empty result, such as a cancelled picker, keeps the current expiry.
            if (!string.IsNullOrEmpty(expDate))
            {
                ExpirationDate = expDate;
            }
        }

        /// <summary>
        /// Derives the password and encrypted CVV for EditCard from the authentication tuple. It
        /// returns false only when an expiry change has no stored CVV to pair with.
        /// </summary>
        private bool ShaPassword(string expDate, Tuple<bool, string> auth, out byte[] enCvv, out string password)
        {
            enCvv = null;
            password = string.Empty;

            if (!string.IsNullOrEmpty(Cvv))
            {
                // A typed CVV is encrypted together with the secret. auth is set at this point
                // because typing a CVV always triggers authentication first.
                var tuple = CardHelper.EncryptPasswordAndCvv(auth.Item2, Cvv, auth.Item1);
                password = tuple.Item1;
                enCvv = tuple.Item2;
                return true;
            }
            // If the CVV is not entered and the expiry date changes, the CVV stored in the database is sent again
            if (ExpirationDate != expDate)
            {
                if (!string.IsNullOrEmpty(_cardCvv))
                {
                    // When Item1 is true the secret is used as is; otherwise its digest from
                    // ICryptoServices is sent.
                    password = auth.Item1 ? auth.Item2 : Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(auth.Item2);
                    enCvv = Convert.FromBase64String(_cardCvv);
                    return true;
                }

                // Without a stored CVV the expiry change cannot be sent, so an error is shown and
                // EditCard is skipped.
                ValidationHandler.Instance.ShowErrors(new List<string>
                {
                    Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.ImpossibleEncryptDataLoginAgain)
                }, 1, false);

                return false;

            }

            // Reached when no CVV was typed and the expiry is unchanged. The password stays empty
            // and the CVV null, which covers edits that need no authentication.
            return true;
        }

        #endregion
    }
}
