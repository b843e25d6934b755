/*
 * Shows the customer's saved payment cards or gift cards, built from the local Realm database, and
 * can append more gift cards fetched through CardData in pages of 20. RefreshAction optionally
 * syncs and reloads cards through CardHelper, then LoadCards reads Realm, filters and sorts by the
 * GiftCards mode, and maps each record to a CardModel in Elements. Scanning, adding, deleting and
 * the registration result flow all end by calling RefreshCommand with sync true. An
 * AmountMessenger subscription, active between ViewCreated and ViewDestroy, triggers a delayed
 * resync. The _loading flag and the static lock keep overlapping refreshes and page loads apart.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Base;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Resources.Common;
using ZentaTo.Resources.Customer;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Resources.CatCustomerV3;
using ZentaTo.Customer.Vm;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.Model;
using Realms;

namespace ZentaTo.Customer.Core.ViewModel.Cards
{
    /// <summary>
    /// Elements is the bound list; in gift mode it can hold both locally stored gift cards and
    /// server-fetched ones marked with OpaqueVisibility.
    /// </summary>
    public class CardsViewModel : RefreshBaseViewModel<CardModel>
    {
        /// <summary>
        /// Singleton Realm access, used both through GetRealm (LoadCards) and Execute
        /// (FormatBalance).
        /// </summary>
        RealmDatabaseServices _database;
        MvxSubscriptionToken _token;
        /// <summary>
        /// Static, so refresh bodies are serialized across every CardsViewModel instance, not just
        /// this one.
        /// </summary>
        private static readonly object block = new object();
        /// <summary>
        /// Shared guard between RefreshAction and LoadGiftCards: while set, a new call returns at
        /// once instead of queuing.
        /// </summary>
        private bool _loading;

        #region Texts
        /// <summary>
        /// Display strings read from resources; most are uppercased for the UI.
        /// </summary>
        public string VerificatedString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.VerificatedCard).ToUpper();

        public string PendingString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.PendingCard).ToUpper();

        public string DeniedString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.DeniedCard).ToUpper();

        public string AddCardString => Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.AddCard).ToUpper();

        public string GiftCardsString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.GiftCards).ToUpper();

        public string MoreGiftCardsString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.MoreGiftcards);

        public string BackString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.Back).ToUpper();

        public string ScantoAddCardString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.ScanAddCard).ToUpper();

        public string DeleteCardTestString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.DeleteCardTest);

        public string InfoBlockedGiftCardString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.InfoBlockedGiftCard);

        public string DeleteZentaToCardString => Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.DeleteZentaToCard);

        /// <summary>
        /// Plural is built by appending "s" to the resource for a single card.
        /// </summary>
        public string CardsString => Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Card) + "s";

        public string EmpryCardString => Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.NoRegisteredCards);

        private MvxInteraction<bool> _interaction = new MvxInteraction<bool>();
        public IMvxInteraction<bool> Interaction => _interaction;

        /// <summary>
        /// Raised from LoadCards with whether the database holds any gift card, so the view can
        /// react to it.
        /// </summary>
        private MvxInteraction<bool> _interactionHasGiftCard = new MvxInteraction<bool>();
        public IMvxInteraction<bool> InteractionHasGiftCard => _interactionHasGiftCard;
        #endregion

        /// <summary>
        /// Title follows the GiftCards toggle; the GiftCards setter raises change for this
        /// property.
        /// </summary>
        public string MyCardText
        {
            get
            {
                if (!GiftCards)
                    return Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.MyCards).ToUpper();
                else
                    return Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.MyGiftCards).ToUpper();
            }
        }

        private bool _moreGiftCardVisibility;

        /// <summary>
        /// Only obtains the database singleton; lists and subscriptions are set up in ViewCreated.
        /// </summary>
        public CardsViewModel()
        {
            _database = RealmDatabaseServices.Instance;
        }

        /// <summary>
        /// Empty-state image and text shown by the base view when Elements is empty.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            ImageEmpty = "res:complete_card.png";
            TextEmpty = Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.NoRegisteredCards);
        }

        /// <summary>
        /// Elements must exist before the first refresh, because RefreshAction calls ReplaceWith on
        /// it.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();
            // Weak reference, so the messenger does not keep this view model alive; the token is
            // disposed in ViewDestroy.
            _token = Messenger.Subscribe<AmountMessenger>(OnDataChangeCard, MvxReference.Weak, "CardsViewModel");
            Elements = new MvxObservableCollection<CardModel>();
            // First load passes false, so the server is synced only if CardHelper.SyncCard reports
            // it is needed.
            RefreshCommand.Execute(false);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // The "navigate_cards" analytics event is sent only when the platform is iOS.
            var device = Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform();
            if (device == DeviceTypeEnum.iOS)
                Utilities.SendFirebaseEvent("navigate_cards");
        }

        /// <summary>
        /// Disposing the token ends OnDataChangeCard callbacks before the base teardown.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            _token?.Dispose();
            _token = null;
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Messages with a null or empty Message are ignored; others schedule a forced resync one
        /// second later on a continuation thread.
        /// </summary>
        void OnDataChangeCard(AmountMessenger data)
        {
            if (!string.IsNullOrEmpty(data.Message))
            {
                Task.Delay(1000).ContinueWith(t =>
                {
                    RefreshCommand.Execute(true);
                    return;
                });
            }
        }

        /// <summary>
        /// Each command property returns a new command instance on every read.
        /// </summary>
        public IMvxAsyncCommand ScanCardCommand
        {
            get
            {
                return new MvxAsyncCommand(ScanCardActionAsync);
            }
        }

        public IMvxAsyncCommand<ScanCardModel> ScanCardResultCommand
        {
            get
            {
                return new MvxAsyncCommand<ScanCardModel>(ScanCardResultActionAsync);
            }
        }

        public IMvxAsyncCommand AddCardCommand
        {
            get
            {
                return new MvxAsyncCommand(AddCardAction);
            }
        }

        public IMvxCommand GiftCardsCommand
        {
            get
            {
                return new MvxCommand(GiftCardsAction);
            }
        }

        public IMvxAsyncCommand<CardModel> DeleteCommand
        {
            get
            {
                return new MvxAsyncCommand<CardModel>(DeleteCardAction);
            }
        }

        public IMvxAsyncCommand MoreGiftCardsCommand
        {
            get
            {
                return new MvxAsyncCommand(MoreGiftCardsAction);
            }
        }

        /// <summary>
        /// sync true forces CardHelper.LoadCards; sync false lets CardHelper.SyncCard decide
        /// whether the server load is needed.
        /// </summary>
        protected override async Task RefreshAction(bool sync)
        {
            // A refresh requested while another is in progress is dropped, not queued.
            if (_loading)
                return;

            _loading = true;
            await ExecuteCommand(() =>
            {
                // _loading is cleared as soon as the lock is taken, so once the body runs another
                // refresh can pass the guard and wait on this lock.
                lock (block)
                {
                    _loading = false;
                    // The !sync test short-circuits, so SyncCard is called only when sync is
                    // false.
                    if (sync || (!sync && CardHelper.SyncCard()))
                    {
                        // If the server load fails, Elements is left unchanged.
                        if (!CardHelper.LoadCards())
                        {
                            _loading = false;
                            return;
                        }
                        // Tells other listeners the card data changed; this view model is also
                        // subscribed to AmountMessenger and acts on it only when Message is
                        // non-empty.
                        Messenger.Publish(new AmountMessenger(this));
                    }

                    // Local read happens whether or not a sync ran, so a refresh with no sync
                    // still rebuilds the list from Realm.
                    var data = LoadCards();

                    List<CardModel> list = new List<CardModel>();
                    foreach (var d in data)
                        list.Add(d);

                    // Replaces the whole collection, dropping any gift cards added by
                    // LoadGiftCards.
                    Elements.ReplaceWith(list);
                }
            });
        }

        /// <summary>
        /// Cards flagged OpaqueVisibility (added from the server page load) cannot be acted on,
        /// only produce an alert.
        /// </summary>
        protected override async Task NavigateAction(CardModel selected)
        {
            if (!selected.OpaqueVisibility)
            {
                // CardHelper is given callbacks into this view model: the first runs
                // RefreshCommand with its argument, the second runs DeleteCommand on a card.
                await CardHelper.CardActionAsync(this, selected, (x) =>
                {
                    RefreshCommand.Execute(x);
                }, (y) =>
                {
                    DeleteCommand.Execute(y);
                }, false);
            }
            else
            {
                await UserDialogs.AlertAsync(new AlertConfig
                {
                    Message = InfoBlockedGiftCardString,
                    OkText = Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Accept)
                });
            }
        }

        /// <summary>
        /// Toggling runs the GiftCards setter, which raises related properties and refreshes.
        /// </summary>
        private void GiftCardsAction()
        {
            GiftCards = !GiftCards;
        }

        /// <summary>
        /// Builds CardModels from Realm: gift cards sorted by expiration, or other cards default
        /// first and then by CardHelper.CardOrder of their status.
        /// </summary>
        private List<CardModel> LoadCards()
        {
            List<CardModel> cardsModel = new List<CardModel>();
            var realm = _database.GetRealm();
            var cards = realm.All<CardDbRealm>();
            // Visibility reflects gift cards anywhere in the database, regardless of the current
            // mode.
            MoreGiftCardVisibility = cards.Any(x => x.IsGiftCard);
            _interactionHasGiftCard.Raise(MoreGiftCardVisibility);
            List<CardDb> listCard = new List<CardDb>();

            if (GiftCards)
            {
                listCard = cards.ToCardList().Where(c => c.IsGiftCard).ToList();
                // Cards with no expiration date sort first; e.g. "", "15/08/2030" and "01/2031"
                // order as "", 2030-08-15, 2031-01-01.
                var comparer = Comparer<CardDb>.Create((x, y) => {
                    if (x.ExpirationDate.IsNullOrEmpty() && y.ExpirationDate.IsNullOrEmpty())
                        return 0;

                    if (x.ExpirationDate.IsNullOrEmpty())
                        return -1;

                    if (y.ExpirationDate.IsNullOrEmpty())
                        return 1;

                    var dtX = DateTimeFromExpirationDate(x.ExpirationDate);
                    var dtY = DateTimeFromExpirationDate(y.ExpirationDate);

                    return dtX.CompareTo(dtY);
                });

                listCard.Sort(comparer);
                // Offers the "more gift cards" action when any local gift card reports
                // AdditionalGiftCards above zero.
                ViewMoreGiftCards = listCard.Any(x => x.AdditionalGiftCards > 0);
            }
            else
            {
                // OrderByDescending on a bool puts IsDefault true first.
                listCard = cards.ToCardList().Where(c => c.IsGiftCard == false).OrderByDescending(s => s.IsDefault).ThenBy(s => CardHelper.CardOrder(s.StatusId)).ToList();
            }

            // An empty filtered list returns an empty result.
            if (!listCard.Any())
                return new List<CardModel>();

            foreach (var card in listCard)
            {
                ///Id,Status,Name,Image,Pan,Default
                var pan = string.Empty;
                // Pan stays empty when the stored Pan is null or empty; otherwise
                // CardHelper.FormatPan formats it.
                if (!string.IsNullOrEmpty(card.Pan))
                {
                    pan = CardHelper.FormatPan(card.Pan);
                }
                // Top-level cards (ParentId 0) show their uppercased alias; child cards show the
                // attached-card resource text.
                var nameCard = card.ParentId == 0 ? card.Alias?.ToUpper() : Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.AttachedCard);
                // For gift cards and type 3, Name is empty and the alias text goes into Pan; gift
                // cards are never marked expired.
                CardModel model = new CardModel()
                {
                    Id = card.Id,
                    StatusId = card.StatusId,
                    Name = card.IsGiftCard || card.CardTypeId == 3 ? string.Empty : nameCard,
                    CardTypeId = card.CardTypeId,
                    Image = card.ImageName.UrlForImage(),
                    Pan = card.IsGiftCard || card.CardTypeId == 3 ? nameCard : pan,
                    Default = card.IsDefault,
                    Test = card.CardTypeId == 4 ? true : false,
                    ExpirationDate = card.ExpirationDate ?? string.Empty,
                    EditVisibility = card.CardTypeId == 3 ? false : true,
                    IsGift = card.IsGiftCard,
                    IsExpired = card.IsGiftCard ? false : GeneralHelper.IsCardExpired(card.ExpirationDate)
                };

                // Types 3 and 4 get extra fields; types 1, 2 and any other type keep only the base
                // mapping.
                switch (card.CardTypeId)
                {
                    // Type 3 shows a formatted balance and a status name that accounts for expiry.
                    case 3:
                        model.Amount = card.GetBalanceFormated();
                        model.AmountVisibility = true;
                        model.Status = CardHelper.GetStatusNameByStatusId(model.StatusId, model.IsExpired);
                        break;
                    case 4:
                        // Looks up the live Realm object for this card so it can be modified.
                        var c = cards.Where(x => x.Id == card.Id).FirstOrDefault();
                        // Realm only allows changes to managed objects inside a write transaction;
                        // an existing Cvv is kept and an empty one is filled by
                        // CardHelper.EncryptCvv, Base64-encoded.
                        realm.Write(() =>
                        {
                            if (c != null)
                            {
                                if (string.IsNullOrEmpty(c.Cvv))
                                {
                                    c.Cvv = Convert.ToBase64String(CardHelper.EncryptCvv("000", "123"));
                                }
                                c.StatusId = 3;
                            }
                        });
                        model.Status = Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.Active).ToUpper();
                        break;
                    case 1:
                    case 2:
                        break;
                }
                cardsModel.Add(model);
            }
            // Disposed only after every card is mapped, since the loop still reads the live query.
            realm?.Dispose();
            return cardsModel;
        }

        /// <summary>
        /// Accepts "d/m/yyyy" (three parts) or "m/yyyy" (two parts, day 1); e.g. "15/08/2030" gives
        /// 2030-08-15 and "08/2030" gives 2030-08-01. Non-numeric parts make int.Parse throw.
        /// </summary>
        private DateTime DateTimeFromExpirationDate(string expirationDate)
        {
            var split = expirationDate.Split('/');
            if (split.Length > 2)
                return new DateTime(int.Parse(split[2]), int.Parse(split[1]), int.Parse(split[0]));
            else
                return new DateTime(int.Parse(split[1]), int.Parse(split[0]), 1);
        }

        /// <summary>
        /// The scan result goes through ScanCardResultCommand, which ignores null.
        /// </summary>
        private async Task ScanCardActionAsync()
        {
            var scan = await CardHelper.ScanCardAsync();
            ScanCardResultCommand.Execute(scan);
        }

        /// <summary>
        /// Opens registration pre-filled from the scan, with the card number passed as Name, then
        /// handles the returned item.
        /// </summary>
        private async Task ScanCardResultActionAsync(ScanCardModel scan)
        {
            if (scan == null)
                return;

            var result = await NavigationService.Navigate<RegisterCardViewModel, ScanCardModel, ItemModel>(new ScanCardModel
            {
                Name = scan.CardNumber,
                CardExpire = scan.CardExpire,
                Cvv = scan.Cvv
            });

            await ManageResult(result);
        }

        /// <summary>
        /// Settings.DoHaveAwaitTask is set to false once registration returns, before the result is
        /// handled.
        /// </summary>
        private async Task AddCardAction()
        {
            var result = await NavigationService.Navigate<ItemModel>(typeof(RegisterCardViewModel));
            Settings.DoHaveAwaitTask = false;
            await ManageResult(result);
        }

        /// <summary>
        /// A null result or Id 0 means no card was registered and nothing happens.
        /// </summary>
        private async Task ManageResult(ItemModel result)
        {
            if (result != null)
            {
                if (result.Id != 0)
                {
                    // Refresh starts without being awaited, while the follow-up navigation below
                    // runs.
                    RefreshCommand.Execute(true);

                    // Name carries the new card's status as a number; if it does not parse, order
                    // is 0 and neither case matches.
                    int.TryParse(result.Name, out int order);
                    switch (order)
                    {
                        case (int)CardStatusEnum.PendingActivation:
                            await NavigationService.Navigate<CheckActivationCardViewModel, ScanCardModel>(new ScanCardModel { Id = result.Id });
                            break;
                        // A denied card opens DeniedCardViewModel; a non-zero Id returned from it
                        // triggers another forced refresh.
                        case (int)CardStatusEnum.Denied:
                            var denied = await NavigationService.Navigate<DeniedCardViewModel, ScanCardModel, ItemModel>(new ScanCardModel { Id = result.Id });
                            if (denied != null && denied.Id != 0)
                            {
                                RefreshCommand.Execute(true);
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Null selection is ignored; cards loaded from the server page (OpaqueVisibility) get a
        /// warning and are never deleted.
        /// </summary>
        public async Task DeleteCardAction(CardModel selected)
        {
            if (selected == null)
                return;

            if (selected.OpaqueVisibility)
            {
                UserDialogs.Alert(new AlertConfig
                {
                    Title = Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Warning),
                    Message = Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.DoNotDeleteGiftCard),
                    OkText = OkText
                });
                return;
            }

            // Type 4 gets its own confirmation text; other types use a gift-card message or one
            // formatted with the card's Pan.
            switch (selected.CardTypeId)
            {
                case 4:
                    if (await UserDialogs.ConfirmAsync(new ConfirmConfig
                    {
                        Title = Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.DeleteCard),
                        Message = DeleteCardTestString,
                        OkText = Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Remove),
                        CancelText = Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Cancel)
                    }))
                    {
                        // Only a successful CardHelper.DeleteCard triggers the forced refresh.
                        if (await CardHelper.DeleteCard(this, selected.Id))
                        {
                            RefreshCommand.Execute(true);
                        }
                    }
                    break;
                default:

                    if (await UserDialogs.ConfirmAsync(new ConfirmConfig
                    {
                        Title = Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.DeleteCard),
                        Message = (selected.IsGift ? Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.SureToDeleteCard) : string.Format(Utilities.GetStringResource(ZentaTo.Resources.Customer.Strings.DeleteCardConfirmation), selected.Pan)),
                        OkText = Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Remove),
                        CancelText = Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.Cancel)
                    }))
                    {
                        if (await CardHelper.DeleteCard(this, selected.Id))
                        {
                            RefreshCommand.Execute(true);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Server-reported total of additional gift cards, set by LoadGiftCards and compared with
        /// Elements.Count for paging.
        /// </summary>
        public int Total = 0;

        /// <summary>
        /// Changing the mode immediately reloads the list without forcing a sync.
        /// </summary>
        public bool GiftCards
        {
            get => _giftCards;
            set
            {
                SetProperty(ref _giftCards, value);
                RaisePropertyChanged(() => Cards);
                RaisePropertyChanged(() => MyCardText);

                // Runs even when the value did not change, since SetProperty's result is not
                // checked.
                RefreshCommand.Execute(false);
            }
        }

        private bool _giftCards;

        /// <summary>
        /// Always the inverse of GiftCards.
        /// </summary>
        public bool Cards
        {
            get
            {
                if (GiftCards)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Loads another page only when idle and Total exceeds the items shown; e.g. after the
        /// first page _next is 1, so the offset is 20.
        /// </summary>
        public override async Task LoadMoreItemsAction()
        {
            if (IsBusy == false && Total > Elements.Count)
            {
                IsRefreshing = true;
                await LoadGiftCards(_next * 20);
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// Appends one page of 20 server gift cards at offset; uses the same _loading guard as
        /// RefreshAction.
        /// </summary>
        private async Task LoadGiftCards(int offset = 0)
        {
            if (_loading)
                return;

            _loading = true;

            await ExecuteCommand(() =>
            {
                // Runs synchronously inside ExecuteCommand; a null result just clears the guard.
                var result = CardData.AdditionalGiftCards(20, offset);

                if (result == null)
                {
                    _loading = false;
                    return;
                }

                // Server errors are shown through ValidationHandler and the list is left
                // unchanged.
                if (result.HasErrors)
                {
                    _loading = false;
                    ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, true);
                    return;
                }

                // Hides the "view more" action once a server page has been requested.
                ViewMoreGiftCards = false;
                // A non-positive total empties the list; otherwise the page is appended to what is
                // already shown.
                if (result.Result.Total <= 0)
                    Elements.Clear();

                Total = result.Result.Total;
                // Offset 0 resets the page counter to 1; later pages increment it, giving offsets
                // 20, 40 and so on.
                _next = offset == 0 ? 1 : ++_next;
                // hideGift true marks every fetched card OpaqueVisibility, which blocks opening
                // and deleting it.
                List<CardModel> list = LoadData(result.Result.Cards, true);
                if (list != null)
                    Elements.AddRange(list);

                _loading = false;
            });
        }

        /// <summary>
        /// Set in LoadCards from the database and cleared when more gift cards are requested.
        /// </summary>
        public bool MoreGiftCardVisibility
        {
            get { return _moreGiftCardVisibility; }
            set
            {
                SetProperty(ref _moreGiftCardVisibility, value);
            }
        }

        /// <summary>
        /// Set by LoadCards from AdditionalGiftCards and cleared once LoadGiftCards gets a valid
        /// result.
        /// </summary>
        private bool _viewMoreGiftCards;

        public bool ViewMoreGiftCards
        {
            get { return _viewMoreGiftCards; }
            set
            {
                SetProperty(ref _viewMoreGiftCards, value);
            }
        }

        /// <summary>
        /// Maps server card results; null or empty input returns null, which LoadGiftCards skips.
        /// Expiration is "day/month/year" in gift mode, else "month/year"; cards with Gift true are
        /// never expired.
        /// </summary>
        private List<CardModel> LoadData(List<GetCardResultVm> cards, bool hideGift = false)
        {
            if (cards == null || !cards.Any())
                return null;

            List<CardModel> list = new List<CardModel>();
            foreach (GetCardResultVm card in cards)
            {
                ///Id,Status,Name,Image,Pan,Default
                CardModel model = new CardModel()
                {
                    Id = card.CardId,
                    StatusId = card.CardStatusId,
                    Name = string.Empty,
                    CardTypeId = card.CardTypeId,
                    Image = card.ImageName.UrlForImage(),
                    Pan = card.Alias.ToUpper(),
                    Default = card.IsDefault,
                    Test = card.CardTypeId == 4 ? true : false,
                    ExpirationDate = GiftCards ? $"{card.Day}/{card.ExpirationMonth}/{card.ExpirationYear}" : $"{card.ExpirationMonth}/{card.ExpirationYear}",
                    EditVisibility = card.CardTypeId == 3 ? false : true,
                    IsExpired = (card.Gift.HasValue && card.Gift.Value) ? false : GeneralHelper.IsCardExpired($"{card.ExpirationMonth}/{card.ExpirationYear}")
                };
                // A null Currency falls back to key 0 for the currency lookup.
                model.Amount = FormatBalance(card.Currency ?? 0, card.Balance);
                model.AmountVisibility = true;
                model.Status = CardHelper.GetStatusNameByStatusId(model.StatusId, model.IsExpired);

                if (hideGift)
                    model.OpaqueVisibility = true;

                list.Add(model);

            }
            return list;
        }

        /// <summary>
        /// Starts at "0.00", replaced by balance when it is non-empty, then prefixed with the
        /// currency's Name if Realm finds the record; e.g. balance "12.50" with a currency named
        /// "EUR" gives "EUR 12.50".
        /// </summary>
        private string FormatBalance(int currency, string balance)
        {
            string amount = "0.00";
            // The lambda assigns the captured amount, so the value returned depends on Execute
            // running the lambda before returning.
            _database.Execute(realm => {
                var Currency = realm.Find<CurrencyDbRealm>((long)currency);

                if (!string.IsNullOrEmpty(balance))
                {
                    amount = balance;
                }

                if (Currency != null)
                {
                    amount = Currency.Name + " " + amount;
                }
            });
            return amount;
        }

        /// <summary>
        /// Hides the button and loads the first page from offset 0, appended after the local gift
        /// cards already listed.
        /// </summary>
        private async Task MoreGiftCardsAction()
        {
            MoreGiftCardVisibility = false;
            await LoadGiftCards(0);
        }
    }
}
