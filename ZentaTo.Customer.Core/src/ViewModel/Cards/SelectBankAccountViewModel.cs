/*
 * A screen for picking a bank account. It fills the list with copies of the accounts passed in
 * and, when it disappears, closes with a null result.
 */
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Resources.CatCustomerV3;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZentaTo.Customer.Core.ViewModel.Abstract
{
    public class SelectBankAccountViewModel : SelectAbstractViewModel<List<BankAccountModel>, BankAccountModel>
    {
        public string Title => Strings.SelectBankAccount.GetStringResource();
        /// <summary>
        /// A null list returns early, leaving Items as it was and possibly null.
        /// </summary>
        protected override void RealPrepare(List<BankAccountModel>? parameter)
        {
            if (parameter == null)
            {
                return;
            }

            Items = new ObservableCollection<BankAccountModel>();
            // Each entry is a new BankAccountModel with only Id, Name and MissingData copied. The
            // selected item returned is this copy, not the caller's instance.
            parameter.ForEach(x => Items.Add(new BankAccountModel()
            {
                Id = x.Id,
                Name = x.Name,
                MissingData = x.MissingData
            }));
        }

        /// <summary>
        /// Leaving the screen closes it with a null result; the close is started without waiting
        /// for it to complete.
        /// </summary>
        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            _ = CloseResultAsync(null);
        }
    }
}
