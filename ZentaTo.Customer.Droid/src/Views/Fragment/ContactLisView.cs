/*
 * Shows a searchable, pull-to-refresh contact list as a portrait Android activity driven by
 * ContactListViewModel. OnCreate finds the refresh layout, recycler, search field and back button,
 * sets up the recycler's row template, divider and layout manager, and makes the Enter key trigger
 * a refresh. It then binds the refresh state, list items, row clicks, back button and search text
 * to the view model.
 */
#region

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core;
using ZentaTo.Customer.Core.ViewModel.Contacts;
using ZentaTo.Customer.Droid.Views.Abstract;
using AndroidX.RecyclerView.Widget;
using AResource = Android.Resource;

#endregion

namespace ZentaTo.Customer.Droid.Views.Fragment
{
    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ContactLisView : BaseView<ContactListViewModel>
    {
        protected override int LayoutId => Resource.Layout.screen_contact_list;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            
            base.OnCreate(savedInstanceState);
            var xv = FindViewById<MvvmCross.DroidX.MvxSwipeRefreshLayout>(Resource.Id.refresh_favourites);
            var xl = FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.recycle_favourites);
            var txtSearch = FindViewById<TextView>(Resource.Id.txtSearch);
            var btnBack = FindViewById<ImageView>(Resource.Id.btn_back);
            var ly_search = FindViewById<RelativeLayout>(Resource.Id.ly_search);
            ly_search.Visibility = ViewStates.Visible;
            
            if (null != xl) 
            {
                xl.HasFixedSize = true;
                var lm = new MvxGuardedLinearLayoutManager(this);
                xl.ItemTemplateId = Resource.Layout.item_contact_list;
                // The 1 is the vertical orientation value, so a divider is drawn between stacked
                // rows.
                xl.AddItemDecoration(new DividerItemDecoration(this, 1));
                xl.SetLayoutManager(lm);
            }

            // Only an Enter key-down is consumed; any other key keeps Handled false so the field
            // still takes typing. On Enter the list refreshes with the bound search text, then
            // focus moves to the search container so the keyboard can be dismissed.
            txtSearch.KeyPress += (sender, e) => { 
                e.Handled = false;
                if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter) 
                {
                    ViewModel.RefreshCommand.Execute();
                    ly_search.RequestFocus();
                    var inputMethodManager = (InputMethodManager)GetSystemService(InputMethodService);
                    inputMethodManager.HideSoftInputFromWindow(ly_search.WindowToken, 0);
                    e.Handled = true;
                }
            };

            // Read once here rather than bound, so later changes to SearchText do not update the
            // hint.
            txtSearch.Hint = ViewModel.SearchText;

            var set = this.CreateBindingSet<ContactLisView, ContactListViewModel>();

            set.Bind(xv).For(v => v.Refreshing).To(vm => vm.IsRefreshing);
            set.Bind(xv).For(v => v.RefreshCommand).To(vm => vm.RefreshCommand);
            set.Bind(xl).For(v => v.ItemsSource).To(vm => vm.Elements);
            set.Bind(xl).For(v => v.ItemClick).To(vm => vm.NavigateCommand);
            set.Bind(btnBack).For("Click").To(vm => vm.BackCommand);
            set.Bind(txtSearch).To(vm => vm.Search);

            // None of the bindings above take effect until the set is applied.
            set.Apply();
        }
    }
}
