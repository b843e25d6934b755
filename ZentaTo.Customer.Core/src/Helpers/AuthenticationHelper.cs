/*
 * Asks the user to prove who they are, by fingerprint or by typed password, and resolves its
 * dialogs, strings, platform check and crash logging from the MvvmCross IoC container.
 * RequestAuthenticationAsync is the entry point. It reads the shared Settings values
 * FingerPrintAvailable and FingerPrintPassword to pick the fingerprint or password path. It then
 * maps each fingerprint outcome to a stored credential, a password prompt or an alert.
 * IsFingerPrintAvailableAsync is what writes FingerPrintAvailable, so it has to run first for the
 * fingerprint path to ever be chosen.
 */
using Acr.UserDialogs;
using MvvmCross;
using Plugin.Fingerprint.Abstractions;
using ZentaTo.Customer.Core.ViewModel.Account;
using ZentaTo.Customer.Core.ViewModel.Cards;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Resources.Customer;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using static ZentaTo.Customer.Core.Helpers.Settings;
using Common = ZentaTo.Resources.Common;
using CatCustomerV3 = ZentaTo.Resources.CatCustomerV3;

namespace ZentaTo.Customer.Core.Helpers
{
    public class AuthenticationHelper
    {
        /// <summary>
        /// Returns true only when the API and sensor exist, permission is granted and a fingerprint
        /// is enrolled. As a side effect it records in FingerPrintAvailable whether the hardware
        /// and API exist at all.
        /// </summary>
        internal async static Task<bool> IsFingerPrintAvailableAsync()
        {
            FingerprintAvailability fingerprintAvailability = await Mvx.IoCProvider.Resolve<IFingerprint>().GetAvailabilityAsync();
            // Only NoApi or NoSensor mark the status disabled. A missing permission or enrolment
            // leaves it enabled, although the method still returns false.
            FingerPrintAvailable = fingerprintAvailability.HasFlag(FingerprintAvailability.NoApi) || fingerprintAvailability.HasFlag(FingerprintAvailability.NoSensor) ? STATUS_DISABLED : STATUS_ENABLED;
            if (FingerPrintAvailable == STATUS_DISABLED || fingerprintAvailability.HasFlag(FingerprintAvailability.NoPermission) || fingerprintAvailability.HasFlag(FingerprintAvailability.NoFingerprint))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows a password dialog limited to 15 characters and repeats it until the user confirms
        /// a value other than "-1". It returns an empty string both on cancel and on any exception,
        /// so callers cannot tell those two cases apart by the value.
        /// </summary>
        internal async static Task<string> RequiredPasswordAsync()
        {
            var utils = Mvx.IoCProvider.Resolve<IUtilServices>();
            var dialogs = Mvx.IoCProvider.Resolve<IUserDialogs>();
            try
            {
                var password = await dialogs.PasswordAsync(new PasswordConfig { Message = utils.GetStringResource(Strings.InsertZentaToPassword), Title = utils.GetStringResource(Strings.ApplicationTitle), CancelText = utils.GetStringResource(Common.Strings.Cancel), OkText = utils.GetStringResource(Common.Strings.Accept), MaxLength = 15 });
                // Cancel ends the loop at once with an empty result; only an accepted "-1" gets an
                // alert and a fresh prompt.
                while (!password.Ok || password.Value == "-1")
                {
                    if (!password.Ok)
                    {
                        return string.Empty;
                    }

                    if (password.Value == "-1")
                    {
                        await dialogs.AlertAsync(utils.GetStringResource(CatCustomerV3.Strings.InsertPassword), null, null, false, false, false);
                    }

                    // Waits 500 ms after the alert before reopening the prompt.
                    await Task.Delay(500);
                    password = await dialogs.PasswordAsync(new PasswordConfig { Message = utils.GetStringResource(Strings.InsertZentaToPassword), Title = utils.GetStringResource(Strings.ApplicationTitle), CancelText = utils.GetStringResource(Common.Strings.Cancel), OkText = utils.GetStringResource(Common.Strings.Accept), MaxLength = 15 });
                }

                return password.Value;
            }
            catch (Exception ex)
            {
                // The error is logged and a toast is shown instead of rethrowing, so
                // RequestAuthenticationAsync never sees exceptions from this dialog.
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex, $"Error showing password dialog", nameof(RequiredPasswordAsync));
                dialogs.Toast(utils.GetStringResource(Common.Strings.ErrorOcurred));
                return string.Empty;
            }
        }

