/*
 * Account, login, phone-verification, password, bank-account and payment-link requests, each
 * forwarded to one ZentaToRestMobile call inside a delegate handed to
 * ServiceFetcher.FetchForPresentation. Most methods read Settings.AuthToken inside that delegate,
 * so they use whatever token Settings holds when the delegate runs. InitialRegistration and
 * ForgotPasswordMail send no token at all. UserAuthorization, UpdateFirebaseToken and the password
 * and change-phone PIN calls take the token from the caller instead. The two code-request methods
 * are the only ones that reshape a result: they map the service reply into ActivationCodeModel and
 * pass errors and exceptions through.
 */
using ZentaTo.Core.Mobile;
using System;
using ZentaTo.Customer.Core.Business;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Vm;

namespace ZentaTo.Customer.Core.Services.Data
{
    /// <summary>
    /// Static wrappers over ZentaToRestMobile; each call goes through
    /// ServiceFetcher.FetchForPresentation so callers get data, errors and exceptions in one
    /// ServiceResult.
    /// </summary>
    public static class ClientData
    {  
        /// <summary>
        /// The caller supplies the session token here. It is sent as Token, while firebaseToken
        /// goes into NotificationToken of one NotificationParamVm, so the order of the two string
        /// arguments matters even though swapping them still compiles.
        /// </summary>
        public static ServiceResult<bool> UpdateFirebaseToken(string token, string firebaseToken)
        {
            return ServiceFetcher.FetchForPresentation<bool>(() => {
                return ZentaToRestMobile.UpdateNotificationToken(new NotificationParamVm
                {
                    NotificationToken = firebaseToken,
                    Token= token
                });
            });
        }

        /// <summary>
        /// All six arguments go to AuthorizationUser unchanged and in the same order, and nothing
        /// is read from Settings, so the caller decides which token and firebaseToken accompany the
        /// credentials.
        /// </summary>
        public static ServiceResult<CustomerAuthTokenVm> UserAuthorization(string username, string password, int type, string grantType, string token, string firebaseToken)
        {
            return ServiceFetcher.FetchForPresentation<CustomerAuthTokenVm>(() => {
                return ZentaToRestMobile.AuthorizationUser(username, password, type, grantType, token, firebaseToken);
            });
        }

        /// <summary>
        /// Sends only the parameter object and no token.
        /// </summary>
        public static ServiceResult<CustomerInitialRegistrationResultVm> InitialRegistration(CustomerInitialRegistrationParamVm customerInitialRegistrationParam)
        {
            return ServiceFetcher.FetchForPresentation<CustomerInitialRegistrationResultVm>(() => {
                return ZentaToRestMobile.InitialRegistration(customerInitialRegistrationParam);
            });
        }

        public static ServiceResult<InitialData> GetCustomer()
        {
            return ServiceFetcher.FetchForPresentation<InitialData>(() => {
                return ZentaToRestMobile.GetCustomer(Settings.AuthToken);
            });
        }

        public static ServiceResult<CustomerAuthTokenVm> DecouplingDevice(CustomerDecouplingParamVm decouplingUserParam)
        {
            return ServiceFetcher.FetchForPresentation<CustomerAuthTokenVm>(() => {
                return ZentaToRestMobile.DecouplingDevice(Settings.AuthToken, decouplingUserParam);
            });
        }

        public static ServiceResult<string> CustomerActivate(StringVm codeSms)
        {
            return ServiceFetcher.FetchForPresentation<string>(() => {
                return ZentaToRestMobile.CustomerActivate(codeSms, Settings.AuthToken);
            });
        }

        /// <summary>
        /// isCall picks the endpoint. With true, it calls CallRequest with the stored token and
        /// ignores hash; with false, it calls ResendSms with the token and hash. The
        /// RequestActivationCodeResultVm reply is then copied field by field into an
        /// ActivationCodeModel.
        /// </summary>
        public static ServiceResult<ActivationCodeModel> RequestCode(bool isCall = false, string hash = null)
        {
            ServiceResult<RequestActivationCodeResultVm> codeResult;

            if (isCall)
                codeResult = ServiceFetcher.FetchForPresentation<RequestActivationCodeResultVm>(() => {
                    return ZentaToRestMobile.CallRequest(Settings.AuthToken);;
                });
            else
                codeResult = ServiceFetcher.FetchForPresentation<RequestActivationCodeResultVm>(() => {
                    return ZentaToRestMobile.ResendSms(Settings.AuthToken, hash);;
                });    

            
            // A new ServiceResult is needed because the reply type differs from the returned type.
            // When the inner call produced no reply, Result stays at its default while Errors and
            // Exceptions are still carried over.
            ServiceResult<ActivationCodeModel> result = new ServiceResult<ActivationCodeModel>();
            if (codeResult.Result != null)
            { 
                result.Result = new ActivationCodeModel
                {
                    Result = codeResult.Result.Result,
                    TimeLeft = codeResult.Result.TimeLeft
                };
            }
            // Errors and Exceptions are assigned as they are, so the caller sees exactly what the
            // inner fetch reported.
            result.Errors = codeResult.Errors;
            result.Exceptions = codeResult.Exceptions;
            return result;
        }

