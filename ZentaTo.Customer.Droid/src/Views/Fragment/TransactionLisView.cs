/*
 * Android screen that lists transactions, with pull-to-refresh, loading more items on scroll, and
 * a search box. OnCreate runs base.OnCreate first, then looks up the views, sets up the recycler
 * list, makes Enter in the search field run the view model's search, and binds the refresh, list
 * and empty-state views to TransactionsViewModel. OnDestroy drops the view references before the
 * base teardown.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.DroidX.RecyclerView;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Transactions;
using ZentaTo.Customer.Droid.CustomControls;
using ZentaTo.Customer.Droid.CustomControls.Expandable;
using ZentaTo.Customer.Droid.Helper;
using ZentaTo.Customer.Droid.Views.Abstract;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Droid;
using System;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;


namespace ZentaTo.Customer.Droid.Views.Fragment
{
    /// <summary>
    /// Shown as its own activity and locked to portrait orientation.
    /// </summary>
    [MvxActivityPresentation]
    [Android.App.Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TransactionLisView : BaseNavigationView<TransactionsViewModel>
    {

        /// <summary>
        /// View references are kept in fields so that OnDestroy can clear them.
        /// </summary>
        private MvvmCross.DroidX.MvxSwipeRefreshLayout _swipe;
        private MvvmCross.DroidX.RecyclerView.MvxRecyclerView _recyclerView;
        private TextView _edtSearch;

        private RelativeLayout _lySearch;

        /// <summary>
        /// Layout resource that this screen supplies to the base navigation view.
        /// </summary>
        protected override int ContentViewId => Resource.Layout.transactionlist;

        protected override int NavigationMenuItemId => Resource.Id.nav_transaction;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _swipe = FindViewById<MvvmCross.DroidX.MvxSwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
            _recyclerView = FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.recycler_view);
            _edtSearch = FindViewById<TextView>(Resource.Id.edtSearch);
            _lySearch = FindViewById<RelativeLayout>(Resource.Id.lySearch);
            var LyViewContent = FindViewById<View>(Resource.Id.LyViewContent);

            // The search bar is always shown on this screen.
            _lySearch.Visibility = ViewStates.Visible;

            if (_recyclerView != null)
            {
                // The list's size does not depend on its contents, so the RecyclerView can skip
                // re-measuring itself when items change.
                _recyclerView.HasFixedSize = true;

                var linearLayoutManager = new MvxGuardedLinearLayoutManager(this);

                _recyclerView.ItemTemplateId = Resource.Layout.transactionitem;
                _recyclerView.SetLayoutManager(linearLayoutManager);


                // The same layout manager attached above is passed in, together with the view
                // model's load-more command, so more items are fetched as the list scrolls.
                _recyclerView.AddOnScrollFetchItemsListener(linearLayoutManager, ViewModel.LoadMoreItemsCommmand);

                //Linking to the list
                _recyclerView.Adapter = new CustomRecyclerAdapter((BindingContext as IMvxAndroidBindingContext), _recyclerView);
            }
            // Other keys are left unhandled and reach the field as usual. Only the Enter key-down
            // is acted on, so one press runs one search. That press copies the text into Search,
            // runs SearchCommand, moves focus off the field, hides the keyboard and consumes the
            // key.
            _edtSearch.KeyPress += (sender, e) =>
            {
                e.Handled = false;
                if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
                {
                    // This cast assumes the control behind edtSearch is an EditText.
                    ViewModel.Search = ((EditText)sender).Text;
                    ViewModel.SearchCommand.Execute(null);
                    _lySearch.RequestFocus();
                    InputMethodManager inputManager = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
                    inputManager.HideSoftInputFromWindow(_lySearch.WindowToken, 0);
                    e.Handled = true;
                }
            };
            // The hint is copied once and is not bound, so later changes to SearchText do not
            // show.
            _edtSearch.Hint = ViewModel.SearchText;
            var set = this.CreateBindingSet<TransactionLisView, TransactionsViewModel>();
            set.Bind(_swipe).For(v => v.Refreshing).To(vm => vm.IsRefreshing);
            set.Bind(_swipe).For(v => v.RefreshCommand).To(vm => vm.RefreshCommand);
            set.Bind(_recyclerView).For(v => v.ItemsSource).To(vm => vm.Elements);
            set.Bind(_recyclerView).For(v => v.ItemClick).To(vm => vm.NavigateCommand);
            // The list and the empty-content view take their visibility from separate view model
            // properties through the "Visibility" converter.
            set.Bind(_recyclerView).For(v => v.Visibility).To(vm => vm.HaveDataVisibility).WithConversion("Visibility");

            set.Bind(LyViewContent).For(v => v.Visibility).To(vm => vm.EmptyVisibility).WithConversion("Visibility");

            // None of the bindings above take effect until Apply runs.
            set.Apply();


        }

        protected override void OnDestroy()
        {
            try
            {
                _swipe = null;
                _recyclerView = null;
                _edtSearch = null;
                _lySearch = null;
            }
            catch { }
            base.OnDestroy();
        }
    }
}
