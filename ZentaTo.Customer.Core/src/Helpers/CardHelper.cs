/*
 * Keeps the local Realm store of payment cards and wallets in step with the remote card, wallet
 * and transaction services, and turns stored records into display models for the card screens.
 * LoadCards sends either the stored card ids and statuses to SyncCards or asks UserCards for the
 * full list, and UpdateCards then removes, inserts or rewrites each returned card through SaveCard
 * and UpdateCard. LoadWallets fetches wallets and hands them to UpdateWallets in the same way.
 * LoadData, LoadWalletsDb and CardActionAsync read back from Realm, and CardActionAsync picks the
 * screen to open from a card's stored status and type. The CVV helpers derive their key from a
 * password and the Base64 value in Settings.Mutant, so they fail until that setting holds data,
 * and SyncCard and SyncWallets test the stored last-sync times against a five-minute window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Acr.UserDialogs;

using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

using Plugin.Media.Abstractions;
using Plugin.Permissions;

using Newtonsoft.Json;

using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Model.Data;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Vm;
using ZentaTo.Customer.iOS.Models;
using ZentaTo.Customer.Core.ViewModel.Account;
using ZentaTo.Customer.Core.ViewModel.Cards;
using ZentaTo.Customer.Core.ViewModel.Abstract;

using CatStrings = ZentaTo.Resources.CatCustomerV3.Strings;
using CommonStrings = ZentaTo.Resources.Common.Strings;
using CustomerStrings = ZentaTo.Resources.Customer.Strings;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Core.Mobile;

namespace ZentaTo.Customer.Core.Helpers
{
    public static class CardHelper
    {

        /// <summary>
        /// Applies a service result to Realm. Records flagged Deleted are removed by id in one
        /// call, then each remaining record is looked up by CardId and inserted when absent or
        /// updated when present. Both helpers write through the realm opened here, which is
        /// disposed once the loop ends.
        /// </summary>
        internal static void UpdateCards(List<GetCardResultVm> cardsService)
        {
            var db = RealmDatabaseServices.Instance;
            // The same realm is passed down so that the object returned by Find stays live and can
            // be changed inside UpdateCard's write transaction.
            var realm = RealmDatabaseServices.Instance.GetRealm();
         
            db.Delete<CardDbRealm>(cardsService.Where(x => x.Deleted).Select(x => x.CardId).ToArray());

            foreach (var item in cardsService.Where(x => !x.Deleted).ToList())
            {
                // Realm's Find looks up by primary key and returns null when no object has that
                // key, which selects the insert path.
                var card = realm.Find<CardDbRealm>(item.CardId);

                if (card == null)
                {
                    SaveCard(item, realm);
                }
                else
                {
                    UpdateCard(item, realm, card);
                }
            }

            realm?.Dispose();
        }

        /// <summary>
        /// All changes run in one Realm write transaction, which is required to modify the live
        /// card. For card types other than 3 and 4, the service status is kept only when the card
        /// already has a stored Cvv or the service status is 10 or 4; otherwise it is forced to 5,
        /// the CVV-verification label in GetStatusNameByStatusId. Example: service status 3 with no
        /// stored Cvv gives 5, and the same with a stored Cvv gives 3.
        /// </summary>
        private static void UpdateCard(GetCardResultVm x, Realms.Realm realm, CardDbRealm card)
        {
            realm.Write(() =>
            {
                if (x.CardTypeId != 4 && x.CardTypeId != 3)
                {
                    card.StatusId = (card.Cvv != null || x.CardStatusId == 10 || x.CardStatusId == 4) ? (x.CardStatusId) : 5;
                }
                else
                {
                    // Types 3 and 4 are stored as status 3 with a Cvv built from fixed literal
                    // inputs, so they do not enter the CVV-verification state.
                    card.StatusId = 3;
                    card.Cvv = Convert.ToBase64String(CardHelper.EncryptPasswordAndCvv("000", "123").Item2);
                }
                // Reads the status just assigned above: the service's PublicStatus is kept only
                // for status 8, the Denied label, and cleared otherwise.
                card.Message = card.StatusId == 8 ? x.PublicStatus : null;
                card.Alias = x.Alias;
                card.CardTypeId = x.CardTypeId;
                card.Color = x.Color;
                card.ConfigId = x.CardConfigId;
                card.IsGiftCard = x.Gift ?? false;
                // Gift cards with a positive Day get a three-part D/M/Y string and all other cards
                // a two-part M/Y string; FormatExpirationdate later pads these parts.
                card.ExpirationDate = (card.IsGiftCard && (x.Day != null && x.Day > 0)) ? $"{x.Day}/{x.ExpirationMonth}/{x.ExpirationYear}" : $"{x.ExpirationMonth}/{x.ExpirationYear}";
                card.Holder = x.CardHolder;
                card.IsDefault = x.IsDefault;
                card.Pan = x.Pan;
                card.ImageName = x.ImageName;
                card.Balance = x.Balance;
                card.Currency = x.Currency ?? 0;
                card.AdditionalGiftCards = x.AdditionalGiftCards ?? 0;
            });

        }

        /// <summary>
        /// Builds a new, unmanaged object and sets status, message and expiry before one write adds
        /// it. Unlike UpdateCard there is no stored Cvv to consider, so a card of another type than
        /// 3 or 4 keeps the service status only when it is 10 or 4 and otherwise starts at 5.
        /// </summary>
        private static void SaveCard(GetCardResultVm x, Realms.Realm realm)
        {

            var card = new CardDbRealm
            {
                Id = x.CardId,
                Alias = x.Alias,
                CardTypeId = x.CardTypeId,
                Color = x.Color,
                ConfigId = x.CardConfigId,
                IsGiftCard = x.Gift ?? false,
                Holder = x.CardHolder,
                IsDefault = x.IsDefault,
                Pan = x.Pan,
                ImageName = x.ImageName,
                Balance = x.Balance,
                Currency = x.Currency ?? 0,
                AdditionalGiftCards = x.AdditionalGiftCards ?? 0
            };

            if (x.CardTypeId != 4 && x.CardTypeId != 3)
            {
                card.StatusId = (x.CardStatusId == 10 || x.CardStatusId == 4) ? x.CardStatusId : 5;
            }
            else
            {
                card.StatusId = 3;
                card.Cvv = Convert.ToBase64String(CardHelper.EncryptPasswordAndCvv("000", "123").Item2);
            }

            card.Message = card.StatusId == 8 ? x.PublicStatus : null;
            card.ExpirationDate = (card.IsGiftCard && (x.Day != null && x.Day > 0)) ? $"{x.Day}/{x.ExpirationMonth}/{x.ExpirationYear}" : $"{x.ExpirationMonth}/{x.ExpirationYear}";
            realm.Write(() =>
            {
                // With update set to false, Realm's Add inserts only and throws if the primary key
                // already exists; UpdateCards calls this only after Find returned null.
                realm.Add(card, false);
            });

        }

        /// <summary>
        /// When the store holds cards, each card's id, status and default flag (1 or 0) go to
        /// SyncCards; an empty store requests the full list from UserCards instead. A null result
        /// or one with errors returns false, with the errors shown to the user. On success the list
        /// is applied through UpdateCards and the sync time that SyncCard reads is recorded.
        /// </summary>
        internal static bool LoadCards()
        {
            var cards = RealmDatabaseServices.Instance.Execute((realm) =>
            {
                return realm.All<CardDbRealm>().ToCardList();
            });

            ServiceResult<List<GetCardResultVm>> resultCards = new ServiceResult<List<GetCardResultVm>>();

            resultCards = cards.Any() ? CardData.SyncCards(new CardsRefreshParamVm
            {
                Cards = cards.Select(x => new CardInfo
                {
                    CardId = x.Id,
                    CardStatusId = x.StatusId,
                    DefaultCard = x.IsDefault ? 1 : 0
                }).ToList()
            }) : CardData.UserCards();

            if (resultCards == null)
            {
                return false;
            }

            if (resultCards.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(resultCards.Errors, resultCards.Severiry);
                return false;
            }

            UpdateCards(resultCards.Result);
            // Stored as UTC to match the UTC clock that SyncCard subtracts it from.
            Settings.LastCardSynced = DateTime.Now.ToUniversalTime();
            return true;
        }

        /// <summary>
        /// Returns the password digest, or the password itself when passwordCipher marks it as
        /// already digested, together with the CVV encrypted under a credential derived from that
        /// value and the decoded Mutant bytes. Any failure, including a missing Mutant, is logged
        /// as non-fatal and yields null instead of an exception.
        /// </summary>
        internal static Tuple<string, byte[]> EncryptPasswordAndCvv(string password, string cvv, bool passwordCipher = false)
        {
            Tuple<string, byte[]> cvvEncrypt = null;
            var cryptoService = Mvx.IoCProvider.Resolve<ICryptoServices>();
            try
            {
                // The key material depends on Mutant, so an empty setting stops here before
                // Convert.FromBase64String is reached.
                if (string.IsNullOrEmpty(Settings.Mutant))
                {
                    throw new Exception("Mutant data no exists");
                }
                var mutant = Convert.FromBase64String(Settings.Mutant);
                var passCipher = passwordCipher ? password : cryptoService.GetDigest(password);
                // Both items of the returned pair feed SimpleEncryptWithPassword as the key inputs
                // for the CVV.
                var probeHash = cryptoService.GetClientCredential(passCipher, mutant);
                var cvvCipher = cryptoService.SimpleEncryptWithPassword(cvv, probeHash.Item1, probeHash.Item2);
                return new Tuple<string, byte[]>(passCipher, cvvCipher);

            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex, "Al cifrar el cvv con la contraseña");
            }
            return cvvEncrypt;

        }

        /// <summary>
        /// Values longer than 10 characters keep their first six and last four characters, and the
        /// middle becomes X; a 16-character number gives 6 characters, 6 X and 4 characters. Null,
        /// empty or shorter values come back unchanged, which also keeps both Substring calls in
        /// range.
        /// </summary>
        internal static string FormatPan(this string cardNumber)
        {
            var stringMask = cardNumber;

            if (string.IsNullOrEmpty(cardNumber))
            {
                return stringMask;
            }

            if (cardNumber.Length > 10)
            {
                var firstPart = cardNumber.Substring(0, 6);
                var lastPart = cardNumber.Substring(cardNumber.Length - 4, 4);
                var chars = new string('X', cardNumber.Length - firstPart.Length - lastPart.Length);
                return firstPart + chars + lastPart;

            }

            return stringMask;

        }

        /// <summary>
        /// Returns the last six characters for values longer than six; null, empty or shorter
        /// values give an empty string rather than the input.
        /// </summary>
        internal static string CutPan(string cardNumber)
        {
            return !string.IsNullOrEmpty(cardNumber) && cardNumber.Length > 6 ? cardNumber.Substring(cardNumber.Length - 6, 6) : "";
        }

        /// <summary>
        /// Groups the text into blocks of four separated by spaces, removing four characters from
        /// the front on each pass. A 16-character input gives four blocks with the trailing space
        /// trimmed, and a 10-character input gives two blocks plus the last two characters, as in
        /// 1234 5678 90. An empty input returns itself; a null input throws inside the try, and the
        /// empty catch leaves the result empty.
        /// </summary>
        public static string FormatCardNumber(this string card)
        {
            string output = "";
            try
            {
                var len = card.Length;

                if (len <= 0)
                {
                    return card;
                }

                // Integer division counts the full four-character blocks, for example 10 / 4 = 2.
                var mod = len / 4;
                var tempstr = card;

                for (int i = 0; i < mod; i++)
                {
                    output = output + tempstr.Substring(0, 4) + " ";
                    tempstr = (tempstr.Substring(4, tempstr.Length - 4));
                }

                // When the length is an exact multiple of four nothing remains, so the space
                // appended after the last block is dropped.
                if (string.IsNullOrEmpty(tempstr))
                {
                    output = output.Substring(0, output.Length - 1);
                }
                else
                {
                    output += tempstr;
                }
            }
            catch { }

            return output;

        }


        /// <summary>
        /// Runs the service delete through the view model's ExecuteCommandAsync and captures the
        /// result in a closure. A null or failed result returns false, with the errors shown.
        /// Otherwise the method returns true even when the service answered false, and in that case
        /// the local record is kept.
        /// </summary>
        internal static async Task<bool> DeleteCard(BaseViewModel viewModel, int id)
        {

            ServiceResult<bool> result = null;

            await viewModel.ExecuteCommandAsync(() => result = CardData.DeleteCard(id));

            if (result == null)
            {
                return false;
            }

            if (result.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry);
                return false;
            }

            if (result.Result)
            {
                // The local record is removed only when the service reports that the delete
                // succeeded.
                RealmDatabaseServices.Instance.Delete<CardDbRealm>(id);
            }

            return true;

        }

        /// <summary>
        /// Pads a one-character first part with a leading zero and appends the last part unchanged,
        /// so 4/5 becomes 04/5 and 1/2/3 becomes 01/02/3. Null or empty input gives an empty
        /// string.
        /// </summary>
        internal static string FormatExpirationdate(this string expirationDate)
        {
            string output = "";

            if (expirationDate.IsNullOrEmpty())
            {
                return output;
            }

            var split = expirationDate.Split('/');
            output += split[0].Length == 1 ? $"0{split[0]}/" : $"{split[0]}/";

            // Only three-part values, the D/M/Y form written for gift cards, have a middle part to
            // pad.
            if (split.Length > 2)
            {
                output += split[1].Length == 1 ? $"0{split[1]}/" : $"{split[1]}/";
            }

            output += split[split.Length - 1];
            return output;
        }

        /// <summary>
        /// Returns null when camera permission is not granted or when scanning throws, logging the
        /// exception as non-fatal. Otherwise it sends the scan event and returns the scanner's
        /// result.
        /// </summary>
        internal static async Task<ScanCardModel> ScanCardAsync()
        {
            try
            {
                if (!await GeneralHelper.CheckPermissionAsync(new CameraPermission()))
                {
                    return null;
                }
                SetFireBase();
                return await Mvx.IoCProvider.Resolve<IScanServices>().ScanCardNumber();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex);
            }
            return null;
        }

        /// <summary>
        /// The scan_card analytics event is sent only when Settings holds a phone number.
        /// </summary>
        internal static void SetFireBase()
        {
            if(string.IsNullOrEmpty(Settings.PhoneNumber))
            {
                return;
            }
            Mvx.IoCProvider.Resolve<IUtilServices>().SendFirebaseEvent("scan_card", null);
        }

        /// <summary>
        /// Uses the same derivation as EncryptPasswordAndCvv, but the given password feeds the
        /// credential directly, without a digest. Failures, including a missing Mutant, propagate
        /// as exceptions instead of returning null.
        /// </summary>
        internal static byte[] EncryptCvv(string password, string cvv)
        {
            if (string.IsNullOrEmpty(Settings.Mutant))
            {
                throw new Exception("Mutant data no exists");
            }
            var mutant = Convert.FromBase64String(Settings.Mutant);
            var cryptoService = Mvx.IoCProvider.Resolve<ICryptoServices>();
            var probeHash = cryptoService.GetClientCredential(password, mutant);
            return cryptoService.SimpleEncryptWithPassword(cvv, probeHash.Item1, probeHash.Item2);
        }


        /// <summary>
        /// Maps a status id to an upper-cased localized label. The expired flag takes precedence
        /// over any id, ids 7 and 10 share the invalid-card label, and any id not listed, such as
        /// 6, gives an empty string.
        /// </summary>
        internal static string GetStatusNameByStatusId(int id, bool isExiration)
        {
            var utilServices = Mvx.IoCProvider.Resolve<IUtilServices>();
            if (isExiration)
            {
                return utilServices.GetStringResource(CatStrings.Expired).ToUpper();
            }

            switch (id)
            {
                case 1:
                    return utilServices.GetStringResource(CustomerStrings.PendingActivation).ToUpper();
                case 2:
                    return utilServices.GetStringResource(CustomerStrings.PendingApproval).ToUpper();
                case 5:
                    return utilServices.GetStringResource(CatStrings.CvvVerification).ToUpper();
                case 4:
                    return utilServices.GetStringResource(CustomerStrings.MissingData).ToUpper();
                case 7:
                case 10:
                    return utilServices.GetStringResource(CustomerStrings.Invalid_Card).ToUpper();
                case 8:
                    return utilServices.GetStringResource(CustomerStrings.Denied).ToUpper();
                case 9:
                    return utilServices.GetStringResource(CustomerStrings.UpdateBankData).ToUpper();
                case 3:
                    return utilServices.GetStringResource(CatStrings.Active).ToUpper();
                default:
                    return string.Empty;
            }

        }

        /// <summary>
        /// Keeps the first length characters and adds "..." only when the value is longer than
        /// length; with the default of 8, a 16-character value shows 8 characters and the dots.
        /// Null or empty values are returned as they are.
        /// </summary>
        internal static string ToNVisible(this string cardPan, int length = 8)
        {
            return string.IsNullOrEmpty(cardPan) || cardPan.Length <= length ? cardPan : cardPan.Substring(0, length) + "...";
        }

        /// <summary>
        /// Gives a sort rank, lower ranks first. No status maps to rank 6, and statuses 7, 8, 9 and
        /// any other unlisted id share the last rank of 8.
        /// </summary>
        internal static int CardOrder(int cardStatus)
        {

            switch (cardStatus)
            {
                case 3: // Activa
                    return 1;

                case 1://Pendiente Validación
                    return 2;

                case 2://Pendiente Aprobación
                    return 3;

                case 5:// Pendiente validación cvv
                    return 4;

                case 4:// No iniciado
                    return 5;

                case 10:// Invalida
                    return 7;

                default:
                    return 8;
            }
        }
        /// <summary>
        /// Status 3 is the one labelled Active by GetStatusNameByStatusId.
        /// </summary>
        public static bool IsActive(int statusId)
        {
            return statusId == 3;
        }

        /// <summary>
        /// True once more than five minutes have passed since LastCardSynced; both values are UTC,
        /// which LoadCards writes.
        /// </summary>
        public static bool SyncCard()
        {
            return (DateTime.Now.ToUniversalTime()).Subtract(Settings.LastCardSynced).TotalMinutes > 5;
        }

        /// <summary>
        /// Reloads the selected card from Realm so that the choice of screen uses the stored status
        /// and type rather than the model. Nothing happens for a null selection or a card missing
        /// from the store, and status 10 goes straight to the delete callback. Gift cards open the
        /// gift detail, other statuses pick a view model type, and the shared navigation at the end
        /// passes the card id and calls refresh with true when the screen returns an item whose Id
        /// is nonzero.
        /// </summary>
        public async static Task CardActionAsync(BaseViewModel viewModel, CardModel selected, Action<bool> refresh = null, Action<CardModel> delete = null, bool mainMenu = true)
        {
            var dialogs = Mvx.IoCProvider.Resolve<IUserDialogs>();
            var utils = Mvx.IoCProvider.Resolve<IUtilServices>();

            if (selected != null)
            {
                var card = RealmDatabaseServices.Instance.Execute((realm) =>
                {
                    return realm.Find<CardDbRealm>(selected.Id).ToCardDb();
                });

                if (card == null)
                {
                    return;
                }

                // A missing PAN is filled from the store, because the delete confirmation below
                // formats selected.Pan into its message.
                if (string.IsNullOrEmpty(selected.Pan))
                {
                    selected.Pan = card.Pan;
                }

                // EditCardViewModel stays the target for any status the switch below leaves
                // unchanged, such as 9.
                Type type = typeof(EditCardViewModel);

                if (card.StatusId == 10)
                {
                    delete?.Invoke(selected);
                    return;
                }

                ItemModel result;

                if (card.IsGiftCard)
                {
                    type = typeof(DetailGiftViewModel);
                }
                else
                {
                    switch (card.StatusId)
                    {
                        case 4 /*No Iniciado*/:
                            type = typeof(RegisterCardViewModel);
                            break;
                        case 5/* CVV No validado */:
                            type = typeof(MissingCvvCardViewModel);
                            break;
                        case 8: /* Denegada */
                            type = typeof(DeniedCardViewModel);
                            break;
                        case 3/* Activa */:
                            // Active type 3 cards show their balance. Pressing the cancel button,
                            // labelled Remove, opens a second confirmation, and refresh runs only
                            // after that is confirmed and DeleteCard returns true.
                            if (card.CardTypeId == 3)
                            {
                                if (!await dialogs.ConfirmAsync(new ConfirmConfig()
                                {
                                    Message = $"{utils.GetStringResource(CatStrings.Balance)} {card.GetBalanceFormated()}",
                                    OkText = utils.GetStringResource(CommonStrings.Close),
                                    CancelText = utils.GetStringResource(CommonStrings.Remove),
                                    Title = utils.GetStringResource(CommonStrings.Information)
                                }))
                                {
                                    if (await dialogs.ConfirmAsync(new ConfirmConfig()
                                    {
                                        Message = string.Format(utils.GetStringResource(CustomerStrings.DeleteCardConfirmation), selected.Pan),
                                        OkText = utils.GetStringResource(CommonStrings.Remove),
                                        CancelText = utils.GetStringResource(CommonStrings.Cancel)
                                    }))
                                    {
                                        if (await DeleteCard(viewModel, selected.Id))
                                        {
                                            refresh?.Invoke(true);
                                        }
                                    }
                                }

                            }
                            else if (mainMenu)
                            {

                                // From the main menu an active card leads to the account area. On
                                // Android this is a navigation with Id 2 when Wallet is set and 1
                                // otherwise; on other platforms two messages are published with
                                // screen numbers chosen from the Wallet and SearchPeople settings.
                                if (MvvmCross.Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
                                {
                                    await MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>().Navigate<MyAccountViewModel, ItemModel>(new ItemModel()
                                    {
                                        Id = Settings.Wallet ? 2 : 1
                                    });
                                }
                                else
                                {
                                    MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new NavigateMessenger(viewModel)
                                    {
                                        navigateScreen = Settings.Wallet && Settings.SearchPeople ? 3 : 2
                                    });

                                    MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new NavigateCardMessanger(viewModel)
                                    {
                                        navigateScreen = Settings.Wallet ? 2 : 1
                                    });

                                }
                            }
                            else
                            {
                                // Outside the main menu, an active card of another type opens
                                // EditCardViewModel, since type is still its initial value, with
                                // the card id. This branch returns by itself and does not reach
                                // the shared navigation below.
                                result = await MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>().Navigate<ScanCardModel, ItemModel>(type, new ScanCardModel()
                                {
                                    Id = card.Id
                                });

                                if (result != null && result.Id != 0)
                                {
                                    refresh?.Invoke(true);
                                }
                            }
                            // Every path through the active-status case ends here, so the
                            // navigation after the switch never runs for status 3.
                            return;
                        case 1 /* Activacion pendiente */:
                            // The activation check screen is opened without reading a result, so
                            // refresh is not called on this path.
                            await MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>().Navigate<CheckActivationCardViewModel, ScanCardModel>(
                                new ScanCardModel()
                                {
                                    Id = card.Id
                                });
                            return;
                        case 2 /* Aprobacion pendiente */:
                            // For pending approval, refresh is invoked first and the card is then
                            // read again from Realm. If it is still 2 or has become 10 an alert is
                            // shown and nothing opens; otherwise execution falls through to the
                            // shared navigation with the edit screen.
                            refresh?.Invoke(true);
                            card = RealmDatabaseServices.Instance.Execute((realm) =>
                            {
                                return realm.Find<CardDbRealm>(card.Id).ToCardDb();
                            });
                            if (card.StatusId == 10 || card.StatusId == 2)
                            {
                                dialogs.Alert(utils.GetStringResource(card.StatusId == 10 ? CustomerStrings.BlockedCard : CommonStrings.WaitingApproval),
                                                        null,
                                                        utils.GetStringResource(CommonStrings.Accept));
                                return;
                            }
                            break;

                    }
                }

                // Shared navigation for gift cards and for every status whose case breaks out of
                // the switch, keyed by the selected card's id.
                result = await MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>().Navigate<ScanCardModel, ItemModel>(type,
                                                                                                                                  new ScanCardModel()
                                                                                                                                  {
                                                                                                                                      Id = selected.Id
                                                                                                                                  });

                if (result != null && result.Id != 0)
                {
                    refresh?.Invoke(true);
                }
            }
        }

        /// <summary>
        /// True for gift cards and card type 3; LoadData uses this to blank the name and PAN for
        /// those cards.
        /// </summary>
        private static bool IsZentaToOrGiftCard(CardDbRealm item)
        {
            if (item.IsGiftCard || item.CardTypeId == 3)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds display models from every stored card, with default cards first and then
        /// ascending status id. Cards with a nonzero ParentId take the attached-card label as their
        /// name. Gift and type 3 cards hide name and PAN, and type 3 then shows its formatted
        /// balance and alias instead. Only non-gift cards are tested for expiry, and the realm
        /// stays open for the whole loop because type 4 records are rewritten in place.
        /// </summary>
        public static List<CardModel> LoadData()
        {
            var result = new List<CardModel>();
            var realm = RealmDatabaseServices.Instance.GetRealm();
            // ToList fixes the sorted set before the loop, so the writes made inside it do not
            // change what is being iterated.
            var cards = realm.All<CardDbRealm>().OrderByDescending(s => s.IsDefault).ThenBy(s => s.StatusId).ToList();

            if (!cards.IsNotNullOrEmpty())
            {
                return new List<CardModel>();
            }

            foreach (CardDbRealm item in cards)
            {
                var name = item.ParentId == 0 ? item.Alias : MvvmCross.Mvx.IoCProvider.Resolve<IUtilServices>().GetStringResource(CustomerStrings.AttachedCard);
                var model = new CardModel
                {
                    Id = item.Id,
                    StatusId = item.StatusId,
                    Name = IsZentaToOrGiftCard(item) ? string.Empty : name,
                    CardTypeId = item.CardTypeId,
                    Image = $"https://images.example/image-original-w{300}/{item.ImageName}",
                    Pan = IsZentaToOrGiftCard(item) ? string.Empty : string.IsNullOrEmpty(item.Pan) ? string.Empty : CardHelper.FormatPan(item.Pan),
                    Default = item.IsDefault,
                    Test = item.CardTypeId == 4,
                    Color = !string.IsNullOrEmpty(item.Color) ? item.Color : "#ffffff",
                    Holder = item.Holder,
                    Message = item.Message,
                    IsGift = item.IsGiftCard,
                    IsExpired = !item.IsGiftCard && GeneralHelper.IsCardExpired(item.ExpirationDate)
                };

                switch (item.CardTypeId)
                {
                    case 3:
                        {
                            model.Pan = item.GetBalanceFormated();
                            model.Name = item.Alias;
                            break;
                        }
                    case 4:
                        {
                            // Id is the primary key that Find uses, so this lookup in the loaded
                            // list returns the same managed record as item.
                            var realCard = cards?.FirstOrDefault(x => x.Id == item.Id);

                            // Type 4 records without a Cvv or outside status 3 are set to status 3
                            // with a Cvv from the fixed inputs, as UpdateCard does, inside their
                            // own write transaction.
                            if (realCard != null && (string.IsNullOrEmpty(realCard.Cvv) || realCard.StatusId != 3))
                            {
                                realm.Write(() =>
                                {
                                    realCard.Cvv = Convert.ToBase64String(EncryptCvv("000", "123"));
                                    realCard.StatusId = 3;
                                });
                            }
                            break;
                        }
                }

                // Because the expired flag takes precedence in GetStatusNameByStatusId, an expired
                // non-gift card shows the expired label whatever its status.
                model.Status = GetStatusNameByStatusId(model.StatusId, model.IsExpired);
                result.Add(model);

            }

            realm?.Dispose();

            return result;
        }

        /// <summary>
        /// Maps stored wallets to display models that share one localized name, a white default
        /// colour and an amount made of the symbol, a space and the stored balance string. Returns
        /// an empty list when no wallets are stored.
        /// </summary>
        public static List<WalletModel> LoadWalletsDb()
        {
            var result = new List<WalletModel>();
            var wallets = RealmDatabaseServices.Instance.Execute((realm) =>
            {
                return realm.All<WalletDbRealm>().ToWalletList();
            });

            if (!wallets.IsNotNullOrEmpty())
            {
                return new List<WalletModel>();
            }

            return wallets.Select(item=> new WalletModel
            {
                Id = item.Id,
                Name = MvvmCross.Mvx.IoCProvider.Resolve<IUtilServices>().GetStringResource(CustomerStrings.MyBalance),
                Color = !string.IsNullOrEmpty(item.Color) ? item.Color : "#ffffff",
                Amount =  item.Symbol+" "+item.Balance,
                Currency = item.CurrencyName,
                Symbol = item.Symbol
            }).ToList();
        }

        /// <summary>
        /// Fetches wallets and returns false for a null result or one with errors, which are shown
        /// to the user. Otherwise it stores them through UpdateWallets, updates the sync times and
        /// returns true.
        /// </summary>
        public static bool LoadWallets()
        {
            var walletService = WalletData.WalletsList();
            if (walletService == null)
            {
                return false;
            }

            if (walletService.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(walletService.Errors, walletService.Severiry);
                return false;
            }
            UpdateWallets(walletService.Result);

            var dateTimeMin = DateTime.Now.AddHours(-1);
            Settings.LastWalletSynced = dateTimeMin;
            Settings.LastCardSynced = dateTimeMin;
            // LastWalletSynced ends as the current UTC time, the value SyncWallets compares
            // against.
            Settings.LastWalletSynced = DateTime.Now.ToUniversalTime(); 
            return true;
        }

        /// <summary>
        /// Converts each service wallet into a stored record and passes the whole list to the store
        /// in one call. Amounts are in hundredths, so 12345 becomes 123.45 before FormatForDecimal,
        /// and any amount of zero or below is stored as "0.00".
        /// </summary>
        private static void UpdateWallets(List<UserWalletsResponse> result)
        {
            RealmDatabaseServices.Instance.Add<WalletDbRealm>(result.Select(x => new WalletDbRealm
            {
                Id = x.Id,
                Balance = (x.Balance.Amount > 0L) ? ((decimal?)x.Balance.Amount / 100).ToString().FormatForDecimal() : "0.00",
                Color = "ffffff",
                CurrencyName = x.Balance.Currency,
                Currency = x.Balance.CurrencyId,
                Symbol = x.Balance.Symbol,
                MinWithdraw = (double)x.WithdrawalsMin
            }).ToList(), true);
        }

        /// <summary>
        /// True once more than five minutes have passed since LastWalletSynced.
        /// </summary>
        public static bool SyncWallets()
        {
            return (DateTime.Now.ToUniversalTime()).Subtract(Settings.LastWalletSynced).TotalMinutes > 5;
        }

        /// <summary>
        /// Requests deferred-payment options by transaction id when it is nonzero, and by store,
        /// currency and amount otherwise, running the call through the view model's ExecuteCommand.
        /// For each card, its without-interest options and then its with-interest options each
        /// become a record with a running Id that starts at 1. Each card id is added once to the
        /// filter list. Example: two cards with 2 and 3 options give Ids 1 to 5 and two card ids. A
        /// null result, errors or an empty result return null.
        /// </summary>
        public async static Task<Tuple<List<DeferredDbRealm>, List<int>>> LoadDeferreds(BaseViewModel viewmodel, long transactionId = default(long), int storeId = default(int), string currency = "", long amount = default(long))
        {
            ServiceResult<List<DeferredsAndCardsResultVm>> data = null;
            var result = new List<DeferredDbRealm>();
            var filter = new List<int>();

            await viewmodel.ExecuteCommand(() => data = transactionId != 0L ? TransactionData.CardsByTransactionId(transactionId) : TransactionData.CardsByStoreAmoun(storeId, currency, amount));

            if (data != null && !data.HasErrors && data.Result.Any())
            {
                var count = 0;

                data.Result.ForEach(item =>
                {
                    // The Contains check keeps each card id once even if the service lists the
                    // same card twice.
                    if(!filter.Contains(item.CardId))
                    {
                        filter.Add(item.CardId);
                    }
                    var list = new List<DeferredCardModel>(item.DeferredsWithoutInteset);
                    list.AddRange(item.DeferredsWithInteset);
                    list.ForEach(itemD => result.Add(new DeferredDbRealm
                    {
                        CardId = item.CardId,
                        Description = itemD.Description,
                        Period = itemD.Period,
                        DeferredByProcessorId = itemD.DeferredByProcessorId,
                        Id = ++count
                    }));
                });

                return new Tuple<List<DeferredDbRealm>, List<int>>(result, filter);
            }
            return null;
        }

    }
}