        /// <summary>
        /// Same flow as RequestCode but against the change-phone endpoints, with an optional
        /// caller-supplied token.
        /// </summary>
        public static ServiceResult<ActivationCodeModel> RequestCodeChangePhone(bool isCall = false,String auth = "", string hash = null)
        {
            // Both null and the default empty string fall back to the stored token: auth "" uses
            // Settings.AuthToken, while auth "x" uses "x". The choice is made once here, so
            // whichever delegate runs captures this value.
            string authToken = String.IsNullOrEmpty(auth) ? Settings.AuthToken : auth;
           
            ServiceResult<RequestActivationCodeResultVm> codeResult;

            if (isCall)
                codeResult = ServiceFetcher.FetchForPresentation<RequestActivationCodeResultVm>(() => {
                    return ZentaToRestMobile.CallRequestChangePhone(authToken);
                });
            else
                codeResult = ServiceFetcher.FetchForPresentation<RequestActivationCodeResultVm>(() => {
                    return ZentaToRestMobile.ResendSmsChangePhone(authToken, hash);
                });


            // Same mapping as RequestCode: Result and TimeLeft are copied only when a reply
            // exists, while errors and exceptions always pass through.
            ServiceResult<ActivationCodeModel> result = new ServiceResult<ActivationCodeModel>();
            if (codeResult.Result != null)
            {
                result.Result = new ActivationCodeModel
                {
                    Result = codeResult.Result.Result,
                    TimeLeft = codeResult.Result.TimeLeft
                };
            }
            result.Errors = codeResult.Errors;
            result.Exceptions = codeResult.Exceptions;
            return result;
        }

        public static ServiceResult<CustomerAuthTokenVm> CustomerRegister(CustomerRegisterParamVm customerRegister)
        {
            return ServiceFetcher.FetchForPresentation<CustomerAuthTokenVm>(() => {
                return ZentaToRestMobile.CustomerRegister(customerRegister, Settings.AuthToken);
            });
        }

        public static ServiceResult<bool> CustomerEdit(EditCustomerParamVm customerEdit)
        {
            return ServiceFetcher.FetchForPresentation<bool>(() => {
                return ZentaToRestMobile.CustomerEdit(customerEdit, Settings.AuthToken);
            });
        }

        /// <summary>
        /// The byte array is wrapped in a PhotoVm as given and sent with the stored token.
        /// </summary>
        public static ServiceResult<string> ChangePhoto(byte[] photo)
        {
            return ServiceFetcher.FetchForPresentation<string>(() => {
                return ZentaToRestMobile.ChangeCustomerPhoto(new PhotoVm { Photo = photo }, Settings.AuthToken);
            });
        }


        /// <summary>
        /// The request carries only the parameter object; no token is sent.
        /// </summary>
        public static ServiceResult<string> ForgotPasswordMail(ForgotCustomerPasswordParamVm forgotPasswordEmail)
        {
            return ServiceFetcher.FetchForPresentation<string>(() => {
                return ZentaToRestMobile.ForgotPasswordMail(forgotPasswordEmail);
            });
        }

        /// <summary>
        /// Two tokens go out: _authToken from the caller first, then the stored Settings.AuthToken
        /// second.
        /// </summary>
        public static ServiceResult<bool> ResendEmail(string _authToken)
        {
            return ServiceFetcher.FetchForPresentation<bool>(() => {
                return ZentaToRestMobile.ResendEmail(_authToken, Settings.AuthToken);
            });
        }

