/*
 * Shows a searchable list of store members in an activity whose soft input mode resizes the
 * window. Pressing Enter in the search field or tapping the contacts button first hides the
 * keyboard, then runs the view model's search or contacts command. The header card's height is set
 * to PaymentSize, and navigation to this screen uses fade-in and fade-out animations.
 */
using System;
using System.Windows.Input;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.ViewModel.Stores;
using SupportToolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.OS;
using ZentaTo.Customer.Droid.Views.Abstract;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Presenters.Attributes;
using Xamarin.Essentials;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Presenters;
using AndroidX.ConstraintLayout.Widget;
using Android.Provider;
using ZentaTo.Customer.Droid.Helper.Presenter;

namespace ZentaTo.Customer.Droid.Views.Stores
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, ParentActivity = typeof(MainMenu.MainMenuView), WindowSoftInputMode = SoftInput.AdjustResize, Theme = "@style/AppTheme")]
    public class StoresMembersListView : BaseView<StoresMembersListViewModel>, IMvxOverridePresentationAttribute
    {
        protected override int LayoutId
            => Resource.Layout.stores_members_list_view;

        /// <summary>
        /// Kept because HideKeyboard moves focus to the list and uses its window token.
        /// </summary>
        MvxRecyclerView _recycler;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _recycler = FindViewById<MvxRecyclerView>(Resource.Id.recycler);
            FindViewById<EditText>(Resource.Id.edtSearch).KeyPress += EdtSearch_KeyPress;
            FindViewById<View>(Resource.Id.btnContacts).Click += ContactsButton_Click;
        }

        private void EdtSearch_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Other keys stay unhandled so the EditText processes them normally.
            e.Handled = false;

            // Only the key-down of Enter triggers a search, so one press runs SearchCommand once.
            if (e.Event.Action != KeyEventActions.Down || e.KeyCode != Keycode.Enter)
                return;

            HideKeyboard();

            ViewModel.SearchCommand.Execute();
            e.Handled = true;
        }

        private void HideKeyboard()
        {
            try
            {
                // Focus leaves the search field before the keyboard is hidden; errors, such as a
                // null service, are swallowed.
                _recycler.RequestFocus();

                var inputMethodManager = GetSystemService(Context.InputMethodService) as InputMethodManager;
                inputMethodManager.HideSoftInputFromWindow(_recycler.WindowToken, HideSoftInputFlags.None);
            }
            catch { }
        }

        private void ContactsButton_Click(object sender, EventArgs ev)
        {
            HideKeyboard();
            ViewModel.ContactsCommand.Execute();
        }

        public override void ChangeHeaderSize()
        {
            var cardB = FindViewById<View>(Resource.Id.cardB);
            // The card is resized only when it is present, and its layout parameters are cast on
            // the assumption that its parent is a ConstraintLayout.
            if (cardB != null)
            {
                var layoutParams = (ConstraintLayout.LayoutParams)cardB.LayoutParameters;
                layoutParams.Height = PaymentSize;
                cardB.LayoutParameters = layoutParams;
            }
        }

        public MvvmCross.Presenters.Attributes.MvxBasePresentationAttribute PresentationAttribute(MvvmCross.ViewModels.MvxViewModelRequest request)
        {
            // Replaces the default presentation attribute on every request with one that carries
            // the fade animations.
            return new MvxCustomActivityPresentationAttribute { EnterAnimation = Resource.Animation.fade_in, ExitAnimation = Resource.Animation.fade_out };
        }
    }
}
