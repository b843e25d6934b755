/*
 * Wraps the card-related REST calls of the mobile client, sending the stored auth token through
 * ServiceFetcher.FetchForPresentation so callers get a ServiceResult with Result, Errors and
 * Exceptions. Most methods only build a parameter view model and forward it. RegisterCard and
 * MissingData also encrypt card fields with ICryptoServices before sending, and return the
 * encrypted CVV together with the server reply. Both of them return a localized error instead of
 * calling the server when Settings.PhoneNumber or Settings.Mutant is empty.
 */
using MvvmCross;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Business;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Vm;
using ZentaTo.Resources.Customer;
using System;
using System.Collections.Generic;

namespace ZentaTo.Customer.Core.Services.Data
{
    /// <summary>
    /// Holds no state: every member is static and reads Settings when it is called, so no instance
    /// is needed.
    /// </summary>
    public class CardData
    {
        public static ServiceResult<List<GetCardResultVm>> UserCards()
        {
            // Settings.AuthToken is read inside the lambda, so the token sent is the one current
            // when the fetcher runs the call, not when the lambda was built.
            return ServiceFetcher.FetchForPresentation<List<GetCardResultVm>>(() => ZentaToRestMobile.GetUserCards(Settings.AuthToken));
        }

        /// <summary>
        /// Sends the refresh parameters and gets back a card list of the same type as UserCards.
        /// </summary>
        public static ServiceResult<List<GetCardResultVm>> SyncCards(CardsRefreshParamVm cardInfo)
        {
            return ServiceFetcher.FetchForPresentation<List<GetCardResultVm>>(() => ZentaToRestMobile.SyncCards(cardInfo, Settings.AuthToken));
        }

        /// <summary>
        /// Only the card number is encrypted here, with the caller-supplied key pair; encCvv and
        /// shaPassword are already encrypted or hashed and are passed through unchanged.
        /// </summary>
        public static ServiceResult<Tuple<SaveCardVm, byte[]>> RegisterCard(string alias, string cardNumber, string expirationDate, string holder, byte[] encCvv, bool isDefault, string shaPassword, ICryptoServices crypt, Tuple<string, byte[]> clientKey)
        {
            // This guard is shared with MissingData: without both stored values nothing is
            // encrypted or sent, and the caller gets one localized error and a null Result.
            if (string.IsNullOrEmpty(Settings.PhoneNumber) || string.IsNullOrEmpty(Settings.Mutant))
            {
                return new ServiceResult<Tuple<SaveCardVm, byte[]>>() { Errors = new List<string> { Mvx.IoCProvider.Resolve<IUtilServices>().GetStringResource(Strings.ImpossibleEncryptDataLoginAgain) } };
            }

            // Expects month and year separated by a slash: "08/27" splits into "08" and "27",
            // which are parsed below as month 8 and year 27. Input without a slash makes exp[1]
            // throw, and non-numeric parts make int.Parse throw; neither is caught here.
            var exp = expirationDate.Split('/');
            // Removes display spacing, so "4111 1111 1111 1111" is encrypted as one 16-digit
            // string.
            cardNumber = cardNumber.Replace(" ", "");
            var encCardNumber = crypt.SimpleEncryptWithPassword(cardNumber, clientKey.Item1, clientKey.Item2);

            var cardData = new SaveCardParamVm
            {
                Alias = alias,
                CardHolder = holder,
                EncCardNumber = encCardNumber,
                EncCvv = encCvv,
                ExpirationMonth = int.Parse(exp[0]),
                ExpirationYear = int.Parse(exp[1]),
                IsDefault = isDefault,
                Password = shaPassword
            };

            // MissingData uses the same endpoint, passing true for this flag and a
            // SaveMissingCardParamVm instead.
            var request = ServiceFetcher.FetchForPresentation<SaveCardVm>(() => ZentaToRestMobile.RegisterOrSaveMissingDataCard(cardData, Settings.AuthToken, false));

            // Errors and Exceptions are copied through. Result stays null whenever the request
            // reported errors; otherwise it pairs the saved card with the encrypted CVV.
            return new ServiceResult<Tuple<SaveCardVm, byte[]>>()
            {
                Errors = request.Errors,
                Exceptions = request.Exceptions,
                Result = request.HasErrors ? null : new Tuple<SaveCardVm, byte[]>(request.Result, encCvv)
            };
        }


        public static ServiceResult<bool> ActivateCard(int cardId, string code)
        {
            // The server receives the digest from ICryptoServices.GetDigest, not the code as
            // typed.
            var token = Mvx.IoCProvider.Resolve<ICryptoServices>().GetDigest(code);

            var cardData = new ActivateCardParamVm
            {
                ActivationCode = token,
                CardId = cardId,
            };

            return ServiceFetcher.FetchForPresentation<bool>(() => ZentaToRestMobile.ActivateCard(cardData, Settings.AuthToken));
        }

        public static ServiceResult<bool> DeleteCard(int cardId)
        {
            return ServiceFetcher.FetchForPresentation<bool>(() => ZentaToRestMobile.DeleteCard(cardId, Settings.AuthToken));
        }

        /// <summary>
        /// Asks the server to issue an activation code for the card; the password hash and
        /// encrypted CVV are forwarded as given.
        /// </summary>
        public static ServiceResult<bool> GenerateActivationCodeCard(int cardId, string shaPassword, byte[] encCvv)
        {
            var request = new RequestActivateTransactionParamVm
            {
                CardId = cardId,
                EncCvv = encCvv,
                Password = shaPassword
            };

            return ServiceFetcher.FetchForPresentation<bool>(() => ZentaToRestMobile.GenerateActivationCodeCard(request, Settings.AuthToken));
        }

