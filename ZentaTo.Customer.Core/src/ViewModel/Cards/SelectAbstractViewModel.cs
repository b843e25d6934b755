/*
 * A base class for screens where the user picks one item from a list. A subclass's RealPrepare
 * fills Items from the parameter, and choosing an item closes the screen with that item as its
 * result.
 */
using MvvmCross.Commands;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ZentaTo.Customer.Core.ViewModel.Abstract
{
    public abstract class SelectAbstractViewModel<TList, TItemModel> : BaseViewModel<TList, TItemModel>
           where TList : class where TItemModel : class
    {
        #region Private or Protected Vars

        private ObservableCollection<TItemModel> _items;

        #endregion

        #region Public Properties

        public ObservableCollection<TItemModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        #endregion

        /// <summary>
        /// Builds a new command on every get. The async lambda runs as fire-and-forget inside
        /// MvxCommand, so the command returns before the close completes.
        /// </summary>
        public IMvxCommand<TItemModel> SelectItemCommand =>
            new MvxCommand<TItemModel>(async item => await SelectItemActionAsync(item));

        private async Task SelectItemActionAsync(TItemModel item)
        {
            await CloseResultAsync(item);
        }
    }
}
