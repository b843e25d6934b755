/*
 * An Android MvvmCross activity for entering a payment card, built on the layout named by LayoutId
 * and bound to RegisterCardViewModel. OnCreate picks a header layout from ViewModel.Register, sets
 * the labels from view-model strings, binds the inputs and buttons, and when Register is false
 * adds header bindings and a restricted form with a delete button. Typed card numbers are
 * reformatted as they change, Save hides the keyboard, and Back goes to the view model's close
 * command. The card-number field and the input manager are fields because the event handlers and
 * OnDestroy use them after OnCreate.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Cross;
using Google.Android.Material.TextField;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.ViewModel.Cards;
using ZentaTo.Customer.Droid.Views.Abstract;
using ZXing.Net.Mobile.Android;

namespace ZentaTo.Customer.Droid.Views.Auth
{
    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class RegisterCardView : BaseCardView<RegisterCardViewModel>
    {
        /// <summary>
        /// Set in OnCreate and used by BtnSave_Click to dismiss the keyboard; nulled in OnDestroy.
        /// </summary>
        InputMethodManager _inputMethodManager;
        EditText _edtCardNumber;
        /// <summary>
        /// Only looked up when Register is false, so it stays null otherwise; OnDestroy checks for
        /// that before disposing it.
        /// </summary>
        MvxCachedImageView _imgBank;

        protected override int LayoutId => Resource.Layout.fragment_register_card;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var edtAlias = FindViewById<EditText>(Resource.Id.edtAlias);
            var edtHolder = FindViewById<EditText>(Resource.Id.edtHolder);
            _edtCardNumber = FindViewById<EditText>(Resource.Id.edtCardNumber);
            var edtCVV = FindViewById<EditText>(Resource.Id.edtCVV);
            var edtExpiration = FindViewById<EditText>(Resource.Id.edtExpiration);

            var tilAlias = FindViewById<TextInputLayout>(Resource.Id.tilAlias);
            var tilHolder = FindViewById<TextInputLayout>(Resource.Id.tilHolder);
            var tilCardNumber = FindViewById<TextInputLayout>(Resource.Id.tilCardNumber);
            var tilCvv = FindViewById<TextInputLayout>(Resource.Id.tilCvv);
            var tilExpiration = FindViewById<TextInputLayout>(Resource.Id.tilExpiration);

            var btnSave = FindViewById<Button>(Resource.Id.btnSave);
            var btnScan = FindViewById<Button>(Resource.Id.btnScan);
            var btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            var btnDelete = FindViewById<Button>(Resource.Id.btnDelete);

            var tvInfo = FindViewById<TextView>(Resource.Id.tvInfo);
            var lyHeader = FindViewById<LinearLayout>(Resource.Id.lyHeader);

            var btnD = FindViewById<ImageButton>(Resource.Id.btnD);

            _inputMethodManager = GetSystemService(Context.InputMethodService) as InputMethodManager;

            var viewStub = FindViewById<ViewStub>(Resource.Id.stubInfo);
            // The stub's layout must be chosen before Inflate, which replaces the stub with that
            // layout.
            viewStub.LayoutResource = (ViewModel.Register) ? Resource.Layout.layout_register_info_visible : Resource.Layout.layout_register_info_not_visible;
            viewStub.Inflate();

            // Runs on every layout pass and sets the header height to its tallest child. For
            // example, children of 120 and 80 pixels make the header 120 high. Before the children
            // are measured, their heights are 0, so maxHeight stays 0 and the parameters are left
            // alone.
            lyHeader.ViewTreeObserver.GlobalLayout += (sender, ev) =>
            {
                var maxHeight = 0;
                try
                {
                    for (int n = 0; n < lyHeader.ChildCount; n++)
                    {
                        View vista = lyHeader.GetChildAt(n);
                        var vistaHeight = vista.Height;
                        if (vistaHeight > maxHeight)
                            maxHeight = vistaHeight;
                    }
                }
                catch
                {

                }
                if (maxHeight != 0)
                {
                    var layout = lyHeader.LayoutParameters;
                    layout.Height = maxHeight;
                    lyHeader.LayoutParameters = layout;
                }
            };

            // Labels come from view-model strings rather than layout resources, so the view model
            // must be set up by the time base.OnCreate returns.
            tilAlias.Hint = ViewModel.AliasString;
            tilHolder.Hint = ViewModel.HolderString;
            tilCardNumber.Hint = ViewModel.CardNumberString;
            tilCvv.Hint = ViewModel.CVVString;
            tilExpiration.Hint = ViewModel.ExpirationDateString;
            btnSave.Text = ViewModel.AddCardString;
            btnCancel.Text = ViewModel.CancelText;
            tvInfo.Text = ViewModel.EnterNumberString;

            //Bidings
            var set = this.CreateBindingSet<RegisterCardView, RegisterCardViewModel>();
            set.Bind(edtAlias).To(vm => vm.Alias);
            set.Bind(edtHolder).To(vm => vm.CardHolder);
            set.Bind(_edtCardNumber).To(vm => vm.CardNumber);
            set.Bind(edtCVV).To(vm => vm.Cvv);
            set.Bind(edtExpiration).To(vm => vm.ExpirationDate);
            // Tapping the expiration field runs the command (a date picker, going by its name)
            // instead of relying on typing alone.
            set.Bind(edtExpiration).For("Click").To(vm => vm.SelectExpirationDateCommand);
            set.Bind(btnD).For("Click").To(vm => vm.ShowCvvHelpCommand);
            set.Bind(btnSave).For("Text").To(vm => vm.ButtonText);
            set.Bind(btnSave).To(vm => vm.AddCardCommand);
            // The delete command always gets false as its parameter from this button.
            set.Bind(btnDelete).To(vm => vm.DeleteCardCommand).CommandParameter(false);
            set.Bind(btnCancel).To(vm => vm.CloseViewCommand);
            set.Bind(btnScan).To(vm => vm.ScanCardCommand);
            set.Bind(tvInfo).For(v => v.Visibility).To(vm => vm.Register).WithConversion("InvertedVisibility");

            // When not registering, the header image, background and text colours and the bank
            // logo follow the view model, and the logo's visibility follows VisibleBank.
            if (!ViewModel.Register)
            {
                var imgPayment = FindViewById<ImageView>(Resource.Id.imgPayment);
                var lyRegisterCard = FindViewById<RelativeLayout>(Resource.Id.lyRegisterCard);
                var tvMissingData = FindViewById<TextView>(Resource.Id.tvMissingData);
                _imgBank = FindViewById<MvxCachedImageView>(Resource.Id.imgBank);

                tvMissingData.Text = ViewModel.MissingDataString;

                set.Bind(imgPayment).For("VectorColor").To(vm => vm.HeaderColor);
                set.Bind(lyRegisterCard).For("BackgroundColor").To(vm => vm.HeaderColor).WithConversion("NativeColor");
                set.Bind(tvMissingData).For("TextColor").To(vm => vm.TextColor).WithConversion("NativeColor");
                set.Bind(_imgBank).For("ImagePath").To(vm => vm.BankImage);
                set.Bind(_imgBank).For("Visibility").To(vm => vm.VisibleBank).WithConversion("Visibility");

            }
            // Apply comes after the conditional bindings so they are included in the same set.
            set.Apply();

            // The card-number handler is attached after binding, so it reformats text that arrives
            // both from typing and from the view model.
            _edtCardNumber.AfterTextChanged += EdtCardNumber_AfterTextChanged;
            btnSave.Click += BtnSave_Click;


            if (!ViewModel.Register)
            {
                // In this mode alias and holder can't be edited, while number and CVV start empty
                // and the number field takes focus.
                edtAlias.Enabled = edtHolder.Enabled = false;

                _edtCardNumber.Text = "";
                _edtCardNumber.RequestFocus();

                edtCVV.Text = "";
                // The CVV label is cleared and the CVV hint is put on the field itself. The focus
                // handler then brings the label back while the field is focused or holds text.
                tilCvv.Hint = "";
                edtCVV.Hint = ViewModel.CVVString;
                edtCVV.FocusChange += (object sender, View.FocusChangeEventArgs e) => BeforeTextChanged(e, tilCvv, ViewModel.CVVString);

                btnDelete.Visibility = ViewStates.Visible;
                return;
            }
            btnDelete.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Reformats the card number after each edit. Assigning Text raises this event again, and
        /// that reentry ends once the text already matches its formatted form.
        /// </summary>
        private void EdtCardNumber_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            var originalText = e.Editable.ToString();

            // Once 19 or more digits are present (spaces removed), the text is left exactly as
            // typed.
            if (originalText.Replace(" ", "").Length >= 19)
                return;

            string newText = CardHelper.FormatCardNumber(originalText.Replace(" ", ""));
            if (newText != originalText)
            {
                _edtCardNumber.Text = newText;
                // Replacing the text would reset the cursor, so it is moved to the end to keep
                // typing continuous.
                _edtCardNumber.SetSelection(newText.Length);
            }
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {

            try
            {
                // CurrentFocus can be null when nothing has focus; the resulting exception is
                // swallowed so the click still reaches the bound AddCardCommand.
                _inputMethodManager.HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.NotAlways);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Back does not finish the activity directly; closing is left to the view model's
        /// CloseViewCommand.
        /// </summary>
        public override void OnBackPressed()
        {
            ViewModel.CloseViewCommand.Execute(null);
        }

        /// <summary>
        /// On focus gain the label is always shown; on focus loss it stays only if the field holds
        /// text, otherwise it is cleared so the field's own hint shows.
        /// </summary>
        void BeforeTextChanged(View.FocusChangeEventArgs e, TextInputLayout edt, string hint)
        {
            if (e.HasFocus == true)
            {
                edt.Hint = hint;
                return;
            }

            int txtLength = edt.EditText.Text.ToString().Length;
            if (txtLength > 0)
            {
                edt.Hint = hint;
            }
            else
            {
                edt.Hint = "";
            }
        }


        /// <summary>
        /// Sets the header stub's height to HeaderSize from the base view, and only when the stub
        /// is still found by its id.
        /// </summary>
        public override void ChangeHeaderSize()
        {
            var lyHeader = FindViewById<ViewStub>(Resource.Id.stubInfo);
            if (lyHeader != null)
            {
                var layout = (LinearLayout.LayoutParams)lyHeader.LayoutParameters;
                layout.Height = HeaderSize;
                lyHeader.LayoutParameters = layout;
            }
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Forwards the result to the ZXing handler so that camera permission requests started
            // by card scanning can complete.
            PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Drops references and disposes the bank image. Any failure during cleanup is ignored so
        /// that base.OnDestroy still runs.
        /// </summary>
        protected override void OnDestroy()
        {

            try
            {
                _inputMethodManager = null;
                _edtCardNumber.Click -= BtnSave_Click;
                _edtCardNumber.AfterTextChanged -= EdtCardNumber_AfterTextChanged;
                _edtCardNumber = null;
                if (_imgBank != null)
                {
                    _imgBank.TryDispose();
                    _imgBank = null;
                }

            }
            catch
            {

            }
            base.OnDestroy();
        }
    }
}
