/*
 * A base class for list screens with refresh, paging and item navigation. Subclasses supply the
 * loading, navigation and load-more actions, and the commands here wrap them. HaveDataVisibility,
 * EmptyVisibility and IsEnabled are computed with no backing field, so RefreshAsync raises their
 * change notifications before and after the load. Prepare picks the empty-state image and text by
 * comparing the runtime type name.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.ViewModel.Cards;
using ZentaTo.Customer.Core.ViewModel.Stores;
using ZentaTo.Customer.Core.ViewModel.Transactions;
using CustomerResources = ZentaTo.Resources.Customer;
using CatCustomerV3 = ZentaTo.Resources.CatCustomerV3;
using System.Linq;
using System.Threading.Tasks;

namespace ZentaTo.Customer.Core.ViewModel.Abstract
{
    public abstract class RefreshBaseViewModel<TItem> : BaseViewModel where TItem : class
    {
        #region Private vars

        private bool _isRefreshing;
        private MvxObservableCollection<TItem> _elements;
        private TItem _selectedItem;
        protected int _next;
        private string _imageEmpty;
        private string _textEmpty;

        #endregion

        #region Public Properties

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public MvxObservableCollection<TItem> Elements
        {
            get => _elements;
            set => SetProperty(ref _elements, value);
        }

        public TItem SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        /// <summary>
        /// Is false when Elements is null as well as when it is empty.
        /// </summary>
        public bool HaveDataVisibility
        {
            get => Elements != null && Elements.Any();
        }

        /// <summary>
        /// Is true only when no refresh is running and there is no data. While refreshing it is
        /// false even if the list is empty.
        /// </summary>
        public bool EmptyVisibility
        {
            get => !IsRefreshing && !HaveDataVisibility;
        }

        public bool IsEnabled
        {
            get => !IsRefreshing;
        }

        public string TextEmpty
        {
            get => _textEmpty;
            set => SetProperty(ref _textEmpty, value);
        }

        public string ImageEmpty
        {
            get => _imageEmpty;
            set => SetProperty(ref _imageEmpty, value);
        }

        #endregion

        /// <summary>
        /// Runs ConfigureEmpty after the base preparation, so the empty-state values exist before
        /// the view binds.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            ConfigureEmpty();
        }

        #region Private or Protected Methods

        protected abstract Task RefreshAction(bool sync);

        #endregion

        #region Public Methods

        protected abstract Task NavigateAction(TItem selected);
        public abstract Task LoadMoreItemsAction();

        #endregion

        /// <summary>
        /// Each get builds a new command instance. Bindings that read the property once keep the
        /// first one.
        /// </summary>
        public IMvxAsyncCommand<bool> RefreshCommand
        {
            get { return new MvxAsyncCommand<bool>(RefreshAsync); }
        }

        public IMvxAsyncCommand<TItem> NavigateCommand
        {
            get { return new MvxAsyncCommand<TItem>(NavigateAction); }
        }

        public IMvxAsyncCommand LoadMoreItemsCommmand
        {
            get { return new MvxAsyncCommand(LoadMoreItemsAction); }
        }

        #region Private Methods

        /// <summary>
        /// The three computed properties are notified again after IsRefreshing flips, so the view
        /// moves from the loading state to the data or empty state. If RefreshAction throws, the
        /// lines after it do not run and IsRefreshing stays true.
        /// </summary>
        private async Task RefreshAsync(bool sync = true)
        {
            IsRefreshing = true;
            await RaisePropertyChanged(() => HaveDataVisibility);
            await RaisePropertyChanged(() => EmptyVisibility);
            await RaisePropertyChanged(() => IsEnabled);
            await RefreshAction(sync);
            IsRefreshing = false;
            await RaisePropertyChanged(() => HaveDataVisibility);
            await RaisePropertyChanged(() => EmptyVisibility);
            await RaisePropertyChanged(() => IsEnabled);
        }

        /// <summary>
        /// Matches the simple class name exactly, so a subclass with a different name falls through
        /// all three checks and leaves ImageEmpty and TextEmpty null. Each check is a separate if,
        /// and at most one can match.
        /// </summary>
        protected virtual void ConfigureEmpty()
        {
            if (GetType().Name == typeof(TransactionsViewModel).Name)
            {
                ImageEmpty = "res:transactions.png";
                TextEmpty = CustomerResources.Strings.NoHavePayments.GetStringResource();
            }

            if (GetType().Name == typeof(CardsViewModel).Name)
            {
                ImageEmpty = "res:complete_card.png";
                TextEmpty = CustomerResources.Strings.NoRegisteredCards.GetStringResource();
            }

            if (GetType().Name == typeof(StoresMembersListViewModel).Name)
            {
                // This branch sets only the text, so ImageEmpty stays null for the stores list.
                TextEmpty = CatCustomerV3.Strings.NoFoundResultBySearch.GetStringResource();
            }
        }

        #endregion
    }
}