        /// <summary>
        /// auth.Item1 says whether auth.Item2 is already a digest: true sends it unchanged, false
        /// hashes it first.
        /// </summary>
        internal static ServiceResult<Tuple<bool, byte[]>> MissingData(int cardId, string cardNumber, string cvv, bool isDefault, Tuple<bool, string> auth)
        {
            if (string.IsNullOrEmpty(Settings.PhoneNumber) || string.IsNullOrEmpty(Settings.Mutant))
            {
                return new ServiceResult<Tuple<bool, byte[]>>()
                {
                    Errors = new List<string>
                    {
                        Mvx.IoCProvider.Resolve<IUtilServices>().GetStringResource(Strings.ImpossibleEncryptDataLoginAgain)
                    }
                };
            }
            var cryptoServices = Mvx.IoCProvider.Resolve<ICryptoServices>();
            var password = auth.Item1 ? auth.Item2 : cryptoServices.GetDigest(auth.Item2);
            // The credential is derived from that password and the Base64-decoded Settings.Mutant,
            // so a non-Base64 value makes Convert.FromBase64String throw.
            var credential = cryptoServices.GetClientCredential(password, Convert.FromBase64String(Settings.Mutant));

            // Card number and CVV are both encrypted with the same credential pair; unlike
            // RegisterCard, spaces are not removed from the number first.
            var encCardNumber = cryptoServices.SimpleEncryptWithPassword(cardNumber, credential.Item1, credential.Item2);
            var encCVV = cryptoServices.SimpleEncryptWithPassword(cvv, credential.Item1, credential.Item2);

            var request = new SaveMissingCardParamVm
            {
                CardId = cardId,
                EncCardNumber = encCardNumber,
                EncCvv = encCVV,
                Password = password,
                IsDefault = isDefault
            };

            // Passes true for the flag that RegisterCard sets to false on this endpoint.
            var restResult = ServiceFetcher.FetchForPresentation<bool>(() => ZentaToRestMobile.RegisterOrSaveMissingDataCard(request, Settings.AuthToken, true));
            // Result is built whether or not restResult has errors, so callers must check Errors
            // rather than test for a null Result.
            return new ServiceResult<Tuple<bool, byte[]>>()
            {
                Result = new Tuple<bool, byte[]>(restResult.Result, encCVV),
                Errors = restResult.Errors,
                Exceptions = restResult.Exceptions
            };
        }

        /// <summary>
        /// Supplies an encrypted CVV for the existing card with this id, together with the password
        /// hash.
        /// </summary>
        internal static ServiceResult<bool> MissingCvv(int id, string shaPassword, byte[] encCvv)
        {
            var missingCvv = new MissingCvvCardParamVm
            {
                CardId = id,
                EncCvv = encCvv,
                Password = shaPassword
            };

            return ServiceFetcher.FetchForPresentation<bool>(() => ZentaToRestMobile.MissingCvvCard(missingCvv, Settings.AuthToken));
        }

        public static ServiceResult<bool> EditCard(string alias, bool isDefault, string expirationDate, string holder, string shaPassword, byte[] encCvv, int config, int id)
        {
            // Same month/year format and the same parse failures as in RegisterCard; config is
            // sent as CardConfigId.
            var exp = expirationDate.Split('/');

            var cardData = new EditCardParamVm
            {
                Alias = alias,
                CardConfigId = config,
                CardHolder = holder,
                CardId = id,
                EncCvv = encCvv,
                ExpirationMonth = int.Parse(exp[0]),
                ExpirationYear = int.Parse(exp[1]),
                IsDefault = isDefault,
                Password = shaPassword
            };

            return ServiceFetcher.FetchForPresentation<bool>(() => ZentaToRestMobile.EditCard(cardData, Settings.AuthToken));
        }

        internal static ServiceResult<BankConfigResultVm> BankConfiguration(int cardId)
        {
            return ServiceFetcher.FetchForPresentation<BankConfigResultVm>(() => ZentaToRestMobile.BankConfig(cardId, Settings.AuthToken));
        }


        internal static ServiceResult<string> GetTerms(int cardId)
        {
            return ServiceFetcher.FetchForPresentation<string>(() => ZentaToRestMobile.GetTerms(cardId, Settings.AuthToken));
        }

        internal static ServiceResult<List<int>> CardsForReceiveP2P(long transactionId)
        {
            return ServiceFetcher.FetchForPresentation<List<int>>(() => ZentaToRestMobile.GetCardsForReceiveP2P(transactionId, Settings.AuthToken));
        }

        /// <summary>
        /// limit and offset page through the additional gift cards and go to the server unchanged.
        /// </summary>
        public static ServiceResult<CardList> AdditionalGiftCards(int limit, int offset)
        {
            return ServiceFetcher.FetchForPresentation<CardList>(() => ZentaToRestMobile.GetAdditionalGiftCards(limit, offset, Settings.AuthToken));
        }
        
        /// <summary>
        /// Returns the stored data of one card in the same SaveCardVm type that RegisterCard
        /// returns.
        /// </summary>
        public static ServiceResult<SaveCardVm> CheckCard(int cardId)
        {
            return ServiceFetcher.FetchForPresentation<SaveCardVm>(() => ZentaToRestMobile.GetCardData(cardId, Settings.AuthToken));
        }
    }
}
