/*
 * Validates registration verification input: a digits-only phone number of at most 15 characters,
 * and a chosen country.
 */
using FluentValidation;
using ZentaTo.Customer.Core.ViewModel.Register;

namespace ZentaTo.Customer.Core.Validators
{
    public class VerifyCustomerViewModelValidator : BaseValidator<VerifyCustomerViewModel>
    {
        public VerifyCustomerViewModelValidator()
        {
            // Only digits are accepted, so "+34 600" fails the pattern, and 16 digits pass it but
            // fail the length rule.
            RuleFor(viewModel => viewModel.PhoneNumber).NotEmpty()
                .WithName(Utils.GetStringResource(Resources.Common.Strings.PhoneNumber))
                .Matches(@"^\d+$").WithMessage(Utils.GetStringResource(Resources.Common.Strings.OnlyDigits))
                .MaximumLength(15).WithMessage(string.Format(Utils.GetStringResource(Resources.Customer.Strings.MaximumLengthField), 15, Utils.GetStringResource(Resources.Common.Strings.PhoneNumber)));

            // A CountryId of 0 or less fails with the select-country message.
            RuleFor(viewModel => viewModel.CountryId).GreaterThan(0)
                .WithMessage(Utils.GetStringResource(Resources.Common.Strings.SelectCountry));
        }
    }
}