        /// <summary>
        /// Shows the platform fingerprint dialog and returns (true, Succeeded) on success, (false,
        /// result status) otherwise, and (false, Failed) if anything throws.
        /// </summary>
        internal async static Task<Tuple<bool, FingerprintAuthenticationResultStatus>> RequireFingerprintAsync()
        {
            var utils = Mvx.IoCProvider.Resolve<IUtilServices>();
            var fpService = Mvx.IoCProvider.Resolve<IFingerprint>();

            var isAndroid = Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid;

            try
            {
                // The second constructor argument is an empty string on Android and a single space
                // on other platforms.
                var dialogConfig = new AuthenticationRequestConfiguration(utils.GetStringResource(Strings.PutFingerPrint), isAndroid ? "" : " ")
                {
                    CancelTitle = utils.GetStringResource(Common.Strings.Cancel),
                    FallbackTitle = utils.GetStringResource(Common.Strings.Password),
                    ConfirmationRequired = false,
                };

                // The alternative authentication option is turned on only on iOS and off
                // everywhere else.
                if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
                {
                    dialogConfig.AllowAlternativeAuthentication = true;
                }
                else
                {
                    dialogConfig.AllowAlternativeAuthentication = false;
                }

                FingerprintAuthenticationResult result = null;
                // Authentication is run on the main thread, and its outcome is carried out through
                // the captured result variable.
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    result = await fpService.AuthenticateAsync(dialogConfig);
                });

                if (result?.Authenticated ?? false)
                {
                    return new Tuple<bool, FingerprintAuthenticationResultStatus>(true, FingerprintAuthenticationResultStatus.Succeeded);
                }
                else
                {
                    return new Tuple<bool, FingerprintAuthenticationResultStatus>(false, result.Status);
                }
            }
            catch
            {
            }

