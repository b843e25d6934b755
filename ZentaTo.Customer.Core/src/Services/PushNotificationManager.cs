/*
 * Turns push-notification payloads into notification objects, each with a title, a message and a
 * navigation request. The payloads cover store purchases, peer-to-peer transfers, their
 * confirmations, card and wallet balance changes, and card status. Amounts arrive in minor units
 * and are divided by 100 before formatting. Messages come from localized string resources. When
 * the user is authenticated, most methods publish a messenger event so open screens can refresh,
 * and point the request at an account, menu or summary view model instead of login. Confirmation
 * and balance methods also write new balances into the Realm database. One lazily created instance
 * resolves the messenger, utility and serializer services from the IoC container once and reuses
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.ViewModel.Abstract.MainMenu;
using ZentaTo.Customer.Core.ViewModel.Account;
using ZentaTo.Customer.Core.ViewModel.Auth;
using ZentaTo.Customer.Core.ViewModel.Cards;
using ZentaTo.Customer.Core.ViewModel.Transactions;
using ZentaTo.Customer.Core.ViewModel.Voucher;
using ZentaTo.Resources.Customer;
using Exception = System.Exception;
using Settings = ZentaTo.Customer.Core.Helpers.Settings;

namespace ZentaTo.Customer.Core.Services
{
    public class PushNotificationManager
    {
        /// <summary>
        /// Marked volatile so a thread that reads a non-null reference outside the lock sees a
        /// fully constructed object.
        /// </summary>
        private static volatile PushNotificationManager instance;

        /// <summary>
        /// Guards only the first creation of the instance.
        /// </summary>
        private static object syncRoot = new object();
        /// <summary>
        /// Like the other resolved services, this stays null if the container has no registration,
        /// because TryResolve does not throw.
        /// </summary>
        private IMvxMessenger _messenger;

        private IMvxJsonConverter _serializer;

        private IUtilServices _utils;

        /// <summary>
        /// Private, so Instance is the only way to obtain an object; services are resolved once
        /// here rather than on every notification.
        /// </summary>
        private PushNotificationManager()
        {
            Mvx.IoCProvider.TryResolve(out _messenger);
            Mvx.IoCProvider.TryResolve(out IMvxLogProvider _log);
            Mvx.IoCProvider.TryResolve(out _utils);
            Mvx.IoCProvider.TryResolve(out _serializer);
        }

        public static PushNotificationManager Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both saw null from each creating one.
                if (instance == null)
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new PushNotificationManager();
                    }


                return instance;
            }
        }

        /// <summary>
        /// Builds the notification for a store transaction. An amount of 12345 becomes 123.45
        /// before formatting. Returns null when the messenger or the utility service could not be
        /// resolved.
        /// </summary>
        public TransactionNotification Transaction(string storeName, long amount, long transactionId, int storeId, int transactionType, long parentId, string currency,
            string date, string image, string categoryImage, string textColor, bool test, string symbol)
        {
            TransactionNotification obj = null;

            if (_messenger is null || _utils is null)
                return obj;

            // The parsed time goes only into the messenger payload; unparsable input falls back to
            // the current UTC time.
            var dateTime = DateFromString(date);
            // Adjusted before use, so both the title and the message carry the AddTestIfNotExist
            // result.
            storeName = storeName.AddTestIfNotExist(test);
            var trans = new PurchaseMessenger(this)
            {
                Id = transactionId, Amount = (amount / 100M).ToString().FormatForDecimal(), Type = transactionType,
                Currency = currency, DateTime = dateTime, Image = image, Test = test, CategoryImage = categoryImage
            };

            // Only types 1, 4 and 6 attach the store name and id to the event; for other types
            // subscribers get those fields unset.
            switch (transactionType)
            {
                case 1:
                case 4:
                case 6:
                    trans.StoreName = storeName;
                    trans.StoreId = storeId;
                    break;
            }

            var format = $"{symbol} {trans.Amount.ToString().FormatForDecimal()} ({currency})";
            // Type 6 uses the annulment resource, with the parent transaction id as its second
            // argument; every other type uses the plain transaction resource with store and
            // amount.
            var message = transactionType == 6
                ? string.Format(_utils.GetStringResource(Strings.StoreAnnulmentRequest), storeName, parentId, format)
                : string.Format(_utils.GetStringResource(Strings.TransactionRequest), storeName, format);

            // Default for signed-out users: open login and clear the navigation stack.
            var request = MvxViewModelRequest<LoginViewModel>.GetDefaultRequest();
            request.PresentationValues = new Dictionary<string, string>
                {{"NavigationMode", NavigationModeEnum.ClearAllNew.ToString()}};
            if (Settings.IsAuthenticated())
            {
                // Type 4 is not published to subscribers, yet a notification with its message is
                // still returned to the caller.
                if (trans.Type != 4)
                {
                    trans.Message = message;
                    _messenger.Publish(trans);
                }

                // iOS opens the account screen and other platforms open the main menu; only
                // Android also replaces the presentation values with FirstTop, so other non-iOS
                // platforms get the menu request with default presentation.
                request = Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS
                    ? MvxViewModelRequest<AccountViewModel>.GetDefaultRequest()
                    : MvxViewModelRequest<MainMenuViewModel>.GetDefaultRequest();
                if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
                    request.PresentationValues = new Dictionary<string, string>
                        {{"NavigationMode", NavigationModeEnum.FirstTop.ToString()}};
            }

            // The transaction id is cast to int for the notification id; in an unchecked context,
            // ids above int.MaxValue keep only their low 32 bits.
            return new TransactionNotification
            {
                Title = storeName, Message = message, NotificationId = (int) transactionId, Request = request,
                Image = image, Info = format
            };
        }

        /// <summary>
        /// Peer-to-peer counterpart of Transaction. Here the messenger and utility services are not
        /// checked for null.
        /// </summary>
        public TransactionNotification TransactionP2p(string name, long amount, long transactionId, int customerId, string currency, string cards,
            int transactionType, string date, string image, string symbol)
        {
            List<int> cardsList = null;
            var dateTime = DateFromString(date);
            try
            {
                // Parses a comma-separated id list, e.g. "12,15" gives [12, 15]. A null string, an
                // empty element or a non-numeric element throws, and the catch leaves cardsList
                // null rather than partially filled.
                cardsList = cards.Split(',').Select(x => Convert.ToInt32(x)).ToList();
            }
            catch (Exception)
            {
            }

            var trans = new PurchaseMessenger(this)
            {
                Id = transactionId, Amount = (amount / 100M).ToString().FormatForDecimal(), Type = transactionType,
                Currency = currency, DateTime = dateTime, Image = image, CardsP2P = cardsList
            };

            // Types 1, 6 and 8 all copy the sender name into StoreName; any other type leaves it
            // unset.
            switch (transactionType)
            {
                case 1:
                case 6:
                    trans.StoreName = name;
                    break;
                case 8:
                    trans.StoreName = name;
                    break;
            }

            var format = $"{symbol} {trans.Amount} ({currency})";

            var message = string.Format(_utils.GetStringResource(Strings.TransactionP2PRequest), name, format);

            var request = MvxViewModelRequest<LoginViewModel>.GetDefaultRequest();
            request.PresentationValues = new Dictionary<string, string>
                {{"NavigationMode", NavigationModeEnum.ClearAllNew.ToString()}};
            // Besides publishing, the authenticated path serializes the whole messenger payload
            // into the "parameter" value so the target view model receives the transfer.
            if (Settings.IsAuthenticated())
            {
                trans.Message = message;
                _messenger.Publish(trans);
                if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
                    request = MvxViewModelRequest<AccountViewModel>.GetDefaultRequest();
                else
                    request = MvxViewModelRequest<MainMenuViewModel>.GetDefaultRequest();
                if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
                    request.PresentationValues = new Dictionary<string, string>
                        {{"NavigationMode", NavigationModeEnum.FirstTop.ToString()}};
                request.ParameterValues = new Dictionary<string, string>
                    {{"parameter", _serializer.SerializeObject(trans)}};
            }

            return new TransactionNotification
                {Title = name, Message = message, Image = image, Info = format, NotificationId = (int) transactionId, Request = request};
        }

        /// <summary>
        /// Handles a status update for an earlier transaction. A status of 1 produces no
        /// notification and returns null. The parsed date is discarded here, so the call has no
        /// effect on the result.
        /// </summary>
        public TransactionNotification TransactionConfirmation(string storeName, long amount, long transactionId,
            int transactionType, int statusId, long parentId, string currency, string date, string image, bool isMultiple, CardBalanceNotification cardData, string symbol)
        {
            TransactionNotification obj = null;

            if (statusId == 1)
                return obj;

            DateFromString(date);
           
            var request = MvxViewModelRequest<LoginViewModel>.GetDefaultRequest();
            request.PresentationValues = new Dictionary<string, string>
                {{"NavigationMode", NavigationModeEnum.ClearAllNew.ToString()}};
            if (Settings.IsAuthenticated())
            {
                // For an approved (status 3) annulment (type 6) on a type-3 card, the locally
                // stored card balance is replaced by the balance in the payload, converted from
                // minor units. The amount event is published only if the card exists locally.
                if (transactionType == 6 && statusId == 3 && cardData != null && cardData.Type == 3)
                {
                    var realm = RealmDatabaseServices.Instance.GetRealm();
                    var card = realm.Find<CardDbRealm>(cardData.Id);
                    if (card != null)
                    {
                        realm.Write(() =>
                        {
                            card.Balance = ((decimal)cardData.Balance / 100M).ToString().FormatForDecimal();
                        });

                        _messenger.Publish(new AmountMessenger(this));
                    }

                    // The realm is disposed on both paths, whether or not the card was found.
                    realm?.Dispose();
                }

                // A single purchase opens the plain summary screen. A multiple purchase opens the
                // multiple-summary screen, whose model also carries the currency and a payment
                // type of 1.
                if (!isMultiple)
                {
                    var purchaseSummaryModel = new PurchaseSummaryModel
                    {
                        Store = storeName, Amount = currency + " " + ((decimal)amount / 100M).ToString().FormatForDecimal(), Id = transactionId,
                        Image = image, StatusId = statusId, Type = transactionType, Transformations = null
                    };

                    request = MvxViewModelRequest<TransactionSummaryViewModel>.GetDefaultRequest();
                    request.ParameterValues = new Dictionary<string, string>
                        {{"parameter", _serializer.SerializeObject(purchaseSummaryModel)}};
                }
                else
                {
                    var purchaseSummaryModel = new PurchaseSummaryMultipleModel()
                    {
                        Store = storeName, Id = transactionId, Image = image,
                        StatusId = statusId, Amount = currency + " " + ((decimal)amount / 100M).ToString().FormatForDecimal(), Currency = currency, PaymentType = 1
                    };
                    request = MvxViewModelRequest<TransactionSummaryMultipleViewModel>.GetDefaultRequest();
                    request.ParameterValues = new Dictionary<string, string>
                        {{"parameter", _serializer.SerializeObject(purchaseSummaryModel)}};
                }

                // This event carries only the id, type and status, so subscribers can locate the
                // existing transaction and update its state.
                var trans = new PurchaseMessenger(this)
                    {Id = transactionId, Type = transactionType, StatusId = statusId};
                _messenger.Publish(trans);
            }

            var format = $"{symbol} {((decimal)amount / 100M).ToString().FormatForDecimal()} ({currency})";
            // Status 2 selects the canceled text; any other status that reached this point selects
            // the approved text. Annulments (type 6) pass parentId before storeName.
            var message = transactionType == 6
                ? string.Format(
                    statusId == 2 ? _utils.GetStringResource(Strings.TransactionAnnulmentCanceled) : _utils.GetStringResource(Strings.TransactionAnnulmentApproved), parentId, 
                    storeName)
                : string.Format(
                    statusId == 2 ? _utils.GetStringResource(Strings.TransactionWithUserCanceled) : _utils.GetStringResource(Strings.TransactionWithUserApproved), 
                    storeName);

            return new TransactionNotification
                {Title = storeName, Message = message, NotificationId = (int) transactionId, Request = request, Info = format, Image = image};
        }

        /// <summary>
        /// Status update for a peer-to-peer transfer. Status 1 returns null.
        /// </summary>
        public TransactionNotification TransactionConfirmationP2p(string name, long amount, long transactionId,
            int transactionType, int statusId, int userType, string currency, string image, string symbol)
        {
            TransactionNotification obj = null;

            if (statusId == 1)
                return obj;

            // Built even for signed-out users, but only serialized into the request on the
            // authenticated path.
            var purchaseSummaryModel = new PurchaseSummaryModel
            {
                Store = name, Amount = currency + " " + ((decimal) amount / 100M).ToString().FormatForDecimal(), Id = transactionId,
                Image = image, Type = transactionType
            };

            var request = MvxViewModelRequest<LoginViewModel>.GetDefaultRequest();
            request.PresentationValues = new Dictionary<string, string>
                {{"NavigationMode", NavigationModeEnum.ClearAllNew.ToString()}};
            if (Settings.IsAuthenticated())
            {
                var trans = new PurchaseMessenger(this)
                    {Id = transactionId};
                _messenger.Publish(trans);
                request = MvxViewModelRequest<TransactionSummaryViewModel>.GetDefaultRequest();
                request.ParameterValues = new Dictionary<string, string>
                    {{"parameter", _serializer.SerializeObject(purchaseSummaryModel)}};
            }

            // The status test is reversed from TransactionConfirmation: only 3 means approved, and
            // every other status gives the canceled text.
            var message = string.Format(statusId == 3 ? _utils.GetStringResource(Strings.TransactionP2PApproved) : _utils.GetStringResource(Strings.TransactionP2PCanceled), name);
            var format = $"{symbol} {((decimal) amount / 100M).ToString().FormatForDecimal()} ({currency})";

            return new TransactionNotification
            {
                Title = name, Message = message, NotificationId = (int) transactionId, Request = request, Info = format, Image = image
            };
        }

        /// <summary>
        /// A card balance is replaced with the payload value, while a wallet balance is increased
        /// by it: a stored "10.00" plus 250 gives 12.50. An id of 0 means that target is absent,
        /// and both can be updated in one call.
        /// </summary>
        public BaseNotification CardWalletUpdate(long balance, string title, string message, int cardId = 0, int walletId = 0, bool isGift = false)
        {
            var realm = RealmDatabaseServices.Instance.GetRealm();
            if (cardId != 0)
            {
                var obj = realm.Find<CardDbRealm>(cardId);
                if (obj != null)
                    using (var tran = realm.BeginWrite())
                    {
                        obj.Balance = ((decimal)balance / 100M).ToString().FormatForDecimal();
                        tran.Commit();
                    }
            }

            // Set when a wallet id was given but no local wallet row exists, telling subscribers
            // to reload data instead of trusting the local value.
            var reload = false;
            if (walletId != 0)
            {
                var obj = realm.Find<WalletDbRealm>(walletId);
                if (obj != null)
                {
                    var walBalance = obj.Balance.ToDecimal() + (decimal) balance / 100M;
                    using (var tran = realm.BeginWrite())
                    {
                        obj.Balance = walBalance.ToString().FormatForDecimal();
                        tran.Commit();
                    }

                    // Reached only after a wallet credit is committed.
                    GeneralHelper.CheckAppReview();
                }
                else
                {
                    reload = true;
                }
            }

            realm?.Dispose();
            // Published whether or not the user is authenticated. IsWallet tells subscribers which
            // kind of balance changed.
            _messenger.Publish(new AmountMessenger(this) {IsWallet = walletId != 0, Message = message, Reload = reload, GetTransNotif = true});

            // Unlike the transaction methods, the signed-out login request here carries no
            // NavigationMode presentation value.
            var request = MvxViewModelRequest<LoginViewModel>.GetDefaultRequest();
            if (Settings.IsAuthenticated())
            {
                // A gift opens the gift detail screen on every platform, with the card id passed
                // as a serialized ScanCardModel; otherwise the choice follows the platform as in
                // the other methods.
                request = isGift ? MvxViewModelRequest<DetailGiftViewModel>.GetDefaultRequest() :
                    Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS
                    ? MvxViewModelRequest<AccountViewModel>.GetDefaultRequest()
                    : MvxViewModelRequest<MainMenuViewModel>.GetDefaultRequest();
                if (isGift)
                {
                    request.ParameterValues = new Dictionary<string, string>
                        {{"parameter", _serializer.SerializeObject(new ScanCardModel(){ Id = cardId })}};
                }
            }

            return new BaseNotification{ Title = title, Message = message, Request = request };
        }

        /// <summary>
        /// Reports a card request outcome: status 2 is canceled and anything else is approved. The
        /// pan serves as both the title and the message argument. The amount event is published
        /// even when the user is signed out.
        /// </summary>
        public BaseNotification Card(int statusId, string pan)
        {
            var message = statusId == 2
                ? string.Format(_utils.GetStringResource(Strings.TransactionCardCanceled), pan)
                : string.Format(_utils.GetStringResource(Strings.TransactionCardApproved), pan);

            _messenger.Publish(new AmountMessenger(this){ Message = message });
            // The nested conditionals pick account (iOS) or main menu (other platforms) when
            // authenticated, and login otherwise, with no presentation values set.
            var request = Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS
                    ? Settings.IsAuthenticated() ?
                        MvxViewModelRequest<AccountViewModel>.GetDefaultRequest() :
                        MvxViewModelRequest<LoginViewModel>.GetDefaultRequest()
                    : Settings.IsAuthenticated() ?
                        MvxViewModelRequest<MainMenuViewModel>.GetDefaultRequest() :
                        MvxViewModelRequest<LoginViewModel>.GetDefaultRequest();

            return new BaseNotification { Title = pan, Message = message, Request = request };
        }
        /// <summary>
        /// Parses day/month/year hour:minute:second text split on a single space, '/' and ':'.
        /// Seconds must be present but are dropped (set to 0), and the result is labelled UTC
        /// without any conversion.
        /// </summary>
        private DateTime DateFromString(string date)
        {
            var dateTime = DateTime.Now;
            // This fallback is returned for null or empty input and for any malformed value,
            // including out-of-range numbers that make the DateTime constructor throw.
            var finalDateTime = dateTime.ToUniversalTime();
            try
            {
                if (!string.IsNullOrEmpty(date))
                {
                    var dateAndHours = date.Split(' ');
                    // These exceptions only jump to the empty catch below, so malformed input
                    // falls back silently to the current UTC time.
                    if (dateAndHours.Length != 2)
                        throw new Exception("No tiene fecha u hora");
                    var dateStr = dateAndHours[0];
                    var hourStr = dateAndHours[1];
                    var dateStrs = dateStr.Split('/');
                    var hourStrs = hourStr.Split(':');
                    if (dateStrs.Length != 3)
                        throw new Exception("La fecha no tiene 3 elementos");
                    if (hourStrs.Length != 3)
                        throw new Exception("La hora no tiene 3 elementos");
                    var year = Convert.ToInt32(dateStrs[2]);
                    var month = Convert.ToInt32(dateStrs[1]);
                    var day = Convert.ToInt32(dateStrs[0]);
                    var hh = Convert.ToInt32(hourStrs[0]);
                    var mm = Convert.ToInt32(hourStrs[1]);
                    dateTime = new DateTime(year, month, day, hh, mm, 0, DateTimeKind.Utc);
                    return dateTime;
                }
            }
            catch (Exception)
            {
            }

            return finalDateTime;
        }
    }
}
