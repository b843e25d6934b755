using ZentaTo.Customer.Core.Model.Navigation;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZentaTo.Customer.Core.ViewModel.Abstract
{
    public class CatalogViewModel : SelectAbstractViewModel<List<ItemModel>, ItemModel>
    {
        /// <summary>
        /// A null list leaves Items unset. Only Id and Name are copied into new objects.
        /// </summary>
        protected override void RealPrepare(List<ItemModel>? parameter)
        {
            if (parameter == null)
            {
                return;
            }

            Items = new ObservableCollection<ItemModel>();
            parameter.ForEach(x => Items.Add(new ItemModel()
            {
                Id = x.Id,
                Name = x.Name
            }));
        }

        /// <summary>
        /// Every disappearance closes this screen with a null result; the close is started without
        /// waiting for it to complete.
        /// </summary>
        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            _ = CloseResultAsync(null);
        }
    }
}
