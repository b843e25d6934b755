/*
 * Shows the account area as swipeable tabs over a ViewPager, with a bottom navigation bar
 * underneath. OnCreate runs the view model's initial command only on a fresh start, then builds
 * the pager and its tabs and starts watching layout changes. The tab set depends on
 * Settings.Wallet: with it on there are four pages (QR, balance, cards, data), otherwise three,
 * and the fragment, title and icon lists are built under the same condition so that their indexes
 * line up. Changing page hides the soft keyboard, and each layout pass hides the bottom bar while
 * the keyboard appears to be open.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Tabs;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.ViewModel.Account;
using ZentaTo.Customer.Droid.Views.Abstract;
using ZentaTo.Customer.Droid.Views.Fragment;

namespace ZentaTo.Customer.Droid.Views.MainMenu
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MyAccountView : BaseNavigationView<MyAccountViewModel>, ViewPager.IOnPageChangeListener,
        ViewTreeObserver.IOnGlobalLayoutListener
    {
        private ViewPager _viewPager;
        private View _topView;
        private BottomNavigationView _navigationView;

        protected override int ContentViewId => Resource.Layout.activity_my_account;
        protected override int NavigationMenuItemId => Resource.Id.navigation_Account_view;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A recreated activity has a non-null bundle and skips this, so the command runs once
            // per fresh launch rather than again after recreation.
            if (savedInstanceState == null)
            {
                ViewModel.ShowInitialViewModelsCommand.Execute();
            }

            _navigationView = FindViewById<BottomNavigationView>(Resource.Id.navigation);
            SetupTabsWithViewPager();
            AddKeyboardDetectListener();
        }
        void AddKeyboardDetectListener()
        {
            // OnGlobalLayout compares this content view's height with its root view's height to
            // judge whether the keyboard is showing.
            _topView = Window.DecorView.FindViewById(Android.Resource.Id.Content);
            _topView.ViewTreeObserver.AddOnGlobalLayoutListener(this);
        }
        float DpToPx(Context context, float valueInDp)
        {
            var metrics = context.Resources.DisplayMetrics;

            // Converts density-independent pixels to pixels as dp × density; for example, 200 dp
            // on a 3.0-density screen is 600 px.
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, metrics);
        }
        void SetupTabsWithViewPager()
        {
            _viewPager = FindViewById<ViewPager>(Resource.Id.viewpager);
            if (_viewPager == null)
                return;

            List<MvxViewPagerFragmentInfo> fragmentsInfo = new List<MvxViewPagerFragmentInfo> {
                new MvxViewPagerFragmentInfo(
                    "My QR data",
                    "CustomerQrViewModel",
                    typeof(CustomerQrFragment),
                    MvxViewModelRequest.GetDefaultRequest(typeof(CustomerQrViewModel))
                )
            };

            // The balance page is inserted second only when the wallet setting is on, which moves
            // cards and data one place later.
            if (Core.Helpers.Settings.Wallet)
            {
                fragmentsInfo.Add(new MvxViewPagerFragmentInfo(
                    "My balance",
                    "BalanceViewModel",
                    typeof(BalanceListFragment),
                    MvxViewModelRequest.GetDefaultRequest(typeof(Core.ViewModel.Balance.BalanceViewModel))
                ));
            }

            fragmentsInfo.Add(new MvxViewPagerFragmentInfo(
                "My cards",
                "CardsViewModel",
                typeof(CardsListFragment),
                MvxViewModelRequest.GetDefaultRequest(typeof(Core.ViewModel.Cards.CardsViewModel))
            ));

            fragmentsInfo.Add(new MvxViewPagerFragmentInfo(
                "My data",
                "InfoAccountViewModel",
                typeof(InfoAccountFragment),
                MvxViewModelRequest.GetDefaultRequest(typeof(InfoAccountViewModel))
            ));

            try
            {
                _viewPager.Adapter = new MvxCachingFragmentStatePagerAdapter(this, SupportFragmentManager, fragmentsInfo);
                _viewPager.AddOnPageChangeListener(this);

                var tabLayout = FindViewById<TabLayout>(Resource.Id.tabs);
                // SetupWithViewPager creates one tab per adapter page, so TabCount below equals
                // the number of fragment entries.
                tabLayout.SetupWithViewPager(_viewPager);
                List<string> titles = new List<string>
                {
                    GetString(Resource.String.menu_primary_info)
                };

                if (Core.Helpers.Settings.Wallet)
                {
                    titles.Add(GetString(Resource.String.menu_primary_identity));
                }

                titles.Add(GetString(Resource.String.my_cards));

                titles.Add(GetString(Resource.String.menu_primary_account));

                List<int> icons = new List<int>
                {
                    Resource.Drawable.ic_tab_qr_live
                };

                if (Core.Helpers.Settings.Wallet)
                {
                    icons.Add(Resource.Drawable.ic_tab_balance_live);
                }

                icons.Add(Resource.Drawable.ic_tab_tamjeta_live);

                icons.Add(Resource.Drawable.ic_tab_account_live);

                // Each tab gets a custom view, and titles[i] and icons[i] depend on both lists
                // matching fragmentsInfo in order and length; for example, with Wallet off, index
                // 1 is cards in all three lists.
                for (int i = 0; i < tabLayout.TabCount; i++)
                {
                    View tabView = LayoutInflater.Inflate(Resource.Layout.custom_tab_view, null);
                    var tv_title = tabView.FindViewById<TextView>(Resource.Id.tv_name);
                    var iv_icon = tabView.FindViewById<ImageView>(Resource.Id.iv_icon);

                    tv_title.Text = titles[i];
                    iv_icon.SetBackgroundResource(icons[i]);

                    tabLayout.GetTabAt(i).SetCustomView(tabView);

                }

                // Page 0 is already shown once the adapter is attached, so only a nonzero
                // SelectedTab needs a move; the index refers to the current tab list, which
                // differs with the wallet setting.
                if (ViewModel != null && ViewModel.SelectedTab != 0)
                {
                    _viewPager.SetCurrentItem(ViewModel.SelectedTab, true);
                }
            }
            catch 
            {
            }
            
        }

        /// <summary>
        /// Required by the page-change listener interface; scroll progress and state changes need
        /// no handling here.
        /// </summary>
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageScrollStateChanged(int state)
        {
        }

        /// <summary>
        /// Hides the soft keyboard when the user moves to another page, using the focused view's
        /// window token; nothing happens if no view has focus.
        /// </summary>
        public void OnPageSelected(int position)
        {
            if (Window.CurrentFocus != null)
            {
                var inputMethodManger = GetSystemService("input_method") as Android.Views.InputMethods.InputMethodManager;
                var windowToken = Window.CurrentFocus?.WindowToken;
                if (windowToken != null)
                    inputMethodManger?.HideSoftInputFromWindow(windowToken, 0);
            }
        }

        public void OnGlobalLayout()
        {
            // A height gap above 200 dp is treated as the keyboard being up; for example, root
            // 2400 px and content 1500 px at density 3.0 give 900 > 600, so the bottom bar is
            // hidden, otherwise it is shown again.
            if (_topView.RootView.Height - _topView.Height > DpToPx(this, 200))
            {
                // keyboard is up
                _navigationView.Visibility = ViewStates.Gone;
            }
            else
            {
                // keyboard is down
                _navigationView.Visibility = ViewStates.Visible;
            }
        }
    }
}
