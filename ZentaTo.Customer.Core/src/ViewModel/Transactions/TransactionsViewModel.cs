/*
 * Loads the customer's completed transactions from TransactionData in pages of 10 and turns each
 * raw item into a PurchaseSummaryModel for display. It then wraps every model in a one-item
 * TransactionGroup that the grouped list binds to. A load at offset 0, which RefreshAction and
 * every search trigger, clears the list and restarts paging. LoadMoreItemsAction asks for the next
 * page using _next, which LoadTransactionAsync advances after each page. A SearchMessenger
 * subscription, held from ViewCreated until ViewDestroy, copies incoming search text into Search
 * and reloads. Selecting an item routes by status and type; for items with a voucher, it fetches
 * the voucher and opens a region-specific view after prefixing amounts with currency text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using ZentaTo.Core.Mobile;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.Model.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Data;
using ZentaTo.Customer.Core.Services.Database;
using ZentaTo.Customer.Core.Validation;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Abstract.MainMenu;
using ZentaTo.Customer.Core.ViewModel.Voucher;
using ZentaTo.Customer.iOS.Models;
using ZentaTo.Customer.Vm;
using ZentaTo.Resources;
using ZentaTo.Resources.CatCustomerV3;
using ZentaTo.Resources.Common;
using ZentaTo.Shared.Vm;
using Realms;

namespace ZentaTo.Customer.Core.ViewModel.Transactions
{
    public class TransactionsViewModel : RefreshBaseViewModel<PurchaseSummaryModel>
    {
        /// <summary>
        /// Server-reported total number of transactions for the current search. LoadMoreItemsAction
        /// keeps paging only while this exceeds Elements.Count.
        /// </summary>
        public int TotalSales = 0;

        /// <summary>
        /// Rebuilt from all of Elements after every load, so appending a page recreates every
        /// group, not just the new ones.
        /// </summary>
        List<TransactionGroup> _listPurchases;
        public List<TransactionGroup> ListPurchases
        {
            get { return _listPurchases; }
            set { SetProperty(ref _listPurchases, value); }
        }

        public string MyPaymentsString
        {
            get { return ZentaTo.Customer.Core.Utilities.GetStringResource(ZentaTo.Resources.CatCustomerV3.Strings.MyPayments).ToUpper(); }
        }

        MvxInteraction<bool> _interaction = new MvxInteraction<bool>();

        public IMvxInteraction<bool> Interaction
        {
            get { return _interaction; }
        }

        /// <summary>
        /// Filter text passed as the last argument to GetTransactionCompleteList. It is set from a
        /// SearchMessenger or bound directly by the view.
        /// </summary>
        string _search;
        public string Search
        {
            get { return _search; }
            set { SetProperty(ref _search, value); }
        }

        Color _textColor;
        public Color TextColor
        {
            get { return _textColor; }
            set { SetProperty(ref _textColor, value); }
        }

        public TransactionsViewModel()
        {
            this.Elements = new MvxObservableCollection<PurchaseSummaryModel>();
        }

        MvxSubscriptionToken _token;
        /// <summary>
        /// Starts the first load, then subscribes to search messages. The null check on _token
        /// stops a second subscription if ViewCreated runs again before ViewDestroy.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();
            RefreshCommand.Execute(false);
            if (_token == null)
                _token = Messenger.Subscribe<SearchMessenger>(this.OnSearch);

            Utilities.SendFirebaseEvent("navigate_payments");
        }

        private void OnSearch(SearchMessenger obj)
        {
            Search = obj.Search;
            SearchAction();
        }

        /// <summary>
        /// Disposing the token ends the search subscription; resetting it to null lets a later
        /// ViewCreated subscribe again.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            _token?.Dispose();
            _token = null;
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Each read creates a new MvxCommand; every execution reloads from the first page with the
        /// current Search text.
        /// </summary>
        public IMvxCommand SearchCommand
        {
            get
            {
                return new MvxCommand(SearchAction);
            }
        }

        protected void SearchAction()
        {
            RefreshCommand.Execute(false);
        }

        /// <summary>
        /// Requests 10 transactions starting at offset, filtered by Search. If result is still null
        /// after ExecuteCommand, or the service reports errors (shown to the user), the method
        /// returns and leaves the list, TotalSales and _next unchanged.
        /// </summary>
        private async Task LoadTransactionAsync(int offset = 0)
        {
            ServiceResult<CompleteTransactionByCustomerListResultVm> result = null;
            await this.ExecuteCommand(() => result = TransactionData.GetTransactionCompleteList(10, offset, -1, -1, Search));

            if (result == null)
                return;

            if (result.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(result.Errors, result.Severiry, true);
                return;
            }

            // An empty result clears the list here, so a search with no matches leaves nothing
            // shown, whatever the offset.
            if (result.Result.Total <= 0)
            {
                Elements.Clear();
            }

            TotalSales = result.Result.Total;

            List<PurchaseSummaryModel> purchases = new List<PurchaseSummaryModel>();

            // _next counts loaded pages. After a first page it is 1, so LoadMoreItemsAction
            // requests offset 10; that page makes it 2, and the next request is offset 20. A
            // non-zero offset only increments _next and never derives it from offset.
            if (offset == 0)
            {
                _next = 1;
                Elements.Clear();
            }
            else
            {
                _next++;
            }

            foreach (var item in result.Result.Transactions)
            {
                // Builds a 150-size image URL with a fallback resource: the user placeholder for
                // transfers and splits, the store icon for every other type.
                var image = item.Image.UrlForImage(150, item.Type == (int)TypeTransaction.Transference || item.Type == (int)TypeTransaction.Split ? "res:empty_user.png" : "res:store.png");

                var dateStr = item.Date.ToLocalStringDateFormat(Utilities.GetStringResource(ZentaTo.Resources.Common.Strings.TodayAt), Culture);

                // Circulate items always get the wallet icon, and approved items are colored red,
                // others gray. For a transfer with a reference, CardPan is built from the
                // reference with 11 instead of from the pan with 8. Wallet items and transfers get
                // an unknown brand. The brand icon is visible only for non-wallet, non-transfer,
                // non-ZentaTo cards that have a pan.
                var activity = new PurchaseSummaryModel
                {
                    Id = item.Id,
                    Amount = item.Currency + " " + item.Amount.ToString().FormatForDecimal(),
                    DateTime = item.Date,
                    Date = dateStr,
                    Image = item.Type == (int)TypeTransaction.Circulate ? "res:circular_wallet.png" : image,
                    StatusId = item.StatusId,
                    Store = item.Name.AddTestIfNotExist(item.Test).ToUpper(),
                    Message = item.Event,
                    TextColor = item.StatusId == (int)TransactionStatus.Approved ? CoreConstants.RedColor : CoreConstants.GrayColor,
                    CardPan = CardHelper.ToNVisible(item.Type == (int)TypeTransaction.Transference && !string.IsNullOrEmpty(item.Reference) ? item.Reference : item.Pan, item.Type == (int)TypeTransaction.Transference && !string.IsNullOrEmpty(item.Reference) ? 11 : 8),
                    CardVisibility = !string.IsNullOrEmpty(item.Pan),
                    AuthorizatioNumber = item.Authorization,
                    Deferred = item.Deferred,
                    VisibilityDeferred = !string.IsNullOrEmpty(item.Deferred),
                    VisibilityAthorization = !string.IsNullOrEmpty(item.Authorization),
                    Type = item.Type,
                    Transformations = new List<ITransformation> { new CircleTransformation() },
                    Brand = item.Wallet || item.Type == (int)TypeTransaction.Transference ? (int)BrandType.Unknown : item.Brand,
                    BrandVisibility = !item.Wallet && item.Type != (int)TypeTransaction.Transference && item.CardType != (int)CardTypeEnum.ZentaToCard && !string.IsNullOrEmpty(item.Pan),
                    Currency = item.Currency,
                    GiftVisibility = !string.IsNullOrEmpty(item.Pan) && item.GiftCard,
                    SenderVisibility = TransferIcon(item.Type, item.Receiver),
                    Reference = item.Reference,
                    ShowVoucher = item.ShowVoucher,
                    PanNumber = Core.Helpers.CardHelper.ToNVisible(item.Pan, 8)
                };

                // Items with an unknown brand, including every wallet item and every transfer,
                // load with the user placeholder.
                if (activity.Brand == (int)BrandType.Unknown)
                    activity.ImageLoading = "res:empty_user.png";

                purchases.Add(activity);
            }

            // New items are appended after any earlier pages, so page order is the order of the
            // service results.
            Elements.AddRange(purchases);

            ListPurchases = CreateTransactionGroups(Elements).ToList();
        }

        /// <summary>
        /// Maps transfer direction to SenderVisibility: 1 for a transfer or split this customer
        /// sent, 2 for one received, 0 for any other type, whatever the value of receiver.
        /// </summary>
        private int TransferIcon(int type, bool receiver)
        {
            if (IsTransfer(type) && !receiver)
            {
                return 1;
            }
            else if (IsTransfer(type) && receiver)
                return 2;
            else
                return 0;
        }

        private bool IsTransfer(int type)
        {
            return type == (int)TypeTransaction.Transference || type == (int)TypeTransaction.Split;
        }

        /// <summary>
        /// Lazy iterator that yields one group per element, each holding one detail copy; the
        /// caller's ToList runs it. The group's Date shows the element's Message (the event text),
        /// not a formatted date.
        /// </summary>
        private IEnumerable<TransactionGroup> CreateTransactionGroups(MvxObservableCollection<PurchaseSummaryModel> elemets)
        {
            for (int i = 0; i < elemets.Count; i++)
            {
                List<PurchaseSummaryModel> dailyTransactions = new List<PurchaseSummaryModel>
                {
                    CreateDetailTransaction(elemets[i])
                };

                var transactionGroup = new TransactionGroup(dailyTransactions)
                {
                    Date = elemets[i].Message,
                    Brand = elemets[i].Brand,
                    Pan = elemets[i].CardPan,
                    Image = elemets[i].Image,
                    Amount = elemets[i].Amount,
                    StatusId = elemets[i].StatusId,
                    Transformations = elemets[i].Transformations,
                    TextColor = elemets[i].TextColor,
                    SenderVisibility = elemets[i].SenderVisibility,
                    ImageLoading = elemets[i].ImageLoading,
                    GiftVisibility = elemets[i].GiftVisibility,
                    ShowVoucher = elemets[i].ShowVoucher,
                };

                yield return transactionGroup;
            }
        }

        /// <summary>
        /// Copies item for the detail row, converting DateTime to local time and rebuilding it from
        /// its parts, which drops sub-second precision: 14:05:33.870 becomes 14:05:33. Approved
        /// items keep their event text as Message; others show this date's ToString() instead.
        /// ToLocalTime treats a DateTime of unspecified kind as UTC and leaves one already local
        /// unchanged.
        /// </summary>
        public PurchaseSummaryModel CreateDetailTransaction(PurchaseSummaryModel item)
        {
            DateTime parse = item.DateTime.ToLocalTime();
            DateTime date = new DateTime(parse.Year, parse.Month, parse.Day, parse.Hour, parse.Minute, parse.Second);
            return new PurchaseSummaryModel
            {
                Id = item.Id,
                Amount = item.Amount,
                DateTime = date,
                Image = item.Image,
                StatusId = item.StatusId,
                CardPan = item.CardPan,
                AuthorizatioNumber = item.AuthorizatioNumber,
                Deferred = item.Deferred,
                VisibilityDeferred = item.VisibilityDeferred,
                VisibilityAthorization = item.VisibilityAthorization,
                Store = item.Store,
                Message = item.StatusId == (int)TransactionStatus.Approved ? item.Message : date.ToString(),
                Type = item.Type,
                Transformations = item.Transformations,
                TextColor = item.TextColor,
                CardVisibility = item.CardVisibility,
                Date = item.Date,
                Brand = item.Brand,
                BrandVisibility = item.BrandVisibility,
                Currency = item.Currency,
                GiftVisibility = item.GiftVisibility,
                SenderVisibility = item.SenderVisibility,
                ShowVoucher = item.ShowVoucher,
                PanNumber = item.PanNumber,
                ImageLoading = item.ImageLoading
            };
        }

        /// <summary>
        /// Pages only when no command is running and the server has more items than are loaded.
        /// IsRefreshing is raised around the load and reset afterwards.
        /// </summary>
        public override async Task LoadMoreItemsAction()
        {
            if (!IsBusy && TotalSales > Elements.Count)
            {
                IsRefreshing = true;
                await LoadTransactionAsync(_next * 10);
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// The sync flag is ignored; every refresh reloads from offset 0, clearing Elements and
        /// resetting _next.
        /// </summary>
        protected override async Task RefreshAction(bool sync)
        {
            await LoadTransactionAsync(0);
        }

        /// <summary>
        /// Loads at the given offset without the IsBusy and TotalSales checks that
        /// LoadMoreItemsAction applies. The default of 10 is the second page; as with any non-zero
        /// offset, the page is appended and _next is incremented.
        /// </summary>
        public async Task ExecuteLoadSalesCommandWithoutBusy(int offset = 10)
        {
            IsRefreshing = true;
            await LoadTransactionAsync(offset);
            IsRefreshing = false;
        }

        protected override async Task NavigateAction(PurchaseSummaryModel selected)
        {
            // A pending item navigates away first. On iOS it then still falls through to the type
            // switch below; elsewhere this view is closed and nothing more is done.
            if (selected.StatusId == (int)TransactionStatus.Pending)
            {
                if (Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform() == DeviceTypeEnum.iOS)
                {
                    this.Messenger.Publish(new NavigateMessenger(this) { navigateScreen = (int)NavigateMyAccountScreenEnum.CurrencyPreferenceView });
                }
                else
                {
                    await NavigationService.Navigate<MainMenuViewModel>();
                    await NavigationService.Close(this);
                    return;
                }
            }

            // Transfer, link and split items that were rejected open the transaction summary
            // instead of a voucher. Those items and payments otherwise open a voucher only when
            // ShowVoucher is set; any other type does nothing here.
            switch (selected.Type)
            {
                case (int)TypeTransaction.Transference:
                case (int)TypeTransaction.Link:
                case (int)TypeTransaction.Split:
                    {
                        if (selected.StatusId == (int)TransactionStatus.Rejected)
                        {
                            await NavigationService.Navigate<TransactionSummaryViewModel, PurchaseSummaryModel>(selected);
                            return;
                        }

                        if (selected.ShowVoucher)
                            await NavigateVoucher(selected);
                    }
                    break;
                case (int)TypeTransaction.Payment:
                    {
                        if (selected.ShowVoucher)
                            await NavigateVoucher(selected);
                    }
                    break;
            }
        }

        /// <summary>
        /// Fetches the voucher for the item's Id; a null result or errors stop navigation. The
        /// region id chooses the voucher view, and the amount strings on data.Result are
        /// overwritten in place with currency text before being passed on.
        /// </summary>
        private async System.Threading.Tasks.Task NavigateVoucher(PurchaseSummaryModel _parameter)
        {
            ServiceResult<TransactionVoucherResultVm> data = null;
            await this.ExecuteCommandAsync(() => data = TransactionData.GetVoucher(_parameter.Id));

            if (data == null)
                return;

            if (data.HasErrors)
            {
                ValidationHandler.Instance.ShowErrors(data.Errors, data.Severiry, true);
                return;
            }

            switch (data.Result.CatRegionId)
            {
                case (int)CatRegion.Bolivia:
                    await NavigationService.Navigate<VoucherNiViewModel, VoucherResultModel>(new VoucherResultModel(data.Result));
                    break;
                case (int)CatRegion.Jamaica:
                    {
                        // The voucher is marked annulled only when the item is both approved and
                        // reversed.
                        bool annul = _parameter.StatusId == (int)TransactionStatus.Approved && _parameter.Reversed;
                        // Code and symbol are joined without a gap, then a space precedes each
                        // amount: Currency "USD", Symbol "$" and Total "12.50" give "USD$ 12.50".
                        // Tip is prefixed unless it is exactly the string "0.00".
                        var currency = data.Result.Currency + data.Result.Symbol;

                        data.Result.Base12 = currency + " " + data.Result.Base12;
                        data.Result.Base0 = currency + " " + data.Result.Base0;
                        data.Result.Iva = currency + " " + data.Result.Iva;
                        data.Result.Subtotal = currency + " " + data.Result.Subtotal;
                        data.Result.Service = currency + " " + data.Result.Service;
                        data.Result.Total = currency + " " + data.Result.Total;
                        if (data.Result.Tip != "0.00")
                        {
                            data.Result.Tip = currency + " " + data.Result.Tip;
                        }
                        // When a deferred plan is present, its description is upper-cased and the
                        // total with interest gets the same prefix.
                        if (data.Result.DeferredDescription != null)
                        {
                            data.Result.DeferredDescription = data.Result.DeferredDescription.ToUpper();
                            data.Result.TotalWithInterest = currency + " " + data.Result.TotalWithInterest;
                        }

                        await NavigationService.Navigate<VoucherPaViewModel, VoucherResultModel>(new VoucherResultModel(data.Result) { Annul = annul });
                    }
                    break;
                case (int)CatRegion.Virgin:
                    {
                        bool annul = _parameter.StatusId == (int)TransactionStatus.Approved && _parameter.Reversed;
                        // This region uses the symbol alone with no space, "$12.50", and prefixes
                        // Tip even when it is zero.
                        var curr = data.Result.Symbol;

                        data.Result.Base12 = curr + data.Result.Base12;
                        data.Result.Base0 = curr + data.Result.Base0;
                        data.Result.Iva = curr + data.Result.Iva;
                        data.Result.Subtotal = curr + data.Result.Subtotal;
                        data.Result.Tip = curr + data.Result.Tip;
                        data.Result.Total = curr + data.Result.Total;

                        await NavigationService.Navigate<VoucherHnViewModel, VoucherResultModel>(new VoucherResultModel(data.Result) { Annul = annul });
                    }
                    break;
                case (int)CatRegion.Ecuador:
                    {
                        // Only Subtotal, Tip and Total are prefixed here. An annulled voucher's
                        // total gets a minus sign after the space: "USD$ -12.50".
                        var currency = data.Result.Currency + data.Result.Symbol;

                        bool annul = _parameter.StatusId == (int)TransactionStatus.Approved && _parameter.Reversed;

                        data.Result.Subtotal = currency + " " + data.Result.Subtotal;

                        if (data.Result.Tip != "0.00")
                        {
                            data.Result.Tip = currency + " " + data.Result.Tip;
                        }

                        data.Result.Total = annul ? currency + " -" + data.Result.Total : currency + " " + data.Result.Total;
                        if (data.Result.DeferredDescription != null)
                        {
                            data.Result.DeferredDescription = data.Result.DeferredDescription.ToUpper();
                            data.Result.TotalWithInterest = currency + " " + data.Result.TotalWithInterest;
                        }

                        await NavigationService.Navigate<VoucherSaViewModel, VoucherResultModel>(new VoucherResultModel(data.Result) { Annul = annul });
                    }
                    break;
                // Every other region gets the voucher data unchanged and without the Annul flag.
                default:
                    await NavigationService.Navigate<VoucherEcViewModel, VoucherResultModel>(new VoucherResultModel(data.Result));
                    break;
            }
        }
    }
}
