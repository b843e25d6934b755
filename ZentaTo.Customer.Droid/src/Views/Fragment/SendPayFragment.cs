/*
 * Builds the send-pay screen: it inflates the layout, finds its views, binds them to
 * SendPayViewModel through one MvvmCross binding set, and adds behaviour that bindings do not
 * cover. Three editable amount fields (amount, tax, tip) get decimal input filters, hints read
 * once from the ViewModel, and focus handlers that recolour their parent background and hide the
 * keyboard. OnCreateView does all setup once, and it calls AjustViews only after _view and
 * _lyEdtAmount are assigned, since AjustViews reads both. OnFocusField later moves focus to the
 * amount field, and PresentationAttribute hosts the fragment inside MainMenuViewModel's activity
 * with slide animations.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.ViewModel.Abstract;
using ZentaTo.Customer.Core.ViewModel.Abstract.MainMenu;
using ZentaTo.Customer.Core.ViewModel.MainMenu;
using ZentaTo.Customer.Droid.Helper;
using ZentaTo.Customer.Droid.Views.MainMenu;
using System.Collections.Generic;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
    [Android.Runtime.Register("SendPayFragment")]
    public class SendPayFragment : TopBaseFragment<SendPayViewModel>, IMvxOverridePresentationAttribute
    {
        /// <summary>
        /// Kept as a field so that AjustViews can look up the amounts container after OnCreateView
        /// has inflated the layout.
        /// </summary>
        private View _view;

        /// <summary>
        /// Wrapper of the amount input; AjustViews may give it a fixed width.
        /// </summary>
        private LinearLayout _lyEdtAmount;

        /// <summary>
        /// Kept as a field because OnFocusField requests focus on it and every focus handler checks
        /// its HasFocus.
        /// </summary>
        private EditText _edtAmount;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call runs for its side effects only; the view returned at the end is the
            // one inflated below.
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = this.BindingInflate(Resource.Layout.fragment_send_pay, null);

            MvxCachedImageView imgCategory = _view.FindViewById<MvxCachedImageView>(Resource.Id.fpsp_img_category);

            TextView txtDate = _view.FindViewById<TextView>(Resource.Id.fpsp_textview_transactiondate);

            Button btnCancel = _view.FindViewById<Button>(Resource.Id.fpsp_cancel_button);
            
            Button btnSend = _view.FindViewById<Button>(Resource.Id.fpsp_send_button);

            TextView txtSend = _view.FindViewById<TextView>(Resource.Id.fpsp_textview_send);

            TextView txtStoreName = _view.FindViewById<TextView>(Resource.Id.fpsp_textview_store);

            TextView txtStore = _view.FindViewById<TextView>(Resource.Id.fpsp_textview_store_name);

            MvxCachedImageView flecha = _view.FindViewById<MvxCachedImageView>(Resource.Id.fpsp_img_arrow_right);

            TextView txtamount = _view.FindViewById<TextView>(Resource.Id.fpsp_textview_total_amount);

            TextView txtcurrency = _view.FindViewById<TextView>(Resource.Id.fpsp_textview_currency);

            LinearLayout lyAutopayContainer = _view.FindViewById<LinearLayout>(Resource.Id.ll_autopay_container);

            LinearLayout lyTaxContainer = _view.FindViewById<LinearLayout>(Resource.Id.ll_tax_container);

            LinearLayout lyTipContainer = _view.FindViewById<LinearLayout>(Resource.Id.ll_tip_container);

            _lyEdtAmount = _view.FindViewById<LinearLayout>(Resource.Id.ll_edt_amount);

            EditText edtTax = _view.FindViewById<EditText>(Resource.Id.fpsp_number_tax);

            _edtAmount = _view.FindViewById<EditText>(Resource.Id.fpsp_total_amount);

            EditText edtTip = _view.FindViewById<EditText>(Resource.Id.fpsp_number_tip);

            
            ImageView imgEditTax = _view.FindViewById<ImageView>(Resource.Id.iv_tax_edit);

            ImageView imgEditAmount = _view.FindViewById<ImageView>(Resource.Id.iv_amount_edit);
            
            ImageView imgEditTip = _view.FindViewById<ImageView>(Resource.Id.iv_tip_edit);

            LinearLayout lyAmountCurrency = _view.FindViewById<LinearLayout>(Resource.Id.ll_amount_currency);

            // Each field gets its own filter instance, replacing any filters set in the layout.
            edtTax.SetFilters(new IInputFilter[] { new DecimalInputTextWatcher(8, 2) });

            edtTip.SetFilters(new IInputFilter[] { new DecimalInputTextWatcher(8, 2) });

            _edtAmount.SetFilters(new IInputFilter[] { new DecimalInputTextWatcher(8, 2) });


            // Hints are copied once rather than bound, so later changes to these ViewModel strings
            // do not reach the fields.
            _edtAmount.Hint = ViewModel.AmountString;
            edtTax.Hint = ViewModel.TaxString;
            edtTip.Hint = ViewModel.TipString;

            ConstraintLayout.LayoutParams paramsImgCategory = (ConstraintLayout.LayoutParams)imgCategory.LayoutParameters;

            // Height comes from the host activity's PaymentSize, truncated to int; the cast
            // requires the host to be a MainMenuView.
            paramsImgCategory.Height = (int)((MainMenuView)Activity).PaymentSize;
            imgCategory.LayoutParameters = paramsImgCategory;

            LoadCategoryImage(this.ViewModel.CategoryImage, imgCategory);


            // Checked once at creation, so a later change to VisibilityAutopay does not resize the
            // amount field.
            if (ViewModel.VisibilityAutopay)
                AjustViews();

            var set = this.CreateBindingSet<SendPayFragment, SendPayViewModel>();

            set.Bind(imgEditTip).For(v => v.Visibility).To(vm => vm.VisibilityCurrency).WithConversion("Visibility");

            set.Bind(txtDate).To(vm => vm.TransactionDate);

            set.Bind(btnCancel).For("Click").To(vm => vm.CancelTransactionCommand);

            set.Bind(btnSend).For("Click").To(vm => vm.AcceptTransactionCommand);

            set.Bind(txtStoreName).To(vm => vm.AcceptText);

            set.Bind(txtSend).To(vm => vm.RejectString);

            set.Bind(txtStore).To(vm => vm.StoreName);

            // Amount feeds both this text view and _edtAmount; the bindings below show only one of
            // the two containers, based on VisibilityAutopay.
            set.Bind(txtamount).To(vm => vm.Amount);

            set.Bind(txtcurrency).To(vm => vm.Currency);

            set.Bind(txtamount).For("BackgroundTintColor").To(vm => vm.BackgroundColor);
            
            set.Bind(edtTax).To(vm => vm.TaxStore);

            set.Bind(_edtAmount).To(vm => vm.Amount);

            set.Bind(edtTip).To(vm => vm.TipStore);

            set.Bind(edtTax).For("Symbol").To(vm => vm.Currency);

            set.Bind(_edtAmount).For("Symbol").To(vm => vm.Currency);

            set.Bind(edtTip).For("Symbol").To(vm => vm.Currency);

            set.Bind(_edtAmount).For(v => v.Enabled).To(vm => vm.AmountEnabled);

            set.Bind(edtTax).For(v => v.Enabled).To(vm => vm.AmountEnabled);

            set.Bind(edtTip).For(v => v.Enabled).To(vm => vm.AmountEnabled);

            // IconPayVisibility 1 hides the tax edit icon and 2 or 3 show it; any other value
            // falls back to Gone.
            set.Bind(imgEditTax).For(v => v.Visibility).To(vm => vm.IconPayVisibility).WithDictionaryConversion(new Dictionary<int, ViewStates>
            {
                {1,ViewStates.Gone },
                {2,ViewStates.Visible },
                {3,ViewStates.Visible },
            }, ViewStates.Gone);

            // The amount icon mirrors the tax icon for 1 and 2 and is also shown for 3; unmapped
            // values fall back to Visible. For example, value 2 shows the tax icon and hides this
            // one.
            set.Bind(imgEditAmount).For(v => v.Visibility).To(vm => vm.IconPayVisibility).WithDictionaryConversion(new Dictionary<int, ViewStates>
            {
                {1,ViewStates.Visible },
                {2,ViewStates.Gone },
                {3,ViewStates.Visible },
            }, ViewStates.Visible);
            // When AcceptEnabled is false the icon stays visible but dims to 30% opacity.
            set.Bind(imgEditAmount).For(v => v.Alpha).To(vm => vm.AcceptEnabled).WithDictionaryConversion(new Dictionary<bool, float>
            {
                {true ,1 },
                {false ,0.3f },
            }, 1);

            // AnullEnabled chooses which drawable the amount icon shows; the fallback is the anull
            // drawable.
            set.Bind(imgEditAmount).For("DrawableId").To(vm => vm.AnullEnabled).WithDictionaryConversion(new Dictionary<bool, int>
            {
                {true ,Resource.Drawable.zentato_anull },
                {false ,Resource.Drawable.zentato_returns_empty },
            }, Resource.Drawable.zentato_anull);

            set.Bind(lyAutopayContainer).For("Visibility").To(vm => vm.VisibilityAutopay).WithConversion("Visibility");

            // InvertedVisibility makes the plain amount text and the autopay container mutually
            // exclusive: true shows the container and hides the text.
            set.Bind(txtamount).For("Visibility").To(vm => vm.VisibilityAutopay).WithConversion("InvertedVisibility");

            set.Bind(lyTaxContainer).For("Visibility").To(vm => vm.VisibilityManualTax).WithConversion("Visibility");

            set.Bind(lyTipContainer).For("Visibility").To(vm => vm.VisibilityTip).WithConversion("Visibility");

            // Apply must follow every Bind call; bindings declared after it would not take effect.
            set.Apply();

            // Tapping either the currency row or the currency text runs the same selection
            // command.
            lyAmountCurrency.Click += delegate
            {
                ViewModel.SelectedCurrencyCommand.Execute();
            };
            txtcurrency.Click += delegate
            {
                ViewModel.SelectedCurrencyCommand.Execute();
            };

            // The keyboard is hidden only when none of the three fields holds focus, so moving
            // between them keeps it open.
            edtTax.FocusChange += delegate (object sender, View.FocusChangeEventArgs e)
            {
                if (!edtTax.HasFocus
                    && !_edtAmount.HasFocus
                    && !edtTip.HasFocus)
                    (sender as View).HideKeyboard();

                EditText edt = (EditText)sender;

                // A field that loses focus while empty gets the _orange filter on its parent
                // background; every other change, including gaining focus, gets _green.
                if(!e.HasFocus && string.IsNullOrEmpty(edt.Text))
                {
                    (sender as View).HideKeyboard();
                    (edt.Parent as View).Background.SetColorFilterExt(_orange);
                }
                else
                    (edt.Parent as View).Background.SetColorFilterExt(_green);
            };

            // Same logic as the tax handler; a change to one of the three handlers should be made
            // to all of them.
            _edtAmount.FocusChange += delegate (object sender, View.FocusChangeEventArgs e)
            {
                if (!edtTax.HasFocus
                    && !_edtAmount.HasFocus
                    && !edtTip.HasFocus)
                    (sender as View).HideKeyboard();

                EditText edt = (EditText)sender;

                if (!e.HasFocus && string.IsNullOrEmpty(edt.Text))
                {
                    (sender as View).HideKeyboard();
                    (edt.Parent as View).Background.SetColorFilterExt(_orange);
                }
                else
                    (edt.Parent as View).Background.SetColorFilterExt(_green);
            };

            // Same logic as the other two handlers, applied to the tip field.
            edtTip.FocusChange += delegate (object sender, View.FocusChangeEventArgs e)
            {
                if (!edtTax.HasFocus
                    && !_edtAmount.HasFocus
                    && !edtTip.HasFocus)
                    (sender as View).HideKeyboard();

                EditText edt = (EditText)sender;

                if (!e.HasFocus && string.IsNullOrEmpty(edt.Text))
                {
                    (sender as View).HideKeyboard();
                    (edt.Parent as View).Background.SetColorFilterExt(_orange);
                }
                else
                    (edt.Parent as View).Background.SetColorFilterExt(_green);
            };

            return _view;
        }

        /// <summary>
        /// When autopay is shown without manual tax or tip, the amount wrapper gets a fixed width
        /// of one third of the display width minus the container's side margins.
        /// </summary>
        void AjustViews()
        {
            if (!ViewModel.EnterManualTax && !ViewModel.TipEnabled)
            {
                LinearLayout lyContainerAmounts = _view.FindViewById<LinearLayout>(Resource.Id.ll_containers_amounts);
                ConstraintLayout.LayoutParams lyContainerAmountsParams = (ConstraintLayout.LayoutParams)lyContainerAmounts.LayoutParameters;

                var leftMargin = lyContainerAmountsParams.LeftMargin;
                var rightMargin = lyContainerAmountsParams.RightMargin;

                var displaymetrics = new Android.Util.DisplayMetrics();
                // Uses the full display width, not the fragment's own width.
                Activity.WindowManager.DefaultDisplay.GetMetrics(displaymetrics);

                // Integer division truncates; for example, a 1080 px display with 48 px margins on
                // each side gives (1080 - 96) / 3 = 328 px.
                var width = (displaymetrics.WidthPixels - leftMargin - rightMargin) / 3;

                LinearLayout.LayoutParams lyEdtAmountParams = (LinearLayout.LayoutParams)(_lyEdtAmount).LayoutParameters;

                lyEdtAmountParams.Width = width;
                // Weight 0 stops the LinearLayout from stretching the wrapper past the width set
                // above.
                lyEdtAmountParams.Weight = 0;

                _lyEdtAmount.LayoutParameters = lyEdtAmountParams;
            }
        }

        /// <summary>
        /// Only delegates to the base property in both directions.
        /// </summary>
        public override bool UserVisibleHint
        {
            get
            {
                return base.UserVisibleHint;
            }
            set
            {
                base.UserVisibleHint = value;
            }
        }

        /// <summary>
        /// Called per request through IMvxOverridePresentationAttribute; it places the fragment in
        /// fragment_container of MainMenuViewModel's activity and uses the same slide pair for push
        /// and pop.
        /// </summary>
        public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            return new MvxFragmentPresentationAttribute
            {
                ActivityHostViewModelType = typeof(MainMenuViewModel),
                FragmentContentId = Resource.Id.fragment_container,
                EnterAnimation = Resource.Animation.slide_in_right,
                ExitAnimation = Resource.Animation.slide_out_left,
                PopEnterAnimation = Resource.Animation.slide_in_right,
                PopExitAnimation = Resource.Animation.slide_out_left
            };
        }

        public override void OnFocusField(FocusFieldMessenger obj)
        {
            base.OnFocusField(obj);
            // When the message does not ask to hide the keyboard, focus moves to the amount field,
            // which fires its focus handler and sets the green background.
            if (!obj.HideKeyboard)
                _edtAmount.RequestFocus();
        }
    }
}
