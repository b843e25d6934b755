/*
 * Lets the user pick a store or person from a list screen, or scan a QR code, and publishes the
 * chosen item as a StoreOrPersonSearchMessenger message for other view models. Scanned text goes
 * down one of two paths. Text containing "?data" is read as a link carrying base64 JSON, which may
 * also carry an autopay token. Any other text is read as a base64 "digits;region" payload used to
 * look up a person. The visibility flags are copied from Settings in Prepare and again on every
 * UpdateSearchMessenger message received between ViewCreated and ViewDestroy.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Stores;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Vm;
using ZentaTo.Resources.CatCustomerV3;
using ZentaTo.Shared.Vm;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using MvvmCross;
using CommonStrings = ZentaTo.Resources.Common.Strings;
using CustomerStrings = ZentaTo.Resources.Customer.Strings;

namespace ZentaTo.Customer.Core.ViewModel.MainMenu
{
    public class SearchAutopayP2pViewModel : BaseViewModel
    {
        #region
        /// <summary>
        /// Alert text that ValidCards shows when a scanned person has no cards, or no cards in
        /// common with the locally stored ones.
        /// </summary>
        public string NoCommonCardsString
        {
            get => Utilities.GetStringResource(Strings.NoCommonCards);
        }


        public string SelectPersonOrStoreString
        {
            get => Utilities.GetStringResource(Strings.SelectPersonOrStore);
        }

        public string SelectStoreString
        {
            get => Utilities.GetStringResource(Strings.SelectStore);
        }

        public string SearchString
        {
            get => Utilities.GetStringResource(CommonStrings.Search);
        }

        public string ScanString
        {
            get => Utilities.GetStringResource(Strings.ScanQr).ToUpper();
        }

        /// <summary>
        /// Appends "s" to the store label before uppercasing, so a resource value of "Store"
        /// becomes "STORES".
        /// </summary>
        public string CommerceString
        {
            get => (Utilities.GetStringResource(CommonStrings.Store) + "s").ToUpper();
        }

        public string PeopleString
        {
            get => Utilities.GetStringResource(CommonStrings.People).ToUpper();
        }

        public string CardsString
        {
            get => Utilities.GetStringResource(Strings.P2P).ToUpper();
        }

        public string PayHereString
        {
            get => Utilities.GetStringResource(Strings.PayHere).ToUpper();
        }

        /// <summary>
        /// This flag and the other two visibility flags are set only by ChangeVisibility, which
        /// mirrors Settings.P2p, Settings.SearchPeople and Settings.Autopay.
        /// </summary>
        private bool _visibilityP2p;
        public bool VisibilityP2p
        {
            get => _visibilityP2p;
            set => SetProperty(ref _visibilityP2p, value);
        }
        private int _selectedSearch;

        /// <summary>
        /// Sent as ItemModel.Id to the list screen. SelectedMembersAction sets it just before
        /// navigating, so the list opens in the mode the user chose.
        /// </summary>
        public int SelectedSearch
        {
            get => _selectedSearch;
            set => SetProperty(ref _selectedSearch, value);
        }

        private bool _visibilityWallet;
        public bool VisibilityWallet
        {
            get => _visibilityWallet;
            set => SetProperty(ref _visibilityWallet, value);
        }

        private bool _visibilityAutopay;
        public bool VisibilityAutopay
        {
            get => _visibilityAutopay;
            set => SetProperty(ref _visibilityAutopay, value);
        }

        /// <summary>
        /// Rebuilt from scratch on each wallet person lookup and handed to the resulting
        /// PersonSearchModel.
        /// </summary>
        private List<CurrencyDb> _currenciesForUser;

        /// <summary>
        /// Prepare runs before the view exists and before the subscription is made, so the flags
        /// are set once here. The message instance only serves as an argument and is never
        /// published.
        /// </summary>
        public override void Prepare()
        {
            ChangeVisibility(new UpdateSearchMessenger(this));
        }

        /// <summary>
        /// Holds the messenger subscription. MvvmCross drops a subscription once its token is no
        /// longer referenced, so the field keeps the subscription alive until ViewDestroy.
        /// </summary>
        private MvxSubscriptionToken _token;

        public override void ViewCreated()
        {
            base.ViewCreated();
            // Subscribing on every view creation is balanced by the dispose in ViewDestroy, so
            // repeated create and destroy cycles do not pile up handlers.
            _token = Messenger.Subscribe<UpdateSearchMessenger>(ChangeVisibility);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Disposing the token ends the subscription. Nulling it makes a second ViewDestroy
            // call a no-op.
            _token?.Dispose();
            _token = null;
            base.ViewDestroy(viewFinishing);
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each get returns a new command instance, so this and the other command properties do not
        /// share state between reads.
        /// </summary>
        public IMvxCommand<int> SelectedMembersCommand
        {
            get
            {
                return new MvxCommand<int>(SelectedMembersAction);
            }
        }

        public IMvxAsyncCommand ScanQRCommand
        {
            get
            {
                return new MvxAsyncCommand(ScanQRActionAsync);
            }
        }
        public IMvxAsyncCommand<string> ScanActionCommand
        {
            get
            {
                return new MvxAsyncCommand<string>(ScanActionCode);
            }
        }
        public IMvxAsyncCommand NavigateSearchCommand
        {
            get
            {
                return new MvxAsyncCommand(NavigateSearchAction);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Fires the navigation command without awaiting it, so this method returns before the list
        /// screen closes.
        /// </summary>
        private void SelectedMembersAction(int select = 0)
        {
            SelectedSearch = select;
            NavigateSearchCommand.Execute();
        }

        /// <summary>
        /// Only Android asks for camera permission at runtime here. Every other platform goes
        /// straight to the scanner.
        /// </summary>
        private async Task ScanQRActionAsync()
        {
            if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.Droid)
            {
                var results = await CrossPermissions.Current.RequestPermissionAsync<CameraPermission>();
                if (results != PermissionStatus.Granted)
                {
                    // Asks a second time only when the OS reports that a rationale should be
                    // shown, meaning the user denied the request once but did not block it
                    // permanently.
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Camera))
                    {
                        results = await CrossPermissions.Current.RequestPermissionAsync<CameraPermission>();
                    }
                }
                if (results == PermissionStatus.Granted)
                {
                    await ScanCode();
                    return;
                }
                else
                {
                    // An Unknown status ends silently. Any other status that is not Granted offers
                    // to open the app's settings so the user can enable the camera by hand.
                    if (results != PermissionStatus.Unknown)
                    {
                        var text = Utilities.GetStringResource(CustomerStrings.PermissionDeniedFor);
                        text = string.Format(text, Utilities.GetStringResource(CommonStrings.Camera));
                        // ConfirmAsync resolves to true only when the OK button is pressed.
                        if (await UserDialogs.ConfirmAsync(new Acr.UserDialogs.ConfirmConfig
                        {
                            CancelText = CancelText,
                            OkText = OkText,
                            Message = text,
                            Title = Utilities.GetStringResource(CommonStrings.Information),
                        }))
                        {
                            Mvx.IoCProvider.Resolve<IDeviceServices>().OpenSettingsApp();
                        }
                        return;
                    }
                }
            }
            else
            {
                await ScanCode();
            }
        }

        private async Task NavigateSearchAction()
        {
            // Awaits the list screen's result and publishes it as returned, with no null check.
            // ScanActionCode, by contrast, publishes only non-null results.
            var search = await NavigationService.Navigate<StoresMembersListViewModel, ItemModel, StorePersonSearchModel>(new ItemModel
            {
                Id = SelectedSearch
            });
            PublishResult(search);
        }

        private void PublishResult(StorePersonSearchModel result)
        {
            Messenger.Publish(new StoreOrPersonSearchMessenger(this)
            { Result = result });
        }

        /// <summary>
        /// If the scan yields null or empty text, ScanActionCode returns at once without showing an
        /// alert.
        /// </summary>
        private async Task ScanCode()
        {
            Utilities.SendFirebaseEvent("navigate_scan_qr", null);
            var result = await Mvx.IoCProvider.Resolve<IScanServices>().ScanCode(Utilities.GetStringResource(CustomerStrings.WaitUntilReadCode), Utilities.GetStringResource(CustomerStrings.PutCodeOnCenterScreen));
            await ScanActionCode(result);
        }

        /// <summary>
        /// Also bound through ScanActionCommand, so text scanned elsewhere runs through the same
        /// decoding. Every failing branch either shows the InvalidQr alert or returns, leaving
        /// searchResult null so that nothing is published.
        /// </summary>
        private async Task ScanActionCode(string scanedStore)
        {
            if (scanedStore.IsNullOrEmpty())
                return;

            StorePersonSearchModel searchResult = null;

            if (scanedStore.Contains("?data"))
            {
                // Takes the value after "data=" in the link. A missing or empty value is reported
                // as an invalid QR code.
                var directData = GeneralHelper.GetUrlPart(scanedStore, "data=");
                if (directData.IsNullOrEmpty())
                {
                    UserDialogs.Alert(Utilities.GetStringResource(Strings.InvalidQr));
                    return;
                }
                Utilities.SendFirebaseEvent("scan_qr", new Dictionary<string, object>
                {
                    { "scanned_data", directData }
                });
                SharedLinkVm storeResult = null;
                try
                {
                    // Renames both "StoreId" and "storeId" keys to "Id", because Replace is
                    // case-sensitive, so that either spelling maps onto SharedLinkVm.Id.
                    var decodeString = GeneralHelper.Base64Decode(directData).Replace("StoreId", "Id");
                    decodeString = decodeString.Replace("storeId", "Id");
                    storeResult = JsonConvert.DeserializeObject<SharedLinkVm>(decodeString);
                }
                catch (System.Exception)
                {
                    UserDialogs.Alert(Utilities.GetStringResource(Strings.InvalidQr));
                }
                if (storeResult == null)
                    return;
                // Resolves the full scanned link through Firebase. When a direct link comes back,
                // it replaces the scanned text, so the "?token" check below looks at the resolved
                // link rather than the raw QR text.
                var directLink = await Mvx.IoCProvider.Resolve<IScanServices>().ConvertToDirectLinkFirebase(scanedStore);
                if (directLink.IsNotNullOrEmpty())
                {
                    scanedStore = directLink;
                }
                if (scanedStore.Contains("?token"))
                {
                    var token = GeneralHelper.GetUrlPart(scanedStore, "token=");
                    if (token.IsNullOrEmpty())
                    {
                        UserDialogs.Alert(Utilities.GetStringResource(Strings.InvalidQr));
                        return;
                    }
                    // The token is checked on the server. Amount, currency, id, service flag, tax,
                    // link id and reference come from that response, while Qr and QrV are kept
                    // from the decoded link. S becomes 1 when Service is true and 0 otherwise.
                    await ExecuteCommandAsync(() =>
                    {
                        var result = ClientData.CheckTokenAutopay(new ValidateTokenParamVm
                        {
                            Token = token
                        });
                        if (result.HasErrors)
                        {
                            ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, true);
                            return;
                        }
                        searchResult = GeneralHelper.GetAutoPayFromId(new SharedLinkVm
                        {
                            Amount = (long)result.Result.Amount,
                            Currency = result.Result.Currency,
                            Id = result.Result.Id,
                            QrV = storeResult.QrV,
                            Qr = storeResult.Qr,
                            S = result.Result.Service ? 1 : 0,
                            Tax = result.Result.Tax,
                            LinkId = result.Result.LinkId,
                            Ref = result.Result.Reference,
                        });
                    }, true);
                }
                else if (storeResult.Id != 0)
                {
                    await ExecuteCommandAsync(() =>
                    {
                        searchResult = GeneralHelper.GetAutoPayFromId(storeResult);
                    }, true);
                }
                else
                {
                    await ExecuteCommandAsync(() =>
                    {
                        searchResult = GeneralHelper.GetClientFromId(storeResult);
                    }, true);
                }
            }
            else
            {
                // Person payloads are processed only when P2P or wallet people search is enabled.
                // Otherwise they are rejected as invalid.
                if (!Settings.P2p && !Settings.SearchPeople)
                {
                    UserDialogs.Alert(Utilities.GetStringResource(Strings.InvalidQr));
                    return;
                }
                try
                {
                    var decode = GeneralHelper.Base64Decode(scanedStore);
                    Utilities.SendFirebaseEvent("scan_qr", new Dictionary<string, object>
                    {
                        { "scanned_data", decode }
                    });
                    // The decoded text must look like "123;4". The first part is the lookup key
                    // and the second is the region. TryParse leaves region at 0 when the second
                    // part is not a number, for example "123;x".
                    if (!decode.Contains(";"))
                    {
                        UserDialogs.Alert(Utilities.GetStringResource(Strings.InvalidQr));
                        return;
                    }
                    var splitDecode = decode.Split(';');
                    if (splitDecode.Length < 2)
                    {
                        UserDialogs.Alert(Utilities.GetStringResource(Strings.InvalidQr));
                        return;
                    }
                    int.TryParse(splitDecode[1], out int region);
                    decode = splitDecode[0];
                    // A key with any non-digit character falls through with no alert and nothing
                    // published. An empty key passes All, because All returns true on an empty
                    // sequence.
                    if (decode.All(c => char.IsDigit(c)))
                    {
                        await ExecuteCommandAsync(() =>
                        {
                            // When both features are enabled, the P2P lookup wins and the wallet
                            // search is never tried.
                            if (Settings.P2p)
                            {
                                var resultP2p = ClientData.ListMembers(decode, 0, 1);
                                IsBusy = false;
                                if (resultP2p == null || resultP2p.HasErrors)
                                {
                                    // A null response still calls ShowErrors, with a null error
                                    // list and NotDefined severity.
                                    ValidationHandler.Instance.ShowErrors(resultP2p?.Errors, resultP2p?.Severiry ?? (int)API.Enumerations.Severity.NotDefined, true);
                                    return;
                                }

                                var person = resultP2p.Result.Customers[0];

                                // Two gates apply. The person must have cards, and at least one of
                                // them must also exist in the local Realm store. Example: person
                                // cards [1,2,5] and local cards [2,3] give [2], so the lookup
                                // proceeds. The intersection only gates the result, and Cards
                                // still receives the person's full list.
                                if (!ValidCards(person.Cards))
                                    return;
                                var commonCards = RealmDatabaseServices.Instance.Execute(realm =>
                                {
                                    var resultCards = realm.All<CardDbRealm>();
                                    // ToList loads all local cards into memory, so the Contains
                                    // filter runs in LINQ to Objects rather than in the Realm
                                    // query.
                                    return resultCards.ToList().Where(x => person.Cards.Contains(x.Id)).Select(x => x.Id).ToList();
                                });

                                if (!ValidCards(commonCards))
                                    return;

                                searchResult = new PersonSearchModel(false)
                                {
                                    IdMember = person.Id,
                                    Name = person.Name,
                                    Cards = person.Cards,
                                    PhoneNumber = person.PhoneNumber
                                };

                                // Builds the picture URL from a fixed template, inserting 150 as
                                // the width and the image name as the final path segment.
                                if (!string.IsNullOrEmpty(person.Image))
                                    searchResult.Image = string.Format(
                                            "https://images.example/image-original-w{1}/{0}",
                                            person.Image, 150, 150);
                            }
                            else
                            {
                                var resultWallet = WalletData.SearchPerson(decode);
                                IsBusy = false;
                                if (resultWallet == null)
                                    return;
                                if (resultWallet.HasErrors)
                                {
                                    ValidationHandler.Instance.ShowErrors(resultWallet.Errors, resultWallet.Severiry, true);
                                    return;
                                }

                                // Marks as Default the currency whose Id equals Settings.Currency.
                                // If none match, no currency is marked as default.
                                _currenciesForUser = new List<CurrencyDb>();
                                foreach (var currency in resultWallet.Result.Currencies)
                                {
                                    _currenciesForUser.Add(
                                        new CurrencyDb()
                                        {
                                            Id = currency.Id,
                                            Name = currency.IsoCodeA,
                                            Default = currency.Id == Settings.Currency,
                                            Symbol = currency.Symbol,
                                            Min = currency.Min
                                        });
                                }

                                searchResult = new PersonSearchModel(true)
                                {
                                    IdMember = resultWallet.Result.CustomerId,
                                    Name = resultWallet.Result.Name,
                                    LastNames = resultWallet.Result.LastName,
                                    PhoneNumber = resultWallet.Result.PhoneNumber,
                                    Image = resultWallet.Result.Image,
                                    RegionId = region,
                                    Currencies = _currenciesForUser,
                                    StoreId = resultWallet.Result.StoreId,
                                    CardsStores = resultWallet.Result.Cards.Select(x => new DeferredToSelect
                                    {
                                        CardId = x.CardId,
                                        Deferred = x.Deferred
                                    }).ToList()
                                };
                            }
                        }, true);
                    }
                }
                catch (System.Exception ex)
                {
                    // Besides the alert, the exception is logged as non-fatal so that malformed
                    // scans still show up in crash reporting.
                    UserDialogs.Alert(Utilities.GetStringResource(Strings.InvalidQr));
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex);
                }
            }
            // Only a successful branch assigns searchResult, so error paths that fall through here
            // publish nothing.
            if (searchResult != null)
            {
                PublishResult(searchResult);
            }
        }

        /// <summary>
        /// Returns false and shows the no-common-cards alert for a null or empty list. Otherwise it
        /// returns true with no side effects.
        /// </summary>
        private bool ValidCards(List<int> cards)
        {
            if (cards.IsNullOrEmpty())
            {
                UserDialogs.Alert(NoCommonCardsString, null, OkText);
                return false;
            }
            return true;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Ignores the message's content and reads the current Settings each time, so any publisher
        /// of UpdateSearchMessenger can trigger a refresh.
        /// </summary>
        private void ChangeVisibility(UpdateSearchMessenger obj)
        {
            VisibilityP2p = Settings.P2p;
            VisibilityWallet = Settings.SearchPeople;
            VisibilityAutopay = Settings.Autopay;
        }
        #endregion
    }
}
