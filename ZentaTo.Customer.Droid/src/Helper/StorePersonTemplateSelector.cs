/*
 * Chooses the RecyclerView layout for each StorePersonSearchModel. The item's TypeTransaction is
 * used as the view type.
 */
using Android.Views;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using ZentaTo.Customer.Core.Model.Navigation;

namespace ZentaTo.Customer.Droid.Helper
{
    public class StorePersonTemplateSelector : MvxTemplateSelector<StorePersonSearchModel>
    {
        public override int GetItemLayoutId(int fromViewType)
        {
            switch (fromViewType)
            {
                // View type 1 uses the discoverable layout, and every other value shares the cell
                // layout.
                case 1:
                    return Resource.Layout.item_template_dynamic_store_discoverable;
                default:
                    return Resource.Layout.item_template_dynamic_store_cell;
            }
        }

        protected override int SelectItemViewType(StorePersonSearchModel forItemObject)
        {
            return forItemObject.TypeTransaction;
        }
    }
}
