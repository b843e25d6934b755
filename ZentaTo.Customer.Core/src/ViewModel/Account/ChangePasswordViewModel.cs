/*
 * Changes the user's password, with the current password coming either from a typed field or from
 * a stored fingerprint credential. Prepare starts in typed mode, and ViewCreated can start a
 * fingerprint prompt at once. A successful fingerprint check switches PasswordVisibility off and
 * fills passFinger, so ChangePasswordActionAsync sends that value instead of a digest of
 * OldPassword. Once the server reports success, the code refreshes the stored fingerprint
 * credential and re-encrypts every saved card CVV from a key built from the old digest to one
 * built from the new. It then shows an alert whose OK button closes the view.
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
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.Validators;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Resources.CatCustomerV3;

namespace ZentaTo.Customer.Core.ViewModel.Account
{
    [Validator(typeof(ChangePasswordViewModelValidator))]
    public class ChangePasswordViewModel : BaseViewModel
    {
        string _oldPassword;

        string _password;

        string _verifyPassword;

        bool _passwordVisibility = false;

        public string HeaderText
        {
            get
            {
                return Utilities.GetStringResource(Strings.PutYourCurrentPasswordToChange);
            }
        }

        public string OldPasswordText
        {
            get
            {
                return Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.CurrentPassword);
            }
        }

        public string PasswordText
        {
            get
            {
                return Utilities.GetStringResource(Strings.NewPassword);
            }
        }

        public string RepeatPasswordText
        {
            get
            {
                return Utilities.GetStringResource(Strings.RepeatNewPassword);
            }
        }

        public string ChangeText
        {
            get
            {
                return Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.PasswordChange);
            }
        }

        public string PutFingerPrintString
        {
            get
            {
                return Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.PutFingerPrint);
            }
        }

        public string FaceIdText
        {
            get
            {
                return Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.FacialRecognition);
            }
        }

        public string OldPassword
        {
            get
            {
                return _oldPassword;
            }
            set
            {
                _oldPassword = value;
                RaisePropertyChanged(() => OldPassword);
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
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        public string VerifyPassword
        {
            get
            {
                return _verifyPassword;
            }
            set
            {
                _verifyPassword = value;
                RaisePropertyChanged(() => VerifyPassword);
            }
        }

        /// <summary>
        /// The setter also raises FingerPrintVisibility, because that getter reads this value and a
        /// bound view would otherwise keep a stale result.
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
        /// True only when fingerprint support is 1, a credential is stored and the password fields
        /// are still shown, so the option goes away once a fingerprint check has succeeded.
        /// </summary>
        public bool FingerPrintVisibility
        {
            get
            {
                return Settings.FingerPrintAvailable == 1 && Settings.FingerPrintPassword != string.Empty && PasswordVisibility;
            }
        }


        public bool ChangeEnabled
        {
            get
            {
                return true;
            }
        }

        public override void Prepare()
        {
            PasswordVisibility = true;
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            // Checks the same condition as FingerPrintVisibility without the visibility part, so
            // the fingerprint prompt appears as soon as the view exists whenever a credential is
            // stored.
            if (Settings.FingerPrintAvailable == 1 && Settings.FingerPrintPassword != string.Empty)
            {
                FingerPrintCommand.Execute(false);
            }
        }

        public IMvxAsyncCommand FingerPrintCommand
        {
            get
            {
                return new MvxAsyncCommand(FingerPrintActionAsync);
            }
        }

        public IMvxAsyncCommand ChangePasswordCommand
        {
            get
            {
                return new MvxAsyncCommand(ChangePasswordActionAsync);
            }
        }

        async Task ChangePasswordActionAsync()
        {
            if (!IsValid())
                return;

            // In typed mode the old password is sent as GetDigest(OldPassword); after a
            // fingerprint check it is passFinger, which already holds a digest, so both paths send
            // the same form.
            string pass = this.PasswordVisibility ? Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(OldPassword) : passFinger;

            ServiceResult<bool> result = null;
            // result stays null unless the delegate assigns it, and the early return below then
            // skips all further handling.
            await ExecuteCommandAsync(() =>
            {
                result = ClientData.ChangePassword(pass, Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(Password), Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(VerifyPassword), AuthenticationHelper.UniqueToken());

            });

            if (result == null)
                return;
            // Errors and Result are checked independently, so errors can be shown and the success
            // path can still run if Result is true.
            if (result.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry);
            }
            if (result.Result)
            {
                if (Settings.FingerPrintAvailable == 1)
                {
                    // Stored as "<ShaHash>;<Digest>" of the new password, so a later fingerprint
                    // login reads the new digest from index 1 after splitting on ';'.
                    Settings.FingerPrintPassword = Mvx.IoCProvider.Resolve<ICryptoServices>().GetShaHash(Password) + ";" + Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(Password);
                }

                // pass is the old digest; this must run after the server accepted the change,
                // because Password now holds the new key source.
                UpdateCardsCvv(pass);

                UserDialogs.Alert(new AlertConfig
                {
                    Title = Utilities.GetStringResource(Strings.Ready),
                    Message = Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.PasswordChangeSuccess),
                    OkText = Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Accept),
                    OnAction = async () =>
                    {
                        // The view closes only after the user taps OK on the success alert.
                        await NavigationService.Close(this);
                    }
                });
            }
        }

        /// <summary>
        /// Digest half of the stored fingerprint credential; used as the old password while
        /// PasswordVisibility is false.
        /// </summary>
        public string passFinger;
        async Task FingerPrintActionAsync()
        {
            var result = await AuthenticationHelper.RequireFingerprintAsync();

            if (result.Item1)
            {
                PasswordVisibility = false;
                // For a stored value "h;d", the split gives ["h", "d"], and passFinger becomes
                // "d".
                var pass = Settings.FingerPrintPassword.Split(';');

                passFinger = pass[1];
                // Fills the hidden field with a non-empty value; it is never sent, because
                // ChangePasswordActionAsync picks passFinger in this mode.
                OldPassword = "-1";
            }
            else
            {
                // Item2 from the fingerprint result is passed on to the failure handler;
                // PasswordVisibility stays true, so the typed path remains in use.
                AuthenticationHelper.FingerPrintAuthFailed(result.Item2);
            }
            return;
        }

        void UpdateCardsCvv(string password)
        {
            var realm = RealmDatabaseServices.Instance.GetRealm();
            // Without stored Mutant key material there is nothing to derive seeds from, so no card
            // is touched.
            if (string.IsNullOrEmpty(Settings.Mutant))
            {
                return;
            }
            var mutantKeys = Convert.FromBase64String(Settings.Mutant);

            var dbCards = realm.All<CardDbRealm>();
            var cryptoServices = Mvx.IoCProvider.Resolve<ICryptoServices>();
            // Both seeds come from the same key material and differ only in the digest: the old
            // one from the password digest that was sent, the new one from the digest of the new
            // Password.
            var oldSeed = cryptoServices.GetClientCredential(password, mutantKeys);
            var newSeed = cryptoServices.GetClientCredential(cryptoServices.GetDigest(Password), mutantKeys);
            foreach (var card in dbCards)
            {
                try
                {
                    // Cards with no stored CVV have nothing to re-encrypt and are skipped.
                    if (string.IsNullOrEmpty(card.Cvv))
                    {
                        continue;
                    }
                    var oldCvv = Convert.FromBase64String(card.Cvv);
                    var decryptCVV = cryptoServices.SimpleDecryptWithPassword(oldCvv, oldSeed.Item1, oldSeed.Item2.Length);

                    // Decryption takes the length of the old seed's second element, while
                    // encryption takes the new seed's second element itself.
                    byte[] newCvv = cryptoServices.SimpleEncryptWithPassword(decryptCVV, newSeed.Item1, newSeed.Item2);

                    // Each card is saved in its own Realm write, so cards handled before a failure
                    // keep their new CVV.
                    realm.Write(() =>
                    {
                        card.Cvv = Convert.ToBase64String(newCvv);
                    });
                }
                catch (Exception ex)
                {
                    // A failure on one card is only logged as non-fatal, and the loop goes on with
                    // the remaining cards.
                    Mvx.IoCProvider.Resolve<ICrashServices>().SetKey("Error", null);
                    Mvx.IoCProvider.Resolve<ICrashServices>().SetKey("Error", "Actualizando cvv al cambiar la contraseña");
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex);
                }
            }
            realm?.Dispose();
        }
    }
}
