/*
 * Country picker bottom sheet built on the generic list dialog. It swaps in the country row layout
 * and binds the list's items and item taps to SelectCountryViewModel. Title is not bound here.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.ViewModel.Abstract;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
    [MvxDialogFragmentPresentationAttribute()]
    [Register("SelectCountryDialog")]
    public class SelectCountryDialog : CustomBottomSheetDialog<SelectCountryViewModel, Core.Model.Database.RegionDb>
    {
        public SelectCountryDialog()
        {
        }

        protected SelectCountryDialog(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Called by the base OnCreateView while it configures the list.
        /// </summary>
        protected override int GetTemplate()
        {
            return Resource.Layout.cell_country;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            var set = this.CreateBindingSet<SelectCountryDialog, SelectCountryViewModel>();
            // These bindings must come after the base OnCreateView, because RecyclerView is only
            // assigned there. A tapped item is passed to SelectItemCommand.
            set.Bind(RecyclerView).For(v => v.ItemsSource).To(vm => vm.Items);
            set.Bind(RecyclerView).For(v => v.ItemClick).To(vm => vm.SelectItemCommand);
            set.Apply();
            return view;
        }

    }
}
