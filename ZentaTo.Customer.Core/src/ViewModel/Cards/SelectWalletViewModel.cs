/*
 * A catalog selection screen whose title is built from two resource strings.
 */
using ZentaTo.Customer.Core.Helpers;
using CatCustomerV3 = ZentaTo.Resources.CatCustomerV3;
using Common = ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.ViewModel.Abstract
{
    public class SelectWalletViewModel : CatalogViewModel
    {
        public string Title => GetTitle();

        private string GetTitle()
        {
            var selectedLabel = CatCustomerV3.Strings.Wallet.GetStringResource();
            // Select and Wallet labels of "Select" and "Wallet" give "Select wallet". The title is
            // rebuilt on every read.
            return Common.Strings.Select.GetStringResource() + " " + selectedLabel.ToLower();
        }
    }
}
