/*
 * Lets the user set a new password after a forgot-password code has been checked. RealPrepare
 * takes the token string that ForgotPasswordViewModel passes in. ChangePasswordActionAsync
 * validates the form and sends a digest of the new password together with that token. When the
 * service confirms the change, an alert is shown whose OK action goes back to login. The back
 * command goes to login too, and in both cases the stored fingerprint password is cleared first.
 */
using System.Threading.Tasks;
using FluentValidation.Attributes;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Models;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Auth;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Resources.CatCustomerV3;
using Acr.UserDialogs;

namespace ZentaTo.Customer.Core.ViewModel.ForgotPassword
{
    [Validator(typeof(ResetPasswordViewModelValidator))]
    public class ResetPasswordViewModel : BaseViewModel<StringModel>
    {
        #region Variables

        private string _password;
        private string _verifyPassword;
        private string _authToken;

        #endregion

        #region Properties

        public string HeaderText => Utilities.GetStringResource(Strings.EnterNewPassword);
        public string PasswordText => Utilities.GetStringResource(Strings.NewPassword);
        public string RepeatPasswordText => Utilities.GetStringResource(Strings.RepeatNewPassword);
        public string ChangeText => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.PasswordChange);

        public string Password
        {
            get => _password;
            set
            {
                // Assigns and raises change notification directly, so the change is raised even
                // when the value is the same.
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        public string VerifyPassword
        {
            get => _verifyPassword;
            set
            {
                _verifyPassword = value;
                RaisePropertyChanged(() => VerifyPassword);
            }
        }

        /// <summary>
        /// The change button is always enabled; IsValid does the checking when the command runs.
        /// </summary>
        public bool ChangeEnabled => true;
        #endregion

        #region Methods

        /// <summary>
        /// Keeps the token that the reset call needs.
        /// </summary>
        protected override void RealPrepare(StringModel parameter) => _authToken = parameter.StringValue;

        #endregion

        #region Interactions and Commands

        public IMvxAsyncCommand ChangePasswordCommand => new MvxAsyncCommand(ChangePasswordActionAsync);

        /// <summary>
        /// Back skips earlier screens and goes straight to login.
        /// </summary>
        public override IMvxAsyncCommand BackCommand => new MvxAsyncCommand(NavigateToLoginAsync);

        private async Task ChangePasswordActionAsync()
        {
            if (!IsValid()) return;

            ServiceResult<bool> serviceResult = null;
            // Sends the password as the digest that ICryptoServices makes, not as plain text,
            // together with the token.
            await ExecuteCommandAsync(() => serviceResult = ClientData.ForgotPasswordReset(Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(Password), _authToken));

            if (serviceResult is null) return;
            if (serviceResult.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(serviceResult.Errors, serviceResult.Severiry, ups: true);
                return;
            }

            // Only a true result shows the success alert; a false result without errors does
            // nothing.
            if (serviceResult.Result)
            {
                UserDialogs.Alert(new AlertConfig { Message = Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.PasswordChangeSuccess),
                    OkText = OkText, OnAction = async () =>  await NavigateToLoginAsync() });
            }
        }

        private async Task NavigateToLoginAsync()
        {
            // Clears the saved fingerprint password before opening login with the ClearAllNew
            // navigation mode.
            Settings.FingerPrintPassword = string.Empty;
            await NavigationService.Navigate<LoginViewModel>(CreateNavigationBundle(NavigationModeEnum.ClearAllNew));
        }

        #endregion
    }
}