        /// <summary>
        /// Uses the caller's authToken rather than Settings.AuthToken, as do ForgotPasswordReset
        /// and ChangePassword below.
        /// </summary>
        public static ServiceResult<string> ForgotPasswordValidateCode(string code, string authToken)
        {
            return ServiceFetcher.FetchForPresentation<string>(() => {
                return ZentaToRestMobile.ForgotPasswordValidateCode(code, authToken);
            });
        }

        public static ServiceResult<bool> ForgotPasswordReset(string password, string authToken)
        {
            return ServiceFetcher.FetchForPresentation<bool>(() => {
                return ZentaToRestMobile.ForgotPasswordReset(password, authToken);
            });
        }

        /// <summary>
        /// All four values are forwarded in their declared order; password and confirmPassword are
        /// not compared here.
        /// </summary>
        public static ServiceResult<bool> ChangePassword(string oldPassword, string password, string confirmPassword, string authToken)
        {
            return ServiceFetcher.FetchForPresentation<bool>(() => {
                return ZentaToRestMobile.ChangePassword(oldPassword, password, confirmPassword, authToken);
            });
        }

        /// <summary>
        /// offset and limit are forwarded unchanged, and omitting limit sends 10, so
        /// ListMembers(phone, 20) requests offset 20 with limit 10.
        /// </summary>
        public static ServiceResult<CustomersP2PResultVm> ListMembers(string phoneNumber, int offset, int limit = 10)
        {
            return ServiceFetcher.FetchForPresentation<CustomersP2PResultVm>(() => {
                return ZentaToRestMobile.ListMembers(phoneNumber, offset, limit, Settings.AuthToken);
            });
        }

        /// <summary>
        /// Builds the request from the four arguments, with hash sent as PhoneHash, and posts it to
        /// VerifyChangePhone with the stored token.
        /// </summary>
        public static ServiceResult<string> ChangePhoneNumber(int countryId, string phoneNumber, string password, string hash)
        {
            return ServiceFetcher.FetchForPresentation<string>(() =>
            {
                return ZentaToRestMobile.VerifyChangePhone(new RequestChangePhoneParamVm()
                {
                    CountryId = countryId,
                    PhoneNumber = phoneNumber,
                    Password = password,
                    PhoneHash = hash 
                }, Settings.AuthToken);
            });
        }

        /// <summary>
        /// Uses only the caller's auth, never Settings.AuthToken, so the token must be passed
        /// explicitly.
        /// </summary>
        public static ServiceResult<bool> PinChangePhone(StringVm smsCode, string auth)
        {
            return ServiceFetcher.FetchForPresentation<bool>(() =>
            {
               return ZentaToRestMobile.PinChangePhone(smsCode, auth);
            });
        }

        public static ServiceResult<int> RegisterAccoutBank(BankAccountRequest bankAccount)
        {
            return ServiceFetcher.FetchForPresentation<int>(() =>
            {
                return ZentaToRestMobile.RegisterAccoutBank(bankAccount, Settings.AuthToken);
            });
        }

        public static ServiceResult<BankAccountResponseModel> GetDataAccount(int bankAccount)
        {
            return ServiceFetcher.FetchForPresentation<BankAccountResponseModel>(() =>
            {
                return ZentaToRestMobile.GetDataAccount(bankAccount, Settings.AuthToken);
            });
        }

        public static ServiceResult<AmountLinkResultVm> LinkForTransfer(AmountLinkVm linkData)
        {
            return ServiceFetcher.FetchForPresentation<AmountLinkResultVm>(() =>
            {
                return ZentaToRestMobile.GetLinkForTransfer(linkData, Settings.AuthToken);
            });
        }

        public static ServiceResult<bool> CheckToken(ValidateTokenParamVm linkData)
        {
            return ServiceFetcher.FetchForPresentation<bool>(() =>
            {
                return ZentaToRestMobile.CheckToken(linkData, Settings.AuthToken);
            });
        }

        /// <summary>
        /// Takes the same ValidateTokenParamVm as CheckToken but calls CheckTokenAutopay, which
        /// yields a ValidatePaymentTokenResultVm instead of a bool.
        /// </summary>
        public static ServiceResult<ValidatePaymentTokenResultVm> CheckTokenAutopay(ValidateTokenParamVm token)
        {
            return ServiceFetcher.FetchForPresentation<ValidatePaymentTokenResultVm>(() =>
            {
                return ZentaToRestMobile.CheckTokenAutopay(token, Settings.AuthToken);
            });
        }
    }
}
