/*
 * Lets the user supply the missing CVV of a stored card, verified either by typing a password or
 * by a fingerprint that fills in a saved password. When the view is created, the fingerprint
 * prompt starts on its own if it is configured. Saving encrypts the password and CVV together and
 * sends them to the card service. On success, the encrypted CVV is written into the local Realm
 * record, the card is marked active, and the view closes with the card id. Service error codes can
 * instead delete the card, reset the password field or just show the errors.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using FluentValidation.Attributes;
using MvvmCross.Commands;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Auth;
using Realms;
using ZentaTo.Resources.CatCustomerV3;
using CommonStrings = ZentaTo.Resources.Common.Strings;
using CustomerStrings = ZentaTo.Resources.Customer.Strings;

namespace ZentaTo.Customer.Core.ViewModel.Cards
{
    [Validator(typeof(MissingCvvCardViewModelValidator))]
    public class MissingCvvCardViewModel : BaseCardViewModel
    {
        /// <summary>
        /// The heading is upper-cased from the localized resource.
        /// </summary>
        public string CvvVerificationString => Utilities.GetStringResource(Strings.CvvVerification).ToUpper();
        public string PasswordString => Utilities.GetStringResource(CommonStrings.Password);
        public string PutFingerPrintString => Utilities.GetStringResource(CustomerStrings.PutFingerPrint);
        public string FaceIdText => Utilities.GetStringResource(CustomerStrings.FacialRecognition);
        public string VerificateString => Utilities.GetStringResource(CommonStrings.Verify);
        public string WhereCvvString => Utilities.GetStringResource(Strings.WhereCvv);
		private string _password;
		private string _infoString;
        private bool _passwordVisibility;
        public string InfoString
		{
			get
			{
				return _infoString;
			}
			set
			{
				SetProperty(ref _infoString, value);
			}
		}

		public string Password
		{
			get
			{
				return _password;
			}
			set
			{
				SetProperty(ref _password, value);
			}
		}

        /// <summary>
        /// True means the user types the password; false means the fingerprint has supplied it. The
        /// setter also raises FingerPrintVisibility because that getter reads this value.
        /// </summary>
        public bool PasswordVisibility
        {
            get
            {
                return _passwordVisibility;
            }
            set
            {
                SetProperty(ref _passwordVisibility, value);
                RaisePropertyChanged(() => FingerPrintVisibility);
            }
        }

        /// <summary>
        /// The fingerprint option shows only when the availability flag equals 1, a saved
        /// fingerprint password exists and password entry is currently shown.
        /// </summary>
        public bool FingerPrintVisibility 
        {
            get
            {
                return Settings.FingerPrintAvailable == 1 && Settings.FingerPrintPassword != string.Empty && PasswordVisibility;
            }
        }

		/// <summary>
		/// The base call sets the card fields, including _cardPan. The view then starts in password
		/// mode with a message built from the shortened PAN.
		/// </summary>
		protected override void RealPrepare(ScanCardModel parameter)
		{
            base.RealPrepare(parameter);
            PasswordVisibility = true;
            InfoString = string.Format(Utilities.GetStringResource(Strings.CompleteCvv), CardHelper.CutPan(_cardPan));
		}

        /// <summary>
        /// The same two settings that gate FingerPrintVisibility trigger the prompt. Going through
        /// ICommand.Execute makes the call void, so the fingerprint task is not awaited here.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();
            if (Settings.FingerPrintAvailable == 1 && Settings.FingerPrintPassword != string.Empty)
                ((ICommand)FingerPrintCommand).Execute(false);
        }


		#region Commands

		/// <summary>
		/// Each read of these properties creates a new command object.
		/// </summary>
		public IMvxAsyncCommand SaveCvvCommand => new MvxAsyncCommand(SaveCvvAction);
        public IMvxAsyncCommand FingerPrintCommand => new MvxAsyncCommand(FingerPrintActionAsync);

		#endregion


		#region actions

		private async Task SaveCvvAction()
        {
            if (!IsValid())
                return;
            
            // The third argument is true when the fingerprint supplied the password. The tuple's
            // first item is sent as the password and its second as the encrypted CVV.
            var encPassword = CardHelper.EncryptPasswordAndCvv(Password, Cvv, !PasswordVisibility);

            // A null tuple means encryption failed. Pressing OK sends the user to login and clears
            // the navigation stack.
            if(encPassword == null){
                UserDialogs.Alert(new AlertConfig()
                {
                    Message = Utilities.GetStringResource(CustomerStrings.ImpossibleEncryptDataLoginAgain),
                    OkText = OkText,
                    OnAction = async () =>
                    {
                        await NavigationService.Navigate<LoginViewModel>(CreateNavigationBundle(NavigationModeEnum.ClearAllNew));
                    }
                });
                return;
            }

            string shaPassword = encPassword.Item1;
            byte[] encCvv = encPassword.Item2;
            ServiceResult<bool> result = null;
            // result is assigned only inside the delegate, so if it is still null afterwards the
            // action ends without any message.
            await ExecuteCommandAsync(() =>
            {
                result = CardData.MissingCvv(_cardId, shaPassword, encCvv);
            });
            if (result == null)
                return;
            
            if (result.HasErrors)
            {
                // For service code 2042 the card is removed through the service once the alert is
                // accepted. No other errors are shown.
                if (result.Exceptions.Any(x => x == 2042))
                {
                    UserDialogs.Alert(new AlertConfig()
                    {
                        Message = Utilities.GetStringResource(CustomerStrings.TooManyAttempsDeleteCardForSecurity),
                        OkText = Utilities.GetStringResource(CommonStrings.Accept),
                        OnAction = async () =>
                        {
                            await RemoveCardFromServiceAsync();
                        }
                    });
                    return;
                }
                // For code 2046 the view goes back to typed-password mode and clears the password.
                // The errors are still shown below.
                if (result.Exceptions.Any(x => x == 2046))
                {
                    PasswordVisibility = true;
                    Password = string.Empty;
                }
                 
                ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, true);
                return;
            }
            // The local store is updated only when the service returns true; a false result leaves
            // the view open with nothing changed.
            if (result.Result)
            {
                _database.Execute((realm) =>
                {
                    var card = realm.Find<CardDbRealm>(_cardId);
                    if (card != null)
                    {
                        realm.Write(() =>
                        {
                            // The stored value is the Base64 form of the same encrypted bytes that
                            // were sent to the service.
                            card.Cvv = Convert.ToBase64String(encCvv);
                            // Once the code is stored the card is active again.
                            card.StatusId = (int)CardStatusEnum.Active;
                        });
                    }
                });
                // The view closes even when no local record was found for _cardId.
                await CloseResultAsync(new ItemModel { Id = _cardId });
            }
        }

        /// <summary>
        /// Item1 of the result reports success and Item2 is passed to the failure handler. On
        /// success the saved fingerprint password is split on ';' and its second segment becomes
        /// Password. Setting PasswordVisibility to false makes the save encrypt in fingerprint
        /// mode.
        /// </summary>
        private async Task FingerPrintActionAsync()
        {
            var result = await AuthenticationHelper.RequireFingerprintAsync();

            if (result.Item1)
            {
                PasswordVisibility = false;
                string[] split = Settings.FingerPrintPassword.Split(new char[] { ';' });
                Password = split[1];
            }
            else{
                AuthenticationHelper.FingerPrintAuthFailed(result.Item2);
            }

        }
        #endregion
    }
}
