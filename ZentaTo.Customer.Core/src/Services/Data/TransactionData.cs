/*
 * Covers transaction listing, lookup, creation, cancellation, P2P, e-mail and SMS confirmation,
 * and card-option requests. Each is a single ZentaToRestMobile call wrapped by
 * ServiceFetcher.FetchForPresentation, with Settings.AuthToken read when the delegate runs. Only
 * GetTransactionByCustomerList checks Settings.IsAuthenticated first; when that check fails, it
 * returns null instead of a ServiceResult, so its callers must handle null. The other methods call
 * the service unconditionally. Single-card and multiple-card transactions use separate push,
 * lookup and response calls. The voucher request also sends the device's standard UTC offset in
 * whole hours.
 */
using ZentaTo.Core.Mobile;
using System;
using System.Collections.Generic;
using ZentaTo.Customer.Core.Business;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Data;
using ZentaTo.Customer.Vm;
using ZentaTo.Shared.Vm;

namespace ZentaTo.Customer.Core.Services.Data
{
    public class TransactionData
    {
        /// <summary>
        /// Filters default to status -1, type -1 and no search text, all forwarded as given. The
        /// service expects the token between offset and status.
        /// </summary>
        public static ServiceResult<TransactionByCustomerListResultVm> GetTransactionByCustomerList(int limit, int offset, int status = -1, int type = -1, String search = null )
        {
            if(Settings.IsAuthenticated())
                return ServiceFetcher.FetchForPresentation<TransactionByCustomerListResultVm>(() => {
                    return ZentaToRestMobile.GetTransactionByCustomerList(limit, offset, Settings.AuthToken, status, type, search);
                });
            // Reached only when Settings.IsAuthenticated() is false; no request is made, and the
            // caller receives null rather than an empty result.
            return null;
        }

        /// <summary>
        /// Same parameters and defaults as GetTransactionByCustomerList, but with no authentication
        /// check, so the service is always called.
        /// </summary>
        public static ServiceResult<CompleteTransactionByCustomerListResultVm> GetTransactionCompleteList(int limit, int offset, int status = -1, int type = -1, string search = null)
        {
            return ServiceFetcher.FetchForPresentation<CompleteTransactionByCustomerListResultVm>(() => {
                return ZentaToRestMobile.GetTransactionCompleteList(limit, offset, Settings.AuthToken, status, type, search);
            });
        }

        public static ServiceResult<bool> CancelTransaction(Int64 idTransaction)
        {
            return ServiceFetcher.FetchForPresentation<bool>(() => {
                return ZentaToRestMobile.CancelTransaction(idTransaction, Settings.AuthToken);
            });
        }

        public static ServiceResult<bool> SetCustomerResponseTransaction(CustomerResponseScTransactionParamVm transactionCustomerResponse)
        {
            return ServiceFetcher.FetchForPresentation<bool>(() => {
                return ZentaToRestMobile.SetCustomerResponseTransaction(transactionCustomerResponse, Settings.AuthToken);
            });
        }

        public static ServiceResult<TransactionStatusVm> TransactionStatus(Int64 idTransaction)
        {
            return ServiceFetcher.FetchForPresentation<TransactionStatusVm>(() => {
                return ZentaToRestMobile.TransactionStatus(Settings.AuthToken, idTransaction);
            });
        }

        public static ServiceResult<long> SetCustomerPushTransaction(CustomerPushTransactionParamVm transaction)
        {
            return ServiceFetcher.FetchForPresentation<long>(() => {
                return ZentaToRestMobile.SetCustomerPushTransaction(Settings.AuthToken, transaction);
            });
        }

        public static ServiceResult<bool> AnnulTransaction(AnnulmentParamVm annulmentParamVm)
        {
            return ServiceFetcher.FetchForPresentation<bool>(() => {
                return ZentaToRestMobile.AnnulTransaction(annulmentParamVm, Settings.AuthToken);
            });
        }

        /// <summary>
        /// The result type here is int, while both push methods return long.
        /// </summary>
        public static ServiceResult<int> SendP2PTransaction(SendP2PParamVm transaction)
        {           
            return ServiceFetcher.FetchForPresentation<int>(() =>
            {
                return ZentaToRestMobile.SendP2PTransaction(transaction, Settings.AuthToken);
            });
        }

        public static ServiceResult<TransactionSummaryByCustomerVm> TransactionById(long transactionId)
        {
            return ServiceFetcher.FetchForPresentation<TransactionSummaryByCustomerVm>(() => {
                return ZentaToRestMobile.GetTransactionById(transactionId, Settings.AuthToken);
            });
        }

