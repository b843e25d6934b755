/*
 * Builds the Android screen for entering or viewing a bank account and connects its inputs to
 * CreateBankAccountViewModel through one MvvmCross binding set. OnCreate finds each field, binds
 * its text two-way to a view model property and, for picker-style fields, binds Click to a
 * selection command. Enabled state and currency visibility are bound as well. Pressing Enter in
 * the document number field runs the same create command as the continue button.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using MvvmCross.Binding.BindingContext;
using ZentaTo.Customer.Core.ViewModel.BankAccount;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.Auth
{
    [MvvmCross.Platforms.Android.Presenters.Attributes.MvxActivityPresentationAttribute]
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        Label = "")]
    public class CreateBankAccountView : BaseView<CreateBankAccountViewModel>
    {
        /// <summary>
        /// The ids looked up in OnCreate must exist in this layout.
        /// </summary>
        protected override int LayoutId => Resource.Layout.view_create_bank_account;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The base call runs before any view lookup or binding, as Android requires the super
            // call in OnCreate.
            base.OnCreate(savedInstanceState);

            var EdtAccountNumber = FindViewById<TextInputEditText>(Resource.Id.editAccountNumber);
            var EdtTypeAccount = FindViewById<TextInputEditText>(Resource.Id.editTypeAccount);
            var EdtCountry = FindViewById<TextInputEditText>(Resource.Id.editCountry);
            var EdtNameBank = FindViewById<TextInputEditText>(Resource.Id.editNameBank);
            var EdtNameOwner = FindViewById<TextInputEditText>(Resource.Id.editNameOwner);
            var EdtTipoDocument = FindViewById<TextInputEditText>(Resource.Id.editTipoDocument);
            var EdtNameDocument = FindViewById<TextInputEditText>(Resource.Id.editNameDocument);
            var EdtDirection = FindViewById<TextInputEditText>(Resource.Id.editDirection);
            var EdtDepartament = FindViewById<TextInputEditText>(Resource.Id.editDepartment);
            var EdtCity = FindViewById<TextInputEditText>(Resource.Id.editCity);
            var BtnCreate = FindViewById<Button>(Resource.Id.btnContinue);
            var btnBack = FindViewById<Button>(Resource.Id.btnback);
            var laytFieldCurrency = FindViewById<TextInputLayout>(Resource.Id.layoutcurrency);
            var EdtCurrency = FindViewById<TextInputEditText>(Resource.Id.editCurrency);

            // Only the document number field gets a key handler, so Enter elsewhere does not
            // submit the form.
            EdtNameDocument.KeyPress += EdtEnd_KeyPress;

            var set = this.CreateBindingSet<CreateBankAccountView, CreateBankAccountViewModel>();

            set.Bind(EdtAccountNumber).To(xxx => xxx.AccountNumber);
            set.Bind(EdtTypeAccount).To(xxx => xxx.TypeAccount);
            // The same field carries both text and Click bindings: it shows the chosen value, and
            // tapping it runs a selection command.
            set.Bind(EdtTypeAccount).For("Click").To(xxx => xxx.SeletTypeAccountCommand);

            set.Bind(EdtCountry).To(xxx => xxx.CountryName);

            set.Bind(EdtNameBank).To(xxx => xxx.BankName);
            set.Bind(EdtNameOwner).To(xxx => xxx.NameOwner);

            set.Bind(EdtTipoDocument).To(xxx => xxx.TypeDocument);
            set.Bind(EdtNameDocument).To(xxx => xxx.DocumentId);
            set.Bind(EdtDirection).To(xxx => xxx.Address);
            set.Bind(EdtDepartament).To(xxx => xxx.State);
            set.Bind(EdtCity).To(xxx => xxx.City);

            set.Bind(EdtCountry).For("Click").To(xxx => xxx.SelectCountryAccountCommand);
            set.Bind(EdtNameBank).For("Click").To(xxx => xxx.SelectBankCommand);
            set.Bind(EdtTipoDocument).For("Click").To(xxx => xxx.SelectTypeDocumentCommand);
            set.Bind(EdtDepartament).For("Click").To(xxx => xxx.SelectStateCommand);
            set.Bind(EdtCity).For("Click").To(xxx => xxx.SelectCityCommand);

            set.Bind(BtnCreate).To(xxx => xxx.CreateAccountCommand);
            set.Bind(btnBack).To(xxx => xxx.BackCommand);
            // City stays disabled until IsEnabledCities allows it.
            set.Bind(EdtCity).For("Enabled").To(xxx => xxx.IsEnabledCities);

            // These five fields are enabled only when IsNewRegister is true. Document, address,
            // state and city are not bound to it.
            set.Bind(EdtAccountNumber).For("Enabled").To(xxx => xxx.IsNewRegister);
            set.Bind(EdtTypeAccount).For("Enabled").To(xxx => xxx.IsNewRegister);
            set.Bind(EdtCountry).For("Enabled").To(xxx => xxx.IsNewRegister);
            set.Bind(EdtNameBank).For("Enabled").To(xxx => xxx.IsNewRegister);
            set.Bind(EdtNameOwner).For("Enabled").To(xxx => xxx.IsNewRegister);

            // The named Visibility converter turns CurrenciesVisibility into an Android visibility
            // value for the whole currency input layout.
            set.Bind(laytFieldCurrency)
                .For("Visibility")
                .To(xxx => xxx.CurrenciesVisibility)
                .WithConversion("Visibility");

            set.Bind(EdtCurrency).To(xxx => xxx.Currency);
            set.Bind(EdtCurrency).For("Click").To(xxx => xxx.SelectCurrencyCommand);

            // None of the bindings above take effect until Apply is called.
            set.Apply();
        }

        private void EdtEnd_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Starts unhandled so ordinary keys keep reaching the text field.
            e.Handled = false;
            // Only the key-down of Enter submits, so the form is created once per press. The
            // matching key-up stays unhandled.
            if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
            {
                // Runs the create command with a null parameter, then marks Enter handled so it is
                // not also passed on to the field.
                ViewModel.CreateAccountCommand.Execute(null);
                e.Handled = true;
            }
            else
            {
                return;
            }
        }
    }
}
