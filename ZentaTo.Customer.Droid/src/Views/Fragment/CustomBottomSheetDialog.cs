/*
 * Provides a generic MvvmCross bottom sheet for view models that pick one item from a list of
 * TItemModel. OnCreateView inflates a shared layout and fills the protected RecyclerView and Title
 * fields, setting the row layout from GetTemplate. Subclasses override GetTemplate to change the
 * row layout and add their own bindings after calling the base OnCreateView.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.DroidX.Material;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using ZentaTo.Customer.Core.ViewModel.Abstract;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
    public class CustomBottomSheetDialog<TViewModel,TItemModel> : MvxBottomSheetDialogFragment<TViewModel>
         where TItemModel : class
         where TViewModel : SelectAbstractViewModel<System.Collections.Generic.List<TItemModel>, TItemModel>
    {
        protected MvxRecyclerView RecyclerView;
        protected TextView Title;

        public CustomBottomSheetDialog()
        {

        }

        protected CustomBottomSheetDialog(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view returned by the base call is discarded; the bound layout inflated below is
            // what the dialog shows.
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = this.BindingInflate(Resource.Layout.fragment_bottom_sheet, null);
            RecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            RecyclerView.HasFixedSize = true;
            // GetTemplate is virtual and runs here, during the base OnCreateView, so an override
            // cannot depend on anything a subclass sets up after calling base.
            RecyclerView.ItemTemplateId = GetTemplate();
            Title = view.FindViewById<TextView>(Resource.Id.tv_title);
            return view;
        }

        protected virtual int GetTemplate()
        {
            return Resource.Layout.cell_medio_pago;
        }

    }
}
