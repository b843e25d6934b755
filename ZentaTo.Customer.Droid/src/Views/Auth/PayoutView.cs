/*
 * Presents a payout form whose wallet, bank account, amount, currency symbol and reference fields
 * are bound to the view model. Taps on the two account fields and on the add button are routed to
 * selection commands. The amount field gets an input filter before binding. Pressing Enter in the
 * reference field runs the same PayoutCommand as the transfer button.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Text;
using Google.Android.Material.TextField;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.ViewModel.Balance;
using ZentaTo.Customer.Droid.Helper;
using ZentaTo.Customer.Droid.Views.Abstract;
using Android.Views.InputMethods;
using Android.Content;

namespace ZentaTo.Customer.Droid.Views.Auth
{
    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PayoutView : BaseView<PayoutViewModel>
    {
        protected override int LayoutId => Resource.Layout.payout_view;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var txtAccount = FindViewById<TextInputEditText>(Resource.Id.txtMyAccount);
            var txtBankAccount = FindViewById<TextInputEditText>(Resource.Id.txtBankAccount);
            var btnAddBankAccount = FindViewById<ImageButton>(Resource.Id.btnAddBankAccount);
            var txtTotal = FindViewById<TextInputEditText>(Resource.Id.txtTotal);
            var txtReference = FindViewById<TextInputEditText>(Resource.Id.txtReference);

            var btnTransfer = FindViewById<Button>(Resource.Id.btnTransfer);
            var btnCancel = FindViewById<Button>(Resource.Id.btnCancel);

            var lblTotalUses = FindViewById<TextView>(Resource.Id.lblTotalUses);


            // The filter checks each edit of the amount text; the 8 and 2 are arguments that its
            // own class interprets.
            txtTotal.SetFilters(new IInputFilter[] { new DecimalInputTextWatcher(8, 2) });
            // Enter in this field submits the payout; see TxtReference_KeyPress.
            txtReference.KeyPress += TxtReference_KeyPress;

            var set = this.CreateBindingSet<PayoutView, PayoutViewModel>();
            set.Bind(txtAccount).To(vm => vm.Wallet);
            set.Bind(txtBankAccount).To(vm => vm.BankAccount);
            // The wallet field carries both a text binding and a Click binding, so a tap fires
            // SelectWalletComand while the text still shows Wallet.
            set.Bind(txtAccount)
                .For("Click")
                .To(vm => vm.SelectWalletComand);

            set.Bind(txtBankAccount)
                .For("Click")
                .To(vm => vm.SelectBankAccountsCommand);

            set.Bind(txtTotal)
                .To(vm => vm.Amount);
            set.Bind(lblTotalUses)
                .To(vm => vm.Symbol);
            set.Bind(txtReference)
                .To(vm => vm.Reference);

            set.Bind(btnAddBankAccount)
                .For("Click")
                .To(vm => vm.AddBankAccountCommand);

            set.Bind(btnTransfer)
                .To(vm => vm.PayoutCommand);
            set.Bind(btnCancel)
                .To(vm => vm.BackCommand);
            set.Apply();
        }

        private void TxtReference_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Resetting this first lets every key other than Enter fall through to normal text
            // editing.
            e.Handled = false;

            // Only the key-down of Enter counts, so the matching key-up does not run the payout a
            // second time.
            if (e.Event.Action != KeyEventActions.Down || e.KeyCode != Keycode.Enter)
                return;

            // Execute is called with no CanExecute check here, so any guard on the payout must
            // live inside the command itself.
            ViewModel.PayoutCommand.Execute(null);
            // Marking the event handled keeps Enter from also reaching the field's default
            // handling.
            e.Handled = true;
        }
    }
}
