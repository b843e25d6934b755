/*
 * Shows a transfer screen between a sender and a receiver: it inflates fragment_transfer, wires
 * the amount field and the currency taps by hand, binds the other views to TransferViewModel, and
 * places itself in the main menu's content area. Focus messages from the base class either hide
 * the keyboard or move focus to the amount field.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using FFImageLoading;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.ViewModel.Abstract.MainMenu;
using ZentaTo.Customer.Core.ViewModel.MainMenu;
using ZentaTo.Customer.Droid.Helper;

namespace ZentaTo.Customer.Droid.Views.Fragment
{
    [Register("TransferFragment")]
    public class TransferFragment : TopBaseFragment<TransferViewModel>, IMvxOverridePresentationAttribute
    {
        private EditText _edtAmountP2p;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Called for its side effects, the colors and the focus subscription that the code
            // below relies on; its returned view is not used.
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            var fragmentView = this.BindingInflate(Resource.Layout.fragment_transfer, null);
            var txtSenderName = fragmentView.FindViewById<TextView>(Resource.Id.txtSenderName);
            var txtSenderIdentification = fragmentView.FindViewById<TextView>(Resource.Id.txtSenderIdentification);
            var imgSender = fragmentView.FindViewById<ImageView>(Resource.Id.imgSender);
            var imgReceiver = fragmentView.FindViewById<ImageView>(Resource.Id.imgReceiver);
            var txtDate = fragmentView.FindViewById<TextView>(Resource.Id.txtDate);
            var txtCurrency = fragmentView.FindViewById<TextView>(Resource.Id.txtCurrency);
            var lyCurrency = fragmentView.FindViewById<ConstraintLayout>(Resource.Id.lyCurrency);
            _edtAmountP2p = fragmentView.FindViewById<EditText>(Resource.Id.edtAmountP2p);
            var btnCancel = fragmentView.FindViewById<Button>(Resource.Id.btnCancel);
            var btnAccept = fragmentView.FindViewById<Button>(Resource.Id.btnAccept);
            var txtAccept = fragmentView.FindViewById<TextView>(Resource.Id.txtAccept);
            var txtReject = fragmentView.FindViewById<TextView>(Resource.Id.txtReject);
            var imgBack = fragmentView.FindViewById<ImageView>(Resource.Id.imgBack);
            var lyReference = fragmentView.FindViewById<LinearLayout>(Resource.Id.lyReference);
            var txtTransactionReference = fragmentView.FindViewById<TextView>(Resource.Id.txtTransactionReference);

            // Runs the currency command with no parameter; it is attached to both the currency
            // layout and its text, so either tap does the same.
            void LyCurrency_Click(object sender, EventArgs rz)
            {
                ViewModel.SelectedCurrencyCommand.Execute(null);
            }

            // This starting value is overwritten by the AmountEnabled binding once set.Apply runs.
            _edtAmountP2p.Enabled = true;
            _edtAmountP2p.SetFilters(new IInputFilter[] { new DecimalInputTextWatcher(8, 2) });
            _edtAmountP2p.FocusChange += Edt_FocusChange;

            // The focus handler tints only on focus changes, so an amount already present in the
            // view model is shown green from the start.
            if (!string.IsNullOrEmpty(ViewModel.Amount))
            {
                ((View)_edtAmountP2p.Parent).Background.SetColorFilterExt(_green);
            }

            ImageHelper.LoadUserImage(imgSender, this.ViewModel.SenderImage, false, ViewModel.DownsampleWidth);
            ImageHelper.LoadUserImage(imgReceiver, this.ViewModel.ReceiverImage, true, ViewModel.DownsampleWidth);

            var set = this.CreateBindingSet<TransferFragment, TransferViewModel>();

            // VisibilityCurrency goes through the "Visibility" value converter to become an
            // Android view visibility.
            set.Bind(imgBack)
                .For(v => v.Visibility)
                .To(vm => vm.VisibilityCurrency)
                .WithConversion("Visibility");

            set.Bind(txtSenderName)
                .To(vm => vm.Sender);

            set.Bind(txtSenderIdentification)
                .To(vm => vm.Receiver);

            set.Bind(txtDate)
               .To(vm => vm.TransactionDate);

            set.Bind(txtCurrency)
               .To(vm => vm.Currency);

            // Without For, the EditText's default binding target, its text, is used, so typed
            // amounts flow back into Amount.
            set.Bind(_edtAmountP2p)
                .To(vm => vm.Amount);

            set.Bind(_edtAmountP2p)
                .For(v => v.Enabled)
                .To(vm => vm.AmountEnabled);

            set.Bind(btnCancel)
                .To(vm => vm.CancelTransactionCommand);

            set.Bind(btnAccept)
                .To(vm => vm.AcceptTransactionCommand);

            set.Bind(txtAccept)
                .To(vm => vm.AcceptText);

            set.Bind(txtReject)
                .To(vm => vm.RejectString);

            // A LinearLayout has no default command target, so Click is named; the buttons above
            // bind their commands through their default click target.
            set.Bind(lyReference)
                .For("Click")
                .To(vm => vm.ReferenceCommand);

            set.Bind(txtTransactionReference)
                .To(vm => vm.Reference);

            // None of the bindings above take effect until Apply.
            set.Apply();

            lyCurrency.Click += LyCurrency_Click;
            txtCurrency.Click += LyCurrency_Click;
            return fragmentView;
        }

        public override void OnFocusField(FocusFieldMessenger obj)
        {
            base.OnFocusField(obj);

            // The base already hides the keyboard when asked; any other message moves focus to the
            // amount field, so _edtAmountP2p must be assigned by then.
            if (!obj.HideKeyboard)
            {
                _edtAmountP2p.RequestFocus();
            }
        }

        public MvxBasePresentationAttribute PresentationAttribute(MvvmCross.ViewModels.MvxViewModelRequest request)
        {
            // Places the fragment in the MainMenuViewModel host's homeContent container without
            // adding it to the back stack; the four animations are enter, exit, pop-enter and
            // pop-exit, in that order.
            return new MvxFragmentPresentationAttribute(typeof(MainMenuViewModel), Resource.Id.homeContent, false, Resource.Animation.Right_out, Resource.Animation.Left_in, Resource.Animation.Right_out, Resource.Animation.Left_in);
        }
    }
}
