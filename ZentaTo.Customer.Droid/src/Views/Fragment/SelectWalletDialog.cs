/*
 * Shows a wallet picker as a bottom-sheet dialog, built the same way as the bank-account picker.
 * The base dialog builds the view, and the title is revealed only when the view model has one. The
 * list's items and row taps are bound to Items and SelectItemCommand.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.ViewModel.Abstract;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
    [MvxDialogFragmentPresentation]
    [Register("SelectWalletDialog")]
    public class SelectWalletDialog : CustomBottomSheetDialog<SelectWalletViewModel, ItemModel>
    {
        public SelectWalletDialog() { }

        protected SelectWalletDialog(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);

            // ViewModel.Title is read only once here. A title set later still reaches Title
            // through the binding below, but it does not change visibility.
            if (!string.IsNullOrEmpty(ViewModel.Title))
            {
                Title.Visibility = ViewStates.Visible;
            }

            var set = CreateBindingSet<SelectWalletDialog, SelectWalletViewModel>();
            set.Bind(RecyclerView).For(v => v.ItemsSource).To(vm => vm.Items);
            set.Bind(RecyclerView).For(v => v.ItemClick).To(vm => vm.SelectItemCommand);
            set.Bind(Title).To(vm => vm.Title);
            set.Apply();

            return view;
        }
    }
}
