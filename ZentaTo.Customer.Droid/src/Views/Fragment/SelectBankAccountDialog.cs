/*
 * Shows a bank-account picker as a bottom-sheet dialog. The base dialog builds the view first.
 * This class then reveals the title when the view model has one. It binds the list to the view
 * model's Items, so tapping a row runs SelectItemCommand with that row's item.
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
    [Register("SelectBankAccountDialog")]
    public class SelectBankAccountDialog : CustomBottomSheetDialog<SelectBankAccountViewModel, BankAccountModel>
    {
        public SelectBankAccountDialog() { }

        /// <summary>
        /// Lets the Android runtime rebuild the managed wrapper around an existing Java object; it
        /// only forwards to the base.
        /// </summary>
        protected SelectBankAccountDialog(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);

            // Visibility is only raised here, never lowered, so a null or empty title leaves Title
            // as the layout set it.
            if (!string.IsNullOrEmpty(ViewModel.Title))
            {
                Title.Visibility = ViewStates.Visible;
            }

            // The bindings take effect only when Apply runs.
            var set = CreateBindingSet<SelectBankAccountDialog, SelectBankAccountViewModel>();
            set.Bind(RecyclerView).For(v => v.ItemsSource).To(vm => vm.Items);
            set.Bind(RecyclerView).For(v => v.ItemClick).To(vm => vm.SelectItemCommand);
            set.Bind(Title).To(vm => vm.Title);
            set.Apply();

            return view;
        }
    }
}
