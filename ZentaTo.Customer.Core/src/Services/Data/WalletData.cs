/*
 * Static entry points for wallet operations. Each one wraps a single ZentaToRestMobile call in a
 * lambda, hands it to ServiceFetcher.FetchForPresentation and returns the resulting ServiceResult.
 * Each call passes Settings.AuthToken, which is read inside the lambda, so the token used is the
 * one Settings holds when the delegate runs. The class keeps no state of its own.
 */
using MvvmCross;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Business;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Vm;
using ZentaTo.Shared.Vm;
using System.Collections.Generic;
namespace ZentaTo.Customer.Core.Services.Data
{
    public class WalletData
    {
        /// <summary>
        /// Fetches the wallet list tied to the auth token.
        /// </summary>
        public static ServiceResult<List<UserWalletsResponse>> WalletsList()
        {
            return ServiceFetcher.FetchForPresentation<List<UserWalletsResponse>>(() => ZentaToRestMobile.GetWallets(Settings.AuthToken));
        }

        /// <summary>
        /// The lambda captures data as given, and nothing is checked here before it is sent.
        /// </summary>
        public static ServiceResult<bool> Recharge(RechargeWalletParamVm data)
        {
            return ServiceFetcher.FetchForPresentation<bool>(() => ZentaToRestMobile.WalletRecharge(data, Settings.AuthToken));
        }

        public static ServiceResult<TransferResultVm> Transfer(TransferWalletParamVm data)
        {
            return ServiceFetcher.FetchForPresentation<TransferResultVm>(() => ZentaToRestMobile.WalletTransfer(data, Settings.AuthToken));
        }

        /// <summary>
        /// Looks up a person by phone number for a wallet transfer. SearchPersonFromId does the
        /// same with an id string.
        /// </summary>
        public static ServiceResult<CustomerWalletSearchModel> SearchPerson(string phone)
        {
            return ServiceFetcher.FetchForPresentation<CustomerWalletSearchModel>(() => ZentaToRestMobile.GetPersonForWalletTransfer(phone, Settings.AuthToken));
        }

        public static ServiceResult<CustomerWalletSearchModel> SearchPersonFromId(string cId)
        {
            return ServiceFetcher.FetchForPresentation<CustomerWalletSearchModel>(() => ZentaToRestMobile.GetClientForWalletTransfer(cId, Settings.AuthToken));
        }

        /// <summary>
        /// from and to are passed on unchanged and in that order, so swapping them changes the
        /// request.
        /// </summary>
        public static ServiceResult<ExchangeItemVm> CurrencyExchangeRate(string from, string to)
        {
            return ServiceFetcher.FetchForPresentation<ExchangeItemVm>(() => ZentaToRestMobile.GetExchangeRate(from, to, Settings.AuthToken));
        }

        public static ServiceResult<LatestTransferCustomerList> LastTransfer()
        {
            return ServiceFetcher.FetchForPresentation<LatestTransferCustomerList>(() => ZentaToRestMobile.LastTransfer(Settings.AuthToken));
        }

        /// <summary>
        /// Packs the arguments into a ConfirmationSmsParamVm before the fetch, with countryId going
        /// into RegionId. The object is built at once, outside the lambda.
        /// </summary>
        public static ServiceResult<bool> SendSms(long transactionId, string phoneNumber, int countryId)
        {
            var smsData = new ConfirmationSmsParamVm()
            {
                Id = transactionId,
                PhoneNumber = phoneNumber,
                RegionId = countryId
            };

            return ServiceFetcher.FetchForPresentation<bool>(() => ZentaToRestMobile.SendTransferSms(smsData, Settings.AuthToken));
        }
        /// <summary>
        /// Same pattern as SendSms, for email: the transaction id and the address are packed into a
        /// ConfimationMailParamVm first.
        /// </summary>
        public static ServiceResult<bool> SendEmail(long transactionId, string email)
        {
            var emailData = new ConfimationMailParamVm()
            {
                Id = transactionId,
                Mail = email
            };

            return ServiceFetcher.FetchForPresentation<bool>(() => ZentaToRestMobile.SendTransferEmail(emailData, Settings.AuthToken));
        }

        public static ServiceResult<BankAccountListModel> BankAccounts()
        {
            return ServiceFetcher.FetchForPresentation<BankAccountListModel>(() => ZentaToRestMobile.GetBankAccounts(Settings.AuthToken));
        }

        /// <summary>
        /// Sends the payout request as given. PayoutFee takes the integer wallet id and bank
        /// account id in that order.
        /// </summary>
        public static ServiceResult<PayoutResponseModel> Payout(PayoutRequestModel data)
        {
            return ServiceFetcher.FetchForPresentation<PayoutResponseModel>(() => ZentaToRestMobile.Payout(data, Settings.AuthToken));
        }

        public static ServiceResult<FeeVm> PayoutFee(int wallet, int bankAccount)
        {
            return ServiceFetcher.FetchForPresentation<FeeVm>(() => ZentaToRestMobile.GetPayoutFee(wallet, bankAccount, Settings.AuthToken));
        }

        /// <summary>
        /// Lists the countries for creating a bank account. GetCurrencyByCountry takes a region id
        /// and lists its currencies.
        /// </summary>
        public static ServiceResult<List<CatalogResultVm>> CountriesCreateBankAccount()
        {
            return ServiceFetcher.FetchForPresentation<List<CatalogResultVm>>(() => ZentaToRestMobile.CountriesForBankAccount(Settings.AuthToken));
        }

        public static ServiceResult<List<CompanyCurrency>> GetCurrencyByCountry(int regionId)
        {
            return ServiceFetcher.FetchForPresentation<List<CompanyCurrency>>(() => ZentaToRestMobile.GetCurrencyByCountry(regionId, Settings.AuthToken));
        }
    }
}