        public static ServiceResult<bool> SendEmailTransaction(long transactionId, string email)
        {
            // The parameter object is built before the delegate, with transactionId as Id and
            // email as Mail; the delegate captures it ready-made.
            ConfimationMailParamVm emailData = new ConfimationMailParamVm
            {
                Id = transactionId,
                Mail = email
            };
            return ServiceFetcher.FetchForPresentation<bool>(() => {
                return ZentaToRestMobile.SendTransactionEmail(emailData, Settings.AuthToken);
            });
        }

        public static ServiceResult<bool> SendSmsTransaction(long transactionId, string phoneNumber, int countryId)
        {
            // countryId is sent as RegionId alongside the transaction Id and phone number.
            ConfirmationSmsParamVm smsData = new ConfirmationSmsParamVm
            {
                Id = transactionId,
                PhoneNumber = phoneNumber,
                RegionId = countryId
            };
            return ServiceFetcher.FetchForPresentation<bool>(() => {
                return ZentaToRestMobile.SendTransactionSms(smsData, Settings.AuthToken);
            });
        }

        public static ServiceResult<TransactionVoucherResultVm> GetVoucher(long idTransaction)
        {
            return ServiceFetcher.FetchForPresentation<TransactionVoucherResultVm>(() =>
            {
                // BaseUtcOffset.Hours keeps only the whole-hour part of the standard offset and
                // ignores daylight saving: UTC-05:00 gives -5, UTC+05:30 gives 5 and UTC-03:30
                // gives -3.
                return ZentaToRestMobile.GetVoucher(idTransaction, TimeZoneInfo.Local.BaseUtcOffset.Hours, Settings.AuthToken);
            });
        }

        public static ServiceResult<bool> SendTransactionMultipleCards(CustomerResponseScTransactionMParamVm transaction)
        {
            return ServiceFetcher.FetchForPresentation<bool>(() => {
                return ZentaToRestMobile.SendTransactionMultipleCards(transaction, Settings.AuthToken);
            });
        }

        /// <summary>
        /// P2P transfers are cancelled through CancelP2PTransaction, not CancelTransaction.
        /// </summary>
        public static ServiceResult<bool> CancelP2P(long transactionId)
        {
            return ServiceFetcher.FetchForPresentation<bool>(() =>
            {
                return ZentaToRestMobile.CancelP2PTransaction(transactionId, Settings.AuthToken);
            });
        }

        public static ServiceResult<bool> AcceptP2P(AcceptP2PParamVm transaction)
        {            
            return ServiceFetcher.FetchForPresentation<bool>(() =>
            {
                return ZentaToRestMobile.AcceptP2PTransaction(transaction, Settings.AuthToken);
            });
        }

        public static ServiceResult<TransactionSummaryMultByCustomerVm> TransactionMultipleById(long transactionId)
        {
            return ServiceFetcher.FetchForPresentation<TransactionSummaryMultByCustomerVm>(() => {
                return ZentaToRestMobile.GetTransactionMultipleById(transactionId, Settings.AuthToken);
            });
        }

        /// <summary>
        /// Returns a long like SetCustomerPushTransaction, but the token is the second argument
        /// here, whereas the single-card push passes it first.
        /// </summary>
        public static ServiceResult<long> SetCustomerPushMultipleTransaction(CustomerPushTransactionMParamVm transaction)
        {
            return ServiceFetcher.FetchForPresentation<long>(() => {
                return ZentaToRestMobile.SetCustomerPushMultipleTransaction(transaction, Settings.AuthToken);
            });
        }

        public static ServiceResult<List<DeferredsAndCardsResultVm>> CardsByTransactionId(long transactionId)
        {
            return ServiceFetcher.FetchForPresentation<List<DeferredsAndCardsResultVm>>(() => {
                return ZentaToRestMobile.GetCardsByTransactionId(transactionId,  Settings.AuthToken);
            });
        }

        /// <summary>
        /// Asks for card options by store, currency and a long amount, instead of by transaction id
        /// as CardsByTransactionId does.
        /// </summary>
        public static ServiceResult<List<DeferredsAndCardsResultVm>> CardsByStoreAmoun(int storeId, string currency, long amount)
        {
            return ServiceFetcher.FetchForPresentation<List<DeferredsAndCardsResultVm>>(() => {
                return ZentaToRestMobile.GetCardsByStoreAmount(storeId, currency, amount, Settings.AuthToken);
            });
        }


        /// <summary>
        /// limit is the only input; the stored token identifies whose latest payments are returned
        /// as a LatestAutopayStoreList.
        /// </summary>
        public static ServiceResult<LatestAutopayStoreList> LastestTransactions( int limit)
        {
            return ServiceFetcher.FetchForPresentation<LatestAutopayStoreList>(() => {
                return ZentaToRestMobile.GetLastestPayments(limit, Settings.AuthToken);
            });
        }
    }
}
