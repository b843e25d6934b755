/*
 * Account information tab showing the user's name, photo and formatted phone number, all taken
 * from Settings. It offers commands to edit the profile, change the password, read the terms and
 * log out. Editing awaits a ConfigurateModel from EditCustomerViewModel and refreshes name, phone
 * and image from it. Logout asks for confirmation, then calls Settings.DisableAuthentication and
 * opens the login screen with the navigation stack cleared.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Vm;
using FFImageLoading.Transformations;
using Xamarin.Essentials;
using Acr.UserDialogs;
using ZentaTo.Customer.Core.Model;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.ViewModel.Auth;
using ZentaTo.Customer.Core.Model.Messenger;
using MvvmCross.Plugin.Messenger;
using ZentaTo.Customer.Core.Services.Data;

namespace ZentaTo.Customer.Core.ViewModel.Account
{
    public class InfoAccountViewModel : BaseViewModel
    {
        public string EditUserString => Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.EditUser);
        public string PasswordChangeText => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.PasswordChange);
        public string LogoutText => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Logout);
        public string TermsText => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.TermsAndCondition);
        public string ChangePhoneText => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.ChangePhone);
        public string MyAccountText => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.MyAccount);

        public int DownsampleWidth => 300;

        /// <summary>
        /// FFImageLoading circle crops with an orange border: 15 here and 40 in the iOS list. Each
        /// read builds a new list.
        /// </summary>
        public List<FFImageLoading.Work.ITransformation> Transformations =>
            new List<FFImageLoading.Work.ITransformation>
            {
                new FFImageLoading.Transformations.CircleTransformation(15, "#ff9103"),
            };

        public List<FFImageLoading.Work.ITransformation> TransformationsiOS =>
            new List<FFImageLoading.Work.ITransformation>
            {
                new FFImageLoading.Transformations.CircleTransformation(40, "#ff9103"),
            };

        private string _userName;
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        private string _imageUser;
        public string ImageUser
        {
            get => _imageUser;
            set => SetProperty(ref _imageUser, value);
        }

        /// <summary>
        /// Computed on every read with no backing field, so edits must raise its change by hand.
        /// </summary>
        public string PhoneNumberWithCode
        {
            get
            {
                return UserHelper.FormatPhoneNumber();
            }
        }

        public InfoAccountViewModel()
        {
        }

        public override void ViewCreated()
        {
            // The name is joined with a single space, so an empty last name leaves a trailing
            // space.
            UserName = Settings.ClientName + " " + Settings.ClientLastName;
            ImageUser = Settings.Image.UrlForImage(300);
        }

        public IMvxAsyncCommand EditCommand => new MvxAsyncCommand(EditActionCommand);

        public IMvxAsyncCommand TermsCommand => new MvxAsyncCommand(TermsActionCommand);

        public IMvxAsyncCommand LogoutCommand => new MvxAsyncCommand(LogoutAction);

        public IMvxAsyncCommand ChagePasswordCommand => new MvxAsyncCommand(async () => { await NavigationService.Navigate<ChangePasswordViewModel>(); });

        async Task LogoutAction()
        {
            var confirm = await UserDialogs.ConfirmAsync(new ConfirmConfig()
            {
                Title = Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Information),
                Message = Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.CloseSessionV3),
                OkText = OkText,
                CancelText = CancelText
            });
            if (confirm)
            {
                Settings.DisableAuthentication(false);
                // Type gets the same Logout resource value that LogoutText resolves through
                // GetStringResource, but unresolved.
                await NavigationService.Navigate<LoginViewModel, UserModel>(new UserModel { Type = ZentaTo.Resources.Common.Strings.Logout }, CreateNavigationBundle(NavigationModeEnum.ClearAllNew));
            }
        }

        async Task TermsActionCommand()
        {
            await NavigationService.Navigate<TermsAndConditionsViewModel>();
        }

        async Task EditActionCommand()
        {
            // A null result, when the edit screen closes without returning a model, leaves every
            // field as it was.
            var resultado = await NavigationService.Navigate<ConfigurateModel>(typeof(EditCustomerViewModel));
            if(resultado != null)
            {
                UserName = resultado.Name;
                await RaisePropertyChanged(() => PhoneNumberWithCode);
                // SetProperty ignores an equal value. Clearing the image first forces a
                // notification, so the image is shown again even when the URL has not changed.
                ImageUser = null;
                ImageUser = resultado.Image;
            }
        }
    }
}
