/*
 * Validates a forgot-password request: the phone number must be present, digits only and at most
 * 15 characters, and a country must be chosen.
 */
using FluentValidation;
using ZentaTo.Customer.Core.ViewModel.ForgotPassword;
using ZentaTo.Resources.Common;

namespace ZentaTo.Customer.Core.Validators
{
    public class ForgotPasswordViewModelValidator : BaseValidator<ForgotPasswordViewModel>
    {
        public ForgotPasswordViewModelValidator()
        {            

            RuleFor(viewModel => viewModel.PhoneNumber).NotEmpty()
                .WithName(Utils.GetStringResource(Strings.PhoneNumber))
                .Matches(@"^\d+$")
                .WithMessage(Utils.GetStringResource(Strings.OnlyDigits))
                .MaximumLength(15).WithMessage(string.Format(Utils.GetStringResource(Resources.Customer.Strings.MaximumLengthField), 15, Utils.GetStringResource(Strings.PhoneNumber)));


            // GreaterThan(0) rejects a CountryId of 0 or below, which reports the select-country
            // message.
            RuleFor(viewModel => viewModel.CountryId)
                .GreaterThan(0)
                .WithMessage(Utils.GetStringResource(Strings.SelectCountry));
        }
    }
}
