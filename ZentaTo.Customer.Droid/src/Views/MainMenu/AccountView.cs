/*
 * Hosts the account screen's bottom navigation and turns each tab choice into a view-model
 * command. OnCreate finds the BottomNavigationView, makes this activity its listener and binds
 * InteractionExternal one-way from the view model. On the first OnResume, the item already checked
 * in the menu is replayed through SelectFragment with _delay set, so only that first open passes
 * true to the command and later taps pass false. Intent extras from another app are stored as JSON
 * in Settings.ExternalAppData, and the activity is presented with custom slide animations.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Tabs;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.ViewModel.Account;
using ZentaTo.Customer.Droid.Helper.Presenter;
using ZentaTo.Customer.Droid.Views.Abstract;
using ZentaTo.Customer.Droid.Views.Fragment;

namespace ZentaTo.Customer.Droid.Views.MainMenu
{
    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AccountView : BaseView<AccountViewModel>, IMvxOverridePresentationAttribute, BottomNavigationView.IOnNavigationItemSelectedListener
    {
        private BottomNavigationView _bottomNav;

        /// <summary>
        /// True only during the SelectFragment call made from the first OnResume; it is passed to
        /// each Open command and cleared at the end of SelectFragment.
        /// </summary>
        private bool _delay;

        /// <summary>
        /// Set after the first OnResume so that later resumes don't replay the menu selection.
        /// </summary>
        private bool _selected;
        protected override int LayoutId => Resource.Layout.activity_account;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _bottomNav = FindViewById<BottomNavigationView>(Resource.Id.navigation_Account_view);
            _bottomNav.SetOnNavigationItemSelectedListener(this);

            _selected = false;

            // Pushes changes of the view model's InteractionExternal into the view's property of
            // the same name; one-way, so the view never writes back.
            var set = this.CreateBindingSet<AccountView, AccountViewModel>();
            set.Bind(this)
                .For(v => v.InteractionExternal)
                .To(viewModel => viewModel.InteractionExternal)
                .OneWay();
            set.Apply();
        }
        protected override void OnResume()
        {
            base.OnResume();

            if (_selected)
                return;

            IMenuItem item = null;
            _delay = true; 
            var menu = _bottomNav.Menu;
            // The loop doesn't break, so if several items were checked the last one is the one
            // selected.
            for (int i = 0; i < menu.Size(); i++)
            {
                var menuItem = menu.GetItem(i);
                if (menuItem.IsChecked)
                {
                    item = menuItem;
                }
            }

            SelectFragment(item);

            _selected = true;
        }
        /// <summary>
        /// Returns false, so the highlight comes from the SetChecked(true) call in SelectFragment
        /// rather than from the view's own selection.
        /// </summary>
        public bool OnNavigationItemSelected(IMenuItem item)
        {
            SelectFragment(item);

            return false;
        }
        void SelectFragment(IMenuItem item)
        {
            item.SetChecked(true);

            // An item id outside these four runs no command, but the item is still checked and
            // _delay is still cleared.
            switch (item.ItemId)
            {
                case Resource.Id.navigation_Main_view:
                    ViewModel.OpenMain.Execute(_delay);
                    break;
                case Resource.Id.navigation_SendTransfer_view:
                    ViewModel.OpenSendTransfer.Execute(_delay);
                    break;
                case Resource.Id.navigation_Purchases_view:
                    ViewModel.OpenPurchases.Execute(_delay);
                    break;
                case Resource.Id.navigation_Account_view:
                    ViewModel.OpenAccount.Execute(_delay);
                    break;
            }
            _delay = false;
        }
        protected override void GetExternalAppData(Intent intent)
        {
            var i = ViewModel.LogProvider.GetLogFor(GetType());
            // Missing string extras come back null and are stored as null; when otherApp is absent
            // or false, Settings.ExternalAppData is left unchanged.
            var fromOtherApp = intent.GetBooleanExtra("otherApp", false);
            var parameters = intent.GetStringExtra("parameters");
            var parameterName = intent.GetStringExtra("parameterName");
            var package = intent.GetStringExtra("package");

            if (fromOtherApp)
            {
                Settings.ExternalAppData = string.Empty;
                var external = new ExternalDataModel
                {
                    Package = package,
                    ParameterName = parameterName,
                    Parameters = parameters
                };
                Settings.ExternalAppData = Mvx.IoCProvider.Resolve<IMvxJsonConverter>().SerializeObject(external);
            }
        }

        /// <summary>
        /// Replaces the [MvxActivityPresentation] default for every request with an attribute
        /// carrying the slide-in and slide-out animations.
        /// </summary>
        public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            return new MvxCustomActivityPresentationAttribute
            {
                EnterAnimation = Resource.Animation.slide_from_right,
                ExitAnimation = Resource.Animation.slide_to_left
            };
        }
    }
}