            return new Tuple<bool, FingerprintAuthenticationResultStatus>(false, FingerprintAuthenticationResultStatus.Failed);
        }

        /// <summary>
        /// Item1 is true only after a successful fingerprint, and Item2 then holds the stored
        /// credential. Every other path returns false together with either a typed password or an
        /// empty string. For EditCustomerViewModel and ActivationCardViewModel, a Failed or
        /// Canceled fingerprint skips the password prompt and returns (false, empty).
        /// </summary>
        internal async static Task<Tuple<bool, string>> RequestAuthenticationAsync(Type viewModelType)
        {
            var utils = Mvx.IoCProvider.Resolve<IUtilServices>();
            var dialogs = Mvx.IoCProvider.Resolve<IUserDialogs>();

            string password = string.Empty;
            // Fingerprint is tried only when it is enabled and a stored value exists; otherwise
            // the user goes straight to the password prompt.
            var requestFingerprint = FingerPrintAvailable == Settings.STATUS_ENABLED && FingerPrintPassword != string.Empty;

            try
            {
                if (requestFingerprint)
                {
                    var fingerprintResult = await RequireFingerprintAsync();
                    if (fingerprintResult.Item1)
                    {
                        // The stored value is either a single part or semicolon-separated parts.
                        // "abc" yields "abc", while "a;b" yields "b", the second part.
                        var fpParameters = FingerPrintPassword.Split(';');
                        return new Tuple<bool, string>(true, fpParameters.Length == 1 ? fpParameters[0] : fpParameters[1]);
                    }
                    else
                    {
                        switch (fingerprintResult.Item2)
                        {
                            // Breaks out without prompting, so the method ends returning (false,
                            // empty).
                            case FingerprintAuthenticationResultStatus.FallbackRequested:
                                break;

                            // After too many attempts the fingerprint is skipped and the user
                            // types the password instead, with no alert first.
                            case FingerprintAuthenticationResultStatus.TooManyAttempts:
                                password = await RequiredPasswordAsync();
                                return new Tuple<bool, string>(false, password);

                            case FingerprintAuthenticationResultStatus.Failed:
                                await dialogs.AlertAsync(utils.GetStringResource(Strings.UnrecognizedFingerprint) ?? "", null, utils.GetStringResource(Common.Strings.Accept), false, false, false);
                                if (viewModelType != typeof(EditCustomerViewModel) && viewModelType != typeof(ActivationCardViewModel))
                                {
                                    password = await RequiredPasswordAsync();
                                    return new Tuple<bool, string>(false, password);
                                }
                                break;

                            case FingerprintAuthenticationResultStatus.Canceled:
                                if (viewModelType != typeof(EditCustomerViewModel) && viewModelType != typeof(ActivationCardViewModel))
                                {
                                    password = await RequiredPasswordAsync();
                                    return new Tuple<bool, string>(false, password);
                                }
                                break;

                            // Any other status shows a generic alert and returns (false, empty)
                            // without asking for a password.
                            default:
                                dialogs.Alert(utils.GetStringResource(Strings.FingerprintNotRecognized) ?? "", null, utils.GetStringResource(Common.Strings.Accept));
                                return new Tuple<bool, string>(false, password);
                        }
                    }
                }
                else
                {
                    password = await RequiredPasswordAsync();
                }
            }
            catch (Exception ex)
            {
                // On an unexpected error an alert is shown and the error is logged. The method
                // then returns false with whatever password was set before the failure.
                dialogs.Alert(utils.GetStringResource(Strings.FingerprintError), null, utils.GetStringResource(Common.Strings.Accept));
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex, $"Error al establecer la huella", nameof(RequestAuthenticationAsync));
            }

            return new Tuple<bool, string>(false, password);
        }

        /// <summary>
        /// Alerts the user about a failed fingerprint status. TooManyAttempts and Failed get their
        /// own messages, and every other status gets the generic one. FallbackRequested and
        /// Canceled show no alert at all.
        /// </summary>
        internal static void FingerPrintAuthFailed(FingerprintAuthenticationResultStatus status)
        {
            var utils = Mvx.IoCProvider.Resolve<IUtilServices>();
            var dialogs = Mvx.IoCProvider.Resolve<IUserDialogs>();
            var message = utils.GetStringResource(Strings.FingerprintNotRecognized) ?? "";
            switch (status)
            {
                case FingerprintAuthenticationResultStatus.TooManyAttempts:
                    message = utils.GetStringResource(Strings.TooManyAttempts) ?? "";
                    break;
                case FingerprintAuthenticationResultStatus.Failed:
                    message = utils.GetStringResource(Strings.UnrecognizedFingerprint) ?? "";
                    break;
                case FingerprintAuthenticationResultStatus.FallbackRequested:
                    break;
            }

            switch (status)
            {
                case FingerprintAuthenticationResultStatus.FallbackRequested:
                case FingerprintAuthenticationResultStatus.Canceled:
                    break;
                default:
                    dialogs.Alert(message, null, utils.GetStringResource(Common.Strings.Accept));
                    break;
            }
        }

        /// <summary>
        /// Returns the stored DeviceToken, creating it on first use when it is null or empty. The
        /// default GUID text has 36 characters with four hyphens, which leaves 32 hex characters
        /// once the hyphens are removed.
        /// </summary>
        internal static string UniqueToken()
        {
            if (String.IsNullOrEmpty(DeviceToken))
            {
                DeviceToken = Guid.NewGuid().ToString().Replace("-", "");
            }

            return DeviceToken;
        }
    }
}
