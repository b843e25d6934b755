/*
 * Exposes the app's REST endpoints as static methods that build a relative URL, serialize any
 * request object to JSON with Newtonsoft.Json, and return the raw response string from Send,
 * leaving parsing to the caller. Send hands each request to the inherited PostToService. When that
 * throws UnAuthorizedException, Send runs RefreshToken once and repeats the request with the new
 * access token. RefreshToken runs under a static lock. It trades the stored refresh token for a
 * new token pair and writes both back to Settings. If the refresh is rejected with
 * AuthServiceException, it ends the session and opens the login view unless Settings.InLogin is
 * set, and Send then returns an empty string.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Resources.Common;
using ZentaTo.Customer.Vm;
using MvvmCross;
using ZentaTo.Customer.Core.ViewModel.Auth;
using MvvmCross.Navigation;
using System.Globalization;
using System.Collections.Generic;
using MvvmCross.ViewModels;
using System.Web;

namespace ZentaTo.Customer.Core.Business
{
    /// <summary>
    /// Wrappers are grouped by area (client, login, card, wallet, stores, transaction, P2P). All of
    /// them except AuthorizationUser are a single call to Send. Object arguments become the POST
    /// body, while ids, paging and filters are formatted into the path or query string.
    /// </summary>
    public class ZentaToRestMobile : ZentaToRest
    {
        /// <summary>
        /// RefreshToken holds this object for its whole body, so threads that each hit
        /// UnAuthorizedException at the same time run their refreshes one after another rather than
        /// at once.
        /// </summary>
        static object thisLock = new object();

        #region Client

        internal static string GetRegions(int countryId)
        {
            // countryId 0 asks for the top-level list with no query. Any other value becomes a
            // parentId filter, e.g. 5 gives "api/regions?parentId=5".
            return Send(countryId == 0 ? "api/regions" : string.Format("api/regions?parentId={0}", countryId), HttpMethod.Get);
        }

        internal static string GetParents(int id)
        {
            return Send(string.Format("api/regions/{0}/parents", id), HttpMethod.Get);
        }

        internal static string GetCurrency(string authorizationToken)
        {
            return Send("api/customers/currencies", HttpMethod.Get, authorizationToken);
        }

        internal static string GetRegionsForTransfer(string authorizationToken)
        {
            return Send("api/regions/wallet", HttpMethod.Get, authorizationToken);
        }

        /// <summary>
        /// Posted with a null authorization token, and the serialized view model is the whole body.
        /// </summary>
        internal static string UpdateNotificationToken(NotificationParamVm notificationParamVm)
        {
            string encodedData = JsonConvert.SerializeObject(notificationParamVm);
            return Send("api/customers/notificationtoken", HttpMethod.Post, null, encodedData);
        }

        internal static string LastTransfer(string authorizationToken)
        {
            return Send("api/wallets/customers/latest", HttpMethod.Get, authorizationToken);
        }

        /// <summary>
        /// This wrapper and the two catalog lookups after it pass null explicitly as the token, so
        /// no stored session is attached to the request.
        /// </summary>
        internal static string GetCatBank(int region)
        {
            return Send(string.Format("api/banks/{0}", region), HttpMethod.Get, null);
        }

        internal static string GetTypeAccountBank()
        {
            return Send("api/bankaccountypes", HttpMethod.Get, null);
        }

        internal static string GetTypeDocument()
        {
            return Send("api/identificationtypes", HttpMethod.Get, null);
        }

        internal static string CustomerActivate(StringVm codeSms, string authorizationToken)
        {
            // The SMS code is wrapped in a StringVm, so the body is that object's JSON rather than
            // a bare string.
            string encodedData = JsonConvert.SerializeObject(codeSms);
            return Send("api/customers/activate", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string InitialRegistration(CustomerInitialRegistrationParamVm param)
        {
            string encodedData = JsonConvert.SerializeObject(param);
            return Send("api/customers/initialregistration", HttpMethod.Post, null, encodedData);
        }

        internal static string CallRequest(string authorizationToken)
        {
            return Send("api/customers/call", HttpMethod.Get, authorizationToken);
        }

        internal static string ResendSms(string authorizationToken, string hash = null)
        {
            string url = "api/customers/sms";
            // hash is optional. Null or empty leaves the URL bare; otherwise it is URL-encoded
            // into the query, e.g. "a b" gives "api/customers/sms?hash=a+b".
            if (!string.IsNullOrEmpty(hash))
            {
                url += "?hash=" + HttpUtility.UrlEncode(hash);
            }
            return Send(url, HttpMethod.Get, authorizationToken);
        }

        internal static string GetCurrencyByCountry(int regionId, string authToken)
        {
            return Send(string.Format("/api/regions/{0}/currencies", regionId), HttpMethod.Get, authToken);
        }

        internal static string CallRequestChangePhone(string authorizationToken)
        {
            return Send("api/customers/changephone/call", HttpMethod.Get, authorizationToken);
        }

        internal static string ResendSmsChangePhone(string authorizationToken, string hash = null)
        {
            string url = "api/customers/changephone/sms";
            // Same optional-hash rule as ResendSms, applied to the change-phone path.
            if (!string.IsNullOrEmpty(hash))
            {
                url += "?hash=" + HttpUtility.UrlEncode(hash);
            }
            return Send(url, HttpMethod.Get, authorizationToken);
        }

        internal static string GetCustomer(string authorizationToken)
        {
            return Send("api/customers/initialdata", HttpMethod.Get, authorizationToken);
        }

        internal static string CustomerRegister(CustomerRegisterParamVm customerRegister, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(customerRegister);
            return Send("api/customers/register", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string ListMembers(string phoneNumber, int offset, int limit, string authToken)
        {
            // The signature takes offset before limit, while the query lists limit first.
            // phoneNumber is URL-encoded into the path, e.g. "+519" becomes "%2b519".
            return Send(string.Format("api/p2p/searchreceivers/{0}?limit={1}&offset={2}", HttpUtility.UrlEncode(phoneNumber), limit, offset), HttpMethod.Get, authToken);
        }

        internal static string CustomerEdit(EditCustomerParamVm customerEdit, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(customerEdit);
            return Send("api/customers/edit", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string ChangeCustomerPhoto(PhotoVm photoVm, string authToken)
        {
            string encodedData = JsonConvert.SerializeObject(photoVm);
            return Send("api/customers/photo", HttpMethod.Post, authToken, encodedData);
        }

        internal static string DecouplingDevice(string authorizationToken, CustomerDecouplingParamVm param = null)
        {
            // With param, the decoupling is posted as its JSON. Without it, the same path is
            // requested with GET and no body.
            if (param != null)
            {
                string encodedData = JsonConvert.SerializeObject(param);
                return Send("api/customers/decoupling", HttpMethod.Post, authorizationToken, encodedData);
            }
            return Send("api/customers/decoupling", HttpMethod.Get, authorizationToken);
        }

        internal static string ForgotPasswordMail(ForgotCustomerPasswordParamVm forgotPasswordEmail)
        {
            string encodedData = JsonConvert.SerializeObject(forgotPasswordEmail);
            return Send("api/customers/forgotpassword", HttpMethod.Post, null, encodedData);
        }

        internal static string ResendEmail(string Token, string _authToken)
        {
            return Send("api/customers/forgotpassword/resendmail", HttpMethod.Get, Token);

        }

        internal static string GetDataAccount(int _banckAccountId, string authToken)
        {
            return Send(string.Format("/api/wallets/bankaccounts/{0}", _banckAccountId), HttpMethod.Get, authToken);
        }

        internal static string RegisterAccoutBank(BankAccountRequest bankAccount, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(bankAccount);
            return Send("api/wallets/bankaccounts", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string ForgotPasswordValidateCode(string code, string authToken)
        {
            return Send("api/customers/forgotpassword/validate/" + code, HttpMethod.Get, authToken);
        }

        internal static string ForgotPasswordReset(string password, string authToken)
        {
            // An anonymous object keeps the body to one member; Newtonsoft.Json uses member names
            // as keys, giving {"Password":"..."}.
            var data = new
            {
                Password = password
            };
            string encodedData = JsonConvert.SerializeObject(data);
            return Send("api/customers/forgotpassword/reset", HttpMethod.Post, authToken, encodedData);
        }

        internal static string ChangePassword(string oldPassword, string password, string confirmPassword, string authToken)
        {
            // The body carries OldPassword, Password and ConfirmPassword exactly as passed in,
            // keyed by these member names.
            var data = new
            {
                OldPassword = oldPassword,
                Password = password,
                ConfirmPassword = confirmPassword
            };
            string encodedData = JsonConvert.SerializeObject(data);
            return Send("api/customers/password/change", HttpMethod.Post, authToken, encodedData);
        }

        internal static string VerifyChangePhone(RequestChangePhoneParamVm param, string authToken)
        {
            string encodedData = JsonConvert.SerializeObject(param);
            return Send("api/customers/changephone", HttpMethod.Post, authToken, encodedData);
        }

        internal static string PinChangePhone(StringVm codeSms, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(codeSms);
            return Send("api/customers/changephone/validate", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string SearchP2pReceiver(string phoneNumber, string authorizationToken)
        {
            return Send("/api/p2p/searchreceiver/" + phoneNumber, HttpMethod.Get, authorizationToken);
        }

        internal static string GetLinkForTransfer(AmountLinkVm linkData, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(linkData);
            return Send("/api/customers/links", HttpMethod.Post, authorizationToken, encodedData);
        }

        #endregion

        #region Login

        /// <summary>
        /// The only wrapper that does not go through Send. It calls the inherited AuthorizeUser
        /// directly, so an UnAuthorizedException here propagates instead of starting a token
        /// refresh. The location argument is "latitude;longitude" built from Settings, and the
        /// final argument is false, where RefreshToken passes true.
        /// </summary>
        internal static string AuthorizationUser(string username, string password, int type, string grantType, string token, string firebaseToken)
        {
            return ZentaToRest.AuthorizeUser(username, password, type, grantType, token, string.Format("{0};{1}", Settings.MobileLatitude, Settings.MobileLongitude), firebaseToken, false);
        }

        #endregion

        #region Card

        internal static string CheckToken(ValidateTokenParamVm param, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(param);
            return Send("api/transactions/cs/service/validate", HttpMethod.Post, authorizationToken, encodedData);
        }

        /// <summary>
        /// Takes the same body type as CheckToken but posts it to the token validation path instead
        /// of the service validation path.
        /// </summary>
        internal static string CheckTokenAutopay(ValidateTokenParamVm param, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(param);
            return Send("api/transactions/cs/token/validate", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string DeleteCard(int id, string authorizationToken)
        {
            return Send(string.Format("api/cards/{0}", id), HttpMethod.Delete, authorizationToken);
        }

        internal static string GenerateActivationCodeCard(RequestActivateTransactionParamVm param, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(param);
            return Send("api/cards/requestcode", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string ActivateCard(ActivateCardParamVm param, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(param);
            return Send("api/cards/activate", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string DefaultCard(CardIdParamVm cardIdParam, string authToken)
        {
            string encodedData = JsonConvert.SerializeObject(cardIdParam);
            return Send("api/cards/setdefault", HttpMethod.Post, authToken, encodedData);
        }

        internal static string GetTerms(int cardId, string authToken)
        {
            return Send(string.Format("api/cards/{0}/terms", cardId), HttpMethod.Get, authToken);
        }

        internal static string GetUserCards(string authorizationToken)
        {
            return Send("api/cards", HttpMethod.Get, authorizationToken);
        }

        internal static string SyncCards(CardsRefreshParamVm param, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(param);
            return Send("api/cards/sync", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string RegisterOrSaveMissingDataCard(SaveCardParamVm param, string authorizationToken, bool missingData = false)
        {
            string encodedData = JsonConvert.SerializeObject(param);
            // missingData selects the endpoint. false (the default) posts the card to "api/cards",
            // and true posts the same body to "api/cards/savemissing".
            return Send(missingData ? "api/cards/savemissing" : "api/cards", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string MissingCvvCard(MissingCvvCardParamVm missingCvv, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(missingCvv);
            return Send("api/cards/missing", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string EditCard(EditCardParamVm param, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(param);
            return Send("api/cards/edit", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string BankConfig(int cardId, string authorizationToken)
        {
            return Send(string.Format("api/cards/{0}/bankconfig", cardId), HttpMethod.Get, authorizationToken);
        }

        internal static string GetCardsForReceiveP2P(long transactionId, string authToken)
        {
            return Send(string.Format("/api/p2p/{0}/commoncards", transactionId), HttpMethod.Get, authToken);
        }

        internal static string GetAdditionalGiftCards(int limit, int offset, string authToken)
        {
            // Here limit precedes offset in both the signature and the query, e.g. limit 10,
            // offset 0 gives "/api/cards/additionalgiftcards/?limit=10&offset=0".
            return Send(string.Format("/api/cards/additionalgiftcards/?limit={0}&offset={1}", limit, offset), HttpMethod.Get, authToken);
        }

        internal static string GetCardData(int id, string authToken)
        {
            return Send(string.Format("api/cards/{0}", id), HttpMethod.Get, authToken);
        }

        #endregion

        #region Wallet

        internal static string GetWallets(string authorizationToken)
        {
            return Send("api/userwallets/wallets", HttpMethod.Get, authorizationToken);
        }

        internal static string WalletTransfer(TransferWalletParamVm data, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(data);
            return Send("api/wallets/transfer", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string WalletRecharge(RechargeWalletParamVm data, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(data);
            return Send("api/wallets/recharge", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string GetPeopleForWalletTransfer(string phone, int limit, int offset, string authorizationToken)
        {
            // The signature takes limit before offset, but the query lists offset first. For
            // example, phone "999", limit 10 and offset 20 give
            // "/api/wallets/search/999?offset=20&limit=10".
            return Send(string.Format("/api/wallets/search/{0}?offset={1}&limit={2}", phone, offset, limit), HttpMethod.Get, authorizationToken);
        }

        internal static string GetPersonForWalletTransfer(string phone, string authorizationToken)
        {
            // Looks a person up by phone number, whereas GetClientForWalletTransfer uses the
            // customer id under the ".../customer/id/" path.
            return Send("api/wallets/search/customer/" + phone, HttpMethod.Get, authorizationToken);
        }

        internal static string GetClientForWalletTransfer(string customerId, string authorizationToken)
        {
            return Send("api/wallets/search/customer/id/" + customerId, HttpMethod.Get, authorizationToken);
        }

        internal static string GetExchangeRate(string from, string to, string authToken)
        {
            // Both currency codes become path segments, e.g. "USD" and "EUR" give
            // "api/wallets/exchangerates/USD/to/EUR".
            return Send("api/wallets/exchangerates/" + from + "/to/" + to, HttpMethod.Get, authToken);
        }

        internal static string SendTransferSms(ConfirmationSmsParamVm param, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(param);
            return Send("api/wallets/sms", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string SendTransferEmail(ConfimationMailParamVm param, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(param);
            return Send("api/wallets/email", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string GetBankAccounts(string authorizationToken)
        {
            return Send("api/wallets/bankaccounts", HttpMethod.Get, authorizationToken);
        }

        internal static string Payout(PayoutRequestModel model, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(model);
            return Send("api/payouts", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string GetPayoutFee(int walletId, int bankAccountId, string authorizationToken)
        {
            // Both ids go into the path, wallet first and bank account second.
            return Send(string.Format("api/payouts/fee/{0}/{1}", walletId, bankAccountId), HttpMethod.Get, authorizationToken);
        }

        internal static string CountriesForBankAccount(string authorizationToken)
        {
            return Send("api/wallets/bankaccounts/countries", HttpMethod.Get, authorizationToken);
        }
        #endregion

        #region Stores

        internal static string ListStores(int regionId, int limit, int offset, string search, double lat, double lng, string authorizationToken)
        {
            // Latitude and longitude are formatted with the invariant culture, so the decimal
            // separator is a dot whatever the device locale, e.g. -12.05 stays "-12.05" rather
            // than "-12,05".
            string url = string.Format("api/stores/autopay?regionId={0}&limit={1}&offset={2}&lat={3}&lng={4}", regionId, limit, offset, HttpUtility.UrlEncode(lat.ToString(CultureInfo.InvariantCulture)), HttpUtility.UrlEncode(lng.ToString(CultureInfo.InvariantCulture)));

            // A null or empty search is replaced by "", so the search parameter is always present,
            // possibly as "&search=" with nothing after it.
            if (string.IsNullOrEmpty(search))
            {
                search = "";
            }

            return Send(url + "&search=" + HttpUtility.UrlEncode(search), HttpMethod.Get, authorizationToken);
        }

        internal static string AutoPayStoreId(int id, string authorizationToken)
        {
            return Send(string.Format("api/stores/{0}/autopay", id), HttpMethod.Get, authorizationToken);
        }

        internal static string GetStoreSummary(long idStore, string authorizationToken)
        {
            return Send(string.Format("/api/stores/summary/{0}", idStore), HttpMethod.Get, authorizationToken);
        }

        #endregion

        #region Transaction

        internal static string SetCustomerPushMultipleTransaction(CustomerPushTransactionMParamVm transaction, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(transaction);
            return Send("/api/transactions/cs/pay/multiple", HttpMethod.Post, authorizationToken, encodedData);
        }

        /// <summary>
        /// This wrapper takes the token first and the transaction second, the reverse of most
        /// wrappers here.
        /// </summary>
        internal static string SetCustomerPushTransaction(string authorizationToken, CustomerPushTransactionParamVm transaction)
        {
            string encodedData = JsonConvert.SerializeObject(transaction);
            return Send("/api/transactions/cs/pay", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string GetTransactionByCustomerList(int limit, int offset, string authorizationToken, int status, int type, string search)
        {
            // limit goes into the path and offset into the query. status and type use -1 to mean
            // no filter, and search is sent as storeName. For example, limit 20, offset 40, status
            // -1, type 2 and search "Cafe Sol" give
            // "api/customers/transactions/20?offset=40&type=2&storeName=Cafe+Sol".
            var url = string.Format("api/customers/transactions/{0}?offset={1}", limit, offset);
            if (status != -1)
            {
                url += string.Format("&status={0}", status);
            }

            if (type != -1)
            {
                url += string.Format("&type={0}", type);
            }

            if (!string.IsNullOrEmpty(search))
            {
                url += "&storeName=" + HttpUtility.UrlEncode(search);
            }

            return Send(url, HttpMethod.Get, authorizationToken);
        }

        internal static string GetTransactionCompleteList(int limit, int offset, string authorizationToken, int status, int type, string search)
        {
            // Same filter rules as GetTransactionByCustomerList, applied to the v3 path.
            var url = string.Format("api/v3/customers/transactions/{0}?offset={1}", limit, offset);
            if (status != -1)
            {
                url += string.Format("&status={0}", status);
            }

            if (type != -1)
            {
                url += string.Format("&type={0}", type);
            }

            if (!string.IsNullOrEmpty(search))
            {
                url += "&storeName=" + HttpUtility.UrlEncode(search);
            }

            return Send(url, HttpMethod.Get, authorizationToken);
        }


        internal static string CancelTransaction(long idTransaction, string authorizationToken)
        {
            // Cancellation is a GET with the transaction id in the path; there is no body.
            return Send(string.Format("/api/transactions/sc/{0}/cancel", idTransaction), HttpMethod.Get, authorizationToken);
        }

        internal static string SetCustomerResponseTransaction(CustomerResponseScTransactionParamVm customerResponseScTransactionParamVm, string authorizationToken)
        {
            var encodedData = JsonConvert.SerializeObject(customerResponseScTransactionParamVm);
            return Send("/api/transactions/sc/pay", HttpMethod.Post, authorizationToken, encodedData);
        }

        /// <summary>
        /// The token comes first and the transaction id second, the reverse of CancelTransaction.
        /// </summary>
        internal static string TransactionStatus(string authorizationToken, long idTransaction)
        {
            return Send(string.Format("/api/transactions/sc/{0}/status", idTransaction), HttpMethod.Get, authorizationToken);
        }

        internal static string AnnulTransaction(AnnulmentParamVm annulmentParamVm, string authorizationToken)
        {
            var encodedData = JsonConvert.SerializeObject(annulmentParamVm);
            return Send("/api/transactions/sc/annul", HttpMethod.Post, authorizationToken, encodedData);
        }

        #endregion

        #region P2P
        internal static string SendP2PTransaction(SendP2PParamVm transaction, string authToken)
        {
            string encodedData = JsonConvert.SerializeObject(transaction);
            return Send("/api/p2p/send", HttpMethod.Post, authToken, encodedData);
        }

        internal static string GetTransactionById(long transactionId, string authToken)
        {
            return Send(string.Format("/api/customers/transactions/{0}/summary", transactionId), HttpMethod.Get, authToken);
        }

        internal static string SendTransactionEmail(ConfimationMailParamVm param, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(param);
            return Send("api/transactions/cs/email", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string SendTransactionSms(ConfirmationSmsParamVm param, string authorizationToken)
        {
            string encodedData = JsonConvert.SerializeObject(param);
            return Send("api/transactions/cs/sms", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string GetVoucher(long idTransaction, int timeZone, string authorizationToken)
        {
            // timeZone is a path segment after the transaction id, e.g. id 77 and timeZone -5 give
            // "/api/transactions/77/voucher/-5".
            return Send(string.Format("/api/transactions/{0}/voucher/{1}", idTransaction, timeZone), HttpMethod.Get, authorizationToken);
        }

        internal static string SendTransactionMultipleCards(CustomerResponseScTransactionMParamVm param, string authorizationToken)
        {
            var encodedData = JsonConvert.SerializeObject(param);
            return Send("/api/transactions/sc/pay/multiple", HttpMethod.Post, authorizationToken, encodedData);
        }

        internal static string CancelP2PTransaction(long transactionId, string authToken)
        {
            return Send(string.Format("/api/p2p/{0}/cancel", transactionId), HttpMethod.Get, authToken);
        }

        internal static string AcceptP2PTransaction(AcceptP2PParamVm transaction, string authToken)
        {
            string encodedData = JsonConvert.SerializeObject(transaction);
            return Send("/api/p2p/accept", HttpMethod.Post, authToken, encodedData);
        }

        internal static string GetTransactionMultipleById(long transactionId, string authToken)
        {
            // Same summary path as GetTransactionById with a "/mult" suffix.
            return Send(string.Format("/api/customers/transactions/{0}/summary/mult", transactionId), HttpMethod.Get, authToken);
        }

        internal static string GetCardsByTransactionId(long transactionId, string authToken)
        {
            // Shares its path with GetCardsByStoreAmount. This call filters by an existing
            // transaction; the other filters by store, currency code and amount.
            return Send(string.Format("api/transactions/sc/cards?transactionId={0}", transactionId), HttpMethod.Get, authToken);
        }

        internal static string GetCardsByStoreAmount(int storeId, string currency, long amount, string authToken)
        {
            return Send(string.Format("api/transactions/sc/cards?storeId={0}&currency={1}&amount={2}", storeId, currency, amount), HttpMethod.Get, authToken);
        }

        internal static string GetLastestPayments(int limit, string authorizationToken)
        {
            return Send(string.Format("api/transactions/cs/stores/latest?limit={0}", limit), HttpMethod.Get, authorizationToken);
        }

        internal static string SaveReferredLink(string authorizationToken)
        {
            return Send("/api/customers/referrerlink", HttpMethod.Get, authorizationToken);
        }

        internal static string GetLinkPayment(string authorizationToken)
        {
            return Send("/api/customers/links/personal", HttpMethod.Get, authorizationToken);
        }

        internal static string GetReferralCampaign(string authorizationToken)
        {
            return Send("/api/customers/referralcampaign", HttpMethod.Get, authorizationToken);
        }

        #endregion

        /// <summary>
        /// Returns the response string from the inherited PostToService. On UnAuthorizedException,
        /// RefreshToken runs and the request is repeated once with the new token and the same body.
        /// If the refresh yields null or empty, nothing is retried and string.Empty is returned, so
        /// callers must handle an empty response. Any other exception, including an
        /// UnAuthorizedException thrown by the retry, reaches the caller.
        /// </summary>
        protected static string Send(string url, HttpMethod method, string authorizationToken = null, string dataJson = null)
        {
            string response = string.Empty;
            try
            {
                response = PostToService(url, method, authorizationToken, dataJson);
            }
            catch (UnAuthorizedException)
            {
                // The new token is used only for this retry. The stored copy in Settings is
                // updated inside RefreshToken itself.
                var newToken = RefreshToken();
                if (newToken.IsNotNullOrEmpty())
                {
                    response = PostToService(url, method, newToken, dataJson);
                }
            }
            return response;
        }

        /// <summary>
        /// Exchanges the stored refresh token for a new access/refresh pair and returns the new
        /// access token. Returns string.Empty when the refresh is rejected with
        /// AuthServiceException and the session is ended.
        /// </summary>
        static string RefreshToken()
        {
            // Held across the blocking FCM and auth calls. The lock statement releases it even
            // when an exception escapes the block.
            lock (thisLock)
            {
                try
                {
                    var refreshToken = Settings.RefreshToken;
                    // The FCM token is fetched by blocking on the task before the settings check.
                    // A failure here therefore goes to the generic catch branch, where it is
                    // logged and rethrown rather than ending the session.
                    var resultFcmToken = Mvx.IoCProvider.Resolve<Services.IFcmServices>().FcmToken().GetAwaiter().GetResult();
                    // Without a stored phone number or refresh token no refresh is possible. The
                    // AuthServiceException thrown here is caught below and takes the log-out path.
                    if (string.IsNullOrEmpty(Settings.PhoneNumber) || string.IsNullOrWhiteSpace(refreshToken))
                    {
                        throw new AuthServiceException("error");
                    }

                    string username = Settings.PhoneNumber;
                    var token = AuthenticationHelper.UniqueToken();
                    // The refresh reuses the password login type with grant type "refresh_token",
                    // and the stored refresh token goes where a password would go.
                    var type = (int) LoginType.Password;
                    string grantType = "refresh_token";

                    var authResult = JsonConvert.DeserializeObject<CustomerAuthTokenVm>(ZentaToRest.AuthorizeUser(username, refreshToken, type, grantType, token, string.Format("{0};{1}", Settings.MobileLatitude, Settings.MobileLongitude), resultFcmToken, true));
                    // The access token is saved to Settings and passed to the inherited
                    // UpdateAuthToken before the new refresh token replaces the old one.
                    Settings.AuthToken = authResult.Access_token;
                    UpdateAuthToken(authResult.Access_token);
                    Settings.RefreshToken = authResult.Refresh_token;
                    return authResult.Access_token;
                }
                catch (Exception ex)
                {

                    //Error al refrescar el token
                    if (ex is AuthServiceException)
                    {
                        // With the refresh token cleared, a later refresh fails at the
                        // missing-token check and takes this same path without calling
                        // AuthorizeUser.
                        Settings.RefreshToken = null;
                        Settings.DisableAuthentication(false);
                        // When InLogin is set, no navigation happens. Otherwise the user is sent
                        // to LoginViewModel with the localized SessionExpired text as the
                        // UserModel Type and a ClearAllNew navigation mode in the bundle.
                        if (!Settings.InLogin)
                        {
                            var navigationServices = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
                            UserModel parameters = new UserModel { Type = Mvx.IoCProvider.Resolve<IUtilServices>().GetStringResource(Strings.SessionExpired) };
                            var bundle = new MvxBundle(new Dictionary<string, string>{
                                { "NavigationMode", NavigationModeEnum.ClearAllNew.ToString() }
                            });
                            navigationServices.Navigate<LoginViewModel, UserModel>(parameters, bundle);
                        }
                    }
                    else
                    {
                        // Any other failure is logged as non-fatal and rethrown, so Send passes it
                        // to its caller instead of returning an empty string.
                        Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex);
                        throw ex;
                    }
                }
                // Reached only after the AuthServiceException branch. The empty string tells Send
                // not to retry.
                return String.Empty;
            }
        }
    }

    /// <summary>
    /// Common base of the two service errors below; it carries only a message.
    /// </summary>
    public class ServiceException : Exception
    {
        public ServiceException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// RefreshToken throws this itself when the phone number or refresh token is missing. Catching
    /// it there clears the refresh token and sends the user to login.
    /// </summary>
    public class AuthServiceException : ServiceException
    {
        public AuthServiceException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Send catches this type, and only this type, to run one token refresh and retry the request.
    /// </summary>
    public class UnAuthorizedException : ServiceException
    {
        public UnAuthorizedException(string message) : base(message)
        {
        }
    }
}
