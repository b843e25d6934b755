/*
 * Currency picker bottom sheet built on the generic list dialog with its default row layout. It
 * binds the list, item taps and the title text to SelectCurrencyViewModel.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using System;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
    [MvxDialogFragmentPresentationAttribute()]
    [Register("SelectCurrencyDialog")]
    public class SelectCurrencyDialog : CustomBottomSheetDialog<SelectCurrencyViewModel, Core.Model.Database.CurrencyDb>
    {
        public SelectCurrencyDialog()
        {
        }

        protected SelectCurrencyDialog(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            // Visibility is decided once, at creation: Title is shown only when ViewModel.Title is
            // non-empty then. Otherwise it keeps the layout's own visibility. A title set later
            // changes the text through the binding below but does not make the view visible.
            if (!string.IsNullOrEmpty(ViewModel.Title))
            {
                Title.Visibility = ViewStates.Visible;
            }
            var set = this.CreateBindingSet<SelectCurrencyDialog, SelectCurrencyViewModel>();
            // RecyclerView and Title exist only after the base OnCreateView has run, so binding
            // must follow it.
            set.Bind(RecyclerView).For(v => v.ItemsSource).To(vm => vm.Items);
            set.Bind(RecyclerView).For(v => v.ItemClick).To(vm => vm.SelectItemCommand);
            set.Bind(Title).To(vm => vm.Title);
            set.Apply();
            return view;
        }
    }
}
