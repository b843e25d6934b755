/*
 * Runs the phone-activation step of registration, where a four-character code is either typed or
 * filled in from an incoming SMS message sent through the messenger. Each change to the code is
 * mirrored into four display slots, and the code is submitted on its own once it has exactly four
 * characters. If verification succeeds, the returned token goes into Settings and the REST client,
 * and the screen hands the same UserModel to RegisterCustomerViewModel and closes. The resend-SMS
 * and call actions work only while EnableButtons is true. A 60-second countdown turns
 * EnableButtons off, and it runs when the view is created and again after each successful resend
 * or call request.
 */
using System;
using System.Threading.Tasks;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using MvvmCross.Commands;
using Acr.UserDialogs;
using Xamarin.Essentials;
using ZentaTo.Customer.Core.Model.Navigation;
using System.Drawing;
using Res = ZentaTo.Resources.CatCustomerV3;
using ZentaTo.Customer.Core.Model.Messenger;
using MvvmCross.Plugin.Messenger;
using FluentValidation.Attributes;
using ZentaTo.Customer.Core.Validators;
using MvvmCross;
using ZentaTo.Customer.Core.Services;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Business;
using ZentaTo.Customer.Core.Helpers;

namespace ZentaTo.Customer.Core.ViewModel.Register
{
    [Validator(typeof(ActivateClientViewModelValidator))]
    public class ActivateClientViewModel : BaseViewModel<UserModel>
    {
        public string CongratsString => Utilities.GetStringResource(Res.Strings.Congrats);
        public string PayUsingThisString => Utilities.GetStringResource(Res.Strings.PayUsingThisLogo);
        public string EnterCodeString => Utilities.GetStringResource(Res.Strings.EnterPinForRegister);
        public string ResendSmsString => Utilities.GetStringResource(Res.Strings.ForwardSMS);
        public string RepeatCallString => Utilities.GetStringResource(Res.Strings.ForwardCall);

        #region Events
        /// <summary>
        /// Holds one display slot per code character, with "_" marking an empty position;
        /// UpdateDigits rewrites the slots and DigitOne through DigitFour read them.
        /// </summary>
        private readonly string[] _digits = new string[] { "_", "_", "_", "_" };

        private string _codeSms;
        private string _errorText;
        private UserModel _registerUser;
        private MvxSubscriptionToken _token;
        private bool _enableButton;
        private bool _hiddenKeyboard;
        private int _counter;
        private Color _activateButton;
        #endregion

        #region ViewModel Properties

        /// <summary>
        /// Raised with the current EnableButtons value at the start and end of every countdown, so
        /// the view can react when the buttons lock and unlock.
        /// </summary>
        MvxInteraction<bool> _interaction = new MvxInteraction<bool>();

        public IMvxInteraction<Boolean> Interaction => _interaction;

        public string DigitOne => _digits[0];

        public string DigitTwo => _digits[1];

        public string DigitThree => _digits[2];

        public string DigitFour => _digits[3];

        public bool ErrorVisibility => !string.IsNullOrEmpty(ErrorText);

        public Color ActivateButton
        {
            get => _activateButton;
            set
            {
                _activateButton = value;
                RaisePropertyChanged(() => ActivateButton);
            }
        } 

        public bool HiddenKeyboard
        {
            get => _hiddenKeyboard;
            set 
            { 
                SetProperty(ref _hiddenKeyboard, value);
                // SetProperty raises no notification when the value is unchanged, so this extra
                // call makes sure every assignment reaches the view, for example setting true
                // again on a later verification.
                RaisePropertyChanged(() =>HiddenKeyboard);
            }
        }

        public string CodeSms
        {
            get => _codeSms;
            set
            {
                SetProperty(ref _codeSms, value);
                // Runs on every assignment, including the reset to an empty string after a
                // rejected code, so the slots always match CodeSms.
                UpdateDigits();
            }
        }

        public string ErrorText
        {
            get => _errorText;
            set
            {
                _errorText = value;
                RaisePropertyChanged(() => ErrorText);
                RaisePropertyChanged(() => ErrorVisibility);
            }
        }

		public bool EnableButtons
        {
            get => _enableButton;
            set => SetProperty(ref _enableButton, value);
        }

        public int Counter
        {
            get => _counter;
            set
            {
                // ProgressVisibility is derived from Counter, so it needs its own notification on
                // each tick.
                SetProperty(ref _counter, value);
                RaisePropertyChanged(() => ProgressVisibility);
            }
        }

        public bool ProgressVisibility => Counter != 0;


        #endregion

        #region Overrides

        protected override void RealPrepare(UserModel parameter)
        {
            _registerUser = parameter;
            // The token is kept so the subscription stays alive until ViewDestroy disposes it.
            _token = Messenger.Subscribe<SmsMessenger>(OnSmsReceived);
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            // Starts the first lockout as soon as the view exists, so resend and call stay
            // disabled for the first minute.
            CountAndWaitCommand.Execute();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            _token?.Dispose();
            base.ViewDestroy(viewFinishing);
        }
        #endregion

        #region Actions

        /// <summary>
        /// Each read creates a new command; UpdateDigits executes it directly instead of going
        /// through the view.
        /// </summary>
        public IMvxAsyncCommand VerifyCodeCommand => new MvxAsyncCommand(VerifyCodeAction);

        public IMvxAsyncCommand ResendSmsCommand => new MvxAsyncCommand(ResendSmsAction);

