/*
 * Shows a screen inside the main menu's content frame that offers autopay, P2P and
 * saved-payment-method actions. OnCreateView inflates its own layout and sets two labels once. It
 * then binds the visibility of button groups to three view-model flags and binds buttons to
 * commands. SelectedMembersCommand is told apart by an integer parameter. PresentationAttribute
 * replaces the default presentation so MvvmCross places this fragment in the main menu with slide
 * animations.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using ZentaTo.Customer.Core.ViewModel.Abstract.MainMenu;
using ZentaTo.Customer.Core.ViewModel.MainMenu;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
    [Register(nameof(SearchAutopayP2pFragment))]
    public class SearchAutopayP2pFragment : TopBaseFragment<SearchAutopayP2pViewModel>, IMvxOverridePresentationAttribute
    {
        /// <summary>
        /// The same pair is passed for both the show and the pop transitions in
        /// PresentationAttribute.
        /// </summary>
        private const int EnterAnimation = Resource.Animation.Right_out;
        private const int ExitAnimation = Resource.Animation.Left_in;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base view is not returned; root, inflated with binding support below, is the
            // fragment's view.
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            View root = this.BindingInflate(Resource.Layout.fragment_search_autopay_p2p, null);

            var btnP2p = root.FindViewById<Button>(Resource.Id.btn_p2p);
            var ll_btn_change_to_p2p = root.FindViewById<LinearLayout>(Resource.Id.ll_btn_change_to_p2p);

            var btnAutopay = root.FindViewById<Button>(Resource.Id.btn_autopay);
            var ll_btn_change_to_autopay = root.FindViewById<LinearLayout>(Resource.Id.ll_btn_change_to_autopay);

            var btnSaveMedioPago = root.FindViewById<Button>(Resource.Id.btn_save_medio_pago);
            var llSaveMedioPago = root.FindViewById<LinearLayout>(Resource.Id.ll_save_medio_pago);

            var btnScan = root.FindViewById<Button>(Resource.Id.btn_scan);

            var tvMedioPago = root.FindViewById<TextView>(Resource.Id.tv_medio_pago);
            var tvCommerce = root.FindViewById<TextView>(Resource.Id.tv_commerce);

            // A literal "s" is appended to the localized label text.
            tvMedioPago.Text = Activity.GetString(Resource.String.label_title_view_save_medio_pago)+"s";
            // Read once at creation rather than bound, so later changes to CommerceString do not
            // update this label.
            tvCommerce.Text = ViewModel.CommerceString;

            // These look up the same ids as ll_btn_change_to_p2p and btnAutopay above, so the
            // bindings that use them act on those same views.
            var llButtonsP2p = root.FindViewById<LinearLayout>(Resource.Id.ll_btn_change_to_p2p);
            var btnAddWallet = root.FindViewById<Button>(Resource.Id.btn_autopay);

            var set = this.CreateBindingSet<SearchAutopayP2pFragment, SearchAutopayP2pViewModel>();
            // Each visibility binding runs the flag through the "Visibility" converter.
            // ll_btn_change_to_autopay and btnSaveMedioPago follow VisibilityWallet.
            set.Bind(ll_btn_change_to_autopay)
                .For("Visibility")
                .To(vm => vm.VisibilityWallet)
                .WithConversion("Visibility");

            set.Bind(btnSaveMedioPago)
                .For("Visibility")
                .To(vm => vm.VisibilityWallet)
                .WithConversion("Visibility");

            // llSaveMedioPago and btnScan follow VisibilityP2p.
            set.Bind(llSaveMedioPago)
                .For("Visibility")
                .To(vm => vm.VisibilityP2p)
                .WithConversion("Visibility");

            set.Bind(btnScan)
                .For("Visibility")
                .To(vm => vm.VisibilityP2p)
                .WithConversion("Visibility");

            // The P2P button group and the autopay button follow VisibilityAutopay.
            set.Bind(llButtonsP2p)
                .For("Visibility")
                .To(vm => vm.VisibilityAutopay)
                .WithConversion("Visibility");

            set.Bind(btnAddWallet)
                .For("Visibility")
                .To(vm => vm.VisibilityAutopay)
                .WithConversion("Visibility");

            // Binding a button with no target property binds its click, so tapping btnP2p runs
            // ScanQRCommand.
            set.Bind(btnP2p)
                .To(vm => vm.ScanQRCommand);

            // Three buttons share SelectedMembersCommand and differ only by parameter: btnAutopay
            // sends 1, btnSaveMedioPago sends 5 and btnScan sends 3.
            set.Bind(btnAutopay)
                .To(vm => vm.SelectedMembersCommand)
                .CommandParameter(1);

            set.Bind(btnSaveMedioPago)
                .To(vm => vm.SelectedMembersCommand)
                .CommandParameter(5);

            set.Bind(btnScan)
                .To(vm => vm.SelectedMembersCommand)
                .CommandParameter(3);

            // None of the bindings above take effect until Apply is called.
            set.Apply();

            return root;
        }

        public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            // The request argument is ignored, so every navigation to this view gets the same
            // attribute. It hosts the fragment in MainMenuViewModel's activity inside
            // content_frame.
            return new MvxFragmentPresentationAttribute(
                typeof(MainMenuViewModel),
                Resource.Id.content_frame,
                false,
                EnterAnimation,
                ExitAnimation,
                EnterAnimation,
                ExitAnimation,
                int.MinValue,
                null,
                false,
                null,
                "",
                MvxPopBackStack.Inclusive,
                false);
        }
    }
}
