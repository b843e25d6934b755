/*
 * Validates the new bank account form: location, address, identity document, owner, bank, country,
 * account type and account number are required, with length limits, and a currency must be picked
 * only when several are offered. Length failures use a localized text formatted with the limit and
 * the field name.
 */
using System.Linq;
using FluentValidation;
using ZentaTo.Customer.Core.ViewModel.BankAccount;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Resources.Customer;
using CatStrings = ZentaTo.Resources.CatCustomerV3.Strings;
using CommonStrings = ZentaTo.Resources.Common.Strings;

namespace ZentaTo.Customer.Core.Validators
{
    public class CreateBankAccountViewModelValidator : BaseValidator<CreateBankAccountViewModel>
    {
        public CreateBankAccountViewModelValidator()
        {
            // The city must differ from the placeholder text SelectCityText; the custom message
            // replaces only the NotEqual failure, so an empty city gets the default not-empty
            // message.
            RuleFor(vm => vm.City).NotEmpty().NotEqual(x => x.SelectCityText).WithMessage(Utils.GetStringResource(CommonStrings.SelectTheCity));
            RuleFor(vm => vm.State).NotEmpty().WithMessage(Utils.GetStringResource(CommonStrings.SelectTheProvince));
            // Because NotEmpty runs first and chains stop on failure, Length(1, 100) in effect
            // enforces only the 100-character maximum.
            RuleFor(vm => vm.Address).NotEmpty().WithName(Utils.GetStringResource(CatStrings.HomeAddress)).Length(1, 100)
                .WithMessage(string.Format(Utils.GetStringResource(Strings.MaximumLengthField), 100, Utils.GetStringResource(CatStrings.HomeAddress)));
            RuleFor(vm => vm.DocumentId).NotEmpty().WithName(Utils.GetStringResource(CommonStrings.DocumentId)).Length(1, 20).WithMessage(string.Format(Utils.GetStringResource(Strings.MaximumLengthField), 20, Utils.GetStringResource(CommonStrings.DocumentId)));
            RuleFor(vm => vm.TypeDocument).NotEmpty().WithName(Utils.GetStringResource(CatStrings.DocumentType));
            RuleFor(vm => vm.NameOwner).NotEmpty().WithName(Utils.GetStringResource(CatStrings.NameOwner)).Length(1,100).WithMessage(string.Format(Utils.GetStringResource(Strings.MaximumLengthField), 100, Utils.GetStringResource(CatStrings.NameOwner)));

            // With zero or one entry in ListCurrency, no currency selection is demanded; with two
            // or more, Currency must be non-empty.
            When(m => m.ListCurrency.IsNotNullOrEmpty() && m.ListCurrency.Count() > 1, () =>
            {
                RuleFor(viewModel => viewModel.Currency).NotEmpty().WithMessage(Utils.GetStringResource(CommonStrings.SelectCurrency));
            });

            RuleFor(viewModel => viewModel.BankName).NotEmpty().WithMessage(Utils.GetStringResource(CommonStrings.SelectABank));
            RuleFor(viewModel => viewModel.CountryName).NotEmpty().WithMessage(Utils.GetStringResource(CommonStrings.SelectCountry));
            RuleFor(viewModel => viewModel.TypeAccount).NotEmpty().WithName(Utils.GetStringResource(CommonStrings.TypeOfAccount));
            // "12a" fails the digits-only pattern and stops there; 51 digits pass the pattern and
            // then fail the 50-character length check.
            RuleFor(vm => vm.AccountNumber).NotEmpty().WithName(Utils.GetStringResource(CommonStrings.AccountNumber)).Matches("^\\d+$").WithMessage(Utils.GetStringResource(CommonStrings.OnlyDigits))
                .Length(1, 50).WithMessage(string.Format(Utils.GetStringResource(Strings.MaximumLengthField), 50, Utils.GetStringResource(CommonStrings.AccountNumber)));
        }
    }
}