        public IMvxAsyncCommand CallCommand => new MvxAsyncCommand(CallAction);

        public IMvxAsyncCommand CountAndWaitCommand => new MvxAsyncCommand(CountAndWait);

        #endregion

        #region Default
        /// <summary>
        /// Example: CodeSms "12" gives the slots "1", "2", "_", "_". A null or empty code resets
        /// all four slots to "_".
        /// </summary>
        private void UpdateDigits()
        {
            if (string.IsNullOrEmpty(CodeSms))
            {
                for (var i = 0; i < 4; i++)
                {
                    _digits[i] = "_";
                }
            }
            else
            {
                for (var i = 0; i < CodeSms.Length; i++)
                {
                    _digits[i] = CodeSms[i].ToString();
                }

                for (var i = CodeSms.Length; i < 4; i++)
                {
                    _digits[i] = "_";
                }
            }

            RaisePropertyChanged(() => DigitOne);
            RaisePropertyChanged(() => DigitTwo);
            RaisePropertyChanged(() => DigitThree);
            RaisePropertyChanged(() => DigitFour);

            // Verification runs only at exactly four characters, so partial input never reaches
            // the server.
            if (CodeSms != null && CodeSms.Length == 4)
            {
                VerifyCodeCommand.Execute();
            }
        }

        /// <summary>
        /// The navigate flag is set inside the ExecuteCommandAsync delegate, and navigation happens
        /// only after that call has returned.
        /// </summary>
        async Task VerifyCodeAction()
        {
            var navigate = false;
            await ExecuteCommandAsync(() =>
            {
                if (!IsValid()) return;
                HiddenKeyboard = true;
                // The server receives the code as a digest from ICryptoServices rather than as the
                // raw characters.
                var result = ClientData.CustomerActivate(new Vm.StringVm { Value = Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(CodeSms) });
                // A null result leaves the user on this screen with no error shown.
                if (result != null)
                {
                    if (result.HasErrors)
                    {
                        // Only the first error is shown. Clearing CodeSms also resets the slots,
                        // and because the length is then zero it cannot set off another
                        // verification.
                        ErrorText = result.Errors[0];
                        CodeSms = string.Empty;
                        return;
                    }
                    Settings.AuthToken = result.Result;
                    ZentaToRest.UpdateAuthToken(result.Result);
                    navigate = true;
                }
                return;
            },true);
            if (navigate)
            {
                // Opens the next registration step before this view model is closed.
                await NavigationService.Navigate<RegisterCustomerViewModel, UserModel>(_registerUser);
                await NavigationService.Close(this);
            }
        }

        async Task ResendSmsAction()
        {
            // Taps made during the countdown are ignored.
            if (!EnableButtons)
            {
                return;
            }
            var execute = false;
            await ExecuteCommandAsync(async () =>
            {
                var hashApp = Utilities.AppHash();
                // Passes false, while CallAction passes true, to the same RequestCode call, along
                // with the app hash.
                var resultSms = ClientData.RequestCode(false, hashApp);
                if (resultSms == null) return;
                if (resultSms.HasErrors)
                {
                    ValidationHandler.Instance.ShowErrors(resultSms.Errors, resultSms.Severiry, true);
                    return;
                }
                execute = true;
                Utilities.WaitForSMS();
                await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources.Customer.Strings.SuccessSendSms), ReadyString,
                    OkText, false, false, false, null);
            }, true);
            // The countdown restarts only when the server accepted the request.
            if (execute)
            {
                await CountAndWait();
            }
        }

        async Task CallAction()
        {
            if (!EnableButtons)
            {
                return;
            }
            var execute = false;
            await ExecuteCommandAsync(async () =>
            {
                var result = ClientData.RequestCode(true);
                if (result != null)
                {
                    if (result.HasErrors)
                    {
                        ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, true);
                        return;
                    }
                    execute = true;
                    await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources.Customer.Strings.SuccessCall), ReadyString,
                    OkText, false, false, false, null);
                }
            }, true);
            // This event is sent whether or not the call request succeeded.
            Utilities.SendFirebaseEvent("register_receive_call");
            if (execute)
            {
                await CountAndWait();
            }
        }

        /// <summary>
        /// Locks the buttons, raises the interaction, shows 60 on the counter, waits for the
        /// countdown to finish, then unlocks the buttons and raises the interaction again.
        /// </summary>
        async Task CountAndWait()
        {
            EnableButtons = false;
            _interaction.Raise(EnableButtons);
            Counter = 60;
            await CountdownTimerAsync(Counter);
            EnableButtons = true;
            _interaction.Raise(EnableButtons);
        }
        /// <summary>
        /// Runs on a thread-pool task and waits one second before each update. With 60 it sets
        /// Counter to 60, 59 and so on down to 0, which takes about 61 seconds, and the final 0
        /// hides the progress.
        /// </summary>
        async Task CountdownTimerAsync(int totalTime)
        {
            await Task.Run(async () =>
            {
                for (var i = totalTime; i >= 0; i--)
                {
                    await Task.Delay(1000);
                    Counter = i;
                }
            });
        }
        private void OnSmsReceived(SmsMessenger obj)
        {
            // Goes through the CodeSms setter, so a four-character code from the message is
            // displayed and verified without user input.
            CodeSms = obj.Code;
        }
        #endregion

    }
}
