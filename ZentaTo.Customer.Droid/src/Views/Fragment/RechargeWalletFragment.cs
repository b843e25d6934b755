/*
 * Shows a wallet recharge screen bound to a RechargeWalletViewModel. OnCreateView inflates the
 * layout, hides two spacer rows, limits the amount field with a decimal input filter, and sizes
 * the amount box from the screen width. It then binds labels, images, commands and visibilities to
 * the view model, and sends taps on the currency row to the view model's currency command.
 * PresentationAttribute places the fragment in the main menu activity's content frame with slide
 * animations. OnFocusField moves focus to the amount field unless the message asks to hide the
 * keyboard.
 */
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.ViewModel.Abstract.MainMenu;
using ZentaTo.Customer.Core.ViewModel.MainMenu;
using ZentaTo.Customer.Droid.Helper;
using ZXing.Mobile;
using static Android.Views.View;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
    [Register("RechargeWalletFragment")]
    public class RechargeWalletFragment : TopBaseFragment<RechargeWalletViewModel>,
        IMvxOverridePresentationAttribute
    {
        /// <summary>
        /// Root of the inflated layout, kept so AjustViews can find views after OnCreateView has
        /// inflated it.
        /// </summary>
        private View _view;
        private LinearLayout _lyEdtAmount;
        private EditText _edtAmount;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // BindingInflate ties the inflated views to this fragment's binding context.
            _view = this.BindingInflate(Resource.Layout.RechargeWalletFragment, null);
            var tvTransactionDate = _view.FindViewById<TextView>(Resource.Id.tvTransactionDate);
            var btnCancelTransacion = _view.FindViewById<Button>(Resource.Id.btnCancelTransacion);
            var btnAcceptTransaction = _view.FindViewById<Button>(Resource.Id.btnAcceptTransaction);
            var textView23 = _view.FindViewById<TextView>(Resource.Id.textView23);
            var tvAcceptTransaction = _view.FindViewById<TextView>(Resource.Id.tvAcceptTransaction);
            var tvStoreName = _view.FindViewById<TextView>(Resource.Id.textStoreName);
            var ivStoreImage = _view.FindViewById<MvxCachedImageView>(Resource.Id.ivStoreImage);
            var tvSelectedCurrency = _view.FindViewById<TextView>(Resource.Id.tvSelectedCurrency);
            var spaceRecharge2 = _view.FindViewById<LinearLayout>(Resource.Id.spaceRecharge2);
            var spaceRecharge3 = _view.FindViewById<LinearLayout>(Resource.Id.spaceRecharge3);
            _edtAmount = _view.FindViewById<EditText>(Resource.Id.edtAmount);
            var ivImageGift = _view.FindViewById<ImageView>(Resource.Id.ivImageGift);
            var imageGift = _view.FindViewById<ImageView>(Resource.Id.imageGift);
            var lyCurrency = _view.FindViewById<LinearLayout>(Resource.Id.lyCurrency);
            _lyEdtAmount = _view.FindViewById<LinearLayout>(Resource.Id.lyEdtAmount);
            spaceRecharge2.Visibility = spaceRecharge3.Visibility = ViewStates.Gone;
            // SetFilters replaces the field's whole filter array, so this decimal filter is the
            // only one applied.
            _edtAmount.SetFilters(new IInputFilter[] { new DecimalInputTextWatcher(8, 2) });
            _edtAmount.Hint = GetString(Resource.String.plain_amount);

            // Assigned once rather than bound, so later changes to RejectString do not reach this
            // label.
            textView23.Text = ViewModel.RejectString;

            // Must run after _lyEdtAmount is assigned above, or AjustViews would dereference null.
            AjustViews();
            var set = this.CreateBindingSet<RechargeWalletFragment, RechargeWalletViewModel>();
            set.Bind(imageGift).For(v => v.Visibility).To(vm => vm.VisibilityCurrency).WithConversion("Visibility", null);
            set.Bind(tvTransactionDate).To(vm => vm.TransactionDate);
            set.Bind(btnCancelTransacion).To(vm => vm.CancelTransactionCommand);
            set.Bind(btnAcceptTransaction).To(vm => vm.AcceptTransactionCommand);
            set.Bind(tvAcceptTransaction).To(vm => vm.AcceptText);
            set.Bind(tvStoreName).To(vm => vm.StoreName);
            set.Bind(ivStoreImage).To(vm => vm.StoreImage);
            set.Bind(tvSelectedCurrency).To(vm => vm.Currency);
            set.Bind(_edtAmount).To(vm => vm.Amount);
            // The edit text gets two bindings: Amount as its text and Currency through a target
            // named "Symbol".
            set.Bind(_edtAmount).For("Symbol").To(vm => vm.Currency);
            set.Bind(ivImageGift).For("Visibility").To(vm => vm.GiftVisibility).WithConversion("Visibility", null);
            // Apply activates all the bindings declared above; the click and focus handlers are
            // attached after it.
            set.Apply();
            // The row and its currency label share one handler, so tapping either opens currency
            // selection.
            lyCurrency.Click += LyCurrency_Click;
            tvSelectedCurrency.Click += LyCurrency_Click;
            _edtAmount.FocusChange += Edt_FocusChange;

            return _view;
        }

        private void LyCurrency_Click(object sender, System.EventArgs dx)
        {
            // The command is run with a null parameter, so the view model must not need one.
            ViewModel.SelectedCurrencyCommand.Execute(null);

        }

        private void AjustViews()
        {
            var screenLy = _view.FindViewById<LinearLayout>(Resource.Id.mainLinearLayout);
            // The cast throws InvalidCastException unless mainLinearLayout sits directly inside a
            // ConstraintLayout.
            var marginParameters = (AndroidX.ConstraintLayout.Widget.ConstraintLayout.LayoutParams)screenLy.LayoutParameters;
            int leftMargin = marginParameters.LeftMargin;
            int rightMargin = marginParameters.RightMargin;

            DisplayMetrics dm = new DisplayMetrics();
            // Reads the full display width, not the container's, and needs the fragment attached
            // to an Activity.
            Activity.WindowManager.DefaultDisplay.GetMetrics(dm);
            // Integer division gives a third of the width left after the margins, e.g. (1080 - 24
            // - 24) / 3 = 344 pixels.
            var sizeItems = (dm.WidthPixels - leftMargin - rightMargin) / 3;

            var layoutParams = (LinearLayout.LayoutParams)_lyEdtAmount.LayoutParameters;
            layoutParams.Width = sizeItems;
            // Zero weight stops the parent LinearLayout from handing out extra space, so the fixed
            // width stays.
            layoutParams.Weight = 0.0f;
            // Assigning the params back makes the view pick up the new width at its next layout
            // pass.
            _lyEdtAmount.LayoutParameters = layoutParams;

        }

        /// <summary>
        /// The MvvmCross presenter calls this to take this attribute in place of any declared
        /// attribute.
        /// </summary>
        public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            var attribute = new MvxFragmentPresentationAttribute
            {
                ActivityHostViewModelType = typeof(MainMenuViewModel),
                FragmentContentId = Resource.Id.content_frame,
                EnterAnimation = Resource.Animation.hold_Left,
                ExitAnimation = Resource.Animation.right_slide_out,
                PopEnterAnimation = Resource.Animation.hold_Left,
                PopExitAnimation = Resource.Animation.right_slide_out

            };
            return attribute;
        }

        public override void OnFocusField(FocusFieldMessenger obj)
        {
            base.OnFocusField(obj);
            // Focus goes to the amount field only when the message leaves the keyboard up.
            if (!obj.HideKeyboard)
            {
                _edtAmount.RequestFocus();
            }
        }
    }
}
