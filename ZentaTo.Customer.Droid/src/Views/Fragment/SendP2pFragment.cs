/*
 * Builds the peer-to-peer send screen as a fragment: it inflates a bound layout, looks up its
 * controls, sets state that depends on the view model's Sender flag, and binds the rest to
 * view-model properties and commands. AdjustView has to run after _view is assigned because it
 * searches that inflated layout. The presentation override hosts the fragment in the main menu's
 * bottom navigation frame.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Abstract.MainMenu;
using ZentaTo.Customer.Core.ViewModel.MainMenu;
using ZentaTo.Customer.Droid.Helper;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
    [Register(nameof(SendP2pFragment))]
    public class SendP2pFragment : TopBaseFragment<SendP2pViewModel>, IMvxOverridePresentationAttribute
    {

        #region Variables
        /// <summary>
        /// Holds the inflated layout that OnCreateView returns and AdjustView searches, so it must
        /// be assigned before AdjustView runs.
        /// </summary>
        private View _view;
        #endregion

        #region Override Events
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base fragment's setup still runs here, but the view handed back to Android is
            // the one inflated below.
            View resultView = base.OnCreateView(inflater, container, savedInstanceState);

            // BindingInflate gives the layout this fragment's binding context, so binding
            // declarations inside the XML resolve against SendP2pViewModel.
            _view = this.BindingInflate(Resource.Layout.cell_p2p_send, null);

            #region FindViewById
            var txt_sender = _view.FindViewById<TextView>(Resource.Id.txt_sender_fullname);
            var txt_receiver = _view.FindViewById<TextView>(Resource.Id.txt_receiver_fullname);
            var img_sender = _view.FindViewById<ImageView>(Resource.Id.img_sender);
            var img_receiver = _view.FindViewById<ImageView>(Resource.Id.img_receiver);
            var txt_date = _view.FindViewById<TextView>(Resource.Id.txt_transaction_dateTime);
            var edt_amount = _view.FindViewById<EditText>(Resource.Id.edt_currency_amount);
            var btn_cancel = _view.FindViewById<Button>(Resource.Id.btn_cancelpay);
            var btn_accept = _view.FindViewById<Button>(Resource.Id.btn_confirmpay);
            var txt_reject = _view.FindViewById<TextView>(Resource.Id.txt_reject);
            var txt_checkReview = _view.FindViewById<TextView>(Resource.Id.txt_check_review);
            var img_chevron = _view.FindViewById<ImageView>(Resource.Id.img_chevron);
            var cnt_currency = _view.FindViewById<ConstraintLayout>(Resource.Id.con_currency_selection);
            var txt_currencySign = _view.FindViewById<TextView>(Resource.Id.txt_currency_symbol);
            var lyt_hide = _view.FindViewById<LinearLayout>(Resource.Id.lyt_hide);
            #endregion

            // This section is hidden on every creation, whatever the view model holds.
            lyt_hide.Visibility = ViewStates.Gone;
            txt_reject.Text = ViewModel.RejectString;
            // The amount is editable only when Sender is true; the same flag is passed inverted
            // for the sender image and unchanged for the receiver image, so exactly one of those
            // two loads gets true.
            edt_amount.Enabled = ViewModel.Sender;
            // SetFilters replaces the EditText's whole filter array, so this decimal filter is the
            // only one applied.
            edt_amount.SetFilters(new Android.Text.IInputFilter[] { new DecimalInputTextWatcher(8, 2) }); //Max part & decimal
            edt_amount.FocusChange += Edt_FocusChange;

            ImageHelper.LoadUserImage(img_sender, ViewModel.SenderImage, !ViewModel.Sender, ViewModel.DownsampleWidth);
            ImageHelper.LoadUserImage(img_receiver, ViewModel.ReceiverImage, ViewModel.Sender, ViewModel.DownsampleWidth);

            AdjustView();

            #region Binding
            var set = this.CreateBindingSet<SendP2pFragment, SendP2pViewModel>();

            // The "Visibility" converter turns VisibilityCurrency into a ViewStates value for the
            // chevron.
            set.Bind(img_chevron).For(v => v.Visibility).To(vm => vm.VisibilityCurrency).WithConversion("Visibility");
            set.Bind(txt_sender).To(vm => vm.SenderP2p);
            set.Bind(txt_receiver).To(vm => vm.ReceiverP2p);
            set.Bind(txt_date).To(vm => vm.TransactionDate);
            set.Bind(txt_currencySign).To(vm => vm.Currency);
            // Text accepted by the decimal filter reaches Amount through this binding.
            set.Bind(edt_amount).To(vm => vm.Amount);
            set.Bind(btn_cancel).To(vm => vm.CancelTransactionCommand);
            set.Bind(btn_accept).To(vm => vm.AcceptTransactionCommand);
            set.Bind(txt_checkReview).To(vm => vm.AcceptText);

            // None of the bindings above take effect until Apply is called.
            set.Apply();
            #endregion

            // The currency area is wired by a plain click handler instead of a binding, running
            // the command on each tap.
            cnt_currency.Click += delegate
            {
                ViewModel.SelectedCurrencyCommand.Execute();
            };

            return _view;
        }

        #endregion

        #region Private Method
        /// <summary>
        /// Sets moneyLayout to 70% of the screen width left after its own margins; e.g. 1080 px
        /// wide with 32 px margins gives (1080 - 32 - 32) * 70 / 100 = 711, since integer division
        /// drops the fraction. The cast assumes the panel sits in a ConstraintLayout.
        /// </summary>
        private void AdjustView()
        {
            var panel = _view.FindViewById<LinearLayout>(Resource.Id.moneyLayout);

            var moneyLayoutParams = panel.LayoutParameters as ConstraintLayout.LayoutParams;
            var marginLeft = moneyLayoutParams.LeftMargin;
            var marginRight = moneyLayoutParams.RightMargin;

            var displayMetrics = new DisplayMetrics();
            Activity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
            var width = (displayMetrics.WidthPixels - marginLeft - marginRight) * 70 / 100;

            moneyLayoutParams.Width = width;
            // Assigning the params back makes the panel lay out again with the new width.
            panel.LayoutParameters = moneyLayoutParams;
        }
        #endregion

        #region IMvxOverridePresentationAttribute impl
        /// <summary>
        /// Shows the fragment in bottomNavFrameLayout under MainMenuViewModel, off the back stack,
        /// entering from the bottom and leaving to the top.
        /// </summary>
        public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            return new MvxFragmentPresentationAttribute(
                typeof(MainMenuViewModel),
                Resource.Id.bottomNavFrameLayout,
                addToBackStack: false,
                enterAnimation: Resource.Animation.enter_from_bottom,
                exitAnimation: Resource.Animation.exit_to_top,
                popEnterAnimation: Resource.Animation.enter_from_top,
                popExitAnimation: Resource.Animation.exit_to_bottom);
        }
        #endregion

    }
}
