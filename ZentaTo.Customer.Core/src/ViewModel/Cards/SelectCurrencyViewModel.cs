/*
 * A screen for picking a currency. It lists copies of the given currencies, each labeled with its
 * name and symbol.
 */
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;
using ZentaTo.Resources.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZentaTo.Customer.Core.ViewModel.Abstract
{
    public class SelectCurrencyViewModel : SelectAbstractViewModel<List<CurrencyDb>, CurrencyDb>
    {
        public string Title => Utilities.GetStringResource(Strings.SelectCurrency);
        protected override void RealPrepare(List<CurrencyDb>? parameter)
        {
            if (parameter == null)
            {
                return;
            }

            Items = new ObservableCollection<CurrencyDb>();
            // Only Id and the combined label are copied. A Name of "Dollar" and a Symbol of "$"
            // become "Dollar ($)", so the returned item's Name holds the combined text.
            parameter.ForEach(x => Items.Add(new CurrencyDb()
            {
                Id = x.Id,
                Name = $"{x.Name} ({x.Symbol})",
            }));
        }
    }
}
