/*
 * Shows a catalog picker as a bottom-sheet dialog, with no title handling. After the base dialog
 * builds the view, the list is bound to the view model's Items. A tapped row runs
 * SelectItemCommand.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.ViewModel.Abstract;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
    [MvxDialogFragmentPresentation]
    [Register("SelectCatalogDialog")]
    public class SelectCatalogDialog : CustomBottomSheetDialog<CatalogViewModel, ItemModel>
    {
        public SelectCatalogDialog() { }

        protected SelectCatalogDialog(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);

            // The set is built after base.OnCreateView returns, and none of its bindings take
            // effect until Apply. Binding ItemClick to the command passes the tapped row's item as
            // the command parameter.
            var set = CreateBindingSet<SelectCatalogDialog, CatalogViewModel>();
            set.Bind(RecyclerView).For(v => v.ItemsSource).To(vm => vm.Items);
            set.Bind(RecyclerView).For(v => v.ItemClick).To(vm => vm.SelectItemCommand);
            set.Apply();

            return view;
        }
    }
}
