/*
 * Validates the phone-number change form: a password is required, the phone number is required and
 * at most 15 characters, and a country must be chosen.
 */
using FluentValidation;
using ZentaTo.Customer.Core.ViewModel.Account;
using ZentaTo.Resources.Customer;
using CommonStrings = ZentaTo.Resources.Common.Strings;

namespace ZentaTo.Customer.Core.Validators
{
    public class ChangePhoneNumberViewModelValidator : BaseValidator<ChangePhoneNumberViewModel>
    {
        public ChangePhoneNumberViewModelValidator()
        {
            RuleFor(viewModel => viewModel.Password).NotEmpty().WithName(Utils.GetStringResource(CommonStrings.Password));
            // The custom message attaches only to MaximumLength, so a 16-character number shows
            // the formatted 15-character limit.
            RuleFor(viewModel => viewModel.PhoneNumber).NotEmpty().WithName(Utils.GetStringResource(CommonStrings.PhoneNumber)).MaximumLength(15)
            .WithMessage(string.Format(Utils.GetStringResource(Strings.MaximumLengthField), 15, Utils.GetStringResource(CommonStrings.PhoneNumber)));
            // A CountryId of 0 or below fails with the select-country message.
            RuleFor(viewModel => viewModel.CountryId).GreaterThan(0).WithMessage(Utils.GetStringResource(CommonStrings.SelectCountry));
        }
    }
}
