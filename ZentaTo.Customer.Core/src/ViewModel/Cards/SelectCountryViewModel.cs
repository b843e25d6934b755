using ZentaTo.Customer.Core.Model.Database;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZentaTo.Customer.Core.ViewModel.Abstract
{
    public class SelectCountryViewModel : SelectAbstractViewModel<List<RegionDb>, RegionDb>
    {
        /// <summary>
        /// A null list leaves Items unset, so the bound list stays null. Entries are copied into
        /// new objects carrying only these four fields.
        /// </summary>
        protected override void RealPrepare(List<RegionDb>? parameter)
        {
            if (parameter == null)
            {
                return;
            }

            Items = new ObservableCollection<RegionDb>();
            parameter.ForEach(x => Items.Add(new RegionDb()
            {
                Id = x.Id,
                Name = x.Name,
                PlusPrefix = x.PlusPrefix,
                Prefix = x.Prefix
            }));
        }

        /// <summary>
        /// Closing with null on every disappearance means leaving the screen returns nothing.
        /// The close is started without blocking the UI thread.
        /// </summary>
        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            _ = CloseResultAsync(null);
        }
    }
}
